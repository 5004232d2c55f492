/*
 * Saves the ten whiteboard pages as a .pwb file, the file WBOpenFileGuiCommand opens. It is
 * registered as PageSet: erase all, open file and the exit confirmation run it with an
 * Action<bool> that learns whether the save went through. A successful save sets IsWBSaved.
 */
using System;
using System.IO;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.DocumentLoadSave;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    internal sealed class WBSaveFileGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        public WBSaveFileGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.PageSet, Locale.Save)
        {
            m_Controller = pController;
        }

        public override void Execute()
        {
            Execute(null);
        }

        public override void Execute(object pArgument)
        {
            bool saved = false;
            string fileName = Utility.ShowSaveFileDialogForWb(Utility.GetSaveFolder(), string.Empty,
                string.Format("{0}|*{1}", Locale.Ttypedrawingtool, ".pwb"), 1, Person);
            if (!string.IsNullOrEmpty(fileName))
            {
                if (!Path.GetExtension(fileName).Equals(".pwb", StringComparison.InvariantCultureIgnoreCase))
                {
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ninvalidformat);
                }
                else if (Utility.DeterminateOverrideMode(fileName, Locale.WhiteBackgroundRewriteConfirmMsg) != (FileMode)(-1))
                {
                    saved = Save(fileName);
                }
            }
            Action<bool> callback = pArgument as Action<bool>;
            if (callback != null)
            {
                callback(saved);
            }
        }

        /// <summary>Writes a copy of the document that holds only the ten whiteboard pages.</summary>
        internal bool Save(string pFileName)
        {
            Document document = m_Controller.GetDocument().Clone();
            while (document.Pages.Count > WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT)
            {
                document.RemovePage(WhiteBoardGuiCommand.WHITE_BOARD_PAGES_COUNT);
            }
            document.Filename = pFileName;
            bool saved = EldeVel.DocumentLoadSave.Utility.SaveDocument(DocumentType.Default, new DocumentSaveArgs(document, pFileName), null) == 0;
            if (saved)
            {
                WhiteBoardGuiCommand.IsWBSaved = true;
            }
            return saved;
        }
    }
}
