/*
 * Shows a modeless dialog for choosing the toolbar icon size and whether toolbar text is shown,
 * and applies the choice when the dialog closes with OK. Execute fills the dialog from the stored
 * configuration, centers it on the main form, pauses the current page media and shows it. The
 * Closing handler resumes the media and calls ApplySettings. ApplySettings resizes all toolbars
 * and, only when a value differs from the configuration, stores both values with the main window
 * layout and saves the configuration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;
using CommonConfiguration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;

namespace EldeVel.EldeVelGuiCommands.CustomizingCommands
{
    public class IconsSettingsGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        /// <summary>
        /// Holds the last dialog that Execute created; it is replaced only after it has been
        /// disposed, which happens to a form shown with Show once it closes.
        /// </summary>
        private IconSettingDialog iconSettingsDialog;

        public IconsSettingsGuiCommand(IPerson pPerson, IController pController, MainForm pForm)
            : base(pPerson, GuiCommandType.IconSettings, Locale.IconSetting)
        {
            this.m_Controller = pController;
            this.m_MainForm = pForm;
        }

        /// <summary>
        /// Opens the icon settings dialog, or activates it when it is already open.
        /// </summary>
        public override void Execute()
        {
            //Don't have more that one dialog box at any given time, 
            //Focus will simply bring to current forward
            if (iconSettingsDialog != null && !iconSettingsDialog.IsDisposed)
            {
                iconSettingsDialog.Activate();
                return;
            }

            // The dialog starts from the persisted toolbar values, so closing it without OK leaves
            // the toolbars as they were.
            iconSettingsDialog = new IconSettingDialog();
            iconSettingsDialog.TextShown = EBConfigManager.Instance().GetProperties().TBTextShow;
            iconSettingsDialog.BigIcons = EBConfigManager.Instance().GetProperties().TBSizeBig;
            iconSettingsDialog.StartPosition = FormStartPosition.Manual;
            // Centers the dialog over the main form: a form at (100, 50) sized 1000x800 and a
            // 300x200 dialog give a location of (450, 350).
            iconSettingsDialog.Location = new Point(m_MainForm.Location.X + m_MainForm.Width / 2 - iconSettingsDialog.Width / 2,
                                                    m_MainForm.Location.Y + m_MainForm.Height / 2 - iconSettingsDialog.Height / 2);
            iconSettingsDialog.Closing += new System.ComponentModel.CancelEventHandler(iconSettingsDialog_Closing);

            // releas timer for the movies
            m_Controller.StopCurPageMedia(iconSettingsDialog.Handle);

            //Register form with TopLevelManager
            TopMostFormManager.Instance.RegisterForm(iconSettingsDialog);
            // Show is modeless, so Execute returns at once and the dialog result is handled later
            // in the Closing handler.
            iconSettingsDialog.Show();
        }

        private void iconSettingsDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IconSettingDialog lIconSettingsDialog = (IconSettingDialog)sender;
            
            // resume timer for the movies
            m_Controller.ResumeCurPageMedia(lIconSettingsDialog.Handle);

            // Any other result, such as Cancel, only resumes the media and leaves both the
            // toolbars and the configuration unchanged.
            if (lIconSettingsDialog.DialogResult == DialogResult.OK)
            {
                ApplySettings(lIconSettingsDialog);
            }
        }

        /// <summary>
        /// Applys the <see cref="IconSettingDialog"/> settings to the toolbars and saves them in the configuration when changed.
        /// </summary>
        /// <param name="dialog"></param>
        private void ApplySettings(IconSettingDialog dialog)
        {
            // The toolbars are updated on every OK, even when nothing changed; ToolBarsResizeAll
            // then applies the new size and text setting.
            ToolBarManager.Instance.IsIconsBig = dialog.BigIcons;
            ToolBarManager.Instance.IsTextVisible = dialog.TextShown;

            ToolBarManager.Instance.ToolBarsResizeAll();

            // save in configuration
            IEBProperties lConfig = EBConfigManager.Instance().GetProperties();
            // Comparing against the stored values skips the configuration write when the user
            // confirmed without changing anything.
            if (dialog.BigIcons != lConfig.TBSizeBig || dialog.TextShown != lConfig.TBTextShow)
            {
                lConfig.TBSizeBig = dialog.BigIcons;
                lConfig.TBTextShow = dialog.TextShown;
                EBConfigManager.Instance().SetProperties(lConfig);
                SaveConfigXML();
            }
        }

        /// <summary>
        /// Save config file.
        /// </summary>
        private void SaveConfigXML()
        {
            // The layout string is the main form's "width,height,x,y", for example
            // "1024,768,10,20". It is stored only when the form is not minimized, so the last
            // saved layout is kept in that case.
            string lStrNewLayout = String.Format("{0},{1},{2},{3}", new object[] { this.m_MainForm.Width, this.m_MainForm.Height, this.m_MainForm.Location.X, this.m_MainForm.Location.Y });
            IEBProperties lConfig = EBConfigManager.Instance().GetProperties();
            if (this.m_MainForm.WindowState != System.Windows.Forms.FormWindowState.Minimized)
            {
                lConfig.Layout = lStrNewLayout;
            }
            EBConfigManager.Instance().SetProperties(lConfig);

            (EBConfigManager.Instance() as PensConfigManager).SaveConfig();
        }
    }
}
