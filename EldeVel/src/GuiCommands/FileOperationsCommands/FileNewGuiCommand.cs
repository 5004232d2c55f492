/*
 * Opens a new document by starting a second EldeVel.exe process, but only when enough physical
 * memory is free. Otherwise nothing happens and no message is shown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.GuiCommands.FileOperationsCommands
{
    internal sealed class FileNewGuiCommand : AbstractGuiCommand
    {
        public FileNewGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.FileNew, Locale.New)
        {
            Shortcut = Shortcut.CtrlN;
        }

        public override void Execute()
        {
            Win32Types.MEMORYSTATUS status = new Win32Types.MEMORYSTATUS();
            Win32Interop.Kernel32.GlobalMemoryStatus(ref status);
            // dwAvailPhys counts bytes, so dividing by 1024 gives KiB. For example, 30,000,000
            // bytes gives 29296 KiB, which is above 20000, so the process starts.
            if (status.dwAvailPhys / (1024) > 20000)
            {
                try
                {
                    // The executable path is built from the application base directory, which
                    // normally ends with a separator. A start failure is reported through
                    // ExceptionService.
                    Process.Start(string.Format("{0}EldeVel.exe", AppDomain.CurrentDomain.BaseDirectory), "EB_FROM_INTATV");
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException("Message", ex);
                    return;
                }
            }
        }
    }
}
