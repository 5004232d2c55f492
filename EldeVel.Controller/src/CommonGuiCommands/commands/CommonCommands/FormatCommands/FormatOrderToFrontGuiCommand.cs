/*
 * Brings the selected objects to the front by passing OrderToFront to the controller's
 * ModifySelection. This is a plain command rather than a radio one, so unlike the lock-status
 * command it sets no checked state.
 */
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatOrderToFrontGuiCommand : AbstractGuiCommand
    {
        private readonly BaseController m_Controller;

        public FormatOrderToFrontGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatOrderToFront, Locale.BringToFront)
        {
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // An empty selection leaves the document untouched.
                if (m_Controller.Selection.Count != 0)
                {
                    m_Controller.ModifySelection(CommandType.OrderToFront, CommandType.OrderToFront, 0f, 0f, 0f, 0f, true);
                }
            }
        }
    }
}
