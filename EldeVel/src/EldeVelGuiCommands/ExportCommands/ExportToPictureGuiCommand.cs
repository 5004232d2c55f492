/*
 * Shows the picture-export dialog and keeps some of its settings between runs. The dialog is
 * filled from the controller: page count, document, active view engine and the controller itself.
 * Values saved from the last export come from the EB configuration, and a missing export folder
 * falls back to the application directory and is created. Current-page media is stopped before the
 * dialog opens and resumed after it. Only the codec and folder chosen in an accepted dialog are
 * written back and saved.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.EldeVelGuiCommands.ExportCommands
{
    internal sealed class ExportToPictureGuiCommand : AbstractGuiCommand
    {
        /// <summary>
        /// May be null; Execute then does nothing at all, not even stopping or resuming media.
        /// </summary>
        private readonly IController m_Controller;

        public ExportToPictureGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.EXPORT_TO_PICTURE, Locale.PictureFile)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// Command executing
        /// </summary>
        public override void Execute()
        {
            if (m_Controller != null)
            {
                // Paired with ResumeCurPageMedia below, which sits outside the try, so media
                // resumes even when building or showing the dialog throws.
                m_Controller.StopCurPageMedia();

                try
                {
                    var expImg = new ExportImage()
                                     {
                                         Height = 240,
                                         Width = 365,
                                         StartPosition = FormStartPosition.CenterScreen,
                                         m_nTotalPages = m_Controller.GetPagesCount(),
                                         Doc = m_Controller.GetDocument(),
                                         m_pEngine = m_Controller.ActiveView.Engine,
                                         m_pPresenter = m_Controller
                                     };

                    Model.Settings.IEBProperties Ini = EBConfigManager.Instance().GetProperties();

                    expImg.m_pDirName = Ini.ExImgDirName;

                    // An empty saved folder falls back to the application directory, so the dialog
                    // never starts with an empty path.
                    if (string.IsNullOrEmpty(expImg.m_pDirName))
                    {
                        expImg.m_pDirName = GlobalSettings.GetEldevelDirectory();
                    }

                    // Creates the folder up front so the dialog always starts in a directory that
                    // exists.
                    if (!Directory.Exists(expImg.m_pDirName))
                        Directory.CreateDirectory(expImg.m_pDirName);

                    // Pack, proportion, quality, scale, size mode and size are only read here;
                    // after an accepted dialog just the codec and folder are written back.
                    expImg.m_nPACK = Ini.ExImgPACK;
                    expImg.m_nProp = Ini.ExImgCP;
                    expImg.m_nCodec = Ini.ExImgCodec;
                    expImg.m_nQuality = Ini.ExImgQual;
                    expImg.m_nScale = Ini.ExImgScale;
                    expImg.m_nSizeMode = Ini.ExImgSizeMode;
                    expImg.m_nSize = new Size(Ini.ExImgW, Ini.ExImgH);

                    if (expImg.ShowDialog() == DialogResult.OK)
                    {
                        Ini.ExImgCodec = expImg.m_nCodec;
                        Ini.ExImgDirName = expImg.m_pDirName;
                        // SetProperties stores the changed object and SaveConfig writes it out;
                        // the cast assumes the EB manager instance is a PensConfigManager.
                        EBConfigManager.Instance().SetProperties(Ini);
                        ((PensConfigManager)EBConfigManager.Instance()).SaveConfig();
                    }
                    expImg.Dispose();
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException("Message", ex);
                }

                m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
