/*
 * Colour, font, size, style and paragraph alignment of texts. Each change raises SettingsChanged
 * with a TextSettingChangeEventArgs whose EventType names what changed.
 */
using System.Windows.Controls;
using System.Windows.Media;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using DrawingFontStyle = System.Drawing.FontStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class TextSettingsBlock : SettingsBlock
    {
        private static readonly float[] s_sizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 72 };

        private readonly ColorBlock m_colorBlock = new ColorBlock();
        private readonly InteractionComboBox m_fontComboBox = new InteractionComboBox();
        private readonly InteractionComboBox m_sizeComboBox = new InteractionComboBox();
        private readonly InteractionComboBox m_alignmentComboBox = new InteractionComboBox();
        private readonly InteractionCheckBox m_boldCheckBox = new InteractionCheckBox { Content = DrawingFontStyle.Bold };
        private readonly InteractionCheckBox m_italicCheckBox = new InteractionCheckBox { Content = DrawingFontStyle.Italic };
        private readonly InteractionCheckBox m_underlineCheckBox = new InteractionCheckBox { Content = DrawingFontStyle.Underline };

        public TextSettingsBlock()
            : base(Locale.Font)
        {
            AddRow(Rows, Locale.Color, m_colorBlock);
            AddRow(Rows, Locale.Font, m_fontComboBox);
            AddRow(Rows, Locale.Size, m_sizeComboBox);
            var styles = new StackPanel { Orientation = Orientation.Horizontal };
            styles.Children.Add(m_boldCheckBox);
            styles.Children.Add(m_italicCheckBox);
            styles.Children.Add(m_underlineCheckBox);
            Rows.Children.Add(styles);
            Rows.Children.Add(m_alignmentComboBox);
            foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
                m_fontComboBox.Items.Add(family.Name);
            AddItems(m_sizeComboBox, s_sizes);
            AddItems(m_alignmentComboBox, System.Enum.GetValues(typeof(HorizontalAlignment)));

            OnSelected(m_colorBlock, () => Raise(EventType.TextColor));
            OnSelected(m_fontComboBox, () => Raise(EventType.TextFont));
            OnSelected(m_sizeComboBox, () => Raise(EventType.TextSize));
            OnSelected(m_alignmentComboBox, () => Raise(EventType.TextAlignment));
            foreach (InteractionCheckBox box in styles.Children)
            {
                box.Checked += (sender, e) => Raise(EventType.TextStyle);
                box.Unchecked += (sender, e) => Raise(EventType.TextStyle);
            }
        }

        private void Raise(EventType type)
        {
            RaiseEvent(new TextSettingChangeEventArgs(SettingsChangedEvent, this, type));
        }

        public void InitSettings(IPerson person)
        {
            m_colorBlock.Person = person;
        }

        public Color TextColor
        {
            get { return m_colorBlock.Color; }
            set { m_colorBlock.Color = value; }
        }

        public string TextFontFamily
        {
            get { return (string)m_fontComboBox.SelectedItem; }
            set { Select(m_fontComboBox, value); }
        }

        public float TextFontSize
        {
            get { return m_sizeComboBox.SelectedItem == null ? 0 : (float)m_sizeComboBox.SelectedItem; }
            set { Select(m_sizeComboBox, value); }
        }

        public DrawingFontStyle TextFontStyle
        {
            get
            {
                return (m_boldCheckBox.IsChecked == true ? DrawingFontStyle.Bold : 0)
                    | (m_italicCheckBox.IsChecked == true ? DrawingFontStyle.Italic : 0)
                    | (m_underlineCheckBox.IsChecked == true ? DrawingFontStyle.Underline : 0);
            }
            set
            {
                m_boldCheckBox.IsChecked = (value & DrawingFontStyle.Bold) != 0;
                m_italicCheckBox.IsChecked = (value & DrawingFontStyle.Italic) != 0;
                m_underlineCheckBox.IsChecked = (value & DrawingFontStyle.Underline) != 0;
            }
        }

        public HorizontalAlignment TextAligment
        {
            get { return (HorizontalAlignment)m_alignmentComboBox.SelectedItem; }
            set { Select(m_alignmentComboBox, value); }
        }
    }
}
