/*
 * Shows a single modeless file settings dialog. While one exists and is not disposed, further
 * calls only activate it. Page media is stopped before the dialog is shown and resumed as it
 * closes. On OK the recovery timer interval is set again from the configured SaveTimer value.
 */
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// GuiCommand that opens the file settings dialog
    /// </summary>
    internal sealed class RecoverySettingsGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        private FileSettings m_FileSettings;

        #endregion Private Fields

        #region Public Constructors

        public RecoverySettingsGuiCommand(IPerson pPerson, IController pController, MainForm pForm)
            : base(pPerson, GuiCommandType.FileSettingProp, Locale.FileSettings)
        {
            m_Controller = pController;
            m_MainForm = pForm;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            if (m_FileSettings != null && !m_FileSettings.IsDisposed)
            {
                m_FileSettings.Activate();
                return;
            }

            m_FileSettings = new FileSettings();
            TopMostFormManager.Instance.RegisterForm(m_FileSettings);
            // The handler reads the m_FileSettings field, and during Closing that field still
            // refers to this dialog, because a new dialog is only created once the old one is
            // disposed.
            m_FileSettings.Closing += delegate
                                    {
                                        // Media resumes on every close, before the result is
                                        // checked.
                                        m_Controller.ResumeCurPageMedia(m_FileSettings.Handle);
                                        // SaveTimer is multiplied by 60000, so a setting of 5
                                        // passes 300000. Any result other than OK leaves the timer
                                        // untouched here.
                                        if (m_FileSettings.DialogResult == DialogResult.OK)
                                            RecoveryTimer.SetTimerInterval(EBConfigManager.Instance().GetProperties().SaveTimer * 60000);
                                            
                                        return;
                                    };
            m_Controller.StopCurPageMedia(m_FileSettings.Handle);
            m_FileSettings.Show();
        }

        #endregion Public Methods
    }
}
