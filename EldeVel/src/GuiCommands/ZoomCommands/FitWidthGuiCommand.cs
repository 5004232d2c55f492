using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ZoomCommands
{
	/// <summary>A radio zoom command that fits the page's width into the active view when checked.</summary>
	internal sealed class FitWidthGuiCommand : AbstractGuiRadioCommand
	{
		private readonly IController m_Controller;

		public FitWidthGuiCommand(IPerson pPerson, IController pController)
			: base(pPerson, GuiCommandType.FitToWidth, Locale.PageWidth)
		{
			m_Controller = pController;
		}

		protected override void OnCheckedChanged(System.EventArgs pEventArgs)
		{
			if (Checked && !m_Controller.ActiveView.IsFitWidth())
				m_Controller.SetZoom(int.MaxValue);
			base.OnCheckedChanged(pEventArgs);
		}
	}
}
