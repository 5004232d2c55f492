/*
 * Opens the on-screen keyboard by delegating to OnScreenKeyboard.StartOnScreenKeyboard; the
 * command holds no state of its own.
 */
using CommonGuiCommands.@base;
using EldeVel.Utility;
using CommonGuiCommands.GuiCommandManager;


namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class ScreenKeyboardGuiCommand : AbstractGuiCommand
    {
        public ScreenKeyboardGuiCommand()
            : base(GuiCommandManager.CommandNames.ScreenKeyboard, EldeVel.Localization.Locale.ScreenKeyboard)
        {
        }

        public override void Execute()
        {
            OnScreenKeyboard.StartOnScreenKeyboard();
        }
    }
}
