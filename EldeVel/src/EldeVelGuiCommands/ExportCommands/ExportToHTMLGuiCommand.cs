/*
 * Shows the HTML export dialog for the current document, seeding it with the export settings saved
 * in the configuration. When the user confirms with OK, the edited values are written back and the
 * configuration is saved. Page media is stopped for the whole operation and resumed afterwards,
 * because any exception raised inside is caught and reported. Nothing happens when no controller
 * was supplied.
 */
using System;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using CommonConfiguration;

namespace EldeVel.EldeVelGuiCommands.ExportCommands
{
    internal sealed class ExportToHTMLGuiCommand: AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public ExportToHTMLGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.ExportHTML, Locale.HTML)
        {
            m_Controller = pController;
        }
               
        #region Overrides of AbstractGuiCommand
        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
                try
                {
                    ExportHTML pExpForm = new ExportHTML();
                    pExpForm.Height = 528;
                    pExpForm.Width = 594;
                    pExpForm.StartPosition = FormStartPosition.CenterScreen;
                   
                    // Before it is shown, the dialog receives the page count, the document, the
                    // active view's engine and the controller itself.
                    pExpForm.m_nTotalPages = m_Controller.GetPagesCount();                  

                    Document pDoc = m_Controller.GetDocument();

                    pExpForm.Doc = pDoc;
                    pExpForm.m_pEngine = m_Controller.ActiveView.Engine;

                    pExpForm.m_pPresenter = m_Controller;
                    pExpForm.m_pDirName = CommonConfiguration.EBConfigManager.Instance().GetProperties().ExHTMLDirName;

                    // When no output folder is saved, the default is a folder under the
                    // application's directory named after the document file without its extension.
                    if (String.IsNullOrEmpty(pExpForm.m_pDirName))
                    {
                        pExpForm.m_pDirName = Path.Combine(GlobalSettings.GetEldevelDirectory(), Path.GetFileNameWithoutExtension(pDoc.Filename));
                    }

                    // The parent folder, e.g. C:\Books\Lesson gives C:\Books, is created if it is
                    // missing (taken by the platform's separator, as Path.Combine above makes it).
                    String tmpDir = Path.GetDirectoryName(pExpForm.m_pDirName);
                    
                    try
                    {
                        if (!Directory.Exists(tmpDir))
                        {
                            Directory.CreateDirectory(tmpDir);
                        }
                    }
                    catch (Exception pEx)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", pEx);
                        // If the parent folder cannot be created, the export folder falls back to
                        // the configuration directory.
                        pExpForm.m_pDirName = GlobalSettings.GetEldevelConfigDirectory();
                    }
                    
                    // The same properties object is read into the dialog here, then updated in
                    // place and passed back to SetProperties.
                    EldeVel.Model.Settings.IEBProperties pProp = CommonConfiguration.EBConfigManager.Instance().GetProperties();

                    pExpForm.m_nProp = pProp.ExHTMLCP;

                    pExpForm.m_nScaleI = pProp.ExHTMLScaleI;
                    pExpForm.m_nScaleT = pProp.ExHTMLScaleT;
                    pExpForm.m_nSizeI = new Size(pProp.ExHTMLWI, pProp.ExHTMLHI);
                    pExpForm.m_nSizeT = new Size(pProp.ExHTMLWT, pProp.ExHTMLHT);
                    pExpForm.m_nSizeMode = pProp.ExHTMLSizeMode;                    
                    pExpForm.m_nContentTitle = pProp.ContentTitle;
                    pExpForm.m_nContentComm = pProp.ContentComm;
                    pExpForm.m_nContentAuthor = pProp.ContentAuthor;
                    // Colours are stored as ARGB integers; FromArgb here and ToArgb on save
                    // convert them both ways, alpha included.
                    pExpForm.m_nColor1 = Color.FromArgb(pProp.Color1);
                    pExpForm.m_nColor2 = Color.FromArgb(pProp.Color2);
                    pExpForm.m_nColor3 = Color.FromArgb(pProp.Color3);
                    pExpForm.m_nColor4 = Color.FromArgb(pProp.Color4);

                    // Cancel, or any result other than OK, leaves the stored settings unchanged.
                    if (pExpForm.ShowDialog() == DialogResult.OK)
                    {
                        pProp.ExHTMLScaleI = pExpForm.m_nScaleI;
                        pProp.ExHTMLScaleT = pExpForm.m_nScaleT;
                        pProp.ExHTMLSizeMode = pExpForm.m_nSizeMode;
                        pProp.ExHTMLWT = pExpForm.m_nSizeT.Width;
                        pProp.ExHTMLHT = pExpForm.m_nSizeT.Height;
                        pProp.ExHTMLWI = pExpForm.m_nSizeI.Width;
                        pProp.ExHTMLHI = pExpForm.m_nSizeI.Height;
                        pProp.ExHTMLCP = pExpForm.m_nProp;                        
                        pProp.ExHTMLDirName = pExpForm.m_pDirName;
                        pProp.ContentTitle = pExpForm.m_nContentTitle;
                        pProp.ContentComm = pExpForm.m_nContentComm;
                        pProp.ContentAuthor = pExpForm.m_nContentAuthor;
                        Color col;
                        col = pExpForm.m_nColor1;
                        pProp.Color1 = col.ToArgb();
                        col = pExpForm.m_nColor2;
                        pProp.Color2 = col.ToArgb();
                        col = pExpForm.m_nColor3;
                        pProp.Color3 = col.ToArgb();
                        col = pExpForm.m_nColor4;
                        pProp.Color4 = col.ToArgb();

                        // SetProperties followed by SaveConfig persists the values, so the next
                        // export starts from them.
                        CommonConfiguration.EBConfigManager.Instance().SetProperties(pProp);
                        CommonConfiguration.EBConfigManager.Instance().SaveConfig();
                    }
                    pExpForm.Dispose();
                }
                catch (Exception pEx)
                {
                    ExceptionService.Instance.HandleException("Message", pEx);
                }                
                // Runs after success and after handled failures alike, pairing with
                // StopCurPageMedia above.
                m_Controller.ResumeCurPageMedia();
            }           
        }
        #endregion
    }
}
