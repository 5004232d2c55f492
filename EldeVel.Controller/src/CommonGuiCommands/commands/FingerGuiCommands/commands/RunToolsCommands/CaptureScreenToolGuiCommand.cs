/*
 * Stops all actions of all persons, then starts the screen-capture helper from the application's
 * base directory with the EB_FROM_INTATV argument; a start failure is logged and shown.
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
    public sealed class CaptureScreenToolGuiCommand : AbstractGuiCommand
    {
        public CaptureScreenToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.CaptureScreen, Locale.CaptureScreenToolbar)
        { }

        public override void Execute()
        {
            var p = new Process();
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "CaptureScreen.dll";
            p.StartInfo.Arguments = "EB_FROM_INTATV";
            p.StartInfo.UseShellExecute = false;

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
                ExceptionService.Instance.HandleException("Unable to start CaptureScreen.", e);
                MessageBox.ShowOKError(Locale.Cserror);
            }
            finally { p.Dispose(); }
        }
    }
}
