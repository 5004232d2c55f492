/*
 * Static helpers for the drawing tool's save flow: picking a target file through a save dialog or
 * the autosave setting, resolving the save folder, applying the chosen filter's extension, and
 * deciding how an existing file is opened. The file and verification dialogs share placement
 * rules: near the person's tool palette, or mirrored for right-to-left locales. GetSaveFolder
 * keeps a folder substitution in two static fields across calls.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DrawingTool.GuiCommands.Dialogs;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using SingletonRepository = EldeVel.Model.SingletonRepository;
namespace EldeVel.DrawingTool
{
    static class Utility
    {

        /// <summary>
        /// With replaceWithThisPath, remembers the configured SaveFolder together with the
        /// different folder ImageSave returned for it; both are null when nothing is held.
        /// </summary>
        static string replaceThisPath;
        static string replaceWithThisPath;

        #region save file dialogs
        
         /// <summary>
         /// Unless the presenter radio command is already checked, it remembers the person's mode
         /// and the checked sibling in that command's group. It then checks the presenter command
         /// and sets OVERLAY_SCHEDULE_EVENTS while the dialog is open, and restores both
         /// afterwards.
         /// </summary>
         public static DialogResult ShowFileDialog(FileDialog pDialog, IPerson pPerson)
		{
			AbstractGuiRadioCommand lastSelectedRadioGuiCommand = null;
			PresenterMode lastMode = PresenterMode.OVERLAY_SCHEDULE_EVENTS;
			AbstractGuiRadioCommand radioGuiCommand = (AbstractGuiRadioCommand)pPerson.GuiCommandManager.GetCommand(GuiCommandType.PRESENTER);
			if (!radioGuiCommand.Checked)
			{
				lastMode = pPerson.Mode;
				foreach (AbstractGuiRadioCommand lsCmd in radioGuiCommand.GroupParent.CommandList)
				{
					if (lsCmd.Checked)
					{
						lastSelectedRadioGuiCommand = lsCmd;
						break;
					}
				}

				radioGuiCommand.Checked = true;
				pPerson.Mode = PresenterMode.OVERLAY_SCHEDULE_EVENTS;
			}			

			OnScreenKeyboard.ShowKeyboard();
			System.Threading.Thread.Sleep(100); //we need to wait state to be set correctly

			IToolPalette palette = SingletonRepository.ServiceManager.GetToolPalettesForm().GetPersonToolPalette(pPerson.PersonID);
		    DialogResult retVal;
			// Palette placement needs a palette, the hidden app window and a left-to-right locale.
			// The relocator takes the active button rectangle and the palette's available area,
			// and it is disposed once the dialog closes.
			if (palette != null && SingletonRepository.ServiceManager.GetWindowsRegister() != null 
				&&	SingletonRepository.ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null
			    && !Locale.IsRightToLeft)
			{
			    using (new CommonDialogRelocator(WindowsRegister.Instance.GetHiddenAppWindow().Handle, palette.GetActiveButtonRect(), palette.AvailableAreaRounded))
			    {
                    // On Windows 8 with the layered form in WB mode, the dialog gets no owner;
                    // otherwise the layered form owns it.
                    if (OSVersion.IsWin8OS && WindowsRegister.Instance.GetLayeredForm().IsWBMode)
			        {
                        retVal = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(pDialog);
			        }
                    else
			        {
                        retVal = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(pDialog, WindowsRegister.Instance.GetLayeredForm());
			        }
			    }
			}
            else if (Locale.IsRightToLeft)
			{
                // For right-to-left locales, a temporary topmost mirrored form acts as owner and
                // is disposed after the dialog returns.
                var f = new Form();
                f.RightToLeftLayout = true;
                f.RightToLeft = RightToLeft.Yes;
                f.TopMost = true;
                retVal = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(pDialog, f);
                f.Dispose();
			}
            else
            {
			    retVal = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(pDialog);
            }

		    // If no checked sibling was found, the presenter command stays checked and the mode
		    // stays OVERLAY_SCHEDULE_EVENTS.
		    if (lastSelectedRadioGuiCommand != null)
			{
				lastSelectedRadioGuiCommand.Checked = true;
				pPerson.Mode = lastMode;
			}
		    return retVal;
		}
         /// <summary>
         /// Example: configured folder A, and ImageSave returns B, so the pair is recorded and B is
         /// returned. A later call where ImageSave returns A still yields B while SaveFolder stays
         /// A. A new SaveFolder clears the pair.
         /// </summary>
         public static string GetSaveFolder(){

            var properties = TTConfigManager.Instance().GetProperties();

            var basefolder = ImageSave.GetSaveFolder(properties.SaveFolder);

            // A result equal to the configured folder, ignoring case and with or without one
            // trailing backslash, is not a substitution.
            if (!basefolder.Equals(properties.SaveFolder,StringComparison.InvariantCultureIgnoreCase)
                && !basefolder.Equals(properties.SaveFolder + '\\', StringComparison.InvariantCultureIgnoreCase)
                )
            {
                replaceThisPath = properties.SaveFolder;
                replaceWithThisPath = basefolder;
            }

            // Equals against a null replaceThisPath is false, so with nothing recorded the fields
            // are cleared and ImageSave's result is kept.
            if (properties.SaveFolder.Equals(replaceThisPath, StringComparison.InvariantCultureIgnoreCase) && replaceWithThisPath != null)
            {
                basefolder = replaceWithThisPath;
            }
            else
            {
                replaceThisPath = null;
                replaceWithThisPath = null;
            }
            return basefolder;
        }
         /// <summary>
         /// The folder and the name from ImageSave for the lower-cased ImageFormat are joined by
         /// plain concatenation, with no separator added.
         /// </summary>
         public static string GetAutosaveFileName()
         {
             var properties = TTConfigManager.Instance().GetProperties();
             return string.Format("{0}{1}", GetSaveFolder(), ImageSave.GetAutoSaveName(properties.ImageFormat.ToLower()));
         }

         /// <summary>
         /// Asks the person to confirm an automatic save under the given name and folder, using the
         /// same palette and right-to-left placement rules; the palette branch always makes the
         /// layered form the owner.
         /// </summary>
         public static DialogResult ShowSaveVerificationDialog(string pFullFileName, IPerson pPerson)
         {

             var properties = TTConfigManager.Instance().GetProperties();
             var pFileName = Path.GetFileName(pFullFileName);
             var pFolderPath = Path.GetDirectoryName(pFullFileName);
             var palette = SingletonRepository.ServiceManager.GetToolPalettesForm().GetPersonToolPalette(pPerson.PersonID);
             DialogResult result;
             var dlg = new CaptureScreenConfirmDialog(pFileName, pFolderPath);
             dlg.TopMost = true;
             if (palette != null && SingletonRepository.ServiceManager.GetWindowsRegister() != null
                 && SingletonRepository.ServiceManager.GetWindowsRegister().GetHiddenAppWindow() != null
                 && !Locale.IsRightToLeft)
             {
                 using (new CommonDialogRelocator(WindowsRegister.Instance.GetHiddenAppWindow().Handle, palette.GetActiveButtonRect(), palette.AvailableAreaRounded))
                 {
                     result = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(dlg, WindowsRegister.Instance.GetLayeredForm());
                 }
             }
             else if (Locale.IsRightToLeft)
             {
                 var f = new Form();
                 f.RightToLeftLayout = true;
                 f.RightToLeft = RightToLeft.Yes;
                 f.TopMost = true;
                 result = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(dlg, f);
                 f.Dispose();
             }
             else
             {
                 result = SingletonRepository.ServiceManager.GetDialogManager().ShowDialog(dlg, null);
             }

             // Configuration is written only when the CanShowAgain choice differs from the stored
             // value; this manager and all other config managers are then reloaded.
             if (dlg.CanShowAgain != properties.ShowSaveVerificationDialog)
             {
                 properties.ShowSaveVerificationDialog = dlg.CanShowAgain;
                 TTConfigManager.Instance().SetProperties(properties);
                 TTConfigManager.Instance().SaveConfig();
                 TTConfigManager.Instance().Reload();
                 BaseConfigManager.ReloadAllConfigs();
             }

             dlg.Dispose();
             return result;
         }
         /// <summary>
         /// Same as ShowSaveFileDialog, with PDF added as a fourth built-in format.
         /// </summary>
         public static string ShowSaveFileDialogForWb(string pSaveFolderPath, string pFileName, string additionalFilter, int pFilterIndex, IPerson pPerson)
         {
             SaveFileDialog dlg = new SaveFileDialog();
             dlg.Filter = string.Format("{0}{1}|*.bmp|{2}|*.jpg;*.jpeg|{3}|*.tif;*.tiff|{4}|*.pdf",
                                        additionalFilter != null ? additionalFilter + "|" : "", Locale.Ttypeif_bmp, Locale.Ttypeif_jpg, Locale.Ttypeif_tiff, Locale.Ttypeif_pdf);
             dlg.FilterIndex = pFilterIndex;
             dlg.InitialDirectory = pSaveFolderPath;
             dlg.FileName = pFileName;
             dlg.AddExtension = false;
             dlg.OverwritePrompt = false;
             dlg.CheckFileExists = false;
             dlg.CheckPathExists = false;
             if (ShowFileDialog(dlg, pPerson) == DialogResult.OK)
             {
                 return GetFileName(dlg);
             }
             return null;
         }

        /// <summary>
        /// additionalFilter, a description|pattern pair, becomes filter index 1 when given,
        /// shifting the built-in entries by one. The method returns the path with the filter's
        /// extension applied, or null if the dialog is not confirmed.
        /// </summary>
        public static string ShowSaveFileDialog(string pSaveFolderPath, string pFileName, string additionalFilter, int pFilterIndex, IPerson pPerson)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = string.Format("{0}{1}|*.bmp|{2}|*.jpg;*.jpeg|{3}|*.tif;*.tiff",
                additionalFilter != null? additionalFilter+"|" : "", Locale.Ttypeif_bmp, Locale.Ttypeif_jpg, Locale.Ttypeif_tiff);
            dlg.FilterIndex = pFilterIndex;
            dlg.InitialDirectory = pSaveFolderPath;
            dlg.FileName = pFileName;
            // AddExtension is off because GetFileName applies the extension itself; the dialog
            // also skips the overwrite prompt and the existence checks.
            dlg.AddExtension = false;
            dlg.OverwritePrompt = false;
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = false;
            if (ShowFileDialog(dlg, pPerson) == DialogResult.OK)
            {
                return GetFileName(dlg);
            }
            return null;
        }
        
        private static string GetFileName(FileDialog dialog)
        {
            // Get the selected file extension from the filter (not from returned Open/SaveFileDialog object), 
            //  because a file name can have multiple dots for the extension, which should not be overwritten.
            string selectedFilter = GetSelectedFilter(dialog);
            if (!String.IsNullOrEmpty(selectedFilter)) {
                return AppendExtensionFromFilter(dialog.FileName, selectedFilter);
            }
            
            return dialog.FileName;
        }

        /// <summary>
        /// Split on '|', the filter alternates description and pattern, so 1-based FilterIndex n
        /// maps to element 2n-1. For example, with 'BMP|*.bmp|JPEG|*.jpg;*.jpeg', index 2 gives
        /// element 3, '*.jpg;*.jpeg'. Index 0, an empty filter or an index past the end gives null.
        /// </summary>
        private static string GetSelectedFilter(FileDialog dialog)
        {
            if (dialog.FilterIndex > 0 && !String.IsNullOrEmpty(dialog.Filter)) {
                string[] filters = dialog.Filter.Split('|');
                int index = (dialog.FilterIndex * 2) - 1;
                if (index < filters.Length)
                {
                    return filters[index];
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// Example: 'plan.v2' with '*.jpg;*.jpeg' gives 'plan.v2.jpg', since Path.GetExtension
        /// yields '.v2'. 'plan.JPEG' matches '.jpeg' ignoring case and is kept as is. The result is
        /// null when no pattern has a dot followed by at least one character.
        /// </summary>
        private static string AppendExtensionFromFilter(string fileName, string filter)
        {
            string defaultExtension = null;

            foreach (string extension in filter.Split(';'))
            {
                int dotIndex = extension.LastIndexOf('.');
                if (dotIndex >= 0 && dotIndex < (extension.Length - 1))
                {
                    string partialExtension = extension.Substring(dotIndex, extension.Length - dotIndex);
                    if (IsFileNameWithExtension(fileName, partialExtension))
                    {
                        return fileName;
                    }
                    else if (defaultExtension == null)
                    {
                        defaultExtension = fileName + partialExtension;
                    }
                }
            }
            return defaultExtension;
        }

        private static bool IsFileNameWithExtension(string fileName, string extension)
        {
            return (String.IsNullOrEmpty(extension) || String.Equals(Path.GetExtension(fileName), extension, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        /// <summary>
        /// A missing file gives CreateNew. An existing TIFF offers Yes (Append), No (Create, which
        /// overwrites) or Cancel; any other existing file offers Yes (Create) or No. Cancel, or No
        /// on the second prompt, returns (FileMode)(-1), which is not a defined FileMode member, so
        /// callers must check for it before opening.
        /// </summary>
        public static FileMode DeterminateOverrideMode(string pFullFileName, string pDialogMessage)
        {
            FileMode retVal = FileMode.CreateNew;
            if (File.Exists(pFullFileName))
            {
                if (ImageSave.IsFileTiff(pFullFileName))
                {
                    MsgBoxDialog msg = EldeVel.Utility.MessageBox.GetYesNoCancelWarningMsg(pDialogMessage);
                    DialogResult response = SingletonRepository.ServiceManager.GetDialogManager().ShowMesageBox(msg);
                    switch (response)
                    {
                        case DialogResult.Yes:
                            retVal = FileMode.Append;
                            break;
                        case DialogResult.No:
                            retVal = FileMode.Create;
                            break;
                        default:
                            retVal = (FileMode)(-1);
                            break;
                    }
                }

                else if (File.Exists(pFullFileName))
                {
                    MsgBoxDialog msg = EldeVel.Utility.MessageBox.GetYesNoWarningMsg(pDialogMessage);
                    DialogResult response = SingletonRepository.ServiceManager.GetDialogManager().ShowMesageBox(msg);
                    if (response == DialogResult.Yes)
                    {
                        retVal = FileMode.Create;
                    }
                    else
                    {
                        retVal = (FileMode)(-1);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// With Autosave on, the result is the autosave path, confirmed through the verification
        /// dialog when that setting is enabled, or null if not confirmed; the folder, name and
        /// filter arguments are then unused. With Autosave off, it is the save dialog's result, or
        /// null on cancel.
        /// </summary>
        public static string GetFileName(string pSaveFolderPath, string pFileName, string additionalFilter, int pFilterIndex, IPerson pPerson)
        {
            string fileName = null;
            var properties = TTConfigManager.Instance().GetProperties();
            if (properties.Autosave)
            {
                fileName = GetAutosaveFileName();
                if (properties.ShowSaveVerificationDialog)
                {
                    var result = ShowSaveVerificationDialog(fileName, pPerson);
                    if (result != DialogResult.OK)
                    {
                        return null;
                    }
                }
            }
            else
            {
                fileName = ShowSaveFileDialog(pSaveFolderPath, pFileName, additionalFilter, pFilterIndex, pPerson);
            }
            return fileName;
        }

        /// <summary>
        /// Extensions match case-insensitively and map to the built-in filter order with nothing
        /// prepended: BMP 1, JPEG 2, TIFF 3, PDF 4; .pwb and anything else give 0.
        /// </summary>
        public static int GetFilterIndexByFileExt(string pFileName)
        {
            switch (Path.GetExtension(pFileName).ToLower())
            {
                case ".bmp":
                    return 1;
                case ".jpg":
                case ".jpeg":
                    return 2;
                case ".tif":
                case ".tiff":
                    return 3;
                case ".pwb":
                    return 0;
                case ".pdf":
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// OpenExisting throws when the named mutex does not exist, and the empty catch turns that,
        /// like any other failure, into false. Close releases only the handle opened here.
        /// </summary>
        public static bool IsCalibrationRunning()
        {
            bool calibrationRunning = false;
            try
            {
                System.Threading.Mutex mutex = System.Threading.Mutex.OpenExisting("PB_CALIBRATION_PROCESS_MUTEX");
                calibrationRunning = true;
                mutex.Close();
            }
            catch
            { }
            return calibrationRunning;
        }

        /// <summary>
        /// Shows (Visible) or hides (Hidden) a WPF window. This and CloseWindow hold the WPF calls
        /// in methods of their own, so that Mono, which has no WPF, can still compile their callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetWindowVisible(System.Windows.Window pWindow, bool pVisible)
        {
            pWindow.Visibility = pVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseWindow(System.Windows.Window pWindow)
        {
            pWindow.Close();
        }
    }
}
