/*
 * A radio zoom command that switches the active view to whole-page display when it becomes
 * checked.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
	internal sealed class EntirePageGuiCommand : AbstractGuiRadioCommand
	{
		private readonly IController m_Controller;

		public EntirePageGuiCommand(IPerson pPerson, IController pController) 
			: base(pPerson, GuiCommandType.FitToPage, Locale.EntirePage)
		{
			m_Controller = pController;
		}

		protected override void OnCheckedChanged(System.EventArgs pEventArgs)
		{
			if(this.Checked)
			{
				if(false == m_Controller.ActiveView.IsEntirePage())
				{
					// Passes int.MinValue to SetZoom, and only when the view is not already
					// showing the entire page.
					m_Controller.SetZoom(int.MinValue);
				}
			}
			// The base handler runs on both check and uncheck.
			base.OnCheckedChanged(pEventArgs);
		}
	}
}
