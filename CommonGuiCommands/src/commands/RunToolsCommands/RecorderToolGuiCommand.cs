/*
 * Launches Recorder.exe from the application's base directory through the shell, passing the
 * EB_FROM_INTATV argument. A start failure is passed to the shared exception handler and reported
 * with a localized error box.
 */
using System;
using System.Diagnostics;
using CommonGuiCommands.@base;
using CommonGuiCommands.GuiCommandManager;
using EldeVel.Localization;
using EldeVel.Utility;

namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class RecorderToolGuiCommand : AbstractGuiCommand
    {
        public RecorderToolGuiCommand() : base(GuiCommandManager.CommandNames.Recorder, Locale.Recorder)
        {

        }
	
        public override void Execute()
        {
            Process p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory+"Recorder.exe";
            // The magnifier and drawing tool commands pass this same argument to the programs they
            // start.
            p.StartInfo.Arguments = "EB_FROM_INTATV";
            p.StartInfo.UseShellExecute = true;
            try
            {
                p.Start();
            }
            catch (Exception exc)
            {
                ExceptionHandler.Instance.HandleException("Unable to start Recorder.", exc);
                MessageBox.ShowOKError(Locale.Cserror);
            }
        }
    }
}
