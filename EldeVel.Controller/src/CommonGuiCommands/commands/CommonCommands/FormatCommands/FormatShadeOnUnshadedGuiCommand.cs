/*
 * Menu command that, when run, sets the shade type of the selected objects to On_Unshaded through
 * the controller and marks itself as checked.
 */
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using System.Windows.Forms;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /***************************************************************************************
     * Gui Commands for the Shade on Unshaded(Format Shade menu item)
     ***************************************************************************************/
    public sealed class FormatShadeOnUnshadedGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly BaseController m_Controller;

        public FormatShadeOnUnshadedGuiCommand(IPerson pPerson, IController pController) :
            base(pPerson, GuiCommandType.FormatShadeOnUnshaded, Locale.OnU)
        {
            // The controller arrives as an interface but is cast to BaseController, so passing an
            // implementation of any other type makes the constructor throw InvalidCastException.
            this.m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            if ((this.m_Controller != null)) 
            {
                // With nothing selected the model is left alone, yet the item is still checked
                // below.
                if (this.m_Controller.Selection.Count != 0)
                    this.m_Controller.ModifySelection(CommandType.ShadeType, (ShadeType.On_Unshaded), 0, 0, 0, 0, false);
                Checked = true;
            }
        }
    }
}
