/*
 * Lets the user choose a video or Flash file and loads it into the main form, pausing the current
 * page's media while the dialog is open. The constructor builds the file filter and rejects a null
 * controller or form, so Execute can use both without checks.
 */
using System;
using EldeVel.Model;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Utility.dialogs;

namespace EldeVel.GuiCommands
{  
    internal sealed class InsertMediaFileGuiCommand : AbstractGuiCommand
    {
        //Const/membervariables
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;

        /// <summary>
        /// The filter has three entries: video and Flash together, video only, and Flash only.
        /// </summary>
        private readonly string m_Filter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPerson">Local access to the data structure</param>
        /// <param name="pController">Local access to the Controller</param>
        /// <param name="pMainForm">Local access to the MainForm (GUI)</param>
        public InsertMediaFileGuiCommand(IPerson pPerson, IController pController, MainForm pMainForm)
            : base(pPerson, Utility.GuiCommandType.InsertMedia, Locale.Tpfmedia)
        {
            if (pController == null)
            {
                throw new ArgumentNullException("pController", "pController can not be a null reference");
            }
            if (pMainForm == null)
            {
                throw new ArgumentNullException("pMainForm", "pMainForm can not be a null reference");
            }

            m_Filter = string.Format("{0}|*.avi;*.wmv;*.mpg;*.mpeg;*.swf|{1}|*.avi;*.wmv;*.mpg;*.mpeg|{2}|*.swf"
                , Locale.Tpfvideoflash
                , Locale.Tpfvideo
                , Locale.Tpfflash);
            m_Controller = pController;
            m_MainForm = pMainForm;
        }

        /// <summary>
        /// Opens a specified media file
        /// </summary>
        public override void Execute()
        {
            m_Controller.StopCurPageMedia();
            string filePath = string.Empty;
            try
            {
                // The dialog starts in the configured OpenPictureFolder, or in the EldeVel
                // directory when that setting is null or empty.
                string path = EBConfigManager.Instance().GetProperties().OpenPictureFolder;
                if (string.IsNullOrEmpty(path))
                {
                    path = GlobalSettings.GetEldevelDirectory();
                }
                filePath = OpenFile.ShowOpenDialog(string.Empty, m_Filter, path);

                // An empty path is treated as no selection, and nothing is loaded.
                if (filePath != "")
                {                    
                    m_MainForm.LoadObject(filePath, true, -1, -1, 0, null);
                }
            }
            catch(Exception exp)
            {
                // If the failure happens before a file is chosen, the file name in the message is
                // empty.
                ExceptionService.Instance.HandleException(String.Format("Unable to load media file '{0}'.",filePath),exp);
            }

            // Media resumes whether loading succeeded or threw, because the exception is handled
            // above.
            m_Controller.ResumeCurPageMedia();
        }
    }
}
