/*
 * Ctrl+U command that acts on the active view's current selection. It does nothing when there is
 * no controller or the selection is empty.
 */
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.ToolPalette;
using EldeVel.Model.Profiler;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatUngroupGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public FormatUngroupGuiCommand(IPerson pPerson, IController pController) :
            base(pPerson, GuiCommandType.Ungroup, Locale.Ungroup)
        {
            Shortcut = Shortcut.CtrlU;
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null && m_Controller.ActiveView.GetSelection().Count > 0)
            {
                // The parameters pair CommandType.Group with CommandStyle.ResultIsEnum and the
                // current selection. ModifySelection applies them with both points empty.
                var myParameters = new GetCommandParams(CommandType.Group, CommandStyle.ResultIsEnum, m_Controller.ActiveView.GetSelection(), null, m_Controller);
                CommandManager.Instance.ModifySelection(myParameters, PointF.Empty, PointF.Empty, true, m_Controller);

                // Only OrtusTT builds redraw the active view explicitly here. Other application
                // types get no redraw from this method.
                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.OrtusTT)
                {
                    m_Controller.ActiveView.UpdateView();
                }
            }
        }
    }
}
