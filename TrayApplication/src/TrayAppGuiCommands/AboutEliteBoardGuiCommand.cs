using System.Reflection;
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace TrayApplication.TrayAppGuiCommands
{
    /// <summary>
    /// Shows the tray application's version and copyright under the about title.
    /// </summary>
    internal sealed class AboutEliteBoardGuiCommand : AbstractGuiCommand
    {
        public AboutEliteBoardGuiCommand(IPerson pPerson) : base(pPerson, GuiCommandType.AboutEliteBoard, Locale.About)
        {
        }

        public override void Execute()
        {
            string text = Locale.Neliteversion + " " + Assembly.GetExecutingAssembly().GetName().Version + "\n" + Locale.Ncopyrights;
            EldeVel.Utility.MessageBox.Show(text, Locale.NAboutTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
