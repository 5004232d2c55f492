/*
 * Stops all actions of all persons, then launches Spotlight.exe from the application's base
 * directory, and reports a start failure instead of throwing.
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
    public sealed class SpotlightToolGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SpotlightToolGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.SpotlightTool, Locale.SpotLightTool)
        { }

        public override void Execute()
        {
            var p = new Process();

            // BaseDirectory is joined with the file name without a separator, so the path relies
            // on it ending with one.
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Spotlight.exe";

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
                // Any exception from Start, such as a missing file, is logged and shown to the
                // user as an error message.
                ExceptionService.Instance.HandleException("Unable to start Spotlight.", e);
                MessageBox.ShowOKError(Locale.SpotlightErrorMessage);
            }
        }

    }
}
