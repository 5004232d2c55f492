/*
 * The drawing tool's main layout window: a borderless, top-most window over the whole primary
 * screen, registered as the Main window of the window register. Its own colour key lets the
 * desktop show through the transparent page. It keeps the other registered windows of the tool
 * above itself and can hold back painting while the whiteboard mode changes.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EldeVel.Utility.LayoutManager;
using Win32Interop;

namespace EldeVel.DrawingTool
{
    internal class LayeredForm : Form
    {
        private bool m_IsWBMode;

        public LayeredForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.Bounds;
            BackColor = Color.FromArgb(255, EldeVel.Configuration.GlobalSettings.DTBackgroundColor);
            TransparencyKey = BackColor;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= (int)Win32Constants.WindowStyles.WS_EX_LAYERED;
                return createParams;
            }
        }

        /// <summary>
        /// True while the white pages are shown, false over the desktop.
        /// </summary>
        public virtual bool IsWBMode
        {
            get { return m_IsWBMode; }
            set { m_IsWBMode = value; }
        }

        /// <summary>
        /// True between OnStartWhiteBoardModeChanging and OnEndWhiteBoardModeChanging.
        /// </summary>
        protected bool IsWhiteBoardModeChanging { get; private set; }

        public void OnStartWhiteBoardModeChanging()
        {
            IsWhiteBoardModeChanging = true;
        }

        public void OnEndWhiteBoardModeChanging()
        {
            IsWhiteBoardModeChanging = false;
            Invalidate();
        }

        /// <summary>
        /// Brings this window back to the top and puts the tool's child windows (tool palette and
        /// temporary windows) above it, then redraws it.
        /// </summary>
        public void RestoreWindowsLayout()
        {
            User32.SetWindowPos(Handle, Win32Constants.HWND_TOPMOST, 0, 0, 0, 0,
                Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_NOSIZE | Win32Constants.SetWindowPos.SWP_SHOWWINDOW);
            foreach (HandleRef child in WindowsRegister.Instance.GetChildren())
            {
                if (child.Handle != System.IntPtr.Zero)
                {
                    User32.SetWindowPos(child.Handle, Win32Constants.HWND_TOPMOST, 0, 0, 0, 0,
                        Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_NOSIZE | Win32Constants.SetWindowPos.SWP_SHOWWINDOW);
                }
            }
            Invalidate();
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();
            WindowsRegister.Instance.RegisterWindow(LayoutWindowType.Main, new HandleRef(this, Handle));
        }
    }
}
