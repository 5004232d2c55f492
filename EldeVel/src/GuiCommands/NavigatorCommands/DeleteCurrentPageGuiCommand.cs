/*
 * Deletes the page at the current index after a yes/no warning, then sets a valid current page and
 * fully refreshes the navigator. If the document has links to the page, a different warning is
 * shown; on Yes those links are deleted before the page itself is removed.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;

using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
    /// <summary>
    /// GuiCommand that deletes current page
    /// </summary>
    internal sealed class DeleteCurrentPageGuiCommand : AbstractGuiCommand
    {
        #region Private Fields

        private readonly IController m_controller;
        private readonly MainForm m_mainForm;

        #endregion Private Fields

        #region Public Constructors

        public DeleteCurrentPageGuiCommand(IPerson pPerson, IController pController, MainForm pForm)
            : base(pPerson, GuiCommandType.DeletePage, Locale.DeleteCurrentPage)
        {
            m_controller = pController;
            m_mainForm = pForm;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            Model.Document doc = m_controller.GetDocument();
            int index = m_controller.GetCurrentPageIndex();
            // The page object is taken before removal because it still has to be closed and
            // disposed after the controller removes it.
            Model.Page page = (Model.Page)doc.Pages[index];

            if (doc.HasLinksToPage(page.ID))
            {
                if (MessageBox.ShowYesNoWarning(Locale.LinkedPageWarning) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                else
                {
                    doc.DeleteLinksToPage(page.ID);
                }
            }
            else
            {
                if (MessageBox.ShowYesNoWarning(Locale.WantDelete) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
            }

            // The page is removed from the controller first; only then is its audio device closed
            // and the page disposed.
            m_controller.RemovePage(index);
            page.CloseAudioDevice(true);
            page.Dispose();

            int count = m_controller.GetPagesCount();
            // Only deleting the last page needs a change. With 5 pages, deleting index 4 leaves a
            // count of 4, so index moves to 3. Deleting index 2 keeps index 2.
            if (index == count)
                index = count - 1;
            m_controller.SetCurrentPage(index);
            m_mainForm.Navigator.FullUpdateNavigator(true);
        }

        #endregion Public Methods
    }
}
