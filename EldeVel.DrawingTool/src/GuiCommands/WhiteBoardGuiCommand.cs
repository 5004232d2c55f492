/*
 * Toggles between whiteboard mode (checked) and transparent overlay mode (unchecked) as a
 * checkable GUI command. The Checked setter remembers the page index of the mode being left and
 * returns to the page last shown in the mode being entered, so each mode keeps its own position.
 * OnCheckedChanged then brings the page commands, the whiteboard tool palette and the active view
 * in line with the new mode.
 */
#region using
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using PWB_GuiCommands = EldeVel.Localization.Locale;
using EldeVel.Model;
using EldeVel.Graphics;
using EldeVel.View;
using System.Windows.Forms;
using SingletonRepository = EldeVel.Model.SingletonRepository;

#endregion

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class WhiteBoardGuiCommand : AbstractGuiCheckableCommand
    {
        public const Int32 WHITE_BOARD_PAGES_COUNT = 10;

        private readonly IController m_Controller;

        #region WB画面保存しているかどうかを判断する変数を追加
        /// <summary>
        /// Static, so one flag is shared by all instances; it starts true and is read or written
        /// only through IsWBSaved.
        /// </summary>
        private static Boolean m_IsWBSaved = true;
        #endregion

        /// <summary>
        /// Both remembered indexes start at 0, so the first switch into whiteboard mode opens page
        /// index 0.
        /// </summary>
        private Int32 m_LastPageofTransparent;
        private Int32 m_LastPageOfWhiteBoard;

        public WhiteBoardGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.WhiteBackground, PWB_GuiCommands.DTWhiteBackground)
        {
            this.m_Controller = pController;
        }

        public override Boolean Checked
        {
            set
            {
                // Setting the value it already has does nothing, so pages are never switched
                // twice.
                if (this.Checked != value)
                {
                    if (this.Checked)
                    {
                        // Leaving whiteboard mode: the index is captured before base.Checked
                        // changes, so it records the whiteboard page; then the last overlay page
                        // is restored.
                        m_LastPageOfWhiteBoard = m_Controller.GetCurrentPageIndex();
                        base.Checked = value;
                        m_Controller.SetCurrentPage(m_LastPageofTransparent);
                    }
                    else
                    {
                        // Entering whiteboard mode is wrapped in start and end notifications to
                        // the layered form, around the index capture, the state change and the
                        // page switch.
                        WindowsRegister.Instance.GetLayeredForm().OnStartWhiteBoardModeChanging();
                        m_LastPageofTransparent = m_Controller.GetCurrentPageIndex();
                        base.Checked = value;
                        m_Controller.SetCurrentPage(m_LastPageOfWhiteBoard);
                        WindowsRegister.Instance.GetLayeredForm().OnEndWhiteBoardModeChanging();
                    }
                }
            }
        }


        public static Boolean IsWBSaved
        {
            get { return m_IsWBSaved; }

            set { m_IsWBSaved = value; }
        }

 
        protected override void OnCheckedChanged(EventArgs pEventArgs)
        {
            // New page and delete page stay disabled for as long as whiteboard mode is on.
            base.Person.GuiCommandManager.EnableCommand(GuiCommandType.NewPage, !this.Checked);
            base.Person.GuiCommandManager.EnableCommand(GuiCommandType.DeletePage, !this.Checked);
            IToolPalettesForm toolPalettesForm = SingletonRepository.ServiceManager.GetToolPalettesForm();
            if (toolPalettesForm != null)
            {
                System.Windows.Window toolPalette = toolPalettesForm.GetWBToolPalette();
                if (toolPalette != null)
                {
                    // The palette is visible only in whiteboard mode and is hidden rather than
                    // collapsed otherwise; this step is skipped when the form or the palette is
                    // absent.
                    EldeVel.DrawingTool.Utility.SetWindowVisible(toolPalette, this.Checked);
                }
            }
            this.m_Controller.ActiveView.OnModeChanged(this.Person.Mode);
            // The base notification comes last, after the commands, the palette and the view
            // already reflect the new state.
            base.OnCheckedChanged(pEventArgs);
        }
    }
}
