/*
 * Moves the controller to another page. Before moving, Execute sends a click at (-32000, -32000)
 * to whichever form is active, full-screen or main; the full-screen form also gets focus back. An
 * int argument sets that page index directly. Without one, it checks the first two available views
 * and skips two pages when the next page is already shown in the other, pinned view. Otherwise it
 * moves one page on.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
    sealed class GoToNextPageGuiCommand 
        : AbstractGuiCommand
    {
        public GoToNextPageGuiCommand(IPerson pPerson, IController pController, MainForm pMainForm, FullScreenForm pFullScreenForm)
            : base(pPerson, GuiCommandType.GoToNextPage, Locale.NextPage)
        {
            m_Controller = pController;
            m_MainForm = pMainForm;
            m_FullScreenForm = pFullScreenForm;
        }

        private readonly IController m_Controller;

        readonly FullScreenForm m_FullScreenForm;
        
        readonly MainForm m_MainForm;

        public override void Execute()
        {
            Execute(null);            

        }
        /// <summary>
        /// Goto next page.
        /// If argument not null this argument must be int and 
        /// this method go exactly to this page index.
        /// </summary>
        /// <param name="pArgument">int or null.</param>
        public override void Execute(object pArgument)
        {
            if (FullScreenGuiCommand.IsfullScreen )
            {
                m_FullScreenForm.ClickerCall(new Point(-32000,
                                                    -32000));
                m_FullScreenForm.Focus();
                
            }else
            {
                m_MainForm.ClickerCall(new Point(-32000,
                                   -32000));
            }
            if (pArgument!=null)
            {
                // The argument is unboxed straight to int, so any other type throws
                // InvalidCastException.
                m_Controller.SetCurrentPage((int)pArgument);

                return;
            }

            // The check below reads views[0] and views[1] and so needs at least two available
            // views.
            List<IView> views = ((BaseController)m_Controller).GetAvailableViews();
            // Example: views[0] is active on page index 3 and views[1] is pinned on index 4. The
            // second clause holds (3 == 4 - 1), so the move lands two ahead instead of onto the
            // page the pinned view already shows.
            if (((m_Controller.ActiveView == views[1]) && views[0].IsPinned &&
                (m_Controller.GetDocument().GetPageIndex(views[0].Page) == m_Controller.GetDocument().GetPageIndex(views[1].Page) + 1))
                || ((m_Controller.ActiveView == views[0]) && views[1].IsPinned &&
                (m_Controller.GetDocument().GetPageIndex(views[0].Page) == m_Controller.GetDocument().GetPageIndex(views[1].Page) - 1)))
            {
                m_Controller.SetCurrentPage(m_Controller.GetCurrentPageIndex() + 2);

                return;
            }

            // No upper bound is checked here; the controller receives the incremented index as is.
            m_Controller.SetCurrentPage(m_Controller.GetCurrentPageIndex() + 1);
        }
    }
}
