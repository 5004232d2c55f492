/*
 * Launches the screen-capture tool, CaptureScreen.dll, as a separate process from the
 * application's base directory and passes it a fixed argument. If starting fails, the error is
 * logged through ExceptionHandler and the user sees a localized error message. The Process object
 * is disposed in both cases.
 */
using System;
using System.Diagnostics;
using CommonGuiCommands.@base;

using EldeVel.Localization;
using EldeVel.Utility;
using CommonGuiCommands.GuiCommandManager;
namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class CaptureScreenToolGuiCommand : AbstractGuiCommand
    {
        public CaptureScreenToolGuiCommand()
            : base(GuiCommandManager.CommandNames.CaptureScreen, Locale.CaptureScreenToolbar)
        {
        }

        public override void Execute()
        {
            var p = new Process();

            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "CaptureScreen.dll";
            p.StartInfo.Arguments = "EB_FROM_INTATV";
            // With UseShellExecute false, the file is started directly rather than through shell
            // file associations.
            p.StartInfo.UseShellExecute = false;
             try { p.Start(); }
                catch (Exception ex)
                {
					ExceptionHandler.Instance.HandleException("Unable to start CaptureScreen.", ex);
                    MessageBox.ShowOKError(Locale.Cserror);
                }
                finally { p.Dispose(); }
            
        }
    }
}
