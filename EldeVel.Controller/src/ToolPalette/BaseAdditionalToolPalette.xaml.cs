/*
 * Base for floating WPF tool palettes that show one image button per GUI command in a star-sized
 * grid. Derived classes lay out the grid and add buttons, and each button's Tag holds its
 * GuiCommandType. Click handling, lookup by command and appearance refresh all use that Tag to
 * reach the command from the mouse person's command manager. When the palette loads or becomes
 * visible, it is placed from saved configuration and moved to the origin if it lies off every
 * screen. After a button touch type change, clicks come from a window message hook instead of
 * routed Click events.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;
using Win32Interop;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.ToolPalette
{
    /// <summary>
    /// Interaction logic for BaseAdditionalToolPalette.xaml
    /// </summary>
    public abstract partial class BaseAdditionalToolPalette : InteractionWindow
    {
        #region members

        /// <summary>
        /// One shared grey glow, applied to every button made by CreateToolButton.
        /// </summary>
        private readonly DropShadowEffect m_ToolButtonGlow;

        protected readonly IGuiCommandManager m_GuiCommandManager;

        /// <summary>
        /// Button hit by the last left-button-down seen in WndProcButton; it is cleared after its
        /// click runs on button-up.
        /// </summary>
        private ButtonBase clickedButton;

        #endregion

        #region methods

        #region abstract methods

        /// <summary>
        /// Called from the base constructor, before any derived constructor body runs, so fields
        /// set in that body are not yet available here.
        /// </summary>
        protected abstract void InitToolGrid();

        protected abstract void InitButtons();

        #endregion

        #region constructor

        /// <summary>
        /// Order matters here: the grid layout must exist before buttons are placed, and
        /// m_GuiCommandManager must be set before InitButtons, because CreateToolButton reads it.
        /// </summary>
        protected BaseAdditionalToolPalette()
        {
            InitializeComponent();
            m_ToolButtonGlow = new DropShadowEffect
            {
                BlurRadius = 5,
                Color = Color.FromRgb(150, 150, 150),
                Opacity = 0.5,
                ShadowDepth = 0,
            };
            InitToolGrid();
            IPersonManager personManager = SingletonRepository.ServiceManager.GetPersonManager();
            IPerson person = personManager.GetMousePerson();
            m_GuiCommandManager = person.GuiCommandManager;
            InitButtons();

            IsVisibleChanged += WhiteBoardToolPalette_IsVisibleChanged;
            HideClose = true;
            Loaded += BaseAdditionalToolPalette_Loaded;
        }

        #endregion

        /// <summary>
        /// Right-to-left locales pin the palette to the right edge of the primary screen and ignore
        /// the saved X, while the saved Y is always used. HandleOutOfScreen then corrects a
        /// position that lies on no screen.
        /// </summary>
        private void SetScreenPosition()
        {
            DTProperties properties = DTConfigManager.Instance().GetProperties();
            if (Locale.IsRightToLeft)
            {
                SetValue(Canvas.LeftProperty, (double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - ActualWidth);
            }
            else
            {
                SetValue(Canvas.LeftProperty, (double)properties.WhiteBoardToolPalettePosition.X);
            }
            SetValue(Canvas.TopProperty, (double)properties.WhiteBoardToolPalettePosition.Y);

            HandleOutOfScreen();
        }

        /// <summary>
        /// Adds nothing when the manager has no command of that type. Tooltips stay available on
        /// disabled buttons, and the Changed subscription keeps the icon and enabled state in step
        /// with the command.
        /// </summary>
        protected void CreateToolButton(GuiCommandType pGuiCommandType, int pGridRow, int pGridCol)
        {
            IGuiCommand cmd = m_GuiCommandManager.GetCommand(pGuiCommandType);

            if (cmd == null) { return; }

            ButtonBase btn = new Button();

            btn.Margin = new Thickness(2);
            btn.SetValue(Grid.RowProperty, pGridRow);
            btn.SetValue(Grid.ColumnProperty, pGridCol);
            btn.Effect = m_ToolButtonGlow;
            ToolTipService.SetShowOnDisabled(btn, true);
            btn.Tag = pGuiCommandType;

            RefreshButtonApearance(btn, cmd);
            btn.Click += ToolButton_Click;
            cmd.Changed += Cmd_Changed;

            toolGrid.Children.Add(btn);
        }

        /// <summary>
        /// Adds a centred, read-only, transparent text label that ignores hit tests, so input
        /// passes through to whatever lies beneath it.
        /// </summary>
        protected void CreateTextBox(TextBox textBox, int pGridRow, int pGridCol)
        {
            textBox.BorderThickness = new Thickness(0);
            textBox.IsHitTestVisible = false;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.VerticalAlignment = VerticalAlignment.Center;
            textBox.FontSize = 20;
            textBox.Background = Brushes.Transparent;
            textBox.IsReadOnly = true;
            textBox.SetValue(Grid.RowProperty, pGridRow);
            textBox.SetValue(Grid.ColumnProperty, pGridCol);
            toolGrid.Children.Add(textBox);
        }

        /// <summary>
        /// Page navigation commands use fixed locale strings and every other command uses its own
        /// tooltip text; all of them pass through Locale.RemoveAmps.
        /// </summary>
        private static string GetCommandToolTip(IGuiCommand cmd)
        {
            switch (cmd.Type)
            {
                case GuiCommandType.PrevPage:
                    return Locale.RemoveAmps(Locale.DTPrevPage);
                case GuiCommandType.NextPage:
                    return (Locale.RemoveAmps(Locale.DTNextPage));
                default:
                    return Locale.RemoveAmps(cmd.ToolTipText);
            }
        }

        /// <summary>
        /// Returns the first focused child or null. WndProcButton focuses a button before running
        /// its click, so buttons clicked through the hook are found here too.
        /// </summary>
        private ButtonBase GetFocusedButton()
        {
            foreach (var child in toolGrid.Children)
            {
                var button = child as ButtonBase;
                if (button != null && button.IsFocused) { return button; }
            }

            return null;
        }

        /// <summary>
        /// An empty rectangle results when no button has focus.
        /// </summary>
        public Rectangle GetActiveButtonRect()
        {
            ButtonBase button = GetFocusedButton();
            return GetElementRect(button);
        }

        public Rectangle GetButtonRect(GuiCommandType pCommandType)
        {
            ButtonBase button = GetButtonByCommand(pCommandType);
            return GetElementRect(button);
        }

        /// <summary>
        /// Position comes from PointToScreen and size from ActualWidth and ActualHeight, all
        /// truncated to int. A null element yields an all-zero rectangle.
        /// </summary>
        private static Rectangle GetElementRect(FrameworkElement element)
        {
            Rectangle r = new Rectangle();

            if (element != null)
            {
                Point p = element.PointToScreen(new Point(0, 0));

                r.X = (int)p.X;
                r.Y = (int)p.Y;
                r.Width = (int)element.ActualWidth;
                r.Height = (int)element.ActualHeight;
            }

            return r;
        }

        /// <summary>
        /// Returns the first button whose Tag equals the requested type, or null.
        /// </summary>
        private ButtonBase GetButtonByCommand(GuiCommandType pCommandType)
        {
            foreach (var child in toolGrid.Children)
            {
                var button = child as ButtonBase;
                if (button == null) { continue; }
                GuiCommandType commandType = (GuiCommandType)button.Tag;

                if (pCommandType == commandType) { return button; }
            }

            return null;
        }

        private static BitmapImage PrepareImageForButton(System.Drawing.Image image)
        {
            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, ImageFormat.Png);

            var bitmapImg = new BitmapImage();
            bitmapImg.BeginInit();
            bitmapImg.StreamSource = memoryStream;
            bitmapImg.EndInit();
            return bitmapImg;
        }

        #region Overrided Methods

        /// <summary>
        /// Adds equal star rows and columns, caps each cell at 64 units, and sizes the grid to 55
        /// percent of that cap. For 2 rows by 3 columns this gives MaxHeight 128 and MaxWidth 192,
        /// so Height is 70.4 and Width is 105.6.
        /// </summary>
        protected void InitToolGrid(int rowNumber, int colNumber)
        {
            for (int i = 0; i < rowNumber; i++)
            {
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1, GridUnitType.Star);
                toolGrid.RowDefinitions.Add(rd);
            }

            for (int i = 0; i < colNumber; i++)
            {
                ColumnDefinition cd = new ColumnDefinition();
                cd.Width = new GridLength(1, GridUnitType.Star);
                toolGrid.ColumnDefinitions.Add(cd);
            }

            toolGrid.MaxHeight = 64.0 * rowNumber;
            toolGrid.MaxWidth = 64.0 * colNumber;
            toolGrid.Width = toolGrid.MaxWidth * 0.55;
            toolGrid.Height = toolGrid.MaxHeight * 0.55;
        }

        #endregion

        /// <summary>
        /// The palette counts as off-screen only when neither its top-left nor its bottom-right
        /// corner lies in any screen's bounds; unset Canvas values (NaN) are read as 0. Example: at
        /// Left -300 with width 200 on one screen starting at 0,0, the corners at -300 and -100 are
        /// both outside, so the result is true.
        /// </summary>
        private bool IsOutOfScreen(FrameworkElement pCtrl)
        {
            var screens = System.Windows.Forms.Screen.AllScreens;

            foreach (System.Windows.Forms.Screen screen in screens)
            {
                Point topLeft = new Point(((double)(pCtrl.GetValue(Canvas.LeftProperty))),
                                          (((double)(pCtrl.GetValue(Canvas.TopProperty)))));
                Point bottomRight = new Point((((double)
                                                (pCtrl.GetValue(Canvas.LeftProperty))) + pCtrl.ActualWidth),
                                              (((double)
                                                (pCtrl.GetValue(Canvas.TopProperty))) + pCtrl.ActualHeight));

                System.Drawing.Point topleftPoint = new System.Drawing.Point(Convert.ToInt32
                                                              (!Double.IsNaN(topLeft.X) ? topLeft.X : 0),
                                                          Convert.ToInt32
                                                              (!Double.IsNaN(topLeft.Y) ? topLeft.Y : 0));

                System.Drawing.Point bottomRightPoint = new System.Drawing.Point(Convert.ToInt32
                                                               (!Double.IsNaN(bottomRight.X) ? bottomRight.X : 0),
                                                           Convert.ToInt32
                                                               (!Double.IsNaN(bottomRight.Y) ? bottomRight.Y : 0));

                if (screen.Bounds.Contains(topleftPoint) || screen.Bounds.Contains(bottomRightPoint))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets the saved position to 0,0 and stores it, then places the palette the same way
        /// SetScreenPosition does, so right-to-left locales still go to the right edge.
        /// </summary>
        private void HandleOutOfScreen()
        {
            bool outside = IsOutOfScreen(this);
            if (outside)
            {
                DTProperties properties = DTConfigManager.Instance().GetProperties();
                properties.WhiteBoardToolPalettePosition = new System.Drawing.Point(0, 0);
                DTConfigManager.Instance().SetProperties(properties);

                if (Locale.IsRightToLeft)
                {
                    SetValue(Canvas.LeftProperty, (double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - ActualWidth);
                }
                else
                {
                    SetValue(Canvas.LeftProperty, (double)properties.WhiteBoardToolPalettePosition.X);
                }
                SetValue(Canvas.TopProperty, (double)properties.WhiteBoardToolPalettePosition.Y);
            }
        }

        #endregion

        #region eventhandler

        /// <summary>
        /// The command is looked up again from the Tag when the click happens. RoutedEventArgs may
        /// be null because WndProcButton calls this method directly.
        /// </summary>
        private void ToolButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ButtonBase)
            {
                ButtonBase btn = (ButtonBase)sender;
                if ((btn.Tag != null) && (btn.Tag is GuiCommandType))
                {
                    IGuiCommand guiCommand = m_GuiCommandManager.GetCommand((GuiCommandType)btn.Tag);
                    guiCommand.Execute();
                }
            }
        }

        /// <summary>
        /// The sender is the command that changed, and every button bound to its type is redrawn.
        /// </summary>
        private void Cmd_Changed(object sender, EventArgs e)
        {
            var cmd = (AbstractGuiCommand)sender;
            RefreshButtonByCommand(cmd);
        }

        private void RefreshButtonByCommand(IGuiCommand guiCommand)
        {
            var guiCommandType = guiCommand.Type;
            foreach (var buttonObj in toolGrid.Children)
            {
                // Text boxes and children without a command type Tag are skipped.
                if ((buttonObj is ButtonBase) && (((FrameworkElement)buttonObj).Tag is GuiCommandType))
                {
                    var commandType = (GuiCommandType)((FrameworkElement)buttonObj).Tag;
                    if (commandType == guiCommandType)
                    {
                        RefreshButtonApearance((ButtonBase)buttonObj, guiCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new Image every time, from the normal or grey big icon depending on Enabled,
        /// and copies Enabled onto the button.
        /// </summary>
        private static void RefreshButtonApearance(ContentControl button, IGuiCommand guiCommand)
        {
            button.ToolTip = GetCommandToolTip(guiCommand);
            BitmapSource buttonImage = ImagesHelper.ConvertImageToWPF(guiCommand.Enabled ? guiCommand.IconBig : guiCommand.IconBigGrey);
            button.Content = new System.Windows.Controls.Image { Source = buttonImage };
            button.IsEnabled = guiCommand.Enabled;
        }

        private void WhiteBoardToolPalette_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each time the palette is shown, it is checked again against the current screens,
            // which may have changed since it was placed.
            if ((bool)e.NewValue) { HandleOutOfScreen(); }
        }

        private void BaseAdditionalToolPalette_Loaded(object sender, RoutedEventArgs e)
        {
            if (Locale.IsRightToLeft)
                FlowDirection = FlowDirection.RightToLeft;

            SetScreenPosition();

            // On Windows 8 the palette is kept horizontally inside the primary working area.
            // Example: bounds width 1920 and working-area right 1860 leave a 60-unit strip; a
            // 100-wide palette at Left 1800 has only 20 to its right, so Left becomes 1760.
            if (OSVersion.IsWin8OS)
            {
                var screenRectangle = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                if (screenRectangle.Left > Left)
                {
                    Left = (double)System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left;
                }
                else if ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Right - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right) >
                    (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Left - ActualWidth))
                {
                    Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right - ActualWidth;
                }
            }
        }

        /// <summary>
        /// Runs once the window handle exists, which the HwndSource hook needs. When the touch type
        /// has changed, routed Click handlers are removed so that clicks come only from
        /// WndProcButton.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged())
            {
                foreach (var child in toolGrid.Children)
                {
                    if (child is ButtonBase)
                    {
                        ((ButtonBase)child).Click -= ToolButton_Click;
                    }
                }

                var source = PresentationSource.FromVisual(toolGrid) as HwndSource;
                if (source != null)
                {
                    source.AddHook(WndProcButton);
                }
            }
        }

        protected IntPtr WndProcButton(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Reads the cursor's screen position from GetCursorInfo, whose cbSize must be set
            // first, and hit-tests it against each button's render bounds; the first hit is
            // recorded.
            if (msg == (int)EldeVel.Controller.Win32MouseMessages.WM_LBUTTONDOWN)
            {
                var cInfo = new Win32Types.CURSORINFO();
                cInfo.cbSize = ((uint)Marshal.SizeOf(cInfo));
                User32.GetCursorInfo(ref cInfo);

                var cursorPointInScreen = new Point();
                cursorPointInScreen.X = cInfo.ptScreenPos.x;
                cursorPointInScreen.Y = cInfo.ptScreenPos.y;
                foreach (var child in toolGrid.Children)
                {
                    var button = child as ButtonBase;
                    if (button != null)
                    {
                        Rect buttonBounds = new Rect(new Point(0, 0), button.RenderSize);
                        var cursorPointInButton = button.PointFromScreen(cursorPointInScreen);
                        if (buttonBounds.Contains(cursorPointInButton))
                        {
                            clickedButton = button;
                            return IntPtr.Zero;
                        }
                    }
                }
            }
            else if (msg == (int)Win32MouseMessages.WM_LBUTTONUP)
            {
                // Focus is set first so GetActiveButtonRect can report this button; then the same
                // click path as a routed Click runs.
                if(clickedButton != null && clickedButton.IsEnabled)
                {
                    clickedButton.Focus();
                    ToolButton_Click(clickedButton, null);
                    clickedButton = null;
                    return IntPtr.Zero;
                }
            }

            // handled is never set, so every message continues to normal window processing.
            return IntPtr.Zero;
        }

        #endregion
    }
}
