/*
 * Toggles the full-screen view toolbar window. The first run creates the window as an owned form
 * of the full-screen form and attaches the resized toolbar. Later runs show it again if it is
 * hidden, or hide it and return focus if it is visible. Every branch then saves the layout, sets
 * the check state from the window's real visibility and refreshes the disabled images.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.ToolBarsCommands
{
    sealed class FullscreenViewToolbarGuiCommand : AbstractGuiCheckableCommand
    {
        readonly FullScreenForm m_FScreenForm;
        public FullscreenViewToolbarGuiCommand(IPerson pPerson, FullScreenForm pFScreenForm)
            : base(pPerson, GuiCommandType.ViewToolBarjButton, Locale.ViewToolbar)
        {
            m_FScreenForm = pFScreenForm;
        }

        public override void Execute()
        {
            if (m_FScreenForm.ViewForm == null)
            {
                m_FScreenForm.ViewForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.ViewToolbar));
                // As an owned form, the window stays above the full-screen form and is minimized
                // or closed with it.
                m_FScreenForm.AddOwnedForm(m_FScreenForm.ViewForm);
                m_FScreenForm.ViewForm.Show();
                ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenViewToolbar);
                m_FScreenForm.ViewForm.Toolbar = ToolBarManager.FullscreenViewToolbar;
            }
            else if (!m_FScreenForm.ViewForm.Visible)
            {
                m_FScreenForm.ViewForm.Show();
                ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenViewToolbar);
                m_FScreenForm.ViewForm.Toolbar = ToolBarManager.FullscreenViewToolbar;
            }
            else
            {
                m_FScreenForm.ViewForm.Hide();
                // Hiding the window would otherwise leave keyboard focus off the full-screen form.
                m_FScreenForm.Focus();

            }



            m_FScreenForm.SaveLayout();
            Checked = m_FScreenForm.ViewForm.Visible;
            ToolBarManager.Instance.UpdateDisabledImages();
        }




    }
}
