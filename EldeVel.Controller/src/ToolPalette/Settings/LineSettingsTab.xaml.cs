/*
 * Settings tab for the line tool. It loads the tool's temporary profile variant into the line,
 * transparency and angle controls, and writes every control value back when any of them changes.
 * ReadSettings hides the colour picker for pen persons. ReadToolVariantSettings fills the controls
 * with their handlers detached, and settingsBlock_SettingsChanged converts each value to the
 * profile's format and refreshes the variant images. The overrides tell the base tab which profile
 * and toolbar command belong to this tool.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;
using GesturesAnalyser.GestureInfoClasses;
using System.Windows.Controls;

namespace EldeVel.Controller.ToolPalette.Settings
{
    /// <summary>
    /// Interaction logic for LineSettingsTab.xaml
    /// </summary>
    public partial class LineSettingsTab : ToolSettingsTab
    {
        public LineSettingsTab()
        {
            InitializeComponent();
            SetLocalization();
        }

        private void SetLocalization()
        {
            // In the XAML designer the controls keep their default content.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The group header drops accelerator keys, while the radio buttons keep theirs in
                // WPF form.
                m_optionsGroupBox.Header = Locale.RemoveAccelerationKeys(Locale.LineAngle);
                m_freeAngleRadioButton.Content = Locale.FixWPFAccelerationKeys(Locale.LineAdjustableAngle);
                m_fixedAngleRadioButton.Content = Locale.FixWPFAccelerationKeys(Locale.LineFixedAngle);
            }
        }

        public override void ReadSettings(IPerson person)
        {
            base.ReadSettings(person);
            // Pen persons get no line colour control, but the person is still handed to the colour
            // block.
            lineSettingsBlock.ShowLineColor = !person.IsPenPerson;
            lineSettingsBlock.lineColorColorBlock.Person = person;
        }

        protected override AbstractProfiler GetToolProfile(IPerson person)
        {
            return person.Profile.LineProfile;
        }

        protected override GuiCommandType GetGuiCommandType()
        {
            return GuiCommandType.SelectLineTool;
        }

        protected override void ReadToolVariantSettings()
        {
            // The handlers are removed before the controls are filled, so filling them does not
            // write back into the variant. Removing before re-adding also keeps each handler
            // attached once, however often this runs.
            lineSettingsBlock.SettingsChanged -= settingsBlock_SettingsChanged;
            transparencySettingsBlock.SettingsChanged -= settingsBlock_SettingsChanged;
            m_fixedAngleRadioButton.Checked -= settingsBlock_SettingsChanged;
            m_fixedAngleRadioButton.Unchecked -= settingsBlock_SettingsChanged;

            System.Drawing.Color lineColor = (System.Drawing.Color)TempProfileVariant[PropertyTypes.LineColor].Value;
            // Only red, green and blue are copied; the stored colour's alpha is dropped.
            lineSettingsBlock.LineColor = System.Windows.Media.Color.FromRgb(lineColor.R, lineColor.G, lineColor.B);

            lineSettingsBlock.LineThickness = Convert.ToDouble(TempProfileVariant[PropertyTypes.LineThickness].Value);
            lineSettingsBlock.LineStyle = (LineStylePropertyValues)TempProfileVariant[PropertyTypes.LineStyle].Value;
            lineSettingsBlock.LineBeginStyle = (LineEndPropertyValues)TempProfileVariant[PropertyTypes.LineBeginStyle].Value;
            lineSettingsBlock.LineEndStyle = (LineEndPropertyValues)TempProfileVariant[PropertyTypes.LineEndStyle].Value;

            // The profile keeps transparency from 0 to 255 and the control from 0 to 1. For
            // example, a stored 51 shows as 0.2 and 255 as 1.0.
            transparencySettingsBlock.Transparency = Convert.ToDouble((float)TempProfileVariant[PropertyTypes.LineTransparency].Value / 255);

            m_fixedAngleRadioButton.IsChecked = Convert.ToBoolean(TempProfileVariant[PropertyTypes.LineFixAngle].Value);
            // Free angle is always the opposite of fixed angle.
            m_freeAngleRadioButton.IsChecked = !m_fixedAngleRadioButton.IsChecked;

            lineSettingsBlock.SettingsChanged += settingsBlock_SettingsChanged;
            transparencySettingsBlock.SettingsChanged += settingsBlock_SettingsChanged;
            m_fixedAngleRadioButton.Checked += settingsBlock_SettingsChanged;
            m_fixedAngleRadioButton.Unchecked += settingsBlock_SettingsChanged;
        }

        /// <summary>
        /// Every control is written back, not only the one that raised the event.
        /// </summary>
        private void settingsBlock_SettingsChanged(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Color tmpcolor = lineSettingsBlock.LineColor;

            // The three-argument FromArgb sets alpha to 255, so the stored colour is opaque.
            TempProfileVariant[PropertyTypes.LineColor].Value = System.Drawing.Color.FromArgb(tmpcolor.R, tmpcolor.G, tmpcolor.B);
            // Thickness is rounded to a whole number: 2.6 becomes 3 and 2.4 becomes 2.
            TempProfileVariant[PropertyTypes.LineThickness].Value = (uint)Math.Round(lineSettingsBlock.LineThickness);
            TempProfileVariant[PropertyTypes.LineStyle].Value = lineSettingsBlock.LineStyle;
            TempProfileVariant[PropertyTypes.LineBeginStyle].Value = lineSettingsBlock.LineBeginStyle;
            TempProfileVariant[PropertyTypes.LineEndStyle].Value = lineSettingsBlock.LineEndStyle;

            // Converts the control value back to the 0 to 255 range, so 0.2 becomes 51.
            TempProfileVariant[PropertyTypes.LineTransparency].Value = transparencySettingsBlock.Transparency * 255;
            // Only the fixed-angle button is stored, since the free-angle button is its
            // complement.
            TempProfileVariant[PropertyTypes.LineFixAngle].Value = m_fixedAngleRadioButton.IsChecked;

            // The variant preview images are rebuilt from the values just written.
            UpdateVariantImages();
        }

    }
}
