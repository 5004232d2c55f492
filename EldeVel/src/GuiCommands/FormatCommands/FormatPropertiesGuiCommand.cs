/*
 * Opens a modeless property dialog for the active view's selection, with at most one dialog per
 * matching selection. Each open dialog is stored in a map keyed by a copy of the selection. A
 * repeat request for a matching selection activates that dialog. Text objects have edit mode
 * turned off while their dialog is open. On close, the dialog restores edit mode, removes its map
 * entry, refocuses the current form and resumes page media.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GUI;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.GuiCommands.FormatCommands
{
	#region FormatPropertiesGuiCommand class
	/// <summary>
	/// View's properties.
	/// </summary>
	internal sealed class FormatPropertiesGuiCommand : AbstractGuiCommand
	{
		readonly MainForm m_MainForm;
		readonly FullScreenForm m_FSForm;
		/// <summary>
		/// Entries are added in Execute and removed only by each dialog's Closing handler.
		/// </summary>
		private readonly IDictionary<Selection, Form> m_OpenForms = new Dictionary<Selection, Form>();
		private readonly IController m_Controller;
		#region CstorDstor
		public FormatPropertiesGuiCommand( IPerson pPerson, IController pController, MainForm pForm, FullScreenForm pFSForm ) : base( pPerson, GuiCommandType.SetItemProperties, Locale.SetItemProperties )
		{
			m_Controller = pController;
			m_MainForm = pForm;
			m_FSForm = pFSForm;
		}
		#endregion
		private static void SetTextEditModeEnabledForSelection(Selection selection, bool enabled)
		{
			foreach (ObjectWithProperties owp in selection)
			{
				// Only Text objects in the selection have an edit mode to toggle, so other object
				// types are skipped.
				if (owp is Text)
				{
					var text = (Text)owp;
					text.IsEditModeEnabled = enabled;
				}

			}
		}

		public override void Execute()
		{
			if (m_Controller == null)
			{
				return;
			}
			if (m_Controller.ActiveView.GetSelection().Count == 0)
			{
				return;
			}
			// The copy keeps the map key and the closure fixed even if the view's selection
			// changes later.
			var currentSelection = new Selection(m_Controller.ActiveView.GetSelection());
			foreach (Selection openSelection in m_OpenForms.Keys)
			{
				// When an open dialog's selection matches by EqualsObjects, that dialog is brought
				// to the front and no new one is created.
				if (currentSelection.EqualsObjects(openSelection))
				{
					var form = m_OpenForms[openSelection];
					form.Activate();
					return;
				}	

			}
			SetTextEditModeEnabledForSelection(currentSelection, false);
			var propertDialog = new PropertyDialogForSelection(m_Controller, m_Controller.ActiveView, currentSelection);
			m_OpenForms.Add(currentSelection, propertDialog);
			m_Controller.StopCurPageMedia( propertDialog.Handle );
			// The handler uses the same selection instance as the map key, so Remove deletes
			// exactly this dialog's entry.
			propertDialog.Closing += (b, c) =>
										{
											SetTextEditModeEnabledForSelection(currentSelection, true);
											m_OpenForms.Remove(currentSelection);
											FinishCommand();
											m_Controller.ResumeCurPageMedia(propertDialog.Handle);
										};

			TopMostFormManager.Instance.RegisterForm(propertDialog);
			propertDialog.Show();
		}

		private void FinishCommand()
		{
			// Focus returns to the full-screen form or the main form, whichever one the user is
			// working in.
			if (FullScreenGuiCommand.IsfullScreen)
			{
				m_FSForm.Focus();
			}
			else
			{
				m_MainForm.Focus();
			}
		}
	}
	#endregion
}
