/*
 * Opens a document file, either chosen in an open dialog or passed as the argument. After checking
 * the extension and a name clash, it starts a new process for the file when the current document
 * is unsaved or FileOperation.NewIndex is -1; otherwise it loads the file in this process behind a
 * modal ProgressForm. The progress callback tries four document types in turn. On success it swaps
 * in the loaded document and notifies the controller; on failure it disposes any partial result
 * and reports the error code. Files ending in .pe~ are handled as recovery files, with their own
 * temp directory and title handling.
 */
using System;
using System.Windows.Forms;

using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;
using EldeVel.Configuration;

using CommonConfiguration;
using System.Diagnostics;
using System.IO;

using EldeVel.Utility.dialogs;

using MessageBox = EldeVel.Utility.MessageBox;

namespace EldeVel.GuiCommands.FileOperationsCommands
{
	sealed class FileOpenGuiCommand : 
		AbstractGuiCommand
  {
    /// <summary>
    /// Dialog filter with two entries: the first lists .peb and the configured extension, the
    /// second .ipb.
    /// </summary>
    private readonly String m_Filter;

    private readonly MainForm m_MainForm;
	private readonly IController m_Controller;
	private readonly FullScreenForm m_FullscreenForm;

    public FileOpenGuiCommand(IPerson pPerson, IController pController, MainForm pMainForm, FullScreenForm pFullscreenForm)
      : base(pPerson, GuiCommandType.FileOpen, Locale.Open)
    {
      // All three dependencies are required, because Execute and the callbacks use them without
      // null checks.
      if (pController == null) throw new ArgumentNullException("pController", "pController can not be a null reference");
      if (pMainForm == null) throw new ArgumentNullException("pMainForm", "pMainForm can not be a null reference");
      if (pFullscreenForm == null) throw new ArgumentNullException("pFullscreenForm", "pFullscreenForm can not be a null reference");

      m_Filter = String.Format("{0}|*.peb;*{1}|{2}|*.ipb", Locale.Ttypeeldevel, EBConfigManager.Instance().GetProperties().PEBXextension, Locale.Ttypeipb);

      m_Controller = pController;
      m_MainForm = pMainForm;
      m_FullscreenForm = pFullscreenForm;

      Shortcut = Shortcut.CtrlO;
    }

    // -------------------------------------------------------------------------
    public override void Execute()
    {
      // No argument means the user picks the file in a dialog.
      Execute(null);
    }

    // -------------------------------------------------------------------------
    public override void Execute(Object pArgument)
    {
      EldeVel.Model.Document doc = m_Controller.GetDocument();

      String strFile;
      // In the dialog path, media on the current page is paused while the dialog is open and
      // resumed afterwards. A given argument is taken as the path through ToString.
      if (pArgument == null)
      {
        m_Controller.StopCurPageMedia();

        String initDir;
        // The dialog starts in the current document's folder if that folder exists, and otherwise
        // in the application's configured directory.
        if ( !String.IsNullOrEmpty(doc.Filename) && System.IO.Directory.Exists(Path.GetDirectoryName(doc.Filename)) )
          initDir = Path.GetDirectoryName(doc.Filename);
        else
          initDir = EldeVel.Configuration.GlobalSettings.GetEldevelDirectory();

        strFile = OpenFile.ShowOpenDialog(Locale.SelectFileToOpen, m_Filter, initDir);
        m_Controller.ResumeCurPageMedia();
      }
      else
      {
        strFile = pArgument.ToString();
      }

      // A null or empty path ends the command with nothing done.
      if (!String.IsNullOrEmpty(strFile))
      {
        String ext = Path.GetExtension(strFile).ToLower();
        // The extension is lower-cased before these checks, so FILE.PEB is accepted.
        if (ext != ".peb" && ext != ".ipb" && ext != ".pe~" && ext != EBConfigManager.Instance().GetProperties().PEBXextension)
        {
          MessageBox.ShowOKWarning(Locale.Ninvalidext);
          return;
        }

        if (!String.IsNullOrEmpty(doc.Filename))
        {
          // Both paths drop their extension, which compares only folder and base name: opening
          // d\a.ipb while d\a.peb is open gives equal base paths but different full names, so the
          // open is refused.
          String newFilePath = String.Format("{0}\\{1}", Path.GetDirectoryName(strFile), Path.GetFileNameWithoutExtension(strFile)); ;
          String oldFilePath = String.Format("{0}\\{1}", Path.GetDirectoryName(doc.Filename), Path.GetFileNameWithoutExtension(doc.Filename)); ;

          if (String.Compare(doc.Filename.ToLower(), strFile.ToLower()) != 0 && //file is not equal to the current one
              String.Compare(newFilePath.ToLower(), oldFilePath.ToLower()) == 0) //and file path is equal to the current file path
          {
            MessageBox.ShowOKWarning(Locale.Ffailopen);
            return;
          }
        }

        // A separate process opens the file when NewIndex is -1 or the current document is
        // unsaved, so nothing in this window is replaced; the path is quoted so spaces survive on
        // the command line.
        if (FileOperation.NewIndex == -1 || !doc.FileSaved)
				{
					try
					{
						Process.Start(AppDomain.CurrentDomain.BaseDirectory + "EldeVel.exe", "EB_FROM_INTATV false \"" + strFile + "\"");
						// Recovery files are kept out of the recent files list.
						if( ext != ".pe~" )
							m_MainForm.MainFormMenu.AddFilenameToRecentFilesMenu( strFile );
					}
					catch(Exception ex)
					{
						Utility.ExceptionService.Instance.HandleException("Unable to start new instance of eldevel.", ex);
					}
				}
        else
        {
          if (ext.ToLower() == ".pe~")
          { // this is the desired functionality only to recover last recovery
            // change temp dir so new file will be recognized as recovery file
            // and deleted upon exit
            try
            {
              IEBProperties config = EBConfigManager.Instance().GetProperties();
              String tempDir = config.TempDirectory;

              // delete previous temp directory
              if (System.IO.Directory.Exists(tempDir))
              {
                // The whole previous temp directory and its contents are deleted before the
                // recovery file's folder takes its place.
                DirectoryInfo info = new DirectoryInfo(tempDir);
                info.Delete(true);
              }

              config.TempDirectory = Path.GetDirectoryName(strFile);
              EBConfigManager.Instance().SetProperties(config);
            }
            catch (Exception ex)
            {
              // A failure here is reported, and loading still goes ahead.
              Utility.ExceptionService.Instance.HandleException("Unable to change temp directory.", ex);
            }
          }

          // The progress dialog is centred over whichever window is in use: the fullscreen form in
          // fullscreen mode, otherwise the main form.
          Form curForm = FullScreenGuiCommand.IsfullScreen ? (Form)m_FullscreenForm : m_MainForm;
          ProgressForm progressForm = new ProgressForm(new ProgressForm.ProgressCallBack(LoadDocumentCallback), strFile);
          progressForm.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
          progressForm.Text = Locale.OpenProgressTitle;
          progressForm.StartPosition = FormStartPosition.Manual;
          // For example, a 1000-pixel-wide form at X 100 and a 300-pixel-wide dialog give X = 100
          // + 500 - 150 = 450.
          progressForm.Location = new System.Drawing.Point(curForm.Location.X + curForm.Width / 2 - progressForm.Width / 2, curForm.Location.Y + curForm.Height / 2 - progressForm.Height / 2);
          // ShowDialog blocks here while the load runs through LoadDocumentCallback with strFile
          // as its argument; the form is disposed right after.
          progressForm.ShowDialog();
          progressForm.Dispose();
        }
      }
    }

    // ------------------------------------------------------------------------- 
    private object LoadDocumentCallback(IProgressForm pSender, object pArgs)
    {
      // The default, iPackage, MacPowerPoint and Pebx loaders are tried in that order, moving on
      // only while the result is -1, the wrong-format code. Any other non-zero code stops the
      // chain and goes to HandleFail. The callback returns null on any failure.
      String strLoadFile = (String)pArgs;
      int loadResult;
      DocumentLoadArgs loadArgs = new DocumentLoadArgs(strLoadFile);

      Document theDoc = DocumentLoadSave.Utility.LoadDocument(DocumentType.Default, loadArgs, out loadResult, pSender);

      if (loadResult == -1)
        theDoc = DocumentLoadSave.Utility.LoadDocument(DocumentType.iPackage, loadArgs, out loadResult, pSender);

      if (loadResult == -1)
        theDoc = DocumentLoadSave.Utility.LoadDocument(DocumentType.MacPowerPoint, loadArgs, out loadResult, pSender);

      if (loadResult == -1)
        theDoc = DocumentLoadSave.Utility.LoadDocument(DocumentType.Pebx, loadArgs, out loadResult, pSender);

      // if success
      if (loadResult == 0)
      {
        HandleSuccess(theDoc, strLoadFile, pSender);
      }
      else
      {
        // dispose document
        if (theDoc != null)
        {
          try
          {
            theDoc.Dispose();
          }
          catch (Exception ex)
          {
            Utility.ExceptionService.Instance.HandleException("Unable to dispose document.", ex);
          }
        }
        theDoc = null; //null it just to be sure

        HandleFail(loadResult, pSender, strLoadFile);
      }

      return theDoc;
    }

    // -------------------------------------------------------------------------  
    private void HandleSuccess(Document pDoc, String pFileName, IProgressForm pProgressForm)
    {
      // The old document's audio device is closed and the document disposed before the new one is
      // published. Errors are reported, and loading carries on.
      try
      {
        m_Controller.ActiveView.Page.CloseAudioDevice(true);
        m_Controller.GetDocument().Dispose();
      }
      catch(Exception ex)
      {
        Utility.ExceptionService.Instance.HandleException("Unable to dispose old document.", ex);
      }

			FileOperation.CloseNewIndex();

      String name = System.IO.Path.GetFileNameWithoutExtension(pFileName);
			String oleExt = Path.GetExtension(pFileName).ToLower();
			
      // An ordinary file keeps its own path as Filename, and the title shows its plain name.
      if (!String.Equals(oleExt, ".pe~"))
      {
        //When "Fillename" of an object is set to NULL, you get an error on xml serialization.
        pDoc.Filename = pFileName;

        // In right-to-left locales the name and the title text are each wrapped by RTLUtility
        // formatting before being joined.
        if (Locale.IsRightToLeft)
          m_MainForm.Text = String.Format("{0} - {1}", RTLUtility.StringFormatRLO(name), RTLUtility.StringFormatLRO(Locale.Ntitleerror));
        else
          m_MainForm.Text = String.Format("{0} - {1}", name, Locale.Ntitleerror);
      }
      else
      {
        // A recovery file takes its original path as Filename, gets an asterisk after its name in
        // the title and is marked unsaved.
        FileOperation.newIndex = 1;
        pDoc.Filename = pDoc.Info.m_OriginalPath;
        if (Locale.IsRightToLeft)
          m_MainForm.Text = String.Format("{0}* - {1}", RTLUtility.StringFormatRLO(name), RTLUtility.StringFormatLRO(Locale.Ntitleerror));
        else
          m_MainForm.Text = String.Format("{0}* - {1}", name, Locale.Ntitleerror);
        pDoc.FileSaved = false;
      }

      // Freeze frames and object post-processing run before FireDocumentLoaded, so listeners
      // receive the prepared document.
      Model.Utility.GenerateFreezeFrameForDoc(pProgressForm, pDoc);
      PostProcessObjects(pDoc);

      m_Controller.FireDocumentLoaded( pDoc );

      if( !String.Equals( oleExt ,".pe~" ) )
        m_MainForm.MainFormMenu.AddFilenameToRecentFilesMenu(pFileName);
    }

    // ------------------------------------------------------------------------- 
    private static void PostProcessObjects( Document pDoc )
    {
      // Objects are processed page by page first; document-wide ids are fixed after that.
      foreach( Page page in pDoc.Pages ) 
        Model.Utility.ProcessObjects(page);

			Model.Utility.FixedDocumentIds(pDoc);
    }

    // ------------------------------------------------------------------------- 
    private void HandleFail(int pResult, IProgressForm pProgressForm, String pFileName)
    {
      // The progress form is hidden first so the message boxes below are not covered by it.
      pProgressForm.HideProgressForm();

      switch (pResult)
      { // wrong format
        // Only the wrong-format code also creates a new document. -2 and -3 only show a warning,
        // and any other code shows nothing.
        case -1:
          MessageBox.ShowOKWarning(Locale.Ninvalidformat);
					FileOperation.CreateNewDocument(m_Controller);
          break;
        // file error
        case -2:
          MessageBox.ShowOKWarning(Locale.Ffailopen);
          break;
        // folder access denied
        case -3:
          // The placeholder in the localized message is replaced with the file path.
          MessageBox.ShowOKWarning(Locale.Nfolderaccessden.Replace("*FILE NAME*", pFileName));
          break;
      }
    }
  }
}
