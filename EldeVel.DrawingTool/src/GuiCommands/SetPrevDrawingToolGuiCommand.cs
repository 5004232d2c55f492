/*
 * Exposes the toolbar form's switch back to the previous drawing tool as a named GUI command with
 * empty display text.
 */
using CommonGuiCommands.@base;

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class SetPrevDrawingToolGuiCommand : AbstractGuiCommand
    {
        private readonly ToolbarForm m_toolbarForm;

        public SetPrevDrawingToolGuiCommand(ToolbarForm toolbarForm) :
            base(CommonGuiCommands.GuiCommandManager.CommandNames.SETPREV, string.Empty)
        {
            m_toolbarForm = toolbarForm;
        }

        public override void Execute()
        {
            // All the work is handed to the toolbar form given at construction.
            m_toolbarForm.SetPreviousDrawingTool();
        }
    }
}
