/*
 * Opens a .pwb whiteboard file and makes it the controller's document. The path comes from the
 * argument or, failing that, from an open dialog. Unsaved whiteboard content first prompts the
 * user, and saving is delegated to the PageSet command. The load runs inside a modal ProgressForm
 * that calls LoadDocumentCallback with the path. That callback rejects anything that is not a
 * plain whiteboard document, carries over the current document's extra pages and publishes the
 * result. The static WhiteBoardGuiCommand.IsWBSaved flag decides whether to prompt and is set once
 * a load succeeds.
 */
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using DocumentLoad = EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EldeVel.Utility.Logger;
using EldeVel.Localization;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class WBOpenFileGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public WBOpenFileGuiCommand(IPerson pPerson, IController pController) :
            base(pPerson, GuiCommandType.eDTOpenFile, Locale.DTOpenFile)
        {
            m_Controller = pController;
        }

        /// <summary>
        /// True as soon as any of pages 0 through 9 has objects, a background other than white, or
        /// a background image, so the document must hold at least ten pages. Comparing ToArgb
        /// values makes a white built from ARGB numbers equal to the named Color.White, which == on
        /// Color would not.
        /// </summary>
        private bool HasDataToExport()
        {
            bool result = false;

            for (int i = 0; i <= 9; ++i)
            {
                if (m_Controller.GetDocument().Pages[i].Count <= 0)
                {
                    Color color = m_Controller.GetDocument().Pages[i].BackgroundColor;
                    if (color.ToArgb() == Color.White.ToArgb() && m_Controller.GetDocument().Pages[i].BackgroundImageSource == null)
                        continue;
                }

                result = true;
                break;
            }

            return result;
        }

        public override void Execute()
        {
            Execute(null);
        }

        /// <summary>
        /// A string argument is used as the path and skips the dialog. Any other argument,
        /// including the null from Execute(), opens the dialog in the current document's folder if
        /// it exists, otherwise in the default save/load folder.
        /// </summary>
        public override void Execute(object pArgument)
        {
            string initialDirectory;
            string currentDocumentFileName = m_Controller.GetDocument().Filename;
            if (!string.IsNullOrEmpty(currentDocumentFileName) && Directory.Exists(Path.GetDirectoryName(currentDocumentFileName)))
            {
                initialDirectory = Path.GetDirectoryName(currentDocumentFileName);
            }
            else
            {
                initialDirectory = GlobalSettings.DefaultSaveLoadFolder;
            }

            string path = pArgument as string ?? OpenFile.ShowOpenDialog(Locale.SelectFileToOpen, string.Format("{0}|*{1};", Locale.Ttypedrawingtool, ".pwb"), initialDirectory);

            if (!string.IsNullOrEmpty(path))
            {
                // This also checks paths passed as arguments, which the dialog filter never sees.
                // The comparison ignores case, so .PWB passes.
                if (!Path.GetExtension(path).Equals(".pwb", StringComparison.InvariantCultureIgnoreCase))
                {
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidformat);
                    return;
                }

                if (!WhiteBoardGuiCommand.IsWBSaved && this.HasDataToExport())
                {
                    ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(true);

                    MsgBoxDialog msgBoxDialog = EldeVel.Utility.MessageBox.GetYesNoCancelWarningMsgTopMost(Locale.WantSave);
                    DialogResult dr = ServiceManager.GetDialogManager().ShowMesageBox(msgBoxDialog);
                    switch (dr)
                    {
                        case DialogResult.Yes:
                            {
                                // This flag changes only if PageSet calls the callback before
                                // Execute returns. A false result, or no callback at all, abandons
                                // the open.
                                bool isDataSaved = false;
                                ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.GetCommand(GuiCommandType.PageSet).Execute((Action<bool>)((bool opresult) =>
                                {
                                    isDataSaved = opresult;
                                }));
                                if (!isDataSaved)
                                    return;
                            }
                            break;
                        case DialogResult.No:
                            break;
                        // Cancel, or any other result such as closing the box, abandons the open.
                        default:
                            return;
                    }
                }

                // The path becomes the pArgs value that LoadDocumentCallback receives while the
                // progress form is shown.
                ProgressForm progressForm = new ProgressForm(LoadDocumentCallback, path);
                progressForm.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
                progressForm.Text = Locale.OpenProgressTitle;
                progressForm.StartPosition = FormStartPosition.CenterScreen;

                ServiceManager.GetDialogManager().ShowDialog(progressForm, WindowsRegister.Instance.GetLayeredForm());
            }
        }

        private object LoadDocumentCallback(IProgressForm pSender, object pArgs)
        {
            string fileName = (string)pArgs;
            // LoadDocument overwrites this value through its out parameter. It is reset to invalid
            // when a document loads but fails IsWBDocument, which sends that case down the failure
            // branch with an invalid-format message.
            int loadResult = (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_INVALID_FILE;
            DocumentLoad.DocumentLoadArgs args = new DocumentLoad.DocumentLoadArgs(fileName);
            Document _pendingDocument = EldeVel.DocumentLoadSave.Utility.LoadDocument(DocumentType.Default, args, out loadResult, pSender);
            if (_pendingDocument != null)
            {
                if (!IsWBDocument(_pendingDocument))
                {
                    loadResult = (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_INVALID_FILE;
                }
            }
            if (_pendingDocument != null && (loadResult == (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_SUCCESSFUL))
            {
                Document currentDoc = m_Controller.GetDocument();
                // Pages from index WHITE_BOARD_PAGES_COUNT onward in the current document are
                // appended. Only the leading whiteboard pages are replaced; the rest carry over.
                for (int i = WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT; i < currentDoc.Pages.Count; ++i)
                {
                    _pendingDocument.AddPage(currentDoc.Pages[i]);
                }
                if (_pendingDocument.Pages.Count > 0)
                {
                    // The int casts truncate the frame size, for example 1024.7 x 768.2 becomes
                    // 1024 x 768.
                    _pendingDocument.LoadPwbDataSize = new System.Drawing.Size((int)_pendingDocument.Pages[0].Frame.Width, (int)_pendingDocument.Pages[0].Frame.Height);
                }
                EldeVel.Model.Utility.GenerateFreezeFrameForDoc(pSender, _pendingDocument);
                PostProcessObjects(_pendingDocument);
                // The loaded event comes before the page is set to 0 and the views refresh.
                // Setting the saved flag last keeps the fresh document from triggering a save
                // prompt on the next open.
                m_Controller.FireDocumentLoaded(_pendingDocument);
                m_Controller.SetCurrentPage(0);
                m_Controller.FireModelChanged(null);
                m_Controller.ActiveView.UpdateView();
                WhiteBoardGuiCommand.IsWBSaved = true;
            }
            else
            {
                if (_pendingDocument != null)
                {
                    // A failed dispose is logged and swallowed so the failure message still
                    // reaches the user.
                    try
                    {
                        _pendingDocument.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("Unable to dispose document.", ex);
                    }
                }
                _pendingDocument = null;

                HandleFail(loadResult, pSender, fileName);
            }
            return _pendingDocument;
        }

        /// <summary>
        /// The document must have exactly WHITE_BOARD_PAGES_COUNT pages, no attachments, and only
        /// objects that pass IsWBObject. The check runs before pages are carried over, so the count
        /// is the file's own.
        /// </summary>
        private bool IsWBDocument(Document doc)
        {
            if (doc.Pages.Count != WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT)
            {
                return false;
            }

            if (doc.Attachments.Count > 0)
            {
                return false;
            }

            for (int i = 0; i < doc.Pages.Count; ++i)
            {
                foreach (ObjectWithProperties obj in doc.Pages[i])
                {
                    if (!IsWBObject(obj))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Any linked object fails, and groups are searched recursively. A linked object nested two
        /// groups deep therefore rejects the whole document.
        /// </summary>
        private bool IsWBObject(ObjectWithProperties obj)
        {
            if (obj.Link.LinkType != EldeVel.Utility.LinkType.None)
            {
                return false;
            }

            if (obj is Model.Drawn.Group)
            {
                foreach (ObjectWithProperties subObj in (Model.Drawn.Group)obj)
                {
                    if (!IsWBObject(subObj))
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }

        private static void PostProcessObjects(Document pDoc)
        {
            foreach (Page currentPage in pDoc.Pages)
            {
                Model.Utility.ProcessObjects(currentPage);
            }
            Model.Utility.FixedDocumentIds(pDoc);
        }

        /// <summary>
        /// The progress form is hidden before any warning appears. The access-denied text gets the
        /// file path in place of its placeholder, and result codes other than these three show
        /// nothing.
        /// </summary>
        private static void HandleFail(int pResult, IProgressForm pProgressForm, string pFileName)
        {
            pProgressForm.HideProgressForm();
            switch (pResult)
            {
                case (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_INVALID_FILE:
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidformat);
                    return;
                case (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_FAILED:
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailopen);
                    return;
                case (int)EldeVel.DocumentLoadSave.DocumentLoad.EDocumentLoadResults.DOCUMENT_LOAD_ACCESS_DENIED:
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Nfolderaccessden.Replace("*FILE NAME*", pFileName));
                    return;

            }
        }
    }
}
