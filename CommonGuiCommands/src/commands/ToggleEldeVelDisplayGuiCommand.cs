/*
 * Tells the full-screen window to show or hide its display by posting a registered window message
 * each time Checked is set. The message id is registered per instance from the command's name;
 * lParam is 1 for checked and 0 for unchecked, and wParam is always 0.
 */
using System;

using EldeVel.Localization;
using CommonGuiCommands.@base;
using Win32Interop;

namespace CommonGuiCommands.commands
{
    // This will toggle onoff display of EldeVel in FullScreen mode when another application 
    // is in focus
    public class ToggleEldeVelDisplayGuiCommand : AbstractGuiRadioCommand
    {
        public readonly uint WM_ToggleEldeVelDisplay;

        public ToggleEldeVelDisplayGuiCommand() : base(GuiCommandManager.CommandNames.ToggleEldeVelDisplay, string.Empty)
        {
            WM_ToggleEldeVelDisplay = User32.RegisterWindowMessage(GuiCommandManager.CommandNames.ToggleEldeVelDisplay.ToString());
        }

        public override bool Checked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                uint wParam = 0;
                uint lParam = (m_IsChecked ? (uint)1 : (uint)0);

                // The window is found by its localized title without ampersands; if none matches,
                // nothing is posted, but the state is stored and OnChange still runs.
                var fullscreenWindow = User32.FindWindow(null, Locale.RemoveAmps(Locale.FullScreen));
                if (!fullscreenWindow.Equals(IntPtr.Zero))
                {
                    User32.PostMessage(fullscreenWindow, WM_ToggleEldeVelDisplay, wParam, lParam);
                }
                OnChange();
            }
        }

        public override void Execute()
        {

        }
    }
}
