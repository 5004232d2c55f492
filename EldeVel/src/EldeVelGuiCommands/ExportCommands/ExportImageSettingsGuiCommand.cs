/*
 * Opens a modeless dialog for the image export settings, loads its fields from the shared
 * configuration properties and writes them back. While a dialog exists and is not disposed,
 * Execute only brings it forward, so there is at most one at a time. The current page's media is
 * stopped when the dialog opens. It is resumed when the dialog closes, or at once if showing it
 * throws, both times keyed by the dialog's window handle. Values are copied into the configuration
 * and saved only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using CommonConfiguration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.ExportCommands
{
    /// <summary>
    /// GuiCommand that opens the export image settings dialog
    /// </summary>
    internal sealed class ExportImageSettingsGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly IController m_Controller;
        /// <summary>
        /// Holds the last dialog created so a repeated Execute reuses it. It is never cleared on
        /// close, so the IsDisposed check decides whether it can be reused.
        /// </summary>
        private ExportImageSetup m_ExportImageSetup;

        #endregion Private Fields

        #region Public Constructors

        public ExportImageSettingsGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.ExportImageTool, Locale.ExportImage)
        {
            m_Controller = pController;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            if (m_Controller == null)
                return;

            if (m_ExportImageSetup != null && !m_ExportImageSetup.IsDisposed)
            {
                m_ExportImageSetup.Activate();
                return;
            }

            m_ExportImageSetup = new ExportImageSetup();

            InitDialog(m_ExportImageSetup);
            // Media is stopped before the try so the catch can resume it with the same handle; in
            // the normal path the Closing handler resumes it.
            m_Controller.StopCurPageMedia(m_ExportImageSetup.Handle);
            try
            {
                m_ExportImageSetup.Closing += exImgsetupDoalog_Closing;
                TopMostFormManager.Instance.RegisterForm(m_ExportImageSetup);
                m_ExportImageSetup.Show();
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("Message", e);
                m_Controller.ResumeCurPageMedia(m_ExportImageSetup.Handle);
            }
        }

        private void exImgsetupDoalog_Closing(object sender, CancelEventArgs e)
        {
            var dialog = ((ExportImageSetup)sender);
            // Any result other than OK discards the dialog's values, but media is resumed either
            // way.
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                SaveSettings(dialog);
            }
            m_Controller.ResumeCurPageMedia(dialog.Handle);
        }

        #endregion Public Methods

        #region Private Methods

        private static void InitDialog(ExportImageSetup exImgsetupDoalog)
        {
            exImgsetupDoalog.Height = 312;
            exImgsetupDoalog.Width = 705;
            exImgsetupDoalog.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            var properties = EBConfigManager.Instance().GetProperties();
            // Each dialog field mirrors a configuration property that SaveSettings writes back, so
            // a field added here needs a matching line there.
            exImgsetupDoalog.m_nPACK = properties.ExImgPACK;
            exImgsetupDoalog.m_nProp = properties.ExImgCP;
            exImgsetupDoalog.m_nQuality = properties.ExImgQual;
            exImgsetupDoalog.m_nSizeMode = properties.ExImgSizeMode;
            exImgsetupDoalog.m_nScale = properties.ExImgScale;
            exImgsetupDoalog.m_nSize = new System.Drawing.Size(properties.ExImgW, properties.ExImgH);
        }

        private static void SaveSettings(ExportImageSetup dialog)
        {
            IEBProperties properties = EBConfigManager.Instance().GetProperties();
            properties.ExImgQual = dialog.m_nQuality;
            properties.ExImgScale = dialog.m_nScale;
            properties.ExImgSizeMode = dialog.m_nSizeMode;
            // Width and height are stored as two separate properties, and InitDialog rebuilds them
            // into one Size.
            properties.ExImgW = dialog.m_nSize.Width;
            properties.ExImgH = dialog.m_nSize.Height;
            properties.ExImgPACK = dialog.m_nPACK;
            properties.ExImgCP = dialog.m_nProp;
            EBConfigManager.Instance().SetProperties(properties);
            ((PensConfigManager)EBConfigManager.Instance()).SaveConfig();
        }

        #endregion Private Methods

    }
}
