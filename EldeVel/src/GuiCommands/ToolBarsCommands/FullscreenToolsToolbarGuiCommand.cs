/*
 * Toggles a floating tools toolbar window owned by the full-screen form and creates it on first
 * use. The first call creates, shows and fills the window. Later calls show it if it is hidden or
 * hide it if it is visible. Every call saves the full-screen layout and sets the command's checked
 * state from the window's visibility.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;

using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
    internal sealed class FullscreenToolsToolbarGuiCommand : AbstractGuiCheckableCommand
    {
        #region Private Fields

        private readonly FullScreenForm m_FScreenForm;

        #endregion Private Fields

        #region Public Constructors

        public FullscreenToolsToolbarGuiCommand(IPerson pPerson, FullScreenForm pFScreenForm)
            : base(pPerson, GuiCommandType.ViewFullscreenText, Locale.ToolToolbar)
        {
            m_FScreenForm = pFScreenForm;
        }

        #endregion Public Constructors

        #region Public Methods

        public override void Execute()
        {
            if (m_FScreenForm.ToolsForm == null)
            {
                m_FScreenForm.ToolsForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.ToolToolbar));
                // As an owned form, the window is kept above the full-screen form.
                m_FScreenForm.AddOwnedForm(m_FScreenForm.ToolsForm);
                m_FScreenForm.ToolsForm.Show();
                // The toolbar is resized before it is assigned, both on creation and when the
                // window is shown again.
                ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenToolToolbar);
                m_FScreenForm.ToolsForm.Toolbar = ToolBarManager.FullscreenToolToolbar;
            }
            else
            {
                if (!m_FScreenForm.ToolsForm.Visible)
                {
                    m_FScreenForm.ToolsForm.Show();
                    ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenToolToolbar);
                    m_FScreenForm.ToolsForm.Toolbar = ToolBarManager.FullscreenToolToolbar;
                }
                else
                {
                    m_FScreenForm.ToolsForm.Hide();
                    // After hiding, focus goes back to the full-screen form.
                    m_FScreenForm.Focus();
                }
            }
            m_FScreenForm.SaveLayout();
            // Visibility is read after the toggle, so Checked shows the new state; for example it
            // is false right after hiding.
            Checked = m_FScreenForm.ToolsForm.Visible;
            ToolBarManager.Instance.UpdateDisabledImages();
        }

        #endregion Public Methods
    }
}
