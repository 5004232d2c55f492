/*
 * Cuts the active document's selection to the clipboard through ClipboardProccesing when
 * triggered, for example by Ctrl+X, then updates which related commands are enabled.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.Windows.Forms;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Represents class that rules really 'cut' command.
    /// </summary>
    sealed class CutGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        /// <summary>
        /// The same person passed to the base, kept so its GuiCommandManager can be reached.
        /// </summary>
        private readonly IPerson m_Person;
        /// <summary>
        /// Class constructor.
        /// </summary>
        public CutGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Cut, Locale.Cut)
        {
            Shortcut = Shortcut.CtrlX;
            m_Controller = pController;
            m_Person = pPerson;
        }

        #region Overrides of AbstractGuiCommand

        public override void Execute()
        {
            IGuiCommandManager pGuiMgr = m_Person.GuiCommandManager;
            ClipboardProccesing.Instance.Cut(m_Controller, m_Controller.GetDocument());
            // Once Cut returns, Cut and Delete are disabled, and Paste and CutFromFile enabled:
            // the clipboard holds what was cut.
            pGuiMgr.EnableCommand(GuiCommandType.Cut, false);
            pGuiMgr.EnableCommand(GuiCommandType.Delete, false);
            pGuiMgr.EnableCommand(GuiCommandType.Paste, true);
            pGuiMgr.EnableCommand(GuiCommandType.CutFromFile, true);
        }

        #endregion
    }
}
