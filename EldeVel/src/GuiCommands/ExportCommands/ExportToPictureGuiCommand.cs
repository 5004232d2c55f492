/*
 * Menu command that opens the picture export dialog for the current document. It pauses the
 * current page's media, fills the dialog with the page count, document, active view's engine,
 * controller and the export settings stored in GlobalSettings, and shows it modally. On OK only
 * the codec and the output directory are written back, and the configuration is saved to
 * Config.xml. Any exception in this sequence goes to the shared exception handler, after which
 * media playback resumes.
 */
using System;
using System.IO;
using CommonGuiCommands;

using System.Windows.Forms;

using EldeVel.GUI;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;
using CommandNames = CommonGuiCommands.GuiCommandManager.CommandNames;

namespace EldeVel.GuiCommands.ExportCommands
{
    /***************************************************************************************
     * Gui Commands for the Export-as-Picture File
     ***************************************************************************************/
    internal sealed class ExportToPictureGuiCommand : CommonGuiCommands.@base.AbstractGuiCommand
    {
        private readonly MainForm mainForm;
        private readonly IController m_Controller;
        public ExportToPictureGuiCommand(IController pController, MainForm form)
            :
            base(CommandNames.Exportpicturefilecommand, Locale.PictureFile)
        {
            this.m_Controller = pController; 
            mainForm = form;
        }

        public override void Execute()
        {
            if ((this.m_Controller != null))
            {
                this.m_Controller.StopCurPageMedia();

                try
                {
                    //create a export image object
                  
                    using (EldeVel.GUI.ExportImage ei = new EldeVel.GUI.ExportImage())
                    {
                    // Fixed dialog size, centered on the screen regardless of where the main form
                    // is.
                    ei.Height = 240;
                    ei.Width = 365;
                    ei.StartPosition = FormStartPosition.CenterScreen;

                    //set the properties
                    ei.m_nTotalPages = this.m_Controller.GetPagesCount();
                    ei.Doc = this.m_Controller.GetDocument();
                    ei.m_pEngine = this.m_Controller.ActiveView.Engine;
                    ei.m_pPresenter = this.m_Controller;
                    ei.m_pDirName = GlobalSettings.ExImgDirName;
                    // An empty stored directory falls back to a folder under the user's Personal
                    // folder.
                    if (ei.m_pDirName == "")
                    {
                        ei.m_pDirName = Environment.GetFolderPath(
                             Environment.SpecialFolder.Personal) + "\\elite Veltetor book\\";
                    }
                    // The directory is created before the dialog opens, so the dialog starts from
                    // an existing folder; if creation fails, the catch below handles it and the
                    // dialog is not shown.
                    if (!Directory.Exists(ei.m_pDirName))
                        Directory.CreateDirectory(ei.m_pDirName);
                    ei.m_nPACK = GlobalSettings.ExImgPACK;
                    ei.m_nProp = GlobalSettings.ExImgCP;
                    ei.m_nCodec = GlobalSettings.ExImgCodec;
                    ei.m_nQuality = GlobalSettings.ExImgQual;
                    ei.m_nScale = GlobalSettings.ExImgScale;
                    ei.m_nSizeMode = GlobalSettings.ExImgSizeMode;
                    ei.m_nSize = new System.Drawing.Size(GlobalSettings.ExImgW, GlobalSettings.ExImgH);

                    if (ei.ShowDialog() == DialogResult.OK)
                    {
                        GlobalSettings.ExImgCodec = ei.m_nCodec;
                        GlobalSettings.ExImgDirName = ei.m_pDirName;
                        GlobalSettings.SaveConfigurationToFile("Config.xml");
                    }
                    }
                }
                catch (Exception generalException)
                {
                    ExceptionHandler.Instance.HandleException("Message", generalException);
                }

                // Sits outside the try, so media resumes whether the export succeeded, was
                // cancelled or threw.
                this.m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
