/*
 * Sends the active view's selected objects to the back as a GUI command, using the shared command
 * manager.
 */
using System.Drawing;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatOrderToBackGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public FormatOrderToBackGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatOrderToBack, Locale.SendToBack)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            // Nothing happens when there is no controller or when the active view has nothing
            // selected.
            if (m_Controller != null && m_Controller.ActiveView.GetSelection().Count > 0)
            {
                // The selection is read again here and passed with OrderToBack as the command
                // type, and the command manager applies it to the selected objects.
                GetCommandParams getCommandParams = new GetCommandParams(CommandType.OrderToBack, CommandStyle.Undefined, m_Controller.ActiveView.GetSelection(), CommandType.OrderToBack, m_Controller);
                CommandManager.Instance.ModifySelection(getCommandParams, PointF.Empty, PointF.Empty, true, m_Controller);
                // For the Bradanov4 application type the view is redrawn explicitly, through the
                // controller from the service manager rather than the one given to the
                // constructor.
                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Bradanov4)
                    SingletonRepository.ServiceManager.GetController().ActiveView.UpdateView();
            }
        }
    }
}
