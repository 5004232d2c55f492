/*
 * Displays a modal message box built on InteractionWindow, so its buttons respond to person input
 * as well as the mouse. Create sets text, caption, button set and icon through property setters.
 * Each setter relabels or hides buttons, or swaps the system icon, only when the value changes.
 * ShowDialog runs the base dialog, then returns DialogResult, which the click handlers set just
 * before closing. Labels come from Locale, and the layout is mirrored for right-to-left locales.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using EldeVel.Localization;

namespace EldeVel.InteractionControls
{
    /// <summary>
    /// Interaction logic for InteractionMessageBox.xaml
    /// </summary>
    public partial class InteractionMessageBox : InteractionWindow
    {
        public string Text
        {
            get { return m_textBlock.Text; }
            set { m_textBlock.Text = value; }
        }
        /// <summary>
        /// The buttons are rebuilt only when the value differs, so assigning the current value does
        /// nothing. The field starts as OK, which the constructor has already applied.
        /// </summary>
        public MessageBoxButton MessageBoxButton
        {
            get { return m_messageBoxButton; }
            set
            {
                if (m_messageBoxButton != value)
                {
                    // InitButtons runs before the value is stored, so if it throws for an
                    // unsupported value the previous value is kept.
                    InitButtons(value);
                    m_messageBoxButton = value; 
                }
            }
        }
        /// <summary>
        /// The field starts as None. GetSystemIcon returns null for it, so the image starts hidden.
        /// </summary>
        public MessageBoxImage MessageBoxImage
        {
            get { return m_messageBoxImage; }
            set 
            {
                if (m_messageBoxImage != value)
                {
                    InitImage(value);
                    m_messageBoxImage = value;
                }
            }
        }
        /// <summary>
        /// Set to true by the Yes/OK button, false by No and null by Cancel. It stays null if the
        /// window closes without a button press.
        /// </summary>
        public bool? DialogResult { get; private set; }

        /// <summary>
        /// Private, so instances come only from Create or Show. InitializeComponent must come first
        /// because the Init methods use the named XAML elements.
        /// </summary>
        private InteractionMessageBox()
        {
            InitializeComponent();
            InitButtons(m_messageBoxButton);
            InitImage(m_messageBoxImage);
            if (Locale.IsRightToLeft)
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        public static InteractionMessageBox Create(string text, string caption,
            MessageBoxButton button, MessageBoxImage image)
        {
            // The object initializer runs the setters after the constructor, so buttons and image
            // are rebuilt only when the requested values differ from the OK/None defaults.
            return new InteractionMessageBox { Text = text, Title = caption,
                MessageBoxButton = button, MessageBoxImage = image };
        }

        public static bool? Show(string text, string caption,
            MessageBoxButton button, MessageBoxImage image)
        {
            return Create(text, caption, button, image).ShowDialog();
        }

        /// <summary>
        /// The base call's own result is discarded; the answer comes from this class's
        /// DialogResult.
        /// </summary>
        public bool? ShowDialog()
        {
            base.ShowDialog();
            return DialogResult;
        }

        /// <summary>
        /// The yes button also serves as OK, so OK and OKCancel only relabel it. For example,
        /// OKCancel hides No, leaves Cancel visible with the localized Cancel label, and shows Ok
        /// on the yes button.
        /// </summary>
        private void InitButtons(MessageBoxButton messageBoxButton)
        {
            // default values
            m_noButton.Content = Locale.No;
            m_cancelButton.Content = Locale.Cancel;
            m_noButton.Visibility = Visibility.Visible;
            m_cancelButton.Visibility = Visibility.Visible;
            switch (messageBoxButton)
            {
                case MessageBoxButton.OK:
                    m_noButton.Visibility = Visibility.Hidden;
                    m_cancelButton.Visibility = Visibility.Hidden;
                    m_yesButton.Content = Locale.Ok;
                    break;
                case MessageBoxButton.OKCancel:
                    m_noButton.Visibility = Visibility.Hidden;
                    m_yesButton.Content = Locale.Ok;
                    break;
                case MessageBoxButton.YesNo:
                    m_cancelButton.Visibility = Visibility.Hidden;
                    m_yesButton.Content = Locale.Yes;
                    break;
                case MessageBoxButton.YesNoCancel:
                    m_yesButton.Content = Locale.Yes;
                    break;
                default:
                    throw new System.Exception(string.Format(
                        "Message box buttons type '{0}' is not implemented", messageBoxButton));
            }
        }

        private void InitImage(MessageBoxImage messageBoxImage)
        {
            Icon icon = GetSystemIcon(messageBoxImage);
            if (icon != null)
            {
                m_image.Source = PrepareIcon(icon);
                m_image.Visibility = Visibility.Visible;
            }
            else
            {
                m_image.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// MessageBoxImage.Error and Stop share Hand's value, Information shares Asterisk's and
        /// Warning shares Exclamation's, so they map to the same icons. None gives null.
        /// </summary>
        private static Icon GetSystemIcon(MessageBoxImage messageBoxImage)
        {
            switch (messageBoxImage)
            {
                case MessageBoxImage.Hand:
                    return SystemIcons.Error;
                case MessageBoxImage.Asterisk:
                    return SystemIcons.Information;
                case MessageBoxImage.Question:
                    return SystemIcons.Question;
                case MessageBoxImage.Exclamation:
                    return SystemIcons.Warning;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts a System.Drawing Icon into a WPF image source by encoding it as PNG into
        /// memory, which keeps the alpha channel.
        /// </summary>
        private static BitmapImage PrepareIcon(Icon icon)
        {
            MemoryStream stream = new MemoryStream();
            icon.ToBitmap().Save(stream, ImageFormat.Png);
            stream.Position = 0;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        #region EventHandlers

        private void m_yesButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before Close so that ShowDialog can read it once the dialog ends.
            DialogResult = true;
            Close();
        }

        private void m_noButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void m_cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = null;
            Close();
        }

        #endregion

        private MessageBoxButton m_messageBoxButton;
        private MessageBoxImage m_messageBoxImage;
    }
}
