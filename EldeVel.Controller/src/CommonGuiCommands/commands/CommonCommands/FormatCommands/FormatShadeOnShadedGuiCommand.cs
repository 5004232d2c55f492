/*
 * Turns shading on for the active view's current selection by passing a FormatShade request to the
 * shared CommandManager, then marks the command as checked.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatShadeOnShadedGuiCommand : AbstractGuiCheckableCommand
    {
        /// <summary>
        /// May be null, and then Execute does nothing at all, not even setting Checked.
        /// </summary>
        private readonly IController m_Controller;

        public FormatShadeOnShadedGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatShadeOnShaded, Locale.OnS)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                // An empty selection skips the modify call, but the command is still marked as
                // checked below.
                if (m_Controller.ActiveView.GetSelection().Count != 0)
                {
                    // GetSelection is called again here instead of reusing the result of the count
                    // check above.
                    var args = new GetCommandParams(CommandType.FormatShade, CommandStyle.Grapefruit,
                        m_Controller.ActiveView.GetSelection(), ShadeType.On, m_Controller);
                    CommandManager.Instance.ModifySelection(args, System.Drawing.PointF.Empty,
                        System.Drawing.PointF.Empty, false, m_Controller);
                }

                Checked = true;
            }
        }
    }
}
