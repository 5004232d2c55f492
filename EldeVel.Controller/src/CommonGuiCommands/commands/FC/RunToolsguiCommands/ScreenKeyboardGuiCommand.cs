/*
 * Keeps a checkable on-screen keyboard command in step with the keyboard window. Execute closes
 * the keyboard when the command is checked and starts it otherwise, while a background worker
 * polls for the keyboard window and updates Checked.
 */
namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using EldeVel.Controller.CommonGuiCommands.Base;
    using EldeVel.Localization;
    using EldeVel.Model.Interface;
    using EldeVel.Utility;

    /// <summary>
    /// The screen keyboard GUI command.
    /// </summary>
    internal sealed class ScreenKeyboardGuiCommand : AbstractGuiCheckableCommand
    {
        private readonly BackgroundWorker m_screenKeyboardMonitor;

        public ScreenKeyboardGuiCommand(IPerson person) : base(person, GuiCommandType.ScreenKeyboard, Locale.ScreenKeyboard)
        {
            m_screenKeyboardMonitor = new BackgroundWorker();
            m_screenKeyboardMonitor.DoWork += DoWorkEventHandler;
            // The monitor runs only when the TabTip keyboard is not in use; otherwise polling
            // never updates Checked.
            if (!OnScreenKeyboard.IsTabTipUse)
            {
                m_screenKeyboardMonitor.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Invokes the screen keyboard.
        /// </summary>
        public override void Execute()
        {
            if (Checked)
            {
                OnScreenKeyboard.CloseKeyboardWindow();
            }
            else
            {
                OnScreenKeyboard.StartOnScreenKeyboard();
            }
        }

        private void ChangeCheckedPropertyValue(bool value)
        {
            Checked = value;
        }

        /// <summary>
        /// After a one-second delay the worker polls forever, every 100 ms. Checked is true while a
        /// keyboard window handle exists, and it is set on the UI thread through the first open
        /// form's synchronous Invoke; no update happens while no form is open.
        /// </summary>
        private void DoWorkEventHandler(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(1000);
            while (true)
            {
                if (Application.OpenForms.Count > 0)
                {
                    var value = OnScreenKeyboard.GetKeyboardWindowHandle() != IntPtr.Zero;
                    Application.OpenForms[0].Invoke((Action<bool>) ChangeCheckedPropertyValue, value);
                }
                Thread.Sleep(100);
            }
        }
    }
}
