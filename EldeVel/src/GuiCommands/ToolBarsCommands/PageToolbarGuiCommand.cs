/*
 * A checkable command that shows or hides the main form's page toolbar on each run. It then saves
 * the toolbar layout against the main form's location and refreshes the disabled images.
 */
using System;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Configuration;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
	sealed class PageToolbarGuiCommand :
		AbstractGuiCheckableCommand
	{
    private readonly MainForm m_MainForm;

    public PageToolbarGuiCommand(IPerson pPerson, MainForm pForm, Boolean pIsChecked)
      : base(pPerson, GuiCommandType.PageToolbar, Locale.PageToolbar, pIsChecked)
		{
			m_MainForm = pForm;
		}

		#region IGuiCommand Members
		// ------------------------------------------------------------------------- 
		public override void Execute()
		{
			// Checked is flipped first, so the new state is the one passed to ShowControl.
			Checked = !Checked;
			ToolBarManager.Instance.ShowControl(ToolBarManager.MainFormPageToolbar, Checked, true);
			ToolBarManager.Instance.Save(m_MainForm.Location);
			ToolBarManager.Instance.UpdateDisabledImages();
		}
		#endregion
	}
}
