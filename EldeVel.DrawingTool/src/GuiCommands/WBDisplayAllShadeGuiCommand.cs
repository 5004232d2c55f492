/*
 * Shows every shaded object by running the ShadeOnShadedSelectAll model command at once through
 * the shared CommandManager on this command's controller.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using System.Drawing;

namespace EldeVel.DrawingTool.GuiCommands
{
    public sealed class WBDisplayAllShadeGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public WBDisplayAllShadeGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.DisplayAllShade, Locale.DisplayAllShade)
        {
            m_Controller = pController;
        }
        public override void Execute()
        {
            // The parameter is null and both points are empty; only the command type and the
            // controller are supplied.
            CommandManager.Instance.ExecuteImmediately(CommandType.ShadeOnShadedSelectAll, null, PointF.Empty, PointF.Empty, m_Controller);
        }
    }
}
