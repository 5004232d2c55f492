/*
 * Prepares and shows the HTML export dialog. It hands the dialog the document, its page count, the
 * active view's engine and the controller, and fills it with the HTML-export settings from
 * GlobalSettings. On OK it writes the edited values back and saves them to Config.xml. Before
 * showing the dialog it works out a target folder and makes sure that folder's parent exists,
 * falling back to the configuration folder if creating it fails. Page media is stopped for the
 * duration, any exception is handed to the ExceptionHandler, and the dialog is disposed in finally
 * before media resumes.
 */
using System;
using System.IO;

using CommonGuiCommands;
using CommonGuiCommands.@base;

using EldeVel.Configuration;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ExportCommands
{
    internal sealed class ExportToHTMLGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm mainForm;
        private readonly IController m_Controller;

        public ExportToHTMLGuiCommand(IController pController, MainForm form)
            : base(GuiCommandManager.CommandNames.HTML, Locale.HTML)
        {
            mainForm = form;
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();


                // Declared outside the try so the finally block can dispose it even when
                // construction or setup throws.
                ExportHTML exportHTMLDlg = null;
                try
                {
                    exportHTMLDlg = new ExportHTML();
                    exportHTMLDlg.Height = 528;
                    exportHTMLDlg.Width = 584;
                    exportHTMLDlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

                    exportHTMLDlg.m_nTotalPages = m_Controller.GetPagesCount();

                    EldeVel.Model.Document doc = m_Controller.GetDocument();

                    exportHTMLDlg.Doc = doc;
                    exportHTMLDlg.m_pEngine = m_Controller.ActiveView.Engine;
                    exportHTMLDlg.m_pPresenter = m_Controller;



                    exportHTMLDlg.m_pDirName = GlobalSettings.ExHTMLDirName;
                    // An empty stored folder name gets a default: a fixed subfolder of the user's
                    // Personal folder, plus the document's file name without its extension. For
                    // example, a document file Lesson.xyz gives a folder ending in \Lesson.
                    if (exportHTMLDlg.m_pDirName == "")
                    {
                        exportHTMLDlg.m_pDirName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\elite Veltetor book\\"
                            + System.IO.Path.GetFileNameWithoutExtension(doc.Filename);
                    }
                    // Removes the last backslash and everything after it, leaving the parent
                    // folder: for a name ending in \book\Lesson the result ends in \book. A name
                    // with no backslash makes LastIndexOf return -1, and Remove then throws
                    // ArgumentOutOfRangeException, which the outer catch hands to the
                    // ExceptionHandler.
                    string filePath = exportHTMLDlg.m_pDirName.Remove(
                        exportHTMLDlg.m_pDirName.LastIndexOf('\\'),
                        exportHTMLDlg.m_pDirName.Length - exportHTMLDlg.m_pDirName.LastIndexOf('\\'));
                    try
                    {
                        // Only the parent folder is created here, not the folder named by
                        // m_pDirName itself.
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.Instance.HandleException("TODO: change message here", e);

                        // Fallback when the parent cannot be created: the path from
                        // CheckEldeVelConfigFolderExist is created if needed and becomes the
                        // dialog's export folder. If this creation also throws, the exception
                        // reaches the outer catch and the dialog is never shown.
                        filePath = GlobalSettings.CheckEldeVelConfigFolderExist();

                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }
                        exportHTMLDlg.m_pDirName = filePath;
                    }

                    exportHTMLDlg.m_nProp = GlobalSettings.ExHTMLCP;
                    exportHTMLDlg.m_nScaleI = GlobalSettings.ExHTMLScaleI;
                    exportHTMLDlg.m_nScaleT = GlobalSettings.ExHTMLScaleT;
                    exportHTMLDlg.m_nSizeI = new System.Drawing.Size(GlobalSettings.ExHTMLWI, GlobalSettings.ExHTMLHI);
                    exportHTMLDlg.m_nSizeT = new System.Drawing.Size(GlobalSettings.ExHTMLWT, GlobalSettings.ExHTMLHT);
                    exportHTMLDlg.m_nSizeMode = GlobalSettings.ExHTMLSizeMode;
                    exportHTMLDlg.m_nContentTitle = GlobalSettings.ContentTitle;
                    exportHTMLDlg.m_nContentComm = GlobalSettings.ContentComm;
                    exportHTMLDlg.m_nContentAuthor = GlobalSettings.ContentAuthor;
                    // Colours are stored as ARGB integers, so they are turned into Color here and
                    // back into integers with ToArgb on OK.
                    exportHTMLDlg.m_nColor1 = System.Drawing.Color.FromArgb(GlobalSettings.Color1);
                    exportHTMLDlg.m_nColor2 = System.Drawing.Color.FromArgb(GlobalSettings.Color2);
                    exportHTMLDlg.m_nColor3 = System.Drawing.Color.FromArgb(GlobalSettings.Color3);
                    exportHTMLDlg.m_nColor4 = System.Drawing.Color.FromArgb(GlobalSettings.Color4);

                    // Settings are copied back and saved only on OK. Cancelling leaves
                    // GlobalSettings unchanged, including ExHTMLDirName, even if a default or
                    // fallback folder was computed above.
                    if (exportHTMLDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        GlobalSettings.ExHTMLScaleI = exportHTMLDlg.m_nScaleI;
                        GlobalSettings.ExHTMLScaleT = exportHTMLDlg.m_nScaleT;
                        GlobalSettings.ExHTMLSizeMode = exportHTMLDlg.m_nSizeMode;
                        System.Drawing.Size temp = exportHTMLDlg.m_nSizeT;
                        GlobalSettings.ExHTMLWT = temp.Width;
                        GlobalSettings.ExHTMLHT = temp.Height;
                        temp = exportHTMLDlg.m_nSizeI;
                        GlobalSettings.ExHTMLWI = temp.Width;
                        GlobalSettings.ExHTMLHI = temp.Height;
                        GlobalSettings.ExHTMLCP = exportHTMLDlg.m_nProp;
                        // Stores the folder the dialog ended with, which may be the computed
                        // default or the fallback, so the next export starts from it.
                        GlobalSettings.ExHTMLDirName = exportHTMLDlg.m_pDirName;
                        GlobalSettings.ContentTitle = exportHTMLDlg.m_nContentTitle;
                        GlobalSettings.ContentComm = exportHTMLDlg.m_nContentComm;
                        GlobalSettings.ContentAuthor = exportHTMLDlg.m_nContentAuthor;
                        System.Drawing.Color c1 = exportHTMLDlg.m_nColor1;
                        System.Drawing.Color c2 = exportHTMLDlg.m_nColor2;
                        System.Drawing.Color c3 = exportHTMLDlg.m_nColor3;
                        System.Drawing.Color c4 = exportHTMLDlg.m_nColor4;
                        GlobalSettings.Color1 = c1.ToArgb();
                        GlobalSettings.Color2 = c2.ToArgb();
                        GlobalSettings.Color3 = c3.ToArgb();
                        GlobalSettings.Color4 = c4.ToArgb();

                        GlobalSettings.SaveConfigurationToFile("Config.xml");
                    }
                }
                catch (System.Exception ex)
                {
                    ExceptionHandler.Instance.HandleException("Message", ex);
                }
                finally
                {
                    // Null when the ExportHTML constructor itself threw.
                    if (exportHTMLDlg != null)
                    {
                        exportHTMLDlg.Dispose();
                    }
                }
                // Runs after the finally block and also after a handled exception, since the catch
                // takes every Exception.
                m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
