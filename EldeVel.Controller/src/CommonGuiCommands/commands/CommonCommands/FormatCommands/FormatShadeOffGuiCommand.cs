/*
 * Turns shading off on the selected objects by sending an attribute-change request to the
 * controller, then marks this checkable command as checked.
 */
#region Using
using EldeVel.Controller.CommonGuiCommands.Base;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Localization;
#endregion
namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatShadeOffGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly BaseController m_Controller;
        public FormatShadeOffGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatShadeOff, Locale.Off)
        {
            // The cast throws if the controller is not a BaseController; a null controller passes
            // through, which is why Execute tests for null.
            this.m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
          
            if (m_Controller != null && m_Controller.Selection.Count != 0)
            {
                m_Controller.ModifySelection(CommandType.ObjectAttribChange, ShadeType.Off, 0, 0, 0, 0, false);
            }
            // Runs even when nothing is selected or the controller is null, so the command still
            // shows as checked.
            Checked = true;
          
        }
    }
}
