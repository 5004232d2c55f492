/*
 * Toggles the file and edit toolbar on and off, then saves the toolbar layout together with the
 * main form's location.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands.ToolBarsCommands
{
	#region FileEditToolBarGuiCommand class
	/// <summary>
	/// Show/hide file and edit toolbar.
	/// </summary>
	internal sealed class FileEditToolBarGuiCommand : AbstractGuiCheckableCommand
	{
		readonly MainForm m_MainForm;
		#region CstorDstor
		/// <summary>
		/// Gui Command constructor.
		/// </summary>
		public FileEditToolBarGuiCommand( IPerson pPerson, MainForm pForm, bool pIsChecked )
			: base( pPerson, GuiCommandType.FileEditToolBar, Locale.FileEditToolbar, pIsChecked )
		{
			m_MainForm = pForm;
		}
		#endregion
		public override void Execute()
		{
			// Checked is flipped first, so its new value decides whether the toolbar is shown.
			Checked = !Checked;
			ToolBarManager.Instance.ShowControl( ToolBarManager.FileToolbar, Checked, true );
			ToolBarManager.Instance.Save(m_MainForm.Location);
			// Runs after the visibility change and save, so the disabled images match the new
			// toolbar state.
			ToolBarManager.Instance.UpdateDisabledImages();
		}
	}
	#endregion
}
