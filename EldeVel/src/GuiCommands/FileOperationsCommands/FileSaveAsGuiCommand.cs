/*
 * Performs Save As by running the ordinary FileSave command with the shared static
 * FileOperation.newIndex forced to 1 for the duration of that call; F12 is set as its shortcut.
 */
using CommonConfiguration;

using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;

using EldeVel.Model.Interface;
using EldeVel.Utility;
using Shortcut=System.Windows.Forms.Shortcut;

namespace EldeVel.GuiCommands.FileOperationsCommands
{
    /// <summary>
    /// SaveAs GuiCommand
    /// </summary>
    internal sealed class FileSaveAsGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private IPerson m_Person;

        #endregion Private Fields

        #region Public Constructors

        public FileSaveAsGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.FileSaveAs, Locale.SaveAs)
        {
            m_Person = pPerson;
            Shortcut = Shortcut.F12;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            // The previous value is restored afterwards unless the save left newIndex at -1, in
            // which case -1 is kept.
            int curIndex = FileOperation.newIndex;
            FileOperation.newIndex = 1;
            m_Person.GuiCommandManager.GetCommand(GuiCommandType.FileSave).Execute();
            if (FileOperation.newIndex != -1)
            {
                FileOperation.newIndex = curIndex;
            }
        }

        #endregion Public Methods
    }
}
