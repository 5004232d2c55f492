using System.Windows.Forms;

namespace EldeVel.Utility.dialogs
{
    /// <summary>
    /// Settings of a message box that is built now and shown later through
    /// IDialogManager.ShowMesageBox.
    /// </summary>
    public class MsgBoxDialog
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public MessageBoxDefaultButton DefaultButton { get; set; }
        public MessageBoxOptions Options { get; set; }
        public IWin32Window Owner { get; set; }
    }
}
