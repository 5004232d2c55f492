using System.Diagnostics;
using System.IO;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace TrayApplication.TrayAppGuiCommands
{
    /// <summary>
    /// Opens the electronic pen's help page, as ShowStylusMenuHelpTopicsGuiCommand opens the stylus's.
    /// </summary>
    internal sealed class ShowPenMenuHelpTopicsGuiCommand : AbstractGuiCommand
    {
        public ShowPenMenuHelpTopicsGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.ShowPenMenuHelp, Locale.ElectronicPen)
        {
        }

        public override void Execute()
        {
            string helpFile = string.IsNullOrEmpty(Locale.PenMenuHelpFile) ? @"Help\English\UB-T880_Help_Pen.htm" : Locale.PenMenuHelpFile;
            if (File.Exists(helpFile))
            {
                Process.Start("explorer", helpFile);
            }
        }
    }
}
