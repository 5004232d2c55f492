#region Using
using EldeVel.Controller.CommonGuiCommands.Base;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Localization;
#endregion
namespace EldeVel.GuiCommands.FormatCommands
{
    /// <summary>
    /// Turns shading off on the selected objects and checks this command.
    /// </summary>
    sealed class FormatShadeOffGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly BaseController m_Controller;
        public FormatShadeOffGuiCommand(IPerson pPerson, BaseController pController)
            : base(pPerson, GuiCommandType.FormatShadeOff, Locale.Off)
        {
            this.m_Controller = pController;
        }

        public override void Execute()
        {
          
            // Only changes objects when a controller exists and something is selected.
            if (m_Controller != null && m_Controller.Selection.Count != 0)
            {
                m_Controller.ModifySelection(CommandType.ObjectAttribChange, ShadeType.Off, 0, 0, 0, 0, false);
            }
            // The command is checked even when nothing was selected.
            Checked = true;
          
        }
    }
}
