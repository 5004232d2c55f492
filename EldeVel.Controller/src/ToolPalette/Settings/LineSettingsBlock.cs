/*
 * Line colour, thickness, style and end styles. Each change raises SettingsChanged with a
 * SettingChangeEventArgs naming the one property that changed. The colour, style and end rows can
 * be hidden where the edited objects have no such property.
 */
using System.Windows;
using System.Windows.Media;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public class LineSettingsBlock : SettingsBlock
    {
        internal readonly ColorBlock lineColorColorBlock = new ColorBlock();
        private readonly InteractionSlider m_thicknessSlider = new InteractionSlider { Minimum = 1, Maximum = 50, SmallChange = 1, IsSnapToTickEnabled = true, TickFrequency = 1 };
        private readonly InteractionComboBox m_styleComboBox = new InteractionComboBox();
        private readonly InteractionComboBox m_beginComboBox = new InteractionComboBox();
        private readonly InteractionComboBox m_endComboBox = new InteractionComboBox();
        private readonly FrameworkElement m_colorRow, m_styleRow, m_beginRow, m_endRow;

        public LineSettingsBlock()
            : base(Locale.DTThicknessAndColor)
        {
            m_colorRow = AddRow(Rows, Locale.OutlineColor, lineColorColorBlock);
            AddRow(Rows, Locale.LineThickness, m_thicknessSlider);
            m_styleRow = AddRow(Rows, Locale.LineStyle, m_styleComboBox);
            m_beginRow = AddRow(Rows, Locale.LineStart, m_beginComboBox);
            m_endRow = AddRow(Rows, Locale.LineEnd, m_endComboBox);
            AddItems(m_styleComboBox, System.Enum.GetValues(typeof(LineStylePropertyValues)));
            AddItems(m_beginComboBox, System.Enum.GetValues(typeof(LineEndPropertyValues)));
            AddItems(m_endComboBox, System.Enum.GetValues(typeof(LineEndPropertyValues)));
            m_styleComboBox.SelectedIndex = m_beginComboBox.SelectedIndex = m_endComboBox.SelectedIndex = 0;

            OnSelected(lineColorColorBlock, () => Raise(PropertyTypes.LineColor));
            m_thicknessSlider.ValueChanged += (sender, e) => Raise(PropertyTypes.LineWeight);
            OnSelected(m_styleComboBox, () => Raise(PropertyTypes.LineStyle));
            OnSelected(m_beginComboBox, () => Raise(PropertyTypes.LineBeginStyle));
            OnSelected(m_endComboBox, () => Raise(PropertyTypes.LineEndStyle));
        }

        private void Raise(PropertyTypes type)
        {
            RaiseEvent(new SettingChangeEventArgs(SettingsChangedEvent, this, type));
        }

        public bool ShowLineColor
        {
            get { return m_colorRow.Visibility == Visibility.Visible; }
            set { m_colorRow.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowLineStyle
        {
            get { return m_styleRow.Visibility == Visibility.Visible; }
            set { m_styleRow.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ShowLineBeginEnd
        {
            get { return m_beginRow.Visibility == Visibility.Visible; }
            set { m_beginRow.Visibility = m_endRow.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Color LineColor
        {
            get { return lineColorColorBlock.Color; }
            set { lineColorColorBlock.Color = value; }
        }

        public double LineThickness
        {
            get { return m_thicknessSlider.Value; }
            set { m_thicknessSlider.Value = value; }
        }

        public LineStylePropertyValues LineStyle
        {
            get { return (LineStylePropertyValues)m_styleComboBox.SelectedItem; }
            set { Select(m_styleComboBox, value); }
        }

        public LineEndPropertyValues LineBeginStyle
        {
            get { return (LineEndPropertyValues)m_beginComboBox.SelectedItem; }
            set { Select(m_beginComboBox, value); }
        }

        public LineEndPropertyValues LineEndStyle
        {
            get { return (LineEndPropertyValues)m_endComboBox.SelectedItem; }
            set { Select(m_endComboBox, value); }
        }
    }
}
