/*
 * Shows and hides the file-edit toolbar window in full-screen mode as a checkable command. The
 * first run creates the window, makes the full-screen form its owner and shows it; later runs
 * toggle its visibility. After each run the layout is saved, and the check mark follows the
 * window's visibility.
 */
using EldeVel.Configuration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
    internal sealed class FullscreenFileToolbarGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly FullScreenForm m_FullScreenForm;

        public FullscreenFileToolbarGuiCommand(IPerson pPerson, FullScreenForm pFullScreenForm) :
            base(pPerson, GuiCommandType.FullScreenFileToolbar,
                 Locale.FileEditToolbar)
        {
            m_FullScreenForm = pFullScreenForm;
        }

        public override void Execute()
        {
            if (m_FullScreenForm.FileForm == null)
            {
                m_FullScreenForm.FileForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.FileEditToolbar));
                // As an owned form it stays in front of the full-screen form.
                m_FullScreenForm.AddOwnedForm(m_FullScreenForm.FileForm);

                m_FullScreenForm.FileForm.Show();
                // Each time the window is shown, the toolbar is resized and attached after Show.
                ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenFileToolbar);
                m_FullScreenForm.FileForm.Toolbar = ToolBarManager.FullscreenFileToolbar;
            }
            else
            {
                if (m_FullScreenForm.FileForm.Visible == false)
                {
                    m_FullScreenForm.FileForm.Show();
                    ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenFileToolbar);
                    m_FullScreenForm.FileForm.Toolbar = ToolBarManager.FullscreenFileToolbar;
                }
                else
                {
                    m_FullScreenForm.FileForm.Hide();
                    // Focus goes back to the full-screen form when the toolbar hides.
                    m_FullScreenForm.Focus();
                }
            }

            m_FullScreenForm.SaveLayout();

            Checked = m_FullScreenForm.FileForm.Visible;
            ToolBarManager.Instance.UpdateDisabledImages();
        }
    }
}
