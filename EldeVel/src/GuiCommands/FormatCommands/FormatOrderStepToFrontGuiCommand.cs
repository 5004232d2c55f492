/*
 * Moves the selected objects one step forward through ModifySelection with
 * CommandType.BringToForward. It uses the same null-controller and empty-selection guard as the
 * other format commands.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands.FormatCommands
{
    internal sealed class FormatOrderStepToFrontGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        public FormatOrderStepToFrontGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.BringToForward, Locale.BringToForward)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {

            if ((m_Controller != null)
                && (m_Controller.Selection.Count != 0))
            {
                // The command type is repeated as the second argument. The last flag is true here
                // but false for the step-to-back command.
                m_Controller.ModifySelection(CommandType.BringToForward, CommandType.BringToForward, 0f, 0f, 0f, 0f,true);
            }
        }
    }
}
