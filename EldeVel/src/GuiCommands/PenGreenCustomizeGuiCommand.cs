/*
 * Opens the properties dialog for the green pen, passing it the index currently selected in the
 * PenGreenColor command. While the modal dialog is open, media on the current page is stopped. In
 * full-screen mode the full-screen form owns the dialog; otherwise the main form owns it and the
 * dialog is centred over that form. There is no catch, so an exception from construction or
 * ShowDialog propagates to the caller, but the finally block still releases the dialog and its
 * GDIEngine2 and resumes media.
 */
using System.Drawing;
using System.Windows.Forms;

using CommonGuiCommands;
using CommonGuiCommands.@base;

using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Graphics;
using EldeVel.components;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// Command for the "green" Pen" MenuItem 
    /// </summary>
    internal class PenGreenCustomizeGuiCommand : AbstractGuiColoredCommand
    {
        private readonly FullScreenForm m_fullScreenForm;
        private readonly MainForm m_mainForm;
        private readonly IController m_Controller;

        public PenGreenCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController)
            : base(GuiCommandManager.CommandNames.OpenDialogGreenPen, Locale.CustomizeGreen, false)
        {
            m_mainForm = form;
            m_fullScreenForm = fScreenForm;
            m_Controller = pController;

        }
        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
            }

            // Both start as null so the finally block can tell which of them were actually
            // created.
            GDIEngine2 displayEngine = null;
            ObjectPropertiesDialog dialog = null;
            try
            {
                displayEngine = new GDIEngine2();

                // The dialog receives the engine it displays with and the pen colour command's
                // current SelectedIndex, read at the moment the command runs.
                dialog = new ObjectPropertiesDialog("greenpen", displayEngine,
                    EBGuiCommandManager.Instance.GetCommand(GuiCommandManager.CommandNames.PenGreenColor).SelectedIndex);

                if (FullScreenGuiCommand.isfullScreen)
                {
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    m_fullScreenForm.AddOwnedForm(dialog);
                }
                else
                {
                    dialog.StartPosition = FormStartPosition.Manual;
                    m_mainForm.AddOwnedForm(dialog);
                    // Centres the dialog over the main form. With the form at Left 100 and Width
                    // 800 and a dialog 400 wide, X is 100 + 400 - 200 = 300; Y is worked out the
                    // same way from Top and Height.
                    dialog.Location = new Point(m_mainForm.Left + m_mainForm.Width / 2 - dialog.Width / 2, m_mainForm.Top + m_mainForm.Height / 2 - dialog.Height / 2);
                }
                dialog.ShowDialog();
            }
            finally
            {
                if (dialog != null)
                {
                    // Setting Owner to null takes the dialog out of the owning form's owned forms
                    // before it is disposed.
                    dialog.Owner = null;
                    dialog.Dispose();
                }
                if (displayEngine != null)
                {
                    displayEngine.Dispose();
                }
                // Guarded on its own, matching the guarded StopCurPageMedia at the top, so a null
                // controller skips both.
                if (m_Controller != null)
                {
                    m_Controller.ResumeCurPageMedia();
                }
            }
        }
    }
}
