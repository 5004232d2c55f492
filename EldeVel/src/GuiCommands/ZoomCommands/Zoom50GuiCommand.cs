/*
 * A radio zoom command that sets the active view to 50 percent when it is checked.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
	internal sealed class Zoom50GuiCommand : AbstractGuiRadioCommand
	{
		private readonly IController m_Controller;

		public Zoom50GuiCommand(IPerson pPerson, IController pController) : 
			base (pPerson, GuiCommandType.Zoom50, Locale.Percent50) 
		{
			m_Controller = pController;
		}

		protected override void OnCheckedChanged(System.EventArgs pEventArgs)
		{
			// Zoom is a fraction: 0.5 times 100 gives 50, and then no zoom change is made.
			if(true == this.Checked &&
				m_Controller.ActiveView.Zoom * 100 != 50)
			{
				m_Controller.SetZoom(50);
			}

			base.OnCheckedChanged(pEventArgs);
		}
	}
}
