/*
 * Transparency of the drawn object, from 0 (opaque) to 1, on a slider.
 */
using EldeVel.InteractionControls;
using EldeVel.Localization;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class TransparencySettingsBlock : SettingsBlock
    {
        private readonly InteractionSlider m_slider = new InteractionSlider { Minimum = 0, Maximum = 1, SmallChange = 0.05, LargeChange = 0.1 };

        public TransparencySettingsBlock()
            : base(Locale.Transparency)
        {
            Rows.Children.Add(m_slider);
            m_slider.ValueChanged += (sender, e) => RaiseSettingsChanged();
        }

        public double Transparency
        {
            get { return m_slider.Value; }
            set { m_slider.Value = value; }
        }
    }
}
