/*
 * Builds and maintains a 3x3 pen tool palette for one person's profile, with the outer columns
 * mirrored when the locale reads right to left. The constructor places the fixed buttons, applies
 * the current pen through ChangePenType, and registers hiding rules. The middle cell of the grid
 * holds a single swap button per pen type. These buttons are created lazily into m_swapButtons,
 * and only the one for the current pen is visible. ChangePenType also enables the colour, shape
 * and thickness commands only for the four plain pen colours. UpdateBackground chooses one of four
 * background images from the menu profile's small and general flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EldeVel.Controller.Properties;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.Controller.ToolPalette

{
    /// <summary>
    /// Tool palette for PenTool mode
    /// </summary>
    internal sealed class PenToolPalette : ToolPaletteBase
    {
        /// <summary>
        /// Column of switch button for second-level tools
        /// </summary>
        private const int SWITCH_TOOL_COL = 1;

        /// <summary>
        /// Row of switch button for second-level tools
        /// </summary>
        private const int SWITCH_TOOL_ROW = 1;

        /// <summary>
        /// Contains buttons for all types of pen including eraser
        /// </summary>
        private readonly Dictionary<PenType, ButtonBase> m_swapButtons;

        /// <summary>
        /// Creates a new instance of PenToolPalette
        /// </summary>
        public PenToolPalette(IPerson person)
            : base(person)
        {
            // Rows and columns passed to SetToolButton below must stay within 0..2 of this grid.
            InitToolGrid(3, 3);
            InitAnimation();
            m_swapButtons = new Dictionary<PenType, ButtonBase>();

            // The right-to-left layout swaps columns 0 and 2 in every row and keeps column 1
            // unchanged. For example, the colours list moves from (0,0) to (0,2), and the
            // bold-lines button moves from (2,2) to (2,0).
            if(Locale.IsRightToLeft)
            {
                SetToolButton(GuiCommandType.PenToolPaletteSpecialPenColorsListButton, person.Profile.LineProfile, 0, 2);
                SetToolButton(GuiCommandType.PenToolPaletteShapePenButton, person.Profile.ShapeProfile, 0, 1, 3);
                SetToolButton(GuiCommandType.PenToolPaletteEnableSpecialPenButton, null, 0, 0);

                SetToolButton(GuiCommandType.PenToolPalettePenThicknessListButton, person.Profile.FancyPenProfile, 1, 2);
                SetToolButton(GuiCommandType.PenToolPaletteHaveFunWithPenButton, null, 1, 0);

                SetToolButton(GuiCommandType.PenToolPaletteLessThickLinesButton, null, 2, 2);
                SetToolButton(GuiCommandType.PenToolPaletteStandardThicknessButton, null, 2, 1);
                SetToolButton(GuiCommandType.PenToolPaletteBoldLinesButton, null, 2, 0);
            }
            else
            {
                SetToolButton(GuiCommandType.PenToolPaletteSpecialPenColorsListButton, person.Profile.LineProfile, 0, 0);
                SetToolButton(GuiCommandType.PenToolPaletteShapePenButton, person.Profile.ShapeProfile, 0, 1, 3);
                SetToolButton(GuiCommandType.PenToolPaletteEnableSpecialPenButton, null, 0, 2);

                SetToolButton(GuiCommandType.PenToolPalettePenThicknessListButton, person.Profile.FancyPenProfile, 1, 0);
                SetToolButton(GuiCommandType.PenToolPaletteHaveFunWithPenButton, null, 1, 2);

                SetToolButton(GuiCommandType.PenToolPaletteLessThickLinesButton, null, 2, 0);
                SetToolButton(GuiCommandType.PenToolPaletteStandardThicknessButton, null, 2, 1);
                SetToolButton(GuiCommandType.PenToolPaletteBoldLinesButton, null, 2, 2);
            }
            
            // ChangePenType runs after all fixed buttons exist because it enables their commands
            // and places the first swap button in the centre cell.
            InitMainGridSizes();
            InitToolButtonsCheckState();
            ChangePenType(person.CurrentPenType);
            // SetHidePaletteRules only appends to m_hidePaletteRulesList. Calling it again would
            // add a second full set of rules.
            SetHidePaletteRules();
        }

        /// <summary>
        /// Changes used pen type and update all related buttons
        /// </summary>
        /// <param name="pNewPenType">New pen type</param>
        public void ChangePenType(PenType pNewPenType)
        {
            // Visibility is updated before enabling. Both steps depend only on the pen type passed
            // in.
            UpdateMarkersButtonsVisible(pNewPenType);
            UpdateButtonsEnable(pNewPenType);
        }

        /// <summary>
        /// Check if button need to be updated due the pen type changed
        /// </summary>
        /// <param name="type">Current new pen type</param>
        private void UpdateButtonsEnable(PenType type)
        {
            // Only Black, Red, Blue and Green enable the commands below. Any other type disables
            // them; for example, Yellow sets isEnabled to false and turns off all five commands.
            // The special-pen, have-fun and bold-lines commands are never changed here.
            var isEnabled = false;
            switch (type)
            {
                case PenType.Black:
                case PenType.Red:
                case PenType.Blue:
                case PenType.Green:
                    isEnabled = true;
                    break;
            }

            m_person.GuiCommandManager.EnableCommand(GuiCommandType.PenToolPaletteSpecialPenColorsListButton, isEnabled);
            m_person.GuiCommandManager.EnableCommand(GuiCommandType.PenToolPaletteShapePenButton, isEnabled);
            
            m_person.GuiCommandManager.EnableCommand(GuiCommandType.PenToolPalettePenThicknessListButton, isEnabled);
            m_person.GuiCommandManager.EnableCommand(GuiCommandType.PenToolPaletteLessThickLinesButton, isEnabled);
            m_person.GuiCommandManager.EnableCommand(GuiCommandType.PenToolPaletteStandardThicknessButton, isEnabled);
        }

        /// <summary>
        /// Updates visible of buttons due pen type.
        /// Make button that contains pens of current type visible and other invisible.
        /// </summary>
        /// <param name="penType">Current pen type</param>
        private void UpdateMarkersButtonsVisible(PenType penType)
        {
            // Eraser and Hatch share one dictionary key, so switching between them keeps the same
            // eraser button and does not hide or recreate anything.
            if (penType == PenType.Eraser)
            {
                penType = PenType.Hatch;
            }
            
            ButtonBase button;
            // Buttons are created the first time their pen type is used. A type outside the cases
            // in CreateToolButtonForPenType throws here, including on the constructor's first
            // call.
            if ( !m_swapButtons.TryGetValue(penType, out button) )
            {
                //need lazy initialization
                button = CreateToolButtonForPenType(penType);
                m_swapButtons.Add(penType, button);
                // A new button starts Hidden so that the check below always treats it as a change.
                // That check hides the previous button and shows this one.
                button.Visibility = Visibility.Hidden;
            }
            
            // The swap only happens when the button is not already visible. Reselecting the
            // current pen type leaves other buttons alone and does not close an open tool list.
            if ( button.Visibility != Visibility.Visible )
            {
                //make user button visible and hide other types
                foreach (var otherButton in m_swapButtons.Values)
                {
                    if ( otherButton != button )
                    {
                        otherButton.Visibility = Visibility.Hidden;
                    }
                }
                button.Visibility = Visibility.Visible;
                // Any open tool list is closed only when the centre button actually changes.
                HideOpenedToolList();
            }
            // Check state is refreshed on every call, even when no button was swapped.
            InitToolButtonsCheckState();
        }

        /// <summary>
        /// Makes button for provide pen type
        /// </summary>
        /// <param name="penType">Pen Type</param>
        /// <returns>Tool button</returns>
        private ButtonBase CreateToolButtonForPenType(PenType penType)
        {
            // Every pen type maps to its own command and profile, and all are placed in the same
            // centre cell. Eraser and Hatch both map to the eraser command and profile.
            switch (penType)
            {
                case PenType.Black:
                    return SetToolButton(GuiCommandType.PenToolPaletteBlackHatchButton, m_person.Profile.BlackPenProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Red:
                    return SetToolButton(GuiCommandType.PenToolPaletteRedHatchButton, m_person.Profile.RedPenProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Blue:
                    return SetToolButton(GuiCommandType.PenToolPaletteBlueHatchButton, m_person.Profile.BluePenProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Green:
                    return SetToolButton(GuiCommandType.PenToolPaletteGreenHatchButton, m_person.Profile.GreenPenProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Eraser:
                case PenType.Hatch:
                    return SetToolButton(GuiCommandType.PenToolPaletteEraserButton, m_person.Profile.EraserProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Yellow:
                    return SetToolButton(GuiCommandType.PenToolPaletteYellowHighlighterButton, m_person.Profile.YellowHighlighterProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Green2:
                    return SetToolButton(GuiCommandType.PenToolPaletteGreenHighlighterButton, m_person.Profile.GreenHighlighterProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);

                case PenType.Pink:
                    return SetToolButton(GuiCommandType.PenToolPalettePinkHighlighterButton, m_person.Profile.PinkHighlighterProfile, SWITCH_TOOL_ROW, SWITCH_TOOL_COL);
            }
            // Reached for any pen type not listed above. The exception message includes the type's
            // name.
            throw new Exception("Can't create tool button for pen type '" + penType + "'");
        }

        /// <summary>
        /// Updates tool palette container background
        /// </summary>
        protected override void UpdateBackground()
        {
            base.UpdateBackground();
            // The two menu profile flags choose one of four images: general or kid, and small or
            // large. For example, general false with smallSize true uses bed_09_kid_s.
            var smallSize = m_person.Profile.SettingsOfMenuProfile.IsSmall;
            var general = m_person.Profile.SettingsOfMenuProfile.IsGeneral;
            var imageBrush = new ImageBrush();
            var generalKidSmall = Properties.Resources.bed_09_s;
            var generalKidLar = Properties.Resources.bed_09;

            // Each branch reassigns only the variable for the chosen size and passes that one
            // image to RTLUtility.SetRightToLeft. The variable for the other size keeps its
            // general default and is not used.
            if (general)
            {
                if (smallSize)
                {
                    generalKidSmall = Properties.Resources.bed_09_s;
                    RTLUtility.SetRightToLeft(generalKidSmall);
                }
                else
                {
                    generalKidLar = Properties.Resources.bed_09;
                    RTLUtility.SetRightToLeft(generalKidLar);
                }
            }
            else
            {
                if (smallSize)
                {
                    generalKidSmall = Properties.Resources.bed_09_kid_s;
                    RTLUtility.SetRightToLeft(generalKidSmall);
                }
                else
                {
                    generalKidLar = Properties.Resources.bed_09_kid;
                    RTLUtility.SetRightToLeft(generalKidLar);
                }
            }
            
            // smallSize selects between the same two variables the branches set, so the brush
            // always shows the image that went through RTLUtility.SetRightToLeft.
            imageBrush.ImageSource = smallSize ? ImagesHelper.ConvertImageToWPF(generalKidSmall) : ImagesHelper.ConvertImageToWPF(generalKidLar);
            // A new ImageBrush is built on every call and replaces the border's previous
            // background.
            backgroundBorder.Background = imageBrush;
        }

        /// <summary>
        /// Makes rules for hiding buttons due configuration changing
        /// </summary>
        protected override void SetHidePaletteRules()
        {
            // The special-pen, thinner-lines and standard-thickness buttons follow
            // NeedFriendsShow, and have-fun follows NeedHaveFunShow. The bold-lines button gets no
            // rule here.
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteEnableSpecialPenButton, HideRules.NeedFriendsShow));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteLessThickLinesButton, HideRules.NeedFriendsShow));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteStandardThicknessButton, HideRules.NeedFriendsShow));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteHaveFunWithPenButton, HideRules.NeedHaveFunShow));

            // Every swap button that CreateToolButtonForPenType can make is listed here, along
            // with the thickness list, colours list and shape buttons. All of them follow
            // NeedAdvanced, so a rule exists even for swap buttons that have not been created yet.
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteBlackHatchButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteBlueHatchButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteGreenHatchButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteRedHatchButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPalettePenThicknessListButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteSpecialPenColorsListButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteShapePenButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteEraserButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteYellowHighlighterButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPaletteGreenHighlighterButton, HideRules.NeedAdvanced));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.PenToolPalettePinkHighlighterButton, HideRules.NeedAdvanced));
        }
    }
}
