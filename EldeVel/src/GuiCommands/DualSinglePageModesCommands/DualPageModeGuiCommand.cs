/*
 * Switches the main view to dual-page display. When the command is not yet checked, it unchecks
 * the single-page command through the shared command manager, marks itself checked and turns on
 * dual mode in the main control.
 */
using EldeVel.Localization;
using EldeVel.GuiCommands.EldeVelCommandManager;
using CommonGuiCommands.@base;

namespace EldeVel.GuiCommands.DualSinglePageModesCommands
{
    internal sealed class DualPageModeGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly MainForm mainform;

        public DualPageModeGuiCommand(MainForm form)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.View_DualPageDisplay, Locale.DualPageDisplay)
        {
            this.mainform = form;
        }

        public override void Execute()
        {
            // Executing while already checked does nothing, so this command never unchecks itself;
            // leaving dual mode depends on the single-page command.
            if( !Checked )
            {
                EBGuiCommandManager.Instance.CheckCommand(CommonGuiCommands.GuiCommandManager.CommandNames.View_SinglePageDisplay, false);
                Checked = true;
                mainform.GetMainControl().IsDualMode = true;
            }
        }
    }
}
