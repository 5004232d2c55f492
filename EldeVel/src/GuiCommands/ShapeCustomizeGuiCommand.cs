/*
 * Opens the properties dialog for shapes, passing it the index currently selected in the Shapes
 * command, while media on the current page is paused. In full-screen mode the full-screen form
 * owns the dialog; otherwise it is centred over the main form. Cleanup runs in straight order
 * after ShowDialog returns: the owner link is cleared, the dialog and its GDIEngine2 are disposed,
 * and media is resumed. With no try/finally, an exception thrown before these steps skips them.
 */
using System.Drawing;
using System.Windows.Forms;

using CommonGuiCommands;
using CommonGuiCommands.@base;

using EldeVel.components;
using EldeVel.GuiCommands.EldeVelCommandManager;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Graphics;
using EldeVel.Utility;

namespace EldeVel.GuiCommands
{
    /// <summary>
    /// den Command, wenn man auf Form-Zeichen-MenüItem "anpassen" klickt.
    /// </summary>
    internal sealed class ShapeCustomizeGuiCommand : AbstractGuiRadioCommand
    {
        private readonly FullScreenForm m_FullScreenForm;
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;

        public ShapeCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController)
            : base(GuiCommandManager.CommandNames.CustomizeShapes, Locale.CustomizeShapes)
        {
            m_MainForm = form;
            m_FullScreenForm = fScreenForm;
            m_Controller = pController;
        }

        #region Methods

        public override void Execute()
        {
            if (m_Controller != null)
            {
                m_Controller.StopCurPageMedia();
            }

            // Created first because the dialog takes it as its display engine; it is disposed only
            // after the dialog.
            GDIEngine2 displayEngine = new GDIEngine2();

            // Read from the Shapes radio command when Execute runs, so the dialog receives
            // whichever shape index is selected at that moment.
            int shapeMenuSelectedIndex = EBGuiCommandManager.Instance.GetCommand(GuiCommandManager.CommandNames.Shapes).SelectedIndex;
            ObjectPropertiesDialog dialog = new ObjectPropertiesDialog("shape", displayEngine, shapeMenuSelectedIndex);

            if (FullScreenGuiCommand.isfullScreen)
            {
                dialog.StartPosition = FormStartPosition.CenterScreen;
                m_FullScreenForm.AddOwnedForm(dialog);
            }
            else
            {
                dialog.StartPosition = FormStartPosition.Manual;
                m_MainForm.AddOwnedForm(dialog);
                // Half the main form's size minus half the dialog's size, offset by the form's
                // Left and Top, places the dialog's centre on the form's centre.
                dialog.Location = new Point(m_MainForm.Left + m_MainForm.Width / 2 - dialog.Width / 2, m_MainForm.Top + m_MainForm.Height / 2 - dialog.Height / 2);
            }

            dialog.ShowDialog();
            // Clearing Owner takes the dialog out of the main or full-screen form's owned forms
            // before it is disposed.
            dialog.Owner = null;
            dialog.Dispose();
            displayEngine.Dispose();
            if (m_Controller != null)
            {
                m_Controller.ResumeCurPageMedia();
            }
        }
        #endregion
    }
}
