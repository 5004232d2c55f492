/*
 * Edits one of four marker presets, picked by MarkerType, which chooses both the pen profile and
 * the palette command for the tab. ReadToolVariantSettings copies the colour, width, style, caps,
 * transparency and fade from TempProfileVariant into the child controls. HandleSettingsChanged
 * copies them all back and refreshes the variant images. TempProfileVariant is the state both
 * directions share. Change handlers are detached while the controls are loaded, so loading never
 * writes back into the variant.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Model.Profiler;
using EldeVel.Localization;
using EldeVel.InteractionControls;

using System.Drawing;
using EldeVel.Utility;
using System.Windows.Media;

namespace EldeVel.Controller.ToolPalette.Settings
{
    /// <summary>
    ///     Interaction logic for MarkerSettingsTab.xaml
    /// </summary>
    public partial class MarkerSettingsTab : ToolSettingsTab, IComponentConnector
    {
        #region Enumeration MarkerType

        /// <summary>
        ///     The marker type.
        /// </summary>
        public enum MarkerTypes
        {
            /// <summary>
            ///     The black marker.
            /// </summary>
            Black,

            /// <summary>
            ///     The red marker.
            /// </summary>
            Red,

            /// <summary>
            ///     The blue marker.
            /// </summary>
            Blue,

            /// <summary>
            ///     The green marker.
            /// </summary>
            Green
        }

        #endregion Enumeration MarkerType

        #region Dependency property declarations

        /// <summary>
        ///     Marker type property.
        /// </summary>
        public static DependencyProperty MarkerTypeProperty =
            DependencyProperty.Register("MarkerType", typeof(MarkerTypes), typeof(MarkerSettingsTab),
                new PropertyMetadata(MarkerTypes.Black));

        #endregion Dependency property declarations

        #region Constructors and destructors

        /// <summary>
        ///     Constructs a new instance of this class.
        /// </summary>
        public MarkerSettingsTab()
        {
            // This must run before LocalizeUserInterface, because it creates fadeGroupBox and
            // chbFade, which are null until then.
            InitializeComponent();

            // assign labels
            LocalizeUserInterface();
        }

        #endregion Constructors and destructors

        #region Other member functions

        /// <summary>
        /// Gets or sets the type property.
        /// </summary>
        public MarkerTypes MarkerType
        {
            get
            {
                // The metadata default makes this Black until a value is set.
                return (MarkerTypes)GetValue(MarkerTypeProperty);
            }
            set
            {
                SetValue(MarkerTypeProperty, value);
            }
        }
        public override void ReadSettings(IPerson person)
        {
            base.ReadSettings(person);

            // The line colour picker is shown only for a person who is not a pen person.
            lineSettingsBlock.ShowLineColor = !person.IsPenPerson;
            lineSettingsBlock.lineColorColorBlock.Person = person;
        }

        protected override AbstractProfiler GetToolProfile(IPerson person)
        {
            // An integer cast to MarkerTypes outside the four named values reaches the default
            // case and throws.
            switch (MarkerType)
            {
                case MarkerTypes.Black:
                    return person.Profile.BlackPenProfile;
                case MarkerTypes.Red:
                    return person.Profile.RedPenProfile;
                case MarkerTypes.Blue:
                    return person.Profile.BluePenProfile;
                case MarkerTypes.Green:
                    return person.Profile.GreenPenProfile;
                default:
                    throw new Exception("Unknown marker type: " + MarkerType);
            }
        }

        protected override GuiCommandType GetGuiCommandType()
        {
            // This mapping follows the same order as GetToolProfile, so a new marker type needs a
            // case in both switches.
            switch (MarkerType)
            {
                case MarkerTypes.Black:
                    return GuiCommandType.TOOL_PALETTE_SELECT_BLACK_PEN;
                case MarkerTypes.Red:
                    return GuiCommandType.TOOL_PALETTE_SELECT_RED_PEN;
                case MarkerTypes.Blue:
                    return GuiCommandType.TOOL_PALETTE_SELECT_BLUE_PEN;
                case MarkerTypes.Green:
                    return GuiCommandType.TOOL_PALETTE_SELECT_GREEN_PEN;
                default:
                    throw new Exception("Unknown marker type: " + MarkerType);
            }
        }

        /// <summary>
        /// Setting control properties raises SettingsChanged, Checked or Unchecked. Left attached,
        /// HandleSettingsChanged would fire part-way through and overwrite the variant with a mix
        /// of old and new values.
        /// </summary>
        protected override void ReadToolVariantSettings()
        {
            // disable while reading form
            lineSettingsBlock.SettingsChanged -= HandleSettingsChanged;
            transparencySettingsBlock.SettingsChanged -= HandleSettingsChanged;
            chbFade.Checked -= HandleSettingsChanged;
            chbFade.Unchecked -= HandleSettingsChanged;

            // Only the red, green and blue channels are copied, so the picker always gets an
            // opaque colour. A stored ARGB of 128,255,0,0 shows as 255,255,0,0, because
            // transparency has its own block.
            System.Drawing.Color firstColor = (System.Drawing.Color)TempProfileVariant[PropertyTypes.LineColor].Value;
            lineSettingsBlock.LineColor = System.Windows.Media.Color.FromRgb(firstColor.R, firstColor.G, firstColor.B);

            lineSettingsBlock.LineThickness = Convert.ToDouble(TempProfileVariant[PropertyTypes.LineWidth].Value);
            lineSettingsBlock.LineStyle = (LineStylePropertyValues)TempProfileVariant[PropertyTypes.LineStyle].Value;
            lineSettingsBlock.LineBeginStyle = (LineEndPropertyValues)TempProfileVariant[PropertyTypes.LineStartStyle].Value;
            lineSettingsBlock.LineEndStyle = (LineEndPropertyValues)TempProfileVariant[PropertyTypes.LineEndStyle].Value;

            // The value must be boxed as a float, or the cast throws. A stored 127.5 becomes 0.5
            // on the block's 0 to 1 scale.
            transparencySettingsBlock.Transparency = Convert.ToDouble((float)TempProfileVariant[PropertyTypes.Transparency].Value / 255.0f);

            // A missing Fade entry counts as off, which matches HandleSettingsChanged removing the
            // entry when the box is cleared.
            AbstractPropertyValue fade = TempProfileVariant[PropertyTypes.Fade];
            chbFade.IsChecked = fade != null && (bool)fade.Value;

            // reenable when finished
            lineSettingsBlock.SettingsChanged += HandleSettingsChanged;
            transparencySettingsBlock.SettingsChanged += HandleSettingsChanged;
            chbFade.Checked += HandleSettingsChanged;
            chbFade.Unchecked += HandleSettingsChanged;
        }

        private void LocalizeUserInterface()
        {
            // The same label text is used twice: the header drops accelerator markers, while the
            // check box gets them in WPF form.
            fadeGroupBox.Header = Locale.RemoveAccelerationKeys(Locale.FadeLabelText);
            chbFade.Content = Locale.FixWPFAccelerationKeys(Locale.FadeLabelText);
        }

        /// <summary>
        /// Every change rewrites all line, transparency and fade properties from the controls, not
        /// only the one that changed, so sender and e are unused.
        /// </summary>
        private void HandleSettingsChanged(Object sender, System.Windows.RoutedEventArgs e)
        {
            // line properties
            System.Windows.Media.Color firstColor = lineSettingsBlock.LineColor;
            // The alpha channel is not written back, so FromArgb with three arguments stores a
            // fully opaque colour.
            TempProfileVariant[PropertyTypes.LineColor].Value = System.Drawing.Color.FromArgb(firstColor.R, firstColor.G, firstColor.B);
            // Math.Round rounds halves to even by default. A thickness of 2.5 is stored as 2, and
            // 3.5 as 4.
            TempProfileVariant[PropertyTypes.LineWidth].Value = (UInt32)System.Math.Round(lineSettingsBlock.LineThickness);
            TempProfileVariant[PropertyTypes.LineStyle].Value = lineSettingsBlock.LineStyle;
            TempProfileVariant[PropertyTypes.LineStartStyle].Value = lineSettingsBlock.LineBeginStyle;
            TempProfileVariant[PropertyTypes.LineEndStyle].Value = lineSettingsBlock.LineEndStyle;

            // transparency
            TempProfileVariant[PropertyTypes.Transparency].Value = transparencySettingsBlock.Transparency * 255;

            // fade
            if (chbFade.IsChecked.Value)
            {
                // Fade is stored only while it is on. Its absence is the off state that
                // ReadToolVariantSettings expects.
                TempProfileVariant.SetValue(PropertyTypes.Fade, true);
            }
            else
            {
                TempProfileVariant.Remove(PropertyTypes.Fade);
            }

            // update image in variant list
            UpdateVariantImages();
        }

        #endregion Other member functions
    }
}
