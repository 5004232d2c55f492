/*
 * Opens the help file in the shell for the configured device type. A localized path is used when
 * one is set, and a built-in relative path under the application directory otherwise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    internal sealed class ShowHelptopicsGuiCommand : AbstractGuiCommand
    {
        public ShowHelptopicsGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.SHOW_HELPTOPICS, Locale.HelpTopics)
        {
            Shortcut = Shortcut.F1;
        }

        /// <summary>
        /// Opening help file
        /// </summary>
        public override void Execute()
        {
            try
            {
                string helpFilePath;
                Process helpProcess;
                Model.Settings.TTProperties properties = TTConfigManager.Instance().GetProperties();

                // Only TT_AVC selects the AVC help file; every other device type uses the default
                // help file.
                switch (properties.iConnectDeviceType)
                {
                    case DevType.TT_AVC:
                        helpFilePath = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(Locale.AVCEldeVelHelpFile) ? "Help_AVC\\PB1_Help_Book.htm" : Locale.AVCEldeVelHelpFile);
                        break;
                    default:
                        helpFilePath = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(Locale.EldeVelHelpFile) ? "Help\\English\\UB-T880_Help_Book.htm" : Locale.EldeVelHelpFile);
                        break;
                }

                // If the file does not exist, nothing is shown and no error is raised.
                if (File.Exists(helpFilePath))
                {
                    // Passing the path to explorer opens it with whatever program is associated
                    // with the file type.
                    helpProcess = Process.Start("explorer", helpFilePath);
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Cannot load EldeVel help file", ex);
            }
        }
    }
}
