using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Utility;

namespace EldeVel
{
    /// <summary>
    /// FullScreeenPage form.
    /// </summary>
    public class FullScreenPageForm : FullscreenToolbar
    {
        #region Public Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public FullScreenPageForm()
        {
            // Right-to-left layout is applied after InitializeComponent so it affects the controls
            // that method creates.
            InitializeComponent();
            Localization.RTLUtility.SetRightToLeft(this);
            SetLocalization();
            Toolbar = ToolBarManager.FullscreenPageToolbar;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Localize the form
        /// </summary>
        public void SetLocalization()
        {
            Text = Locale.TfsnameToolbar;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Processes a command key.
        /// This method must be overrided because has to call specific method in MainForm.
        /// <param name="msg">A System.Windows.Forms.Message, passed by reference, that represents the Win32 message to process.</param>
        /// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
        /// <returns>true if the key was processed by the control; otherwise, false.</returns>
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts only apply when a FullScreenForm owns this toolbar; otherwise every key
            // passes through unhandled.
            if (Owner is FullScreenForm)
            {
                // KeyCode strips the modifier bits, so key holds just the base key and modifiers
                // are tested separately on keyData.
                Keys key = (keyData & Keys.KeyCode);

                // Check for Esc key
                if (key == Keys.Escape)
                    return ((FullScreenForm)Owner).ProcessAltEnterKeys();
                // Check for Ctrl + X and  Shift + Delete key. Cut
                if ((((keyData & Keys.Control) != 0) && (key == Keys.X)) ||
                    (((keyData & Keys.Shift) != 0) && (key == Keys.Delete)))
                    return ((FullScreenForm)Owner).ProcessCut();
                // Check for Ctrl + C and  Ctrl + Insert key. Copy
                if ((((keyData & Keys.Control) != 0) && (key == Keys.C)) ||
                    (((keyData & Keys.Control) != 0) && (key == Keys.Insert)))
                    return ((FullScreenForm)Owner).ProcessCopy();
                // Check for Ctrl + V and  Shift + Insert key. Paste
                if ((((keyData & Keys.Control) != 0) && (key == Keys.V)) ||
                    (((keyData & Keys.Shift) != 0) && (key == Keys.Insert)))
                    return ((FullScreenForm)Owner).ProcessPaste();
                // Check for Delete key. Remove
                if (key == Keys.Delete)
                    return ((FullScreenForm)Owner).ProcessDelete();
                // Check for Alt + Enter keys. Exit Full Screen
                else if (((keyData & Keys.Alt) != 0) && (key == Keys.Enter))
                    return ((FullScreenForm)Owner).ProcessAltEnterKeys();
                // Check for Page Down key. NextPage
                else if (key == Keys.Next)
                    return ((FullScreenForm)Owner).ProcessPageNext();
                // Check for Page Up key. PrevPage
                else if (key == Keys.Prior)
                    return ((FullScreenForm)Owner).ProcessPagePrevious();
                // Check for Ctrl + S key. Save
                else if (((keyData & Keys.Control) != 0) && (key == Keys.S))
                    return ((FullScreenForm)Owner).ProcessSave();
                // Check for Ctrl + Z key. Undo
                else if ((((keyData & Keys.Control) != 0) && (key == Keys.Z)))
                    return ((FullScreenForm)Owner).ProcessUndo();
                // Check for Ctrl + Y key. Redo
                else if ((((keyData & Keys.Control) != 0) && (key == Keys.Y)))
                    return ((FullScreenForm)Owner).ProcessRedo();
                // Check for Ctrl + O key. Open
                else if (((keyData & Keys.Control) != 0) && (key == Keys.O))
                    return ((FullScreenForm)Owner).ProcessOpen();
                // Check for Ctrl + N key. New
                else if (((keyData & Keys.Control) != 0) && (key == Keys.N))
                    return ((FullScreenForm)Owner).ProcessNew();
                // Check for Ctrl + G key. Group/Ungroup
                else if (((keyData & Keys.Control) != 0) && (key == Keys.G))
                    return ((FullScreenForm)Owner).ProcessCtrlGKeys();
                // Check for Ctrl + U key. Ungroup
                else if (((keyData & Keys.Control) != 0) && (key == Keys.U))
                    return ((FullScreenForm)Owner).ProcessCtrlUKeys();
                // Check for Ctrl + A key. All
                else if (((keyData & Keys.Control) != 0) && (key == Keys.A))
                    return ((FullScreenForm)Owner).ProcessCtrlAKeys();
                // Check for F12 key. Save As
                else if ((key == Keys.F12))
                    return ((FullScreenForm)Owner).ProcessF12();
                // Check for Alt + F4 key. Project execution interupt
                else if (((keyData & Keys.Alt) != 0) && (key == Keys.F4))
                    return true;
            }
            // Keys not matched here are passed back unhandled, but no base ProcessCmdKey is called
            // for them.
            return false; // Indicates to the Windows Forms control that the key was not processed.
        }

        #endregion Protected Methods
    }

    internal enum TimerToolBar
    {
        None,
        ToolToolBar,
        ZoomToolBar,
        FullscreenToolBar
    };
}
