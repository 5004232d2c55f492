/*
 * Stops all actions of all persons, then starts Magnifier.exe from the application's base
 * directory with the EB_FROM_INTATV argument, and reports a start failure instead of throwing.
 */
using System;
using System.Diagnostics;

using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
    public sealed class MagnifierToolGuiCommand : AbstractGuiCommand
    {
        public MagnifierToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.Magnifier, Locale.MagnifierTool)
        { }

        public override void Execute()
        {
            var p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Magnifier.exe";
            p.StartInfo.Arguments = "EB_FROM_INTATV";

            IPersonManager personMgr = ServiceManager.GetPersonManager();
            if (personMgr != null)
            {
                personMgr.InterruptAllActionsOfAllPersons(true);
            }

            try
            {
                p.Start();
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("Unable to run Magnifier app.", e);
            }
        }
    }
}
