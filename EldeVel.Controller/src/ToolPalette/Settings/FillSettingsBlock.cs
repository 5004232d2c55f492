/*
 * Fill colour of a shape: a colour chooser and a "no colour" check box. FillColor reads
 * Transparent while "no colour" is checked; setting it to Transparent checks the box.
 */
using System.Windows.Media;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model.Interface;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class FillSettingsBlock : SettingsBlock
    {
        private readonly ColorBlock m_colorBlock = new ColorBlock();
        private readonly InteractionCheckBox m_noColorCheckBox = new InteractionCheckBox();

        public FillSettingsBlock()
            : base(Locale.Fill)
        {
            AddRow(Rows, Locale.Color, m_colorBlock);
            m_noColorCheckBox.Content = Locale.FixWPFAccelerationKeys(Locale.NoColor);
            Rows.Children.Add(m_noColorCheckBox);
            OnSelected(m_colorBlock, RaiseSettingsChanged);
            m_noColorCheckBox.Checked += (sender, e) => RaiseSettingsChanged();
            m_noColorCheckBox.Unchecked += (sender, e) => RaiseSettingsChanged();
        }

        public void InitSettings(IPerson person)
        {
            m_colorBlock.Person = person;
        }

        public Color FillColor
        {
            get { return NoColor ? Colors.Transparent : m_colorBlock.Color; }
            set
            {
                m_colorBlock.Color = value;
                NoColor = value == Colors.Transparent;
            }
        }

        public bool NoColor
        {
            get { return m_noColorCheckBox.IsChecked == true; }
            set { m_noColorCheckBox.IsChecked = value; }
        }
    }
}
