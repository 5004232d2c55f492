/*
 * Opens one information window for the controller's document, or brings it forward if one is
 * already open. Media on the current page is stopped for that window's handle while it is shown
 * and resumed when it closes.
 */
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.FileOperationsCommands
{
	sealed class FileInformationGuiCommand :
		AbstractGuiCommand
  {
    private readonly IController m_Controller;
    /// <summary>
    /// Kept across Execute calls so a repeated run reuses an open window; a new one is made only
    /// once the old one is disposed.
    /// </summary>
    private FileInformation m_FileInfo;

    // -------------------------------------------------------------------------
    public FileInformationGuiCommand(IPerson pPerson, IController pController)
      : base(pPerson, GuiCommandType.FileInformation, Locale.Information)
		{
			m_Controller = pController;
		}

		#region IGuiCommand Members
		// -------------------------------------------------------------------------
		public override void Execute()
		{
			// With no controller the command does nothing.
			if (m_Controller != null)
			{
				if (m_FileInfo != null && !m_FileInfo.IsDisposed)
				{
					m_FileInfo.Activate();
				}
				else
				{
					m_FileInfo = new FileInformation(m_Controller.GetDocument());
					m_Controller.StopCurPageMedia(m_FileInfo.Handle);
					// Media is resumed with the same handle it was stopped for, once the window
					// starts closing.
					m_FileInfo.Closing += (sender, e) => m_Controller.ResumeCurPageMedia(m_FileInfo.Handle);
					TopMostFormManager.Instance.RegisterForm(m_FileInfo);
					m_FileInfo.Show();
				}
			}
		}
		#endregion
	}
}
