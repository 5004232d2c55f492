/*
 * Opens the properties dialog for text, passing it the index currently selected in the Text
 * command, while media on the current page is stopped. In full-screen mode the full-screen form
 * owns the dialog and it is centred on screen. Otherwise the main form owns it and it is placed
 * over that form's centre. A try/finally makes sure the dialog and its GDIEngine2 are disposed and
 * media is resumed even when an exception propagates.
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

namespace EldeVel.GuiCommands
{

    /// <summary>
    /// command for anpassen of a text in texttool (Text drawn on the screen)
    /// </summary>
    internal sealed class TextCustomizeGuiCommand : AbstractGuiRadioCommand
    {
        private readonly FullScreenForm m_FullScreenForm;
        private readonly MainForm m_MainForm;
        private readonly IController m_Controller;

        public TextCustomizeGuiCommand(MainForm form, FullScreenForm fScreenForm, IController pController)
            : base(GuiCommandManager.CommandNames.CustomizeText, Locale.CustomizeText)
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

            // Both start as null so finally disposes only what exists. If the dialog constructor
            // throws, only the engine is disposed.
            GDIEngine2 displayEngine = null;
            ObjectPropertiesDialog dialog = null;
            try
            {
                displayEngine = new GDIEngine2();

                // The Text command's SelectedIndex is read when Execute runs and passed as the
                // dialog's third argument.
                dialog = new ObjectPropertiesDialog("text", displayEngine,
                    EBGuiCommandManager.Instance.GetCommand(GuiCommandManager.CommandNames.Text).SelectedIndex);

                // isfullScreen is a static flag read on each call, so the owner follows whichever
                // mode is active when the dialog opens.
                if (FullScreenGuiCommand.isfullScreen)
                {
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    m_FullScreenForm.AddOwnedForm(dialog);
                }
                else
                {
                    dialog.StartPosition = FormStartPosition.Manual;
                    m_MainForm.AddOwnedForm(dialog);
                    // With a main form at Top 50 and Height 600 and a dialog 300 high, Y is 50 +
                    // 300 - 150 = 200; X follows the same rule from Left and Width.
                    dialog.Location = new Point(m_MainForm.Left + m_MainForm.Width / 2 - dialog.Width / 2, m_MainForm.Top + m_MainForm.Height / 2 - dialog.Height / 2);
                }
                dialog.ShowDialog();
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                }
                if (displayEngine != null)
                {
                    displayEngine.Dispose();
                }
                // Checked separately from the call at the top, so a null controller skips both
                // StopCurPageMedia and ResumeCurPageMedia.
                if (m_Controller != null)
                {
                    m_Controller.ResumeCurPageMedia();
                }
            }
        }
        #endregion
    }
}
