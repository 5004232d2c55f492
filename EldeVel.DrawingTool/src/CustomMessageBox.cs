/*
 * A question box with an icon, a message and two buttons whose texts the caller gives. The first
 * button answers OK, the second Cancel; either hides the box, so a modeless caller can wait on
 * Visible and then read DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EldeVel.DrawingTool
{
    internal sealed class CustomMessageBox : Form
    {
        public CustomMessageBox(string pTitle, string pMessage, string pOkText, string pCancelText, Image pIcon)
        {
            Text = pTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, RowCount = 2 };
            layout.Controls.Add(new PictureBox { Image = pIcon, SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
            layout.Controls.Add(new Label { Text = pMessage, AutoSize = true, MaximumSize = new Size(400, 0), Padding = new Padding(8, 4, 0, 12) }, 1, 0);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            Button cancel = new Button { Text = pCancelText, AutoSize = true };
            Button ok = new Button { Text = pOkText, AutoSize = true };
            cancel.Click += (s, e) => Answer(DialogResult.Cancel);
            ok.Click += (s, e) => Answer(DialogResult.OK);
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            layout.Controls.Add(buttons, 1, 1);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Answer(DialogResult pResult)
        {
            DialogResult = pResult;
            Hide();
        }

        /// <summary>
        /// Closing the box by its frame answers Cancel and only hides it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs pEventArgs)
        {
            if (Visible && pEventArgs.CloseReason == CloseReason.UserClosing)
            {
                pEventArgs.Cancel = true;
                Answer(DialogResult.Cancel);
            }
            base.OnFormClosing(pEventArgs);
        }
    }
}
