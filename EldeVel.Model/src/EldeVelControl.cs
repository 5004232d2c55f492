using System.ComponentModel;
using System.Windows.Forms;

namespace EldeVel.Model
{
  /// <summary>
  /// Base of the dialogs' panes: Alt with a letter goes to ProcessShortcutsKey, as in EldeVelDialog.
  /// </summary>
  internal class EldeVelControl : UserControl
  {
    /// <summary>
    /// Created only by InitializeComponent; stays null until then, so Dispose checks for null.
    /// </summary>
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      // Releases components only when called from Dispose, not from a finalizer path.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected virtual void ProcessShortcutsKey(Keys key)
    {
    }

    /// <summary>
    /// True when the key's letter is the one that follows '&amp;' in the label.
    /// </summary>
    protected bool IsKeyEqualsToShortcut(Keys key, string label)
    {
      int index = string.IsNullOrEmpty(label) ? -1 : label.IndexOf('&');
      return index >= 0 && index + 1 < label.Length
             && char.ToUpperInvariant(label[index + 1]) == (char)(key & Keys.KeyCode);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if ((keyData & Keys.Alt) == Keys.Alt && (keyData & Keys.KeyCode) != Keys.Menu)
        ProcessShortcutsKey(keyData & Keys.KeyCode);
      return base.ProcessCmdKey(ref msg, keyData);
    }

    void InitializeComponent()
    {
      components = new Container();
    }

  }
}
