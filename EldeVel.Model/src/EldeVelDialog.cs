using System.Windows.Forms;

namespace EldeVel.Model
{
    /// <summary>
    /// Base of the program's dialogs: Enter confirms through OK, Escape cancels, and Alt with a
    /// letter goes to ProcessShortcutsKey so a dialog can focus the control whose label has that
    /// letter marked with '&amp;'.
    /// </summary>
    public class EldeVelDialog : Form
    {
        public EldeVelDialog()
        {
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Closes the dialog with OK; dialogs store their values first.
        /// </summary>
        protected virtual void OK()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void ProcessShortcutsKey(Keys key)
        {
        }

        /// <summary>
        /// True when the key's letter is the one that follows '&amp;' in the label.
        /// </summary>
        protected bool IsKeyEqualsToShortcut(Keys key, string label)
        {
            if (string.IsNullOrEmpty(label))
                return false;
            int index = label.IndexOf('&');
            return index >= 0 && index + 1 < label.Length
                   && char.ToUpperInvariant(label[index + 1]) == (char)(key & Keys.KeyCode);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.Alt) == Keys.Alt && (keyData & Keys.KeyCode) != Keys.Menu)
            {
                ProcessShortcutsKey(keyData & Keys.KeyCode);
                return true;
            }
            switch (keyData)
            {
                case Keys.Enter:
                    OK();
                    return true;
                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
