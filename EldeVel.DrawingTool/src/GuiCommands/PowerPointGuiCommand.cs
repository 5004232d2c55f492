/*
 * Picks a presentation and runs its slide show with the transparent page over it.
 */
using System.Windows.Forms;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class PowerPointGuiCommand : AbstractGuiCommand
    {
        public PowerPointGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.PowerPoint, Locale.DTPowerPoint)
        {
        }

        public override void Execute()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "PowerPoint|*.pptx;*.ppt;*.ppsx;*.pps";
            dlg.InitialDirectory = CommonConfiguration.TTConfigManager.Instance().GetProperties().PowerPointDefaultFolder;
            if (Utility.ShowFileDialog(dlg, Person) == DialogResult.OK)
            {
                PowerPoint.PowerPointInterop.Instance.StartPresentation(dlg.FileName);
            }
        }
    }
}
