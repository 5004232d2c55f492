/*
 * Radio command that asks the controller to apply ToggleFixedObject with LockMode.Unfixed to the
 * current selection, then marks itself checked. The controller is cast to BaseController once, in
 * the constructor, and Execute only works through that cast reference.
 */
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.Model.Profiler;

namespace EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands
{
    /// <summary>
    /// Command belongs to "Fixieren (Schieben + Drehen off)" to togle with auf Button unter Format "Sperren (Schieben+drehen off)" 
    /// </summary>
    public sealed class FormatFixAllowMoveAndRotateGuiCommand : AbstractGuiRadioCommand
    {
        private readonly BaseController m_Controller;
        public FormatFixAllowMoveAndRotateGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.FormatFixAllowMoveAndRotate, Locale.AllowMoveAndRotate)
        {
            // This is a direct cast. A null controller stays null, which Execute checks for, but a
            // controller of any other type throws InvalidCastException here.
            m_Controller = (BaseController)pController;

        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                if (m_Controller.Selection.Count != 0)
                {

                    m_Controller.ModifySelection(CommandType.ToggleFixedObject, LockMode.Unfixed, 0f, 0f, 0f, 0f, true);
                }//else: do nothing
                // Set even when the selection is empty, so the radio item shows as chosen although
                // nothing was modified.
                this.Checked = true;
            }
        }

    }
}
