/*
 * Shows one modeless About dialog, owned by the main form, and pauses the current page's media
 * while the dialog is open. The last dialog is kept in a field, so a repeated Execute brings that
 * dialog forward instead of opening a second one.
 */
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands
{
	#region AboutBookGuiCommand class
	/// <summary>
	/// GUI Command to about book.
	/// </summary>
	internal sealed class AboutBookGuiCommand : AbstractGuiCommand
	{
		#region Fields
		readonly IController m_Controller;
		AboutDialog m_AboutDialog;
		#endregion
		#region CstorDstor
		/// <summary>
		/// Gui Command constructor.
		/// </summary>
		public AboutBookGuiCommand( IPerson pPerson, IController pController )
			: base( pPerson, GuiCommandType.AboutBook, Locale.About )
		{
			m_Controller = pController;
		}
		#endregion
		/// <summary>
		/// Invoke this gui command code.
		/// </summary>
		public override void Execute()
		{
			if (m_Controller == null)
			{
				return;
			}
			// A dialog that was closed and disposed fails this test, so a fresh dialog is built.
			if (m_AboutDialog != null && !m_AboutDialog.IsDisposed)
			{
				m_AboutDialog.Activate();
			}
			else
			{
				m_AboutDialog = new AboutDialog(TopMostFormManager.Instance.MainForm);
				// Media is stopped under this dialog's handle, and the Closing handler resumes it
				// under the same handle.
				m_Controller.StopCurPageMedia( m_AboutDialog.Handle );
				m_AboutDialog.Closing += (b, c) => m_Controller.ResumeCurPageMedia(m_AboutDialog.Handle);

				TopMostFormManager.Instance.RegisterForm(m_AboutDialog);
				m_AboutDialog.Show();
			}
		}
	}
	#endregion
}
