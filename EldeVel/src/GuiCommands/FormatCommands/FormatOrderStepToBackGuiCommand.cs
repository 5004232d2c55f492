/*
 * Sends the selected objects one step backward by calling ModifySelection with
 * CommandType.SendBackward. Nothing happens without a controller or with an empty selection.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;



namespace EldeVel.GuiCommands.FormatCommands
{
    internal sealed class FormatOrderStepToBackGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        public FormatOrderStepToBackGuiCommand(IController pController) : base(GuiCommandManager.CommandNames.SendBackward, Locale.SendBackward)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
           
            if ((m_Controller != null)
                && (m_Controller.Selection.Count != 0))
            {
                // SendBackward is passed both as the command and as the second argument. The last
                // flag is false here, whereas the step-to-front command passes true.
                m_Controller.ModifySelection(CommandType.SendBackward, CommandType.SendBackward, 0f, 0f, 0f, 0f,false);
            }
        }
    }
}
