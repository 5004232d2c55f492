/*
 * Menu command that pins the page through the main form's main control; it starts disabled, so it
 * cannot run until it is enabled elsewhere.
 */
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Model;

namespace EldeVel.GuiCommands.PageOperationsCommads
{
    class PinPageGuiCommand : AbstractGuiCommand
    {
        private MainForm mainForm;

        public PinPageGuiCommand(MainForm form)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.PinPage,
                        Locale.ClampPage)
        {
            mainForm = form;
            Enabled = false;
        }

        public override void Execute()
        {            
            mainForm.GetMainControl().PinPage();
        }
    }
}
