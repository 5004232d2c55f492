/*
 * Tray command that opens the stylus help page in explorer, using the localized help file path or
 * a bundled English page when none is set.
 */
using System.Diagnostics;
using System.IO;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace TrayApplication.TrayAppGuiCommands
{
    internal sealed class ShowStylusMenuHelpTopicsGuiCommand : AbstractGuiCommand
    {
        #region Public Methods

        public ShowStylusMenuHelpTopicsGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.SHOW_STYLUS, Locale.StylusPen)
        {
        }

        public override void Execute()
        {
            string helpFile = string.IsNullOrEmpty(Locale.StylusMenuHelpFile) ? @"Help\English\UB-T880_Help_Pen.htm" : Locale.StylusMenuHelpFile;
            // The path may be relative, resolving against the current directory; if the file is
            // absent the command does nothing.
            if (File.Exists(helpFile))
            {
                Process.Start("explorer", helpFile);
            }
        }

        #endregion
    }
}
