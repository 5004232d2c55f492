/*
 * Applies a keep-original-position lock to the active view's current selection through
 * CommandManager.ModifySelection, then marks this radio command as checked. The lock is sent as a
 * LockTo command with LockMode.KeepOriginal, the same shape the unlock-all command uses with
 * LockMode.Unlocked.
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
    /// Lock in place command - keep original position.
    /// </summary>
    public sealed class FormatFixLockInPlaceGuiCommand : AbstractGuiRadioCommand
    {
        /// <summary>
        /// Controller whose active view supplies the selection; a null controller makes Execute
        /// skip the lock step.
        /// </summary>
        private readonly IController m_Controller;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPerson">IPerson</param>
        /// <param name="pController">IController</param>
        public FormatFixLockInPlaceGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatFixLockInPlace, Locale.LockInPlace)
        {
            m_Controller = pController;
        }


        /// <inherit />
        public override void Execute()
        {
            // Nothing is locked when there is no controller or the selection is empty.
            if (m_Controller != null && 0 != m_Controller.ActiveView.GetSelection().Count)
            {
                GetCommandParams cmdParams = new GetCommandParams(CommandType.LockTo,
                                                                  CommandStyle.Add,
                                                                  m_Controller.ActiveView.GetSelection(),
                                                                  LockMode.KeepOriginal,
                                                                  m_Controller);

                // Both points are PointF.Empty because locking moves nothing; the flag passed is
                // true, as in the unlock command.
                CommandManager.Instance.ModifySelection(cmdParams, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, true, m_Controller);
                
                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Classic)
                {
                    // update the view to display changes
                    ServiceManager.GetController().ActiveView.UpdateView();
                }
            }

            // Runs on every call, so the radio command shows as checked even when nothing was
            // locked.
            Checked = true;
        }
    }
}
