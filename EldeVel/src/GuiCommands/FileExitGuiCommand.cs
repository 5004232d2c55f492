/*
 * Runs the exit sequence. Execute sets MainForm.Exiting, stops page media and, for an unsaved
 * document, offers to save: through a Save As dialog when FileOperation.NewIndex is set, or to the
 * document's own name otherwise. Cancelling or a failed save can call Resume, which clears Exiting
 * and so stops the shutdown. Otherwise the form leaves the clipboard chain and closes, the undo
 * stacks, the document and the BLOBs are disposed, and the temp directory is deleted. An
 * Action<bool> argument is then called with Resumed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using EldeVel.Utility.Logger;

using Win32Interop;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.GuiCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
	internal sealed class FileExitGuiCommand : AbstractGuiCommand
    {
        private readonly MainForm m_Form;
        private readonly IController m_Controller;

        /// <summary>
        /// Set by Resume when the exit is abandoned and cleared at the start of every Execute, so
        /// it describes only the most recent call.
        /// </summary>
        private bool	  m_Resumed;
        public bool Resumed
        {
            get { return m_Resumed; }
        }

		public FileExitGuiCommand(IPerson pPerson, MainForm pForm, IController pController)
			: base(pPerson, GuiCommandType.FileExit, Locale.Exit)
        {
			m_Resumed = false;

			m_Form = pForm;
			m_Controller = pController;
		}

		#region Overrides of AbstractGuiCommand

		public override void Execute()
		{
            Execute(null);
        }

	    public override void Execute(object pArgument)
        {
            m_Resumed = false;

            // Re-entry guard: a call made while an exit is already under way skips all work and
            // only runs the callback, which then receives false.
            if(!m_Form.Exiting)
            {
                m_Form.Exiting = true;

                m_Form.ClickerCall(new System.Drawing.Point(-32000, -32000));

                // Media is stopped before any save prompt; Resume restarts it if the exit is
                // abandoned.
                m_Controller.StopCurPageMedia();

	            if(!m_Controller.GetDocument().FileSaved)
                {

                    // A NewIndex of -1 saves to the document's existing name without a file
                    // dialog. Any other value goes through Save As, where a successful write calls
                    // FileOperation.CloseNewIndex.
                    if(FileOperation.NewIndex == -1)
                    {
	                    SaveOldDocument();                
                    }
                    else
                    {
	                    SaveNewDocument();
                    }
                }

                //m_Form.Exiting can be modified in Save... methods!!!
                if (m_Form.Exiting)
                {
                    //remove the MainForm from the Windows clipboard chain
                    User32.ChangeClipboardChain(m_Form.Handle, m_Form.NextClipboardViewer);

                    m_Form.Close();

                    IUndoRedoStackService undoRedo = (IUndoRedoStackService) SingletonRepository.ServiceManager.GetServiceOfType(typeof (IUndoRedoStackService));
                    Document doc = m_Controller.GetDocument();

                    // Only pages that have an undo stack get one disposed, and the document itself
                    // is disposed last.
                    for (int i = 0; i < doc.Pages.Count; i++)
                    {
                        if (undoRedo.HasStack(doc.Pages[i]))
                        {
                            undoRedo.GetStack(doc.Pages[i]).Dispose();
                        }
                    }
                    doc.Dispose();

                    BLOBSourceManager.DisposeAllBLOBs();

                    // Cleanup failures are reported but do not stop the exit, because the form is
                    // already closed.
                    try 
                    {
                        string temp = EBConfigManager.Instance().GetProperties().TempDirectory;
                        if (Directory.Exists(temp)) 
                        {
                            var directoryInfo = new DirectoryInfo(temp);
                            directoryInfo.Delete(true);
                        }
					} 
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
			        }
                }
            }
             
			// The callback runs on every call, including a re-entered one, and gets true only when
			// Resume ran during this call.
			if(pArgument is Action<bool>)
			{
				((Action<bool>)pArgument).Invoke(Resumed);
			}
        }
        #endregion

        /// <summary>
        /// Save As flow: a Yes/No/Cancel prompt, then on Yes a save dialog and a progress-backed
        /// write. Cancel at either step and result codes -1 to -4 call Resume; every other path
        /// stops audio and lets the exit continue.
        /// </summary>
        private void SaveNewDocument()
        {
            
            DialogResult result = EldeVel.Utility.MessageBox.ShowYesNoCancelWarning(Locale.WantSave);
            if(result == DialogResult.Yes)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = Locale.SelectFileToSave;
                dialog.Filter = Locale.Ttypeeldevel_forsave+"|*.peb";
                dialog.FilterIndex = 0;
                if(Directory.Exists(Path.GetDirectoryName(this.m_Controller.GetDocument().Filename)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(this.m_Controller.GetDocument().Filename);
                }
                else
                {
                    dialog.InitialDirectory = GlobalSettings.GetEldevelDirectory();
                }
                // The suggested name keeps the document's base name with the configured PEBX
                // extension.
                dialog.FileName = Path.GetFileNameWithoutExtension(this.m_Controller.GetDocument().Filename)+EBConfigManager.Instance().GetProperties().PEBXextension;
                DialogResult res = dialog.ShowDialog();
                if(res == DialogResult.OK)
                {
                    int returnValue;
                    string saveFilename = null;
                    try
                    {
                        saveFilename = dialog.FileName;
	                    // Documents predicted above 2,000,000,000 bytes are refused before any
	                    // write, with a warning and code -4.
	                    long size = EldeVel.DocumentLoadSave.Utility.PredictSize(m_Controller.GetDocument());
	                    if(size > 2000000000)
	                    {
		                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.PEBSize2GB);
		                    returnValue = -4;
	                    }
	                    else
	                    {
							// The write runs in a modal ProgressForm. Slot 0 of args carries the
							// path, and slot 1 receives the save result, which is read back once
							// the dialog closes.
							var pcb = new ProgressForm.ProgressCallBack(JustWriteFileWithProgress);
							object[] args = new object[] { saveFilename, 0 };
							ProgressForm form = new ProgressForm(pcb, args);
							form.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
	                        form.Text = Locale.SaveProgressTitle;
							form.ShowDialog();
							form.Dispose();

							returnValue = (int)args[1];
	                    }

                    }
                    catch(Exception ex)
                    {
                        // Exceptions while predicting size or saving are reported and mapped to
                        // -2, the generic failure.
                        ExceptionService.Instance.HandleException("Unable to save document.", ex);
                        returnValue = -2;
                    }
                    if(returnValue == 0)
                    {
                        // Recent files are capped at 5, oldest first. Below 5 the path is
                        // appended; otherwise the entries shift one place left, dropping the
                        // first, and the path fills the last slot, e.g. [a,b,c,d,e] becomes
                        // [b,c,d,e,new].
                        if (GlobalSettings.LastFiles.Count < 5)
                        {
                            GlobalSettings.LastFiles.Add(saveFilename);
                        }
                        else
                        {
                            for (int i = 0; i < GlobalSettings.LastFiles.Count - 1; i++)
                            {
                                GlobalSettings.LastFiles[i] = GlobalSettings.LastFiles[i + 1];
                            }
                            GlobalSettings.LastFiles[GlobalSettings.LastFiles.Count - 1] = saveFilename;
                        }

                        FileOperation.CloseNewIndex();
                    }
                    else
                        if(returnValue == -1)
                        {
                            // -1 gets the invalid-format warning, -2 the general failure warning
                            // and -3 the out-of-memory one, each before Resume; -4 was already
                            // warned at the size check and only resumes.
                            EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidformat);
                            Resume();
                        }
                        else
                            if(returnValue == -2)
                            {
                                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailsave);
                                Resume();
                            }
                            else
                                if(returnValue == -3)
                                {
                                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.FfailsaveMemory);
                                    Resume();
                                }
                                else
                                    if(returnValue == -4)
                                    {
                                        Resume();
                                    }
                    m_Form.StopAudio();
                }
                else
                    if(res == DialogResult.Cancel)
                    {
                        Resume();
                    }
                    else
                    {
                        m_Form.StopAudio();
                    }
            }
            else
                if(result == DialogResult.Cancel)
                {
                    Resume();
                }
                else
                {
                    m_Form.StopAudio();
                }
        }

        /// <summary>
        /// Saves to the document's own path with the configured PEBX extension after a
        /// Yes/No/Cancel prompt, without a file dialog. Unlike Save As, any nonzero result just
        /// resumes, and recent files are left untouched.
        /// </summary>
        private void SaveOldDocument()
        {
            string saveFilename = Path.ChangeExtension(this.m_Controller.GetDocument().Filename, EBConfigManager.Instance().GetProperties().PEBXextension);
            DialogResult result = EldeVel.Utility.MessageBox.ShowYesNoCancelWarning(Locale.WantSaveTo.Replace("*FILE NAME*", Path.GetFileName(saveFilename)));
            if(result == DialogResult.Yes)
            {
                int returnValue;
                long size = EldeVel.DocumentLoadSave.Utility.PredictSize(m_Controller.GetDocument());
                if(size > 2000000000)
                {
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.PEBSize2GB);
                    returnValue = -4;
                }
                else
                {
					var pcb = new ProgressForm.ProgressCallBack(JustWriteFileWithProgress);
					object[] args = new object[]{ saveFilename, 0};
					ProgressForm form = new ProgressForm(pcb, args);
					form.SetWmShowHideDelegate(m_Controller.GetwmHideShowDelegate());
                    form.Text = Locale.SaveProgressTitle;
					form.ShowDialog();
					form.Dispose();

					returnValue = (int)args[1];
                }

                // Any nonzero code, including -4 from the size limit, cancels the exit.
                if(returnValue != 0)
	            {
		            Resume();
	            }

                m_Form.StopAudio();
            }
            else
                if(result == DialogResult.Cancel)
                {
                    Resume();
                }
                else
                {
                    m_Form.StopAudio();
                }
        }

        /// <summary>
        /// Undoes the exit setup: it restarts the media stopped in Execute, clears Exiting so
        /// Execute skips closing and disposal, and records the cancellation for the callback.
        /// </summary>
        private void Resume()
        {
            m_Controller.ResumeCurPageMedia();
            m_Form.Exiting = false;
            m_Resumed = true;
        }

        /// <summary>
        /// Progress callback for both save paths. It takes the path from slot 0, shows its file
        /// name as the job name, and saves the current document in the default format with progress
        /// shown on the form. The integer result goes into slot 1, since the return value is always
        /// null.
        /// </summary>
        private Object JustWriteFileWithProgress(IProgressForm pForm, Object pArgs)
        {
            string fileToSave = (string)(((object[])pArgs)[0]);
                            
            pForm.JobName.Text = Path.GetFileName(fileToSave);

            pForm.UpdateAll();                
                            
            var docArgs = new DocumentSaveArgs(m_Controller.GetDocument(), fileToSave);

            //Save
            ((object[])pArgs)[1] = EldeVel.DocumentLoadSave.Utility.SaveDocument(DocumentType.Default, docArgs, pForm);

            return null;
        }
    }
}
