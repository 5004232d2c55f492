/*
 * Groups the active view's current selection through the command manager when the command runs,
 * bound to Ctrl+G. It does nothing without a controller or with an empty selection, and it redraws
 * the view afterwards only for the pen application type.
 */
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /// <summary>
    /// Command initiating group of selected objects.
    /// </summary>
    public sealed class FormatGroupGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public FormatGroupGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.Group, Locale.Group)
        {
            Shortcut = Shortcut.CtrlG;
            m_Controller = pController;
        }
        /// <summary>
		/// Groups selected objects.
		/// </summary>
		public override void Execute()
        {
            // A null controller or an empty selection makes the command a no-op, so pressing
            // Ctrl+G with nothing selected changes nothing.
            if (m_Controller != null && m_Controller.ActiveView.GetSelection().Count > 0)
            {
                var lCommandParams = new GetCommandParams(CommandType.Group, CommandStyle.Default, m_Controller.ActiveView.GetSelection(), null, m_Controller);
                CommandManager.Instance.ModifySelection(lCommandParams, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, true, m_Controller);
                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Pen)
                {
                    m_Controller.ActiveView.UpdateView();
                }
            }
        }
    }
}
