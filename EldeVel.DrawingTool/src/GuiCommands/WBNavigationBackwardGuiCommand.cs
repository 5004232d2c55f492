/*
 * Moves the controller to the previous page and keeps the command disabled while page 0 is
 * current. This is checked once in the constructor and again on every PageIndexChanged event from
 * the controller.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
    /// <summary>
    /// Class implements 'prev page' routine command.
    /// Class extends the AbstractGuiCommand.
    /// </summary>
    internal sealed class WBNavigationBackwardGuiCommand : AbstractGuiCommand
    {
        private readonly IController m_Controller;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="pPerson"></param>
        /// <param name="pController"></param>
        public WBNavigationBackwardGuiCommand(IPerson pPerson, IController pController)
            : base(pPerson, GuiCommandType.PreviousPageButton, Locale.DTPrevPage)
        {
            m_Controller = pController;
            // The subscription lets the enabled state follow page changes made by any source, not
            // only by this command.
            m_Controller.PageIndexChanged += m_Controller_PageIndexChanged;
            if (m_Controller.GetCurrentPageIndex() == 0)
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Реализация команды
        /// </summary>
        public override void Execute()
        {
            int nextPageIndex = m_Controller.GetCurrentPageIndex();
            nextPageIndex -= 1;
            // On page 0 the index becomes -1 and the page stays the same, but the form is still
            // activated.
            if (nextPageIndex >= 0)
            {
                m_Controller.SetCurrentPage(nextPageIndex);
            }
            m_Controller.ActiveView.GetControl().FindForm().Activate();
        }

        private void m_Controller_PageIndexChanged(object sender, PageIndexChangedEventArgs e)
        {
            if (e.CurrentIndex == 0)
            {
                Enabled = false;
            }
            else
            {
                // Any page other than 0 enables the command again.
                if(!Enabled) Enabled = true;
            }

        }

    }
}
