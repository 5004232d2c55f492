/*
 * Settings tab of a highlighter: the yellow, green and pink highlighters of pen mode, or the one
 * highlighter of finger mode, picked by HighlighterType. Like the marker tab it edits the colour
 * and width of the selected variant of the tool's profile; pen persons get no colour choice.
 */
using System;
using System.Windows;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.ToolPalette.Settings
{
    public partial class HighlighterSettingsTab : ToolSettingsTab
    {
        public enum HighlighterTypes
        {
            Yellow,
            Green,
            Pink,
            Finger
        }

        private readonly LineSettingsBlock lineSettingsBlock = new LineSettingsBlock { ShowLineStyle = false, ShowLineBeginEnd = false };

        public HighlighterSettingsTab()
        {
            Children.Add(lineSettingsBlock);
        }

        public HighlighterTypes HighlighterType { get; set; }

        public override void ReadSettings(IPerson person)
        {
            base.ReadSettings(person);
            lineSettingsBlock.ShowLineColor = !person.IsPenPerson;
            lineSettingsBlock.lineColorColorBlock.Person = person;
        }

        protected override AbstractProfiler GetToolProfile(IPerson person)
        {
            switch (HighlighterType)
            {
                case HighlighterTypes.Yellow:
                    return person.Profile.YellowHighlighterProfile;
                case HighlighterTypes.Green:
                    return person.Profile.GreenHighlighterProfile;
                case HighlighterTypes.Pink:
                    return person.Profile.PinkHighlighterProfile;
                default:
                    return person.Profile.HighlighterProfile;
            }
        }

        protected override GuiCommandType GetGuiCommandType()
        {
            switch (HighlighterType)
            {
                case HighlighterTypes.Yellow:
                    return GuiCommandType.PenToolPaletteYellowHighlighterButton;
                case HighlighterTypes.Green:
                    return GuiCommandType.PenToolPaletteGreenHighlighterButton;
                case HighlighterTypes.Pink:
                    return GuiCommandType.PenToolPalettePinkHighlighterButton;
                default:
                    return GuiCommandType.TP_Highlighter;
            }
        }

        protected override void ReadToolVariantSettings()
        {
            lineSettingsBlock.SettingsChanged -= HandleSettingsChanged;
            System.Drawing.Color color = (System.Drawing.Color)TempProfileVariant[PropertyTypes.LineColor].Value;
            lineSettingsBlock.LineColor = System.Windows.Media.Color.FromRgb(color.R, color.G, color.B);
            lineSettingsBlock.LineThickness = Convert.ToDouble(TempProfileVariant[PropertyTypes.LineWeight].Value);
            lineSettingsBlock.SettingsChanged += HandleSettingsChanged;
        }

        private void HandleSettingsChanged(object sender, RoutedEventArgs e)
        {
            System.Windows.Media.Color color = lineSettingsBlock.LineColor;
            TempProfileVariant[PropertyTypes.LineColor].Value = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
            TempProfileVariant[PropertyTypes.LineWeight].Value = (uint)Math.Round(lineSettingsBlock.LineThickness);
            UpdateVariantImages();
        }
    }
}
