/*
 * Unlocks every locked object in the active view: it first asks the view to select all locked
 * objects, then sends a LockTo command with LockMode.Unlocked for that selection to
 * CommandManager.ModifySelection. The radio command is marked checked at the end whether or not
 * anything was unlocked.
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
    /// Unlock command - remove the lock.
    /// </summary>
    public sealed class FormatFixUnlockAllGuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">IPerson</param>
        /// <param name="pController">IController</param>
        public FormatFixUnlockAllGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatFixUnlockAll, Locale.Unlock)
        {
            m_Controller = pController;
        }

        /// <inherit />
        public override void Execute()
        {
            if (m_Controller != null)
            {
                // Runs before the count check, so the selection tested and passed below is
                // whatever this call leaves selected.
                m_Controller.ActiveView.SelectAllLockObj();

                // If the selection is empty after that call, no command is sent.
                if (0 != m_Controller.ActiveView.GetSelection().Count)
                {
                    GetCommandParams cmdParams = new GetCommandParams(CommandType.LockTo,
                                                                      CommandStyle.Add,
                                                                      m_Controller.ActiveView.GetSelection(),
                                                                      LockMode.Unlocked,
                                                                      m_Controller);

                    // Both points are PointF.Empty since nothing moves; the flag matches the one
                    // the lock-in-place command passes.
                    CommandManager.Instance.ModifySelection(cmdParams, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, true, m_Controller);

                    if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Classic)
                    {
                        // update the view to display changes
                        ServiceManager.GetController().ActiveView.UpdateView();
                    }
                }
            }

            // Set even when the controller is null or nothing was selected.
            Checked = true;
        }
    }
}
