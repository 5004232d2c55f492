using System;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.FileOperationsCommands
{
    /// <summary>
    /// Saves the book. A book that has no file of its own yet (FileOperation.NewIndex is not -1,
    /// which Save As also sets) is saved under a name the user picks; otherwise it is saved in place.
    /// </summary>
    internal sealed class FileSaveGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;
        private readonly MainForm m_MainForm;

        public FileSaveGuiCommand(IPerson pPerson, IController pController, MainForm pForm, FullScreenForm pFSForm)
            : base(pPerson, GuiCommandType.FileSave, Locale.Save)
        {
            m_Controller = pController;
            m_MainForm = pForm;
            Shortcut = Shortcut.CtrlS;
        }

        public override void Execute()
        {
            var document = m_Controller.GetDocument();
            string extension = EBConfigManager.Instance().GetProperties().PEBXextension;
            string fileName = Path.ChangeExtension(document.Filename, extension);
            if (FileOperation.NewIndex != -1)
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Title = Locale.SelectFileToSave;
                    dialog.Filter = Locale.Ttypeeldevel_forsave + "|*" + extension;
                    dialog.InitialDirectory = Directory.Exists(Path.GetDirectoryName(document.Filename))
                        ? Path.GetDirectoryName(document.Filename) : GlobalSettings.GetEldevelDirectory();
                    dialog.FileName = Path.GetFileName(fileName);
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;
                    fileName = dialog.FileName;
                }
            }
            // The book takes the name it is saved under, as a new book takes its first one.
            document.Filename = fileName;
            var info = document.Info;
            info.m_OriginalPath = fileName;
            document.Info = info;
            int result;
            try
            {
                result = DocumentLoadSave.Utility.SaveDocument(DocumentType.Default, new DocumentSaveArgs(document, fileName), null);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document.", ex);
                result = -2;
            }
            if (result == 0)
            {
                document.FileSaved = true;
                FileOperation.CloseNewIndex();
                m_MainForm.MainFormMenu.AddFilenameToRecentFilesMenu(fileName);
            }
            else if (result == -1)
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidformat);
            else if (result == -3)
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.FfailsaveMemory);
            else
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailsave);
        }
    }
}
