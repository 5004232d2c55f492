/*
 * Unlock command, registered under the LOCK command type, that sets every selected object's lock
 * mode to None. It uses an immediate hierarchical ModifyLocks command through the command manager.
 */
using System.Drawing;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatFixUnlockGuiCommand : AbstractGuiRadioCommand
    {
        private readonly IController m_Controller;

        public FormatFixUnlockGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.LOCK, Locale.Unlock)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // With an empty selection or a null controller no command is issued.
                if (m_Controller.ActiveView.GetSelection().Count > 0)
                {
                    var getCommandParams = new GetCommandParams(CommandType.ModifyLocks,
                                          CommandStyle.ImmediateHierarchical,
                                          m_Controller.ActiveView.GetSelection(),
                                          LockMode.None,
                                          m_Controller);
                    // The two empty points and false are passed unchanged to ModifySelection. The
                    // announcement app then also refreshes the active view.
                    CommandManager.Instance.ModifySelection(getCommandParams, PointF.Empty, PointF.Empty, false, m_Controller);

                    if (GlobalSettings.AppType == GlobalSettings.ApplicationType.INTERACTIVE_ANNOUNCEMENT_APP)
                        ServiceManager.GetController().ActiveView.UpdateView();
                }
            }
            // Checked becomes true on every call, including when nothing was unlocked.
            Checked = true;
        }
    }
}
