using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands
{
	/// <summary>
	/// Gui Command for moving to the next page
	/// </summary>
	internal sealed class WBNavigationForwardGuiCommand : AbstractGuiCommand
	{
		#region Private Fieds
		/// <summary>
		/// Controller
		/// </summary>
		private readonly IController m_Controller;

		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="WBNavigationForwardGuiCommand"/> class.
		/// </summary>
		/// <param name="pPerson">The Gui Party.</param>
		/// <param name="pController">The controller.</param>
		public WBNavigationForwardGuiCommand(IPerson pPerson, IController pController)
			: base(pPerson, GuiCommandType.NextPageButton, Locale.DTNextPage)
		{
			m_Controller = pController;
			m_Controller.PageIndexChanged += m_Controller_PageIndexChanged;
			// Page indices are zero-based, so index 9 is the tenth and last page that can be
			// reached; the command starts disabled there.
			if (m_Controller.GetCurrentPageIndex() >= 9)
			{
				Enabled = false;
			}
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Executes this instance.
		/// </summary>
		public override void Execute()
		{
			int pageIndex = m_Controller.GetCurrentPageIndex();
			pageIndex++;
			// At the last page Execute does not move, but it still activates the form below.
			if (pageIndex <= 9)
			{
				m_Controller.SetCurrentPage(pageIndex);
			}

			// The form hosting the active view is activated after every run, even when the page
			// did not change.
			m_Controller.ActiveView.GetControl().FindForm().Activate(); // activate the main window, so it will not conflict with the document window
		}

		/// <summary>
		/// Handles the PageIndexChanged event of the m_Controller control.
		/// </summary>
		/// <param name="pSender">The p sender.</param>
		/// <param name="e">The <see cref="EldeVel.Model.Interface.Parameters.PageIndexChangedEventArgs"/> instance containing the event data.</param>
		void m_Controller_PageIndexChanged(object pSender, PageIndexChangedEventArgs e)
		{
			if (e.CurrentIndex >= 9)
			{
				Enabled = false;
			}
			else
			{
				// Enabled is set only when it is currently false, so a change is not reported for
				// a value that stays the same.
				if (!Enabled)
				{
					Enabled = true;
				}
			}
		}

		#endregion
	}
}
