/*
 * Sends the selected objects to the back by passing OrderToBack to the controller's
 * ModifySelection. It does nothing without a controller or when the selection is empty.
 */
using CommonGuiCommands.@base;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.GuiCommands.FormatCommands
{
    internal sealed class FormatOrderToBackGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public FormatOrderToBackGuiCommand(IController pController)
            : base(EldeVel.GuiCommands.EldeVelCommandManager.EBGuiCommandManager.CommandNames.FormatOrderToBack, Locale.SendToBack)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                if (m_Controller.Selection.Count != 0)
                {
                    // The second argument, which the lock command fills with a LockMode, repeats
                    // OrderToBack here.
                    m_Controller.ModifySelection(CommandType.OrderToBack, CommandType.OrderToBack, 0f, 0f, 0f, 0f, true);
                }
            }
        }
    }
}
