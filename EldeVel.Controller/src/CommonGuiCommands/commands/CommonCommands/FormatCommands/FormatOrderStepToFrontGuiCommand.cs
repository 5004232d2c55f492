/*
 * Carries out the bring-forward toolbar action. Execute takes the active view's current selection,
 * packs it into an OrderMoveToFront formatting command, and hands it to the command manager, which
 * applies it to the selection. Nothing happens when there is no controller or nothing is selected.
 * In the Teacher application the controller's active view is redrawn afterwards.
 */
using System.Drawing;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.Configuration;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /// <summary>
    /// This command brings all selected objects to front.
    /// </summary>
    public sealed class FormatOrderStepToFrontGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        /// <summary>
        /// Initializes new instance of <see cref="FormatOrderStepToFrontGuiCommand"/> object instance.
        /// </summary>
        /// <param name="pPerson">Parameter describes which person sent the command.</param>
        /// <param name="pController">IController object instance.</param>
        public FormatOrderStepToFrontGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.OrderStepToFront, Locale.BringToForward)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        public override void Execute()
        {
            if (m_Controller != null)
            {
                // The selection is read again for the parameters below, so the packed list is
                // whatever the view holds at that moment.
                if (m_Controller.ActiveView.GetSelection().Count != 0)
                {
                    // OrderMoveToFront is passed both as the main command type and in the
                    // secondary slot.
                    var commandParams = new GetCommandParams(CommandType.OrderMoveToFront, CommandStyle.Formatting,
                                                             m_Controller.ActiveView.GetSelection(),
                                                             CommandType.OrderMoveToFront, m_Controller);
                    CommandManager.Instance.ModifySelection(commandParams, PointF.Empty, PointF.Empty, true, m_Controller);
                    // Other application types get no explicit redraw from this command.
                    if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Teacher)
                    {
                        ServiceManager.GetController().ActiveView.UpdateView();
                    }
                }
            }
        }
    }
}
