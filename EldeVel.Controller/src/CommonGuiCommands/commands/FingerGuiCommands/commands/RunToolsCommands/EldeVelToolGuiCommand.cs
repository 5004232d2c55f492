/*
 * Starts EldeVel.exe from the application's base directory through the shell. The command is
 * enabled only if that file exists when the command is created, and a failure to start is logged
 * and reported to the user.
 */
using System;
using System.Diagnostics;
using System.IO;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.commands.FingerGuiCommands.commands.RunToolsCommands
{
    /// <summary>
    /// The run EldeVel GUI command.
    /// </summary>
    public sealed class EldeVelToolGuiCommand : AbstractGuiCommand
    {
        private readonly string m_EldeVelExe;
        public EldeVelToolGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.EldeVel, Locale.EldeVel)
        {
            m_EldeVelExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EldeVel.exe");
            // Existence is checked once here; a file removed later is caught only by the
            // start-failure path in Execute.
            Enabled = File.Exists(m_EldeVelExe);
        }

        public override void Execute()
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = m_EldeVelExe,
                    UseShellExecute = true
                }
            };
            try
            {
                process.Start();
            }
            catch (Exception exception)
            {
                ExceptionService.Instance.HandleException("Unable to start Eldevel.", exception);
                MessageBox.ShowOKError(Locale.EldevelExeDoesntExist);
            }

        }

    }
}
