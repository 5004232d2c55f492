/*
 * Launches ScreenShadeTool.exe from the application's base directory with one fixed command-line
 * argument. Before starting it, all actions of all persons are interrupted when a person manager
 * exists. A failure to start the process goes to the exception service instead of propagating.
 */
using System;
using System.Diagnostics;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Localization;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
    public sealed class ScreenShadeToolGuiCommand : AbstractGuiCommand
    {
        public ScreenShadeToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.ScreenShadeTool, Locale.ScreenShadeTool)
        {
        }

        public override void Execute()
        {
            var process = new Process();
            // BaseDirectory normally ends with a directory separator, so plain concatenation gives
            // a full path to the executable next to the application.
            process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "ScreenShadeTool.exe";
            process.StartInfo.Arguments = "EB_FROM_INTATV";
            IPersonManager pm = SingletonRepository.ServiceManager.GetPersonManager();
            if (pm != null)
            {
                pm.InterruptAllActionsOfAllPersons(true);
            }
            try
            {
                process.Start();
            }
            catch(Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to run ScreenShade app", ex);
            }
        }
    }
}
