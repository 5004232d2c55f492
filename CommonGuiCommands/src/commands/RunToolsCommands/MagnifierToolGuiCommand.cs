/*
 * Starts Magnifier.exe from the application's base directory with the EB_FROM_INTATV argument. A
 * start failure is only logged through the shared exception handler, with no message box.
 */
using System;
using System.Diagnostics;

using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Utility;

namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class MagnifierToolGuiCommand : AbstractGuiCommand
    {
        public MagnifierToolGuiCommand() : base(GuiCommandManager.CommandNames.MagnifierTool, Locale.MagnifierTool)
        {

        }

        public override void Execute()
        {
            Process p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Magnifier.exe";
            // UseShellExecute is left at its default, which is true under .NET Framework.
            p.StartInfo.Arguments = "EB_FROM_INTATV";
            try
            {
                p.Start();
            }
            catch (Exception exc)
            {
                ExceptionHandler.Instance.HandleException("Unable to run Magnifier app.", exc);
            }
        }
    }
}
