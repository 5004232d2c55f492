/*
 * Implements the Ctrl+V paste command. When the clipboard holds content the current document can
 * take, it pastes into the main control of whichever window is active, the full-screen form or the
 * main form. Painting on the active view's engine is turned off for the paste and turned back on
 * afterwards.
 */
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    ///   Pasting data from buffer to screen
    /// </summary>
    internal sealed class PasteGuiCommand : AbstractGuiCommand
    {
        #region Construction

        public PasteGuiCommand(IPerson pPerson, IController pController, MainForm pMainForm, FullScreenForm pFullScreenForm)
            : base(pPerson,
            GuiCommandType.Paste, Locale.Paste)
        {
            Shortcut = Shortcut.CtrlV;
            m_MainForm = pMainForm;
            m_Controller = pController;
            m_FullScreenForm = pFullScreenForm;

            // The command starts disabled.
            Enabled = false;
        }
        #endregion

        #region Members

        public override void Execute()
        {
            // Nothing happens when the clipboard content cannot be pasted into the document.
            if (true == ClipboardProccesing.Instance.CanPasteFromClipboard(m_Controller.GetDocument()))
            {
                m_Controller.ActiveView.Engine.CanPaint = false;
                MainControl pControl;
                // The static full-screen flag picks which form supplies the target control.
                if (false == FullScreenGuiCommand.IsfullScreen)
                    pControl = m_MainForm.GetMainControl();
                else
                    pControl = m_FullScreenForm.GetMainControl();
                
                ClipboardProccesing.Instance.Paste(pControl, m_Controller, m_Controller.GetDocument());
                m_Controller.ActiveView.Engine.CanPaint = true;
            }
        }

        #endregion

        #region Data	

        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        private readonly FullScreenForm m_FullScreenForm;

        #endregion
    }

}
