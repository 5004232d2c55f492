/*
 * Shows the image-export settings dialog, filled from the image fields of GlobalSettings. The
 * edited values are copied back and saved to Config.xml only when the user confirms with OK. Media
 * on the current page is stopped before the dialog opens and resumed after it closes. Any
 * exception from the dialog or the save goes to the ExceptionHandler and is swallowed there, so
 * the resume still runs.
 */
using CommonGuiCommands;
using CommonGuiCommands.@base;
using EldeVel.Configuration;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ExportCommands
{
    internal sealed class ExportImageSettingsGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller; 

        public ExportImageSettingsGuiCommand(IController pController)
            : base(GuiCommandManager.CommandNames.PreferredSettingsImage, Locale.ExportImage)
        {
 
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();

                try
                {
                    // The using block disposes the dialog whether it closes normally or throws.
                    using (ExportImageSetup dlg = new ExportImageSetup())
                    {
                        dlg.Height = 312;
                        dlg.Width = 705;
                        dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        dlg.m_nPACK = GlobalSettings.ExImgPACK;
                        dlg.m_nProp = GlobalSettings.ExImgCP;
                        dlg.m_nQuality = GlobalSettings.ExImgQual;
                        dlg.m_nSizeMode = GlobalSettings.ExImgSizeMode;
                        dlg.m_nScale = GlobalSettings.ExImgScale;
                        // Width and height are kept as two separate settings, so they are packed
                        // into one Size for the dialog and split again on OK.
                        dlg.m_nSize = new System.Drawing.Size(GlobalSettings.ExImgW, GlobalSettings.ExImgH);
                        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            GlobalSettings.ExImgQual = dlg.m_nQuality;
                            GlobalSettings.ExImgScale = dlg.m_nScale;
                            GlobalSettings.ExImgSizeMode = dlg.m_nSizeMode;
                            System.Drawing.Size temp = dlg.m_nSize;
                            GlobalSettings.ExImgW = temp.Width;
                            GlobalSettings.ExImgH = temp.Height;
                            GlobalSettings.ExImgPACK = dlg.m_nPACK;
                            GlobalSettings.ExImgCP = dlg.m_nProp;

                            // Written only on OK; Cancel leaves both the in-memory settings and
                            // the file as they were.
                            GlobalSettings.SaveConfigurationToFile("Config.xml");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ExceptionHandler.Instance.HandleException("Message", ex);
                }
                // Outside the try, so it is reached both after success and after a handled
                // exception, pairing with StopCurPageMedia above.
                m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
