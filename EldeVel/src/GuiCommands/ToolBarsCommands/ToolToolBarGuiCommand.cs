using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
	/// <summary>
	/// Checkable command that shows or hides the main form's tool toolbar.
	/// </summary>
	sealed class ToolToolBarGuiCommand : AbstractGuiCheckableCommand
	{
		private readonly MainForm m_MainForm;

		public ToolToolBarGuiCommand(IPerson pPerson, MainForm pForm, Boolean pIsChecked)
			: base(pPerson, GuiCommandType.ToolToolBar, Locale.ToolToolbar, pIsChecked)
		{
			m_MainForm = pForm;
		}

		public override void Execute()
		{
			Checked = !Checked;
			ToolBarManager.Instance.ShowControl(ToolBarManager.MainFormToolToolbar, Checked, true);
			ToolBarManager.Instance.Save(m_MainForm.Location);
			ToolBarManager.Instance.UpdateDisabledImages();
		}
	}
}
