/*
 * Toggles the main form's zoom toolbar and saves the toolbar layout along with the main form's
 * position.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
    internal sealed class ZoomToolBarGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly MainForm m_MainForm;

        public ZoomToolBarGuiCommand(IPerson pPerson, MainForm pForm, bool pIsChecked)
            : base(pPerson, GuiCommandType.ZoomToolBar, Locale.ZoomToolbar, pIsChecked)
        {
            m_MainForm = pForm;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            // The flag is flipped first, so ShowControl receives the new state: shown when
            // checked, hidden when unchecked.
            Checked = !Checked;
            ToolBarManager.Instance.ShowControl(ToolBarManager.MainFormZoomToolbar, Checked, true);
            ToolBarManager.Instance.Save(m_MainForm.Location);
        }
    }
}
