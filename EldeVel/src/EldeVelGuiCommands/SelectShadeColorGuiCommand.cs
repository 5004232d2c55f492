/*
 * Lets the user pick one shade color for all objects in the active view's selection using the
 * standard color dialog. Execute starts the dialog at the selection's shared shade color and loads
 * the custom color set kept in GlobalSettings. The dialog is owned by whichever form is current.
 * When the user confirms, Execute stores the custom colors back into GlobalSettings and passes the
 * chosen color to the presenter to apply.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.EldeVelGuiCommands
{
	#region SelectShadeColorGuiCommand class
	internal sealed class SelectShadeColorGuiCommand : AbstractGuiCommand
	{
		#region Fields
		private readonly Presenter m_presenter;
		private readonly FullScreenForm m_fullScreenForm;
		private readonly MainForm m_mainForm;
		#endregion
		#region CstorDstor
		/// <summary>
		/// Constructor
		/// </summary>
		public SelectShadeColorGuiCommand(IPerson person, Presenter presenter, MainForm mainForm, FullScreenForm fullScreenForm )
			: base(person, GuiCommandType.ShadeColorGuiCommand, Locale.ShadeColor)
		{
			if (presenter == null)
			{
				throw new ArgumentNullException("presenter");
			}
			if (mainForm == null)
			{
				throw new ArgumentNullException("mainForm");
			}
			if (fullScreenForm == null)
			{
				throw new ArgumentNullException("fullScreenForm");
			}
			m_presenter = presenter;
			m_mainForm = mainForm;
			m_fullScreenForm = fullScreenForm;
		}
		#endregion
		#region Public methods
		/// <summary>
		/// Execute()
		/// </summary>
		public override void Execute()
		{
			Selection selection = m_presenter.ActiveView.GetSelection();
			// An empty selection returns here, before GetShadeColorOfSelection runs, because that
			// method reads selection[0].
			if (selection.Count == 0)
			{
				return;
			}
			var colorDialog = new ColorDialog { Color = GetShadeColorOfSelection()};
			// With no saved set, the dialog keeps its own default custom colors.
			if (GlobalSettings.SettingsColor != null)
			{
				colorDialog.CustomColors = GlobalSettings.SettingsColor;
			}
			DialogResult result = colorDialog.ShowDialog(GetOwnerForColorDialog());
			// if dialog button is cancel, then return
			if (result == DialogResult.Cancel)
			{
				return;
			}
			// Saving the custom colors keeps any the user edited for the next time the dialog
			// opens.
			GlobalSettings.SettingsColor = colorDialog.CustomColors;
			m_presenter.SetNewShadeColorForSelectedObjects(colorDialog.Color);
		}
		#endregion
		#region Private methods
		private Form GetOwnerForColorDialog()
		{
			// Full-screen mode makes the full-screen form the owner, so the dialog opens over the
			// visible form.
			return FullScreenGuiCommand.IsfullScreen ? (Form) m_fullScreenForm : m_mainForm;
		}
		/// <summary>
		/// Get shade color of selection
		/// </summary>
		private Color GetShadeColorOfSelection()
		{
			Selection selection = m_presenter.ActiveView.GetSelection();
			Color firstOneColor = selection[0].Shade.ShadeColor;
			foreach (var owp in selection)
			{
				// When the colors are mixed, the dialog starts at white. For example, a red object
				// and a blue object give White, while two red objects give red.
				if (firstOneColor != owp.Shade.ShadeColor)
				{
					return Color.White;
				}
			}
			return firstOneColor;
		}
		#endregion
	}
	#endregion
}
