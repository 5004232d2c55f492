/*
 * Builds the finger tool palette as a 10 by 3 grid of command buttons, with columns mirrored when
 * the locale reads right to left. Rows 1 to 4 are optional, and the IsFullSize property collapses
 * or restores them. Each size change hides the palette, changes the row heights and recomputes
 * cell and grid sizes. It then swaps the background image and the size-button icon and shows the
 * palette again. The constructor also records which commands hide the palette and whether each
 * hide unchecks command buttons or child buttons; ToolPaletteBase applies those rules.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using EldeVel.Model.Profiler;
using EldeVel.Localization;
using EldeVel.Controller.Properties;

namespace EldeVel.Controller.ToolPalette
{
    internal sealed class FingerToolPalette : ToolPaletteBase
    {
        #region fields

        /// <summary>
        /// Every SetToolButton call in the constructor stays inside these bounds: rows 0 to 9 and
        /// columns 0 to 2. Adding a button outside them needs a larger constant here.
        /// </summary>
        private const int RowsCount = 10;
        private const int ColumsCount = 3;
        /// <summary>
        /// Holds the settings button that is placed at row 0. It is kept so that
        /// SetChangeSizeButtonImage can repaint it when the palette changes size.
        /// </summary>
        private readonly ButtonBase m_changeSizeButton;
        /// <summary>
        /// Row indexes whose height drops to zero in compact mode. UpdatePaletteSizes also
        /// subtracts their count from RowsCount.
        /// </summary>
        private readonly List<int> m_optionalRows = new List<int>();
        /// <summary>
        /// The palette starts at full size, so all ten rows are visible after construction.
        /// </summary>
        private bool m_isFullSize = true;

        #endregion fields

        #region constructor
        /// <summary>
        /// Order matters here: the grid must exist before SetToolButton fills its cells, and the
        /// buttons must exist before the sizes, check states and hide rules are set up at the end.
        /// </summary>
        public FingerToolPalette(IPerson pPerson) : base(pPerson)
        {
            // Strategy used of initializing a toolpalette by creating something like a electronical chip(layout) 
            // and then assigning the buttons to each host(inner slot of the chip)

            //                mainGrid
            //          |   first  |    second   |    third   |  ...
            //  -------------------------------------
            //  first   |   (0,0)  |    (0,1)    |    (0,2)   |  ...
            //  -------------------------------------
            //  second  |   (1,0)  |    (1,1)    |    (1,2)   |  ...
            //  -------------------------------------
            //  third   |   (2,0)  |    (2,1)    |    (2,2)   |  ...
            //  -------------------------------------
            //   . 
            //   .
            //   .

            InitToolGrid(RowsCount, ColumsCount);

            InitAnimation();

            //                        toolGrid (the chip)
            //             first  |    second   |   third    | ...
            //  -------------------------------------
            //  first   |   (0,0)* |    (0,1)*   |    (0,2)*   |  ...
            //  -------------------------------------
            //  second  |   (1,0)* |    (1,1)*   |    (1,2)*   |  ...
            //  -------------------------------------
            //  third   |   (2,0)* |    (2,1)*   |    (2,2)*   |  ...
            //  -------------------------------------
            //   . 
            //   .
            //   .

            if (Locale.IsRightToLeft)
            {
                // The right-to-left layout mirrors the columns: a button at column c in the
                // left-to-right branch sits at column 2 - c here. For example, the settings button
                // moves from (0,0) to (0,2), and the middle column stays the same.
                m_changeSizeButton = SetToolButton(GuiCommandType.FingerToolsSettings, null, 0, 2);
                SetToolButton(GuiCommandType.FingerToolsFile, null, 0, 1);
                SetToolButton(GuiCommandType.TP_HELP, null, 0, 0);

                SetToolButton(GuiCommandType.TP_GPLines, pPerson.Profile.LineProfile, 1, 2);
                SetToolButton(GuiCommandType.TP_GP, pPerson.Profile.ShapeProfile, 1, 1, 3);
                SetToolButton(GuiCommandType.TP_TextItems, null, 1, 0);

                SetToolButton(GuiCommandType.TP_BlackPen, pPerson.Profile.BlackPenProfile, 2, 2);
                SetToolButton(GuiCommandType.TP_RedPen, pPerson.Profile.RedPenProfile, 2, 1);
                SetToolButton(GuiCommandType.TP_BluePen, pPerson.Profile.BluePenProfile, 2, 0);

                SetToolButton(GuiCommandType.TP_GreenPen, pPerson.Profile.GreenPenProfile, 3, 2);
                SetToolButton(GuiCommandType.TP_FancyPen, pPerson.Profile.FancyPenProfile, 3, 1);
                SetToolButton(GuiCommandType.TP_Highlighter, pPerson.Profile.HighlighterProfile, 3, 0);

                SetToolButton(GuiCommandType.TP_Redo, null, 4, 2);
                SetToolButton(GuiCommandType.TP_Undo, null, 4, 1);
                SetToolButton(GuiCommandType.TP_Eraser, pPerson.Profile.EraserProfile, 4, 0);

                SetToolButton(GuiCommandType.TP_Copy, null, 5, 2);
                SetToolButton(GuiCommandType.TP_PasteAsNew, null, 5, 1);
                SetToolButton(GuiCommandType.FingerToolsPasteToSelection, null, 5, 0);

                SetToolButton(GuiCommandType.FingerToolsRemoteMouse, null, 6, 2);
                SetToolButton(GuiCommandType.FingerToolsTouchPoint, null, 6, 1);
                SetToolButton(GuiCommandType.FingerToolsSendRemoteMessage, null, 6, 0);

                SetToolButton(GuiCommandType.FingerToolsTimerFlat, null, 7, 2);
                SetToolButton(GuiCommandType.FingerToolsStetoscope, null, 7, 1);
                SetToolButton(GuiCommandType.FingerToolsLeftArrowNext, null, 7, 0);

                SetToolButton(GuiCommandType.FingerToolsMagnifierFlat, null, 8, 2);
                SetToolButton(GuiCommandType.FingerToolsOnScreenKeyboard, null, 8, 1);
                SetToolButton(GuiCommandType.FingerToolsRunTools, ((PersonProfile)pPerson.Profile).ApplicationLauncherProfile, 8, 0, 0, 3);

                SetToolButton(GuiCommandType.FingerToolsFullScreen, null, 9, 2);
                SetToolButton(GuiCommandType.FingerToolsWindowMode, null, 9, 1);
                SetToolButton(GuiCommandType.FingerToolsClosing, null, 9, 0);
            }
            else
            {

                // Left-to-right layout: the rows hold the same buttons as the mirrored branch,
                // with column 0 on the left.
                m_changeSizeButton = SetToolButton(GuiCommandType.FingerToolsSettings, null, 0, 0);
                SetToolButton(GuiCommandType.FingerToolsFile, null, 0, 1);
                SetToolButton(GuiCommandType.TP_HELP, null, 0, 2);

                SetToolButton(GuiCommandType.TP_GPLines, pPerson.Profile.LineProfile, 1, 0);
                SetToolButton(GuiCommandType.TP_GP, pPerson.Profile.ShapeProfile, 1, 1, 3);
                SetToolButton(GuiCommandType.TP_TextItems, null, 1, 2);

                SetToolButton(GuiCommandType.TP_BlackPen, pPerson.Profile.BlackPenProfile, 2, 0);
                SetToolButton(GuiCommandType.TP_RedPen, pPerson.Profile.RedPenProfile, 2, 1);
                SetToolButton(GuiCommandType.TP_BluePen, pPerson.Profile.BluePenProfile, 2, 2);

                SetToolButton(GuiCommandType.TP_GreenPen, pPerson.Profile.GreenPenProfile, 3, 0);
                SetToolButton(GuiCommandType.TP_FancyPen, pPerson.Profile.FancyPenProfile, 3, 1);
                SetToolButton(GuiCommandType.TP_Highlighter, pPerson.Profile.HighlighterProfile, 3, 2);

                SetToolButton(GuiCommandType.TP_Redo, null, 4, 0);
                SetToolButton(GuiCommandType.TP_Undo, null, 4, 1);
                SetToolButton(GuiCommandType.TP_Eraser, pPerson.Profile.EraserProfile, 4, 2);

                SetToolButton(GuiCommandType.TP_Copy, null, 5, 0);
                SetToolButton(GuiCommandType.TP_PasteAsNew, null, 5, 1);
                SetToolButton(GuiCommandType.FingerToolsPasteToSelection, null, 5, 2);

                SetToolButton(GuiCommandType.FingerToolsRemoteMouse, null, 6, 0);
                SetToolButton(GuiCommandType.FingerToolsTouchPoint, null, 6, 1);
                SetToolButton(GuiCommandType.FingerToolsSendRemoteMessage, null, 6, 2);

                SetToolButton(GuiCommandType.FingerToolsTimerFlat, null, 7, 0);
                SetToolButton(GuiCommandType.FingerToolsStetoscope, null, 7, 1);
                SetToolButton(GuiCommandType.FingerToolsLeftArrowNext, null, 7, 2);

                SetToolButton(GuiCommandType.FingerToolsMagnifierFlat, null, 8, 0);
                SetToolButton(GuiCommandType.FingerToolsOnScreenKeyboard, null, 8, 1);
                SetToolButton(GuiCommandType.FingerToolsRunTools, ((PersonProfile)pPerson.Profile).ApplicationLauncherProfile, 8, 2, 0, 3);

                SetToolButton(GuiCommandType.FingerToolsFullScreen, null, 9, 0);
                SetToolButton(GuiCommandType.FingerToolsWindowMode, null, 9, 1);
                SetToolButton(GuiCommandType.FingerToolsClosing, null, 9, 2);
            }


            // Rows 1 to 4 hold line, shape and text tools, the four pens, the fancy pen and
            // highlighter, and redo, undo and eraser. Only these rows are hidden in compact mode,
            // so the file, help, clipboard and window buttons stay reachable.
            m_optionalRows.AddRange(new[] { 1, 2, 3, 4 });

            // The main grid is sized before check states and hide rules are applied, because it
            // uses the full-size layout that m_isFullSize starts with.
            InitMainGridSizes();

            InitToolButtonsCheckState();

            SetHidePaletteRules();
        }

        #endregion constructor

        /// <summary>
        /// The setter re-lays out the palette every time it runs, even when the value does not
        /// change. Each call therefore hides and shows the palette.
        /// </summary>
        public bool IsFullSize
        {
            get { return m_isFullSize; }
            set
            {
                m_isFullSize = value;
                SetOptionalButtonsVisible(m_isFullSize);
            }
        }

        /// <summary>
        /// Runs with the palette hidden, so row heights, sizes and images change before it becomes
        /// visible again. In compact mode the optional rows get height 0, which removes them from
        /// the layout. In full mode they share the remaining space as star rows.
        /// </summary>
        private void SetOptionalButtonsVisible(bool visible)
        {
            HidePalette();
            GridLength gridHeight;
            if (visible)
            {
                gridHeight = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                gridHeight = new GridLength(0);
                // When shrinking, the text items command is clicked virtually, because its button
                // sits in row 1 and is about to be hidden.
                VirtualClick(GuiCommandType.TP_TextItems);
            }
            // Only the listed optional rows change height; rows 0 and 5 to 9 keep the heights they
            // already had.
            foreach (int rowIndex in m_optionalRows)
            {
                toolGrid.RowDefinitions[rowIndex].Height = gridHeight;
            }

            UpdatePaletteSizes();
            SetChangeSizeButtonImage();
            ShowPalette();
        }

        public override void UpdatePaletteSizes()
        {
            InitCellSize();
            UpdateBackground();

            // With the current constants, the full size gives 10 rows and the compact size gives
            // 10 - 4 = 6 rows, which is the count passed to CorrectToolGridSizes.
            int rowsCount = m_isFullSize ? RowsCount : RowsCount - m_optionalRows.Count;
            CorrectToolGridSizes(rowsCount, ColumsCount);

            InitMainGridSizes();
        }

        /// <summary>
        /// Chooses the background from three flags: general or kid profile, full or compact size,
        /// and small or normal icons. Full size uses the 30 images and compact size uses the 18
        /// images; names ending in _s are the small-icon variants.
        /// </summary>
        protected override void UpdateBackground()
        {
            base.UpdateBackground();

            bool isSmallIcon = m_person.Profile.SettingsOfMenuProfile.IsSmall;
            bool isGeneral = m_person.Profile.SettingsOfMenuProfile.IsGeneral;

            ImageBrush imgBrush = new ImageBrush();
            System.Drawing.Image imgScaledDown = Properties.Resources.bed_30_s;
            System.Drawing.Image img = Properties.Resources.bed_30;

            // Each branch replaces only the image the brush will actually use (the small one when
            // isSmallIcon is true, otherwise the normal one) and calls SetRightToLeft on it. The
            // other variable keeps its default.
            if (isGeneral)
            {
                if (IsFullSize == true)
                {
                    if (isSmallIcon == true)
                    {
                        imgScaledDown = Properties.Resources.bed_30_s;
                        imgScaledDown.SetRightToLeft();
                    }
                    else
                    {
                        img = Properties.Resources.bed_30;
                        img.SetRightToLeft();
                    }
                }
                else
                {
                    if (isSmallIcon == true)
                    {
                        imgScaledDown = Properties.Resources.bed_18_s;
                        imgScaledDown.SetRightToLeft();
                    }
                    else
                    {
                        img = Properties.Resources.bed_18;
                        img.SetRightToLeft();
                    }
                }
            }
            else
            {
                if (IsFullSize == true)
                {
                    if (isSmallIcon == true)
                    {
                        imgScaledDown = Properties.Resources.bed_30_kid_s;
                        imgScaledDown.SetRightToLeft();
                    }
                    else
                    {
                        img = Properties.Resources.bed_30_kid;
                        img.SetRightToLeft();
                    }
                }
                else
                {
                    if (isSmallIcon == true)
                    {
                        imgScaledDown = Properties.Resources.bed_18_kid_s;
                        imgScaledDown.SetRightToLeft();
                    }
                    else
                    {
                        img = Properties.Resources.bed_18_kid;
                        img.SetRightToLeft();
                    }
                }
            }
            // The brush takes the small or normal image according to isSmallIcon, so the branch
            // above must have prepared that same variable.
            imgBrush.ImageSource = isSmallIcon ? imgScaledDown.ConvertImageToWPF() : img.ConvertImageToWPF();
            backgroundBorder.Background = imgBrush;
        }

        /// <summary>
        /// Loads four icons into the settings command: small, normal, small kid and normal kid. The
        /// set is the reverse of the background: full size uses the 18 menu icons and compact size
        /// uses the 30 ones. Under a right-to-left locale the _arabic variants are used. The button
        /// is then repainted from the command.
        /// </summary>
        public void SetChangeSizeButtonImage()
        {
            IGuiCommand sizeCommand = m_person.GuiCommandManager.GetCommand(GuiCommandType.FingerToolsSettings);

        if(Locale.IsRightToLeft)
            {
                if (IsFullSize == true)
                {
                    sizeCommand.InitIcons(Properties.Resources.menu_18_s_arabic, Properties.Resources.menu_18_arabic,
                                            Properties.Resources.menu_18_s_kid_arabic, Properties.Resources.menu_18_kid_arabic);
                }
                else
                {
                    sizeCommand.InitIcons(Properties.Resources.menu_30_s_arabic, Properties.Resources.menu_30_arabic,
                                            Properties.Resources.menu_30_s_kid_arabic, Properties.Resources.menu_30_kid_arabic);
                }
    
           }
           else
            {
                if (IsFullSize == true)
                {
                    sizeCommand.InitIcons(Properties.Resources.menu_18_s, Properties.Resources.menu_18,
                                            Properties.Resources.menu_18_s_kid, Properties.Resources.menu_18_kid);
                }
                else
                {
                    sizeCommand.InitIcons(Properties.Resources.menu_30_s, Properties.Resources.menu_30,
                                            Properties.Resources.menu_30_s_kid, Properties.Resources.menu_30_kid);
                }
            }

            // Without this call the button would keep its old image, because InitIcons only
            // changes the command.
            UpdateButtonImage(m_changeSizeButton, sizeCommand);
        }

        /// <summary>
        /// Each rule pairs a command with the way the palette hides after it runs. One-shot actions
        /// (help, undo, redo, text, copy, window and utility commands) uncheck command buttons. The
        /// drawing tools, eraser and run-tools button uncheck child buttons.
        /// </summary>
        protected override void SetHidePaletteRules()
        {

            // A command with no rule in this list does not hide the palette when it runs, as with
            // the settings and file buttons.
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_HELP, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_Redo, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_Undo, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_TextItems, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_Copy, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsSendRemoteMessage, HideRules.ShouldUncheckCommandButtons));

            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsTimerFlat, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsStetoscope, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsMagnifierFlat, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsLeftArrowNext, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsOnScreenKeyboard, HideRules.ShouldUncheckCommandButtons));

            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsFullScreen, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsWindowMode, HideRules.ShouldUncheckCommandButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsClosing, HideRules.ShouldUncheckCommandButtons));

            //--------------- Checked ----------------
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_BlackPen, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_BluePen, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_GreenPen, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_RedPen, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_Highlighter, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_FancyPen, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_GPLines, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_GP, HideRules.ShouldUncheckChildButtons));
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.TP_Eraser, HideRules.ShouldUncheckChildButtons));
            // The run-tools button uses the same rule as the pens, so it is handled like a checked
            // tool.
            m_hidePaletteRulesList.Add(new PaletteHideInfo(GuiCommandType.FingerToolsRunTools, HideRules.ShouldUncheckChildButtons));
        }
    }
}
