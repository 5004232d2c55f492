/*
 * Flips the current selection horizontally by asking the controller to apply a
 * FormatFlipHorizontal modification, and does nothing when there is no controller or nothing is
 * selected.
 */
#region Using

using EldeVel.Controller;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Commands;

using EldeVel.Utility;
using EldeVel.Controller.CommonGuiCommands.Base;
 

#endregion

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    public sealed class FormatFlipHorizontalGuiCommand : AbstractGuiCommand
    {
        private readonly BaseController m_Controller;

        public FormatFlipHorizontalGuiCommand(IPerson pPerson, IController pController) :
            base( pPerson, GuiCommandType.FormatFlipHorizontal, Locale.RightLeft )
        {
            // The controller is stored as BaseController because Execute needs its Selection and
            // ModifySelection; a non-null controller of another type makes this cast throw.
            m_Controller = (BaseController)pController;
        }

        public override void Execute()
        {
            if ( m_Controller == null || m_Controller.Selection.Count == 0 ) return;

            // Only the command type carries meaning for this call; the other arguments are passed
            // as null, zeros and false.
            m_Controller.ModifySelection( CommandType.FormatFlipHorizontal, null, 0, 0, 0, 0, false );
        }
    }
}
