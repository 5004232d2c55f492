/*
 * Copies the active document's selection through the shared ClipboardProccesing instance and then
 * enables the Paste command, so Paste can act on what was just copied.
 */
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    internal sealed class CopyGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Presenter;
        private readonly IPerson m_Person;

        public CopyGuiCommand(IPerson pPerson, IController pPresenter)
            : base(pPerson, GuiCommandType.Copy, Locale.Copy)
        {
            // Ctrl+C is bound here; the base constructor only receives the type and caption.
            Shortcut = Shortcut.CtrlC;
            m_Presenter = pPresenter;
            // The person is kept because Execute uses its GuiCommandManager to reach the Paste
            // command.
            m_Person = pPerson;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            // copy to buffer
            ClipboardProccesing.Instance.Copy(m_Presenter, m_Presenter.GetDocument());
            // make paste command enabled
            m_Person.GuiCommandManager.GetCommand(GuiCommandType.Paste).Enabled = true;
        }
    }
}
