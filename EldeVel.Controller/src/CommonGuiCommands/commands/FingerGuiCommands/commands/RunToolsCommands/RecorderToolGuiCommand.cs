/*
 * Starts the recording tool, Recorder.exe in the application base directory, through the shell
 * with a fixed argument. If it fails to start, the exception is reported and an error box is
 * shown. When the person's tool palette and the hidden app window both exist, the box is owned by
 * that window and a CommonDialogRelocator is built from the palette button and available area. It
 * is disposed afterwards.
 */
using System;
using System.Diagnostics;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
    public sealed class RecorderToolGuiCommand : AbstractGuiCommand
    {
        public RecorderToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.RecorderTool, Locale.Recorder)
        { }

        public override void Execute()
        {
            var process = new Process();
            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Recorder.exe";
            process.StartInfo.Arguments = "EB_FROM_INTATV";
            process.StartInfo.UseShellExecute = true;
            try
            {
                process.Start();
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to start Recorder.", ex);

                // The palette is looked up by this command's person, and its button for this
                // command type gives the rectangle passed to the relocator.
                var palette = SingletonRepository.ServiceManager.GetToolPalettesForm().GetPersonToolPalette(Person.PersonID);
                if (palette != null && SingletonRepository.ServiceManager.GetWindowsRegister() != null && SingletonRepository.ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null)
                {
                    var relocator = new CommonDialogRelocator(SingletonRepository.ServiceManager.GetWindowsRegister().GetHiddenAppWindow().Handle, palette.GetButtonRect(Type), palette.AvailableAreaRounded);
                    try
                    {
                        var previousOwner = MessageBox.Owner;
                        // The previous MessageBox owner is saved and restored, so this owner
                        // applies only to this one error box.
                        MessageBox.Owner = SingletonRepository.ServiceManager.GetWindowsRegister().GetHiddenAppWindow().Handle;
                        MessageBox.ShowOKError(Locale.Cserror);
                        MessageBox.Owner = previousOwner;
                    }
                    finally
                    {
                        relocator.Dispose();
                    }
                }
                else
                {
                    // Without a palette or hidden window, the same error is shown with the current
                    // owner and no relocation.
                    MessageBox.ShowOKError(Locale.Cserror);
                }
            }
        }
    }
}
