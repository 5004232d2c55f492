/*
 * Text box that keeps non-digit input out. PreProcessMessage filters key presses and keyboard
 * paste shortcuts before normal handling. WndProc checks every WM_PASTE message and drops it when
 * the clipboard text contains a non-digit.
 */
using System;

using System.Windows.Forms;

namespace EldeVel.DrawingTool
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Win32 message ids for a key press and a paste request.
        /// </summary>
        private int WM_KEYDOWN = 0x0100;
        private int WM_PASTE = 0x0302;

        public NumericTextBox()
        {
        }


        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == WM_KEYDOWN)
            {
                // WParam carries the virtual-key code. A digit key with Shift held does not count
                // as numeric, so the shifted symbols on those keys are blocked.
                Keys keys = (Keys)msg.WParam.ToInt32();

                // Allow only numeric keys, backspace and del
                bool isNumeric = (keys >= Keys.D0 &&
                    keys <= Keys.D9 ||
                    keys >= Keys.NumPad0 &&
                    keys <= Keys.NumPad9) &&
                    ModifierKeys != Keys.Shift;

                bool isBackspace = keys == Keys.Back;
                bool isTab = keys == Keys.Tab;

                // The Ctrl key on its own passes, so Ctrl combinations can follow it.
                bool isControl = keys == Keys.ControlKey;

                bool isCtrlz = keys == Keys.Z && ModifierKeys == Keys.Control;
                bool isCtrlx = keys == Keys.X && ModifierKeys == Keys.Control;
                bool isCtrlc = keys == Keys.C && ModifierKeys == Keys.Control ||
                    keys == Keys.Insert && ModifierKeys == Keys.Control;
                // Shift+Insert is treated as paste, like Ctrl+V.
                bool isCtrlv = keys == Keys.V && ModifierKeys == Keys.Control ||
                    keys == Keys.Insert && ModifierKeys == Keys.Shift;
                bool isDel = keys == Keys.Delete;

                // Arrow keys
                bool isRLKeys = keys == Keys.Up || keys == Keys.Down || keys == Keys.Left || keys == Keys.Right;
                bool isEnter = keys == Keys.Return;

                // Returning false means the message was not consumed here, so the key reaches the
                // control as usual.
                if (isNumeric || isControl || isDel || isBackspace || isRLKeys ||
                    isCtrlc || isCtrlx || isCtrlz)
                {
                    return false;
                }
                else if (isTab || isEnter)
                {
                    // Tab and Enter get default preprocessing and are not swallowed.
                    return base.PreProcessMessage(ref msg);
                }
                else if (isCtrlv)
                {
                    //Check paste data
                    IDataObject iData = Clipboard.GetDataObject();
                    // Missing clipboard text becomes empty, which has no non-digit, so the paste
                    // is let through.
                    string strClipboard = (string)iData.GetData(typeof(string)) ?? string.Empty;

                    foreach (char c in strClipboard)
                    {
                        // For example, the clipboard text "12a" stops at 'a' and returns true,
                        // which swallows the key. The text "123" reaches false, and the paste goes
                        // on to WndProc.
                        if (!char.IsDigit(c)) return true;
                    }

                    return false;
                }
                else
                {
                    // Any other key is swallowed.
                    return true;
                }
            }
            else
            {
                // Messages other than WM_KEYDOWN get default preprocessing.
                return base.PreProcessMessage(ref msg);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                IDataObject iData = Clipboard.GetDataObject();
                string strClipboard = (string)iData.GetData(typeof(string)) ?? string.Empty;

                foreach (char c in strClipboard)
                {
                    if (!char.IsDigit(c))
                    {
                        // Returning without calling base drops the paste, with a result of zero.
                        m.Result = new IntPtr(0);
                        return;
                    }
                }
            }

            base.WndProc(ref m);
        }
    }
}
