/*
 * Launches EldeVel.exe from the application's base directory through the shell, with no
 * arguments. If starting fails, the exception goes to the shared handler and the user sees a
 * localized error box.
 */
using System;
using System.Diagnostics;

using CommonGuiCommands.@base;
using EldeVel.Localization;
using EldeVel.Utility;

namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class EldeVelToolGuiCommand : AbstractGuiCommand
    {
        public EldeVelToolGuiCommand() : base(GuiCommandManager.CommandNames.EldeVel, Locale.EldeVel)
        {

        }

        public override void Execute()
        {
            Process p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "EldeVel.exe";
            p.StartInfo.UseShellExecute = true;
            try
            {
                // Each call starts a new instance; nothing checks for one already running.
                p.Start();
            }
            catch (Exception exc)
            {
                ExceptionHandler.Instance.HandleException("Unable to start Eldevel.", exc);
                MessageBox.ShowOKError(Locale.Cserror);
            }

        }
    }
}
