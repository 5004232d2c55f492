/*
 * Moves the active view's selected objects one step back in z-order by passing an OrderLower
 * command to CommandManager.ModifySelection, then refreshes the view in the Classic application
 * type.
 */
using System;

using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /// <summary>
    /// GUI-Command to make all selected objects one step further in z-order.
    /// </summary>
    public sealed class FormatOrderStepToBackGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Source of the selection; when it is null, Execute does nothing.
        /// </summary>
        private readonly IController m_Controller;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">IPerson</param>
        /// <param name="pController">IController</param>
        public FormatOrderStepToBackGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatOrderStepToBack, Locale.SendBackward)
        {
            m_Controller = pController;
        }


        /// <inherit />
        public override void Execute()
        {
            // An empty selection also makes the command do nothing; unlike the lock commands, this
            // one has no checked state to set.
            if (m_Controller != null &&
                0 != m_Controller.ActiveView.GetSelection().Count)
            {
                // OrderLower appears both as the command type and as the fourth argument, the slot
                // the lock commands fill with a LockMode.
                var cmdParams = new GetCommandParams(CommandType.OrderLower,
                                                                  CommandStyle.Add,
                                                                  m_Controller.ActiveView.GetSelection(),
                                                                  CommandType.OrderLower,
                                                                  m_Controller);

                // Passes false for the flag that the lock and unlock commands pass as true.
                CommandManager.Instance.ModifySelection(cmdParams, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, false, m_Controller);

                // The refresh happens only for the Classic application type.
                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Classic)
                {
                    // update the view to display changes
                    ServiceManager.GetController().ActiveView.UpdateView();
                }
            }
        }
    }
}
