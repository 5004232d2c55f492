/*
 * Moves the controller back one page, or to an explicit page index passed as the argument. Before
 * changing page, it calls ClickerCall on whichever form is current. When two views show adjacent
 * pages and the inactive view is pinned to the neighbouring page, it steps back two pages.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Configuration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands.NavigatorCommands
{
	#region GoToPreviousPageGuiCommand class
	/// <summary>
	/// Go to previous page of document.
	/// </summary>
	internal sealed class GoToPreviousPageGuiCommand : AbstractGuiCommand
	{
		private readonly IController m_Controller;
		private readonly FullScreenForm m_FullScreenForm;
		private readonly MainForm m_MainForm;

		#region CstorDstor
		public GoToPreviousPageGuiCommand( IPerson pPerson, IController pController, MainForm pMainForm, FullScreenForm pFullScreenForm ) : base( pPerson, GuiCommandType.GoToPreviousPage, Locale.PreviousPage )
		{
			m_Controller = pController;
			m_MainForm = pMainForm;
			m_FullScreenForm = pFullScreenForm;
		}
		#endregion

		public override void Execute()
		{
			Execute(null);
		}

		public override void Execute(object pArgument)
		{
			if (FullScreenGuiCommand.IsfullScreen)
			{
				m_FullScreenForm.ClickerCall(new Point(-32000, -32000));
				m_FullScreenForm.Focus();
			}
			else
			{
				m_MainForm.ClickerCall(new Point(-32000, -32000));
			}

			// A non-null argument is unboxed as an int page index and used directly, with no
			// relative step.
			if (pArgument != null)
			{
				m_Controller.SetCurrentPage((int) pArgument);
			}
			else
			{
				// The cast requires the controller to be a BaseController, and the list must hold
				// at least two views.
				List<IView> views = ((BaseController)m_Controller).GetAvailableViews();
				// For example, if the active view is views[1] on page index 5 and views[0] is
				// pinned on index 4, the target index is the current index minus 2. The second
				// clause covers the mirrored layout, where views[0] is active and views[1] is
				// pinned on the next page index.
				if ((m_Controller.ActiveView == views[1] && views[0].IsPinned &&
					 m_Controller.GetDocument().GetPageIndex(views[0].Page) ==
					 m_Controller.GetDocument().GetPageIndex(views[1].Page) - 1)
					||
					(m_Controller.ActiveView == views[0] && views[1].IsPinned &&
					 m_Controller.GetDocument().GetPageIndex(views[0].Page) ==
					 m_Controller.GetDocument().GetPageIndex(views[1].Page) + 1))
				{
					m_Controller.SetCurrentPage(m_Controller.GetCurrentPageIndex() - 2);
				}
				else
				{
					m_Controller.SetCurrentPage(m_Controller.GetCurrentPageIndex() - 1);
				}
			}
		}
	}
	#endregion
}
