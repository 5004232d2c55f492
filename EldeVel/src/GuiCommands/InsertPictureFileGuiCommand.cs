/*
 * Lets the user pick an image file and hands it to the main form to place as an object. The dialog
 * opens in the configured picture folder, or in the application directory when none is set.
 * Current-page media is stopped for the dialog and resumed afterwards. Load errors are reported
 * with the file name included.
 */
using System;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;

namespace EldeVel.GuiCommands
{
    internal sealed class InsertPictureFileGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        private readonly string m_Filter;

        public InsertPictureFileGuiCommand(IPerson pPerson, IController pController, MainForm pMainForm)
            : base(pPerson, GuiCommandType.OBJECT_INSERT_PICTURE, Locale.PictureFile)
        {
            // Both dependencies are checked here, so Execute can use them without null checks.
            if (pController == null)
                throw new ArgumentNullException("pController", "pController can not be a null reference");
            if (pMainForm == null)
                throw new ArgumentNullException("pMainForm", "pMainForm can not be a null reference");

            // The filter lists label|pattern pairs: first one entry covering all supported
            // formats, then one entry per format, with eight localized labels filling {0} to {7}.
            m_Filter = string.Format(
                "{0}|*.BMP;*.JPG;*.GIF;*.JPEG;*.TIF;*.TIFF;*.PNG;*.WMF;*.EMF" +
                "|{1}|*.emf|{2}|*.wmf|{3}|*.jpg;*.jpeg|{4}|*.png|{5}|*.bmp|{6}|*.gif|{7}|*.tiff;*.tif",
                Locale.Tpfimages, Locale.Tpfemf, Locale.Tpfwmf, Locale.Ttypeif_jpg, Locale.Ttypeif_png, Locale.Ttypeif_bmp,
                Locale.Ttypeif_gif, Locale.Ttypeif_tiff);

            m_Controller = pController;
            m_MainForm = pMainForm;
        }

        /// <summary>
        /// Executing command
        /// </summary>
        public override void Execute()
        {
            m_Controller.StopCurPageMedia();

            // Declared outside the try so the error message can name the file that failed.
            string fileName = string.Empty;

            try
            {
                // load picture from hardisk or network
                string initDirectory = EBConfigManager.Instance().GetProperties().OpenPictureFolder;
                if (string.IsNullOrEmpty(initDirectory))
                    initDirectory = GlobalSettings.GetEldevelDirectory();

                fileName = OpenFile.ShowOpenDialog(string.Empty, m_Filter, initDirectory);
                // Only a non-empty name returned by the dialog is passed to LoadObject.
                if (fileName != "")
                    m_MainForm.LoadObject(fileName, true, -1, -1, 0, null);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException(string.Format("Unable to load picture '{0}'.", fileName), ex);
            }

            // Outside the try, so media resumes whether or not loading failed.
            m_Controller.ResumeCurPageMedia();
        }
    }
}
