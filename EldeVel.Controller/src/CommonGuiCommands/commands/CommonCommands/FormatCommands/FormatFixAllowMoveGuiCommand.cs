/*
 * Applies a lock status to each selected object and then marks this radio command as checked. The
 * controller arrives as an IController and is cast to BaseController, the type on which
 * ModifySelection is called.
 */
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatFixAllowMoveGuiCommand : AbstractGuiRadioCommand
    {
        private readonly BaseController m_Controller;

        public FormatFixAllowMoveGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatFixAllowMove, Locale.AllowMove)
        {
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // With an empty selection or no controller nothing is modified, but Checked is
                // still set below.
                if (m_Controller.Selection.Count != 0)
                {
                    m_Controller.ModifySelection(CommandType.LockStatus, LockMode.AllowResize, 0f, 0f, 0f, 0f, true);
                }
            }

            this.Checked = true;
        }
    }
}
