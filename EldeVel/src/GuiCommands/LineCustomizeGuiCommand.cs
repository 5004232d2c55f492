/*
 * Opens the line properties dialog with its own GDIEngine2 and pauses the current page's media
 * while the dialog is modal. The dialog starts at the index selected in the separate LineCustomize
 * command. Which form owns it depends on whether full screen is active, and the finally block
 * releases both the dialog and the engine even if creating or showing the dialog throws.
 */
using EldeVel.Graphics;
using EldeVel.Model.Interface;
using EldeVel.components;
using CommonGuiCommands.@base;
using System.Windows.Forms;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Localization;

namespace EldeVel.GuiCommands
{
    internal sealed class LineCustomizeGuiCommand : AbstractGuiRadioCommand
    {
        private readonly FullScreenForm m_FullScreenForm;
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;
        
        public LineCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController)
            : base(EBGuiCommandManager.CommandNames.CustomizeLinesWindow, Locale.CustomizeLines)
        {
            m_MainForm = form;
            m_FullScreenForm = fScreenForm;
            m_Controller = pController;
        }

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
            }

            GDIEngine2 engine = new GDIEngine2();
            ObjectPropertiesDialog dialog = null;
            try
            {
            
                // The index is read from the LineCustomize command held by the command manager,
                // not from this command's own CustomizeLinesWindow entry.
                int index = EBGuiCommandManager.Instance.GetCommand(EBGuiCommandManager.CommandNames.LineCustomize).SelectedIndex;
                dialog = new ObjectPropertiesDialog("line", engine, index);
            
                // In full screen the full-screen form owns the dialog and the dialog is centered
                // on the screen. Otherwise the main form owns it, and it is placed at that form's
                // center as Left + Width/2 - dialog.Width/2.
                if (FullScreenGuiCommand.isfullScreen)
                {
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    m_FullScreenForm.AddOwnedForm(dialog);
                }
                else
                {
                    dialog.StartPosition = FormStartPosition.Manual;
                    m_MainForm.AddOwnedForm(dialog);
                    dialog.Location = new System.Drawing.Point(m_MainForm.Left + m_MainForm.Width / 2 - dialog.Width / 2, m_MainForm.Top + m_MainForm.Height / 2 - dialog.Height / 2);
                }

                dialog.ShowDialog();
            }
            finally
            {
                if (dialog != null)
                {
                    // Clearing Owner takes the dialog out of the owner form's owned-forms list
                    // before it is disposed.
                    dialog.Owner = null;
                    dialog.Dispose();
                }
                engine.Dispose();
            }

            if (m_Controller != null)
            {
                m_Controller.ResumeCurPageMedia();
            }
        }
    }
}
