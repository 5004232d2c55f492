/*
 * Keeps a WPF window from taking activation when it is clicked, so the window the user works in
 * keeps the focus: WM_MOUSEACTIVATE is answered with MA_NOACTIVATE while the hack is enabled.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace EldeVel.Controller.ToolPalette
{
    internal sealed class DisableWindowActivationHack
    {
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_NOACTIVATE = 3;

        public DisableWindowActivationHack(Window pWindow, bool pIsEnabled)
        {
            IsEnabled = pIsEnabled;
            HwndSource source = PresentationSource.FromVisual(pWindow) as HwndSource;
            if (source != null)
                source.AddHook(WndProc);
            else
                pWindow.SourceInitialized += (sender, e) => ((HwndSource)PresentationSource.FromVisual(pWindow)).AddHook(WndProc);
        }

        public bool IsEnabled { get; set; }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (IsEnabled && msg == WM_MOUSEACTIVATE)
            {
                handled = true;
                return new IntPtr(MA_NOACTIVATE);
            }
            return IntPtr.Zero;
        }
    }
}
