/*
 * Shows the settings dialog modally, owned by the parent form when one is given. It saves the
 * drawing-tool settings only when the dialog closes with OK.
 */
using CommonGuiCommands.@base;
using System.Windows.Forms;
using EldeVel.Localization;
using CommonConfiguration;
using EldeVel.DrawingTool;

namespace EldeVel.DrawingTool.GuiCommands
{
    sealed class SettingsGuiCommand : AbstractGuiCommand
    {
		private readonly Form m_parentForm;
        public SettingsGuiCommand(Form parentForm)
            : base(CommonGuiCommands.GuiCommandManager.CommandNames.SETTING, Locale.DTSetting)
        {
			m_parentForm = parentForm;
        }

        public override void Execute()
        {
            SettingsForm form = new SettingsForm();
			// A null parent form is allowed, and the dialog then has no owner.
			if (m_parentForm != null)
			{
				m_parentForm.AddOwnedForm(form);
			}

			try
			{
				if (DialogResult.OK == form.ShowDialog())
				{
					CommonSettings.SaveDrawingToolSettings();
				}
			}
			finally
			{
				// This runs even when showing the dialog or saving throws, so the dialog is always
				// detached and disposed.
				if (m_parentForm != null)
				{
					m_parentForm.RemoveOwnedForm(form);
				}
				form.Dispose();
			}
        } 
    }
}
