using System;
using System.Diagnostics;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace TrayApplication.TrayAppGuiCommands
{
    /// <summary>
    /// Starts CalibrationTool.exe from the application's base directory, as the other tools are started.
    /// </summary>
    internal sealed class CalibrateToolGuiCommand : AbstractGuiCommand
    {
        public CalibrateToolGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.Calibrate, Locale.TTCalibrate)
        {
        }

        public override void Execute()
        {
            var process = new Process();
            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "CalibrationTool.exe";
            process.StartInfo.Arguments = "EB_FROM_INTATV";
            try
            {
                process.Start();
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to run Calibration app", ex);
            }
        }
    }
}
