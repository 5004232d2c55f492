/*
 * Starts ScreenShadeTool.exe from the application's base directory, passes the same fixed argument
 * as the capture command, and leaves UseShellExecute at its default. If the start fails, the
 * exception is logged through ExceptionHandler only, and the user is shown no message.
 */
using System;
using System.Diagnostics;
using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Utility;
using CommonGuiCommands.GuiCommandManager;
namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class ScreenShadeToolGuiCommand : AbstractGuiCommand
    {
        public ScreenShadeToolGuiCommand()
            : base(GuiCommandManager.CommandNames.ScreenShadeTool, Locale.ScreenShadeTool)
        {
        }

        public override void Execute()
        {
            var p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "ScreenShadeTool.exe";
            p.StartInfo.Arguments = "EB_FROM_INTATV";
            try { p.Start(); }
                catch (Exception ex)
                {
					ExceptionHandler.Instance.HandleException("Unable to run ScreenShade app", ex);
                }
            
        }
    }
}
