/*
 * Shows a dialog for toolbar icon size and label visibility, centered over the main form, and
 * pauses the current page's media while it is open. On OK the toolbar manager is updated and
 * resized, and the settings are written to Config.xml only if a value changed.
 */
using CommonGuiCommands.@base;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.GuiCommands
{
    internal sealed class IconsSettingsGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm mainForm;
        private readonly IController m_Controller;

        public IconsSettingsGuiCommand(IController pController, MainForm form)
            : base(EldeVel.GuiCommands.EldeVelCommandManager.EBGuiCommandManager.CommandNames.IconsSettings, Locale.IconSetting)
        {
            m_Controller = pController;
            mainForm = form;
        }

        public override void Execute()
        {
            m_Controller.StopCurPageMedia();

            IconSettingDialog dlg = new IconSettingDialog();
            
            dlg.TextShown = GlobalSettings.TBTextShow;
            dlg.BigIcons = GlobalSettings.TBSizeBig;
            dlg.StartPosition = FormStartPosition.Manual;
            // For example, with the main form at X=100, 800 wide, and the dialog 200 wide, X is
            // 100 + 400 - 100 = 400. The Manual start position makes the dialog use this Location.
            dlg.Location = new System.Drawing.Point(
                mainForm.Location.X + mainForm.Width / 2 - dlg.Width / 2, 
                mainForm.Location.Y + mainForm.Height / 2 - dlg.Height / 2);
            
            DialogResult result = dlg.ShowDialog();
            m_Controller.ResumeCurPageMedia();
            if (result == DialogResult.OK)
            {
                ToolBarManager.Instance.IsIconsBig = dlg.BigIcons;
                ToolBarManager.Instance.IsTextVisible = dlg.TextShown;
                ToolBarManager.Instance.ToolBarsResizeAll();

                // The old settings must be compared before they are overwritten, or the values
                // would always match and the file would never be saved.
                if (dlg.BigIcons != GlobalSettings.TBSizeBig || dlg.TextShown != GlobalSettings.TBTextShow)
                {
                    GlobalSettings.TBSizeBig = dlg.BigIcons;
                    GlobalSettings.TBTextShow = dlg.TextShown; 
                    SaveConfigXML();
                }
            }
            dlg.Dispose();
        }

        private void SaveConfigXML()
        {
            string strSize = string.Format("{0},{1},{2},{3}", 
                mainForm.Width, mainForm.Height, mainForm.Location.X, mainForm.Location.Y);

            // A minimized window does not report its normal bounds, so in that state the stored
            // "width,height,x,y" layout is left as it was, and only the other settings are saved.
            if (mainForm.WindowState != FormWindowState.Minimized)
            {
                GlobalSettings.Layout = strSize;
            }

            GlobalSettings.SaveConfigurationToFile("Config.xml");
        }

    }
}
