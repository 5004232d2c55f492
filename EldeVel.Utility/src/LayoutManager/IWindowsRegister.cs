using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EldeVel.Utility.LayoutManager
{
	/// <summary>
	/// The WindowsRegister handles intra-process window requests. It allows
	/// the application to avoid global variables, and allows window registration
	/// in a loose manner - no window depends on any other window. New windows may be
	/// freely added and removed as long as they don't depend on other windows. 
	/// </summary>
    public interface IWindowsRegister
    {
        /// <summary>
        /// Interface for registering and looking up the application's windows by role. Only
        /// temporary registrations are cleared, so other registered windows stay in place.
        /// </summary>
        void ClearTemporary();
        List<HandleRef> GetChildren();
        HandleRef GetToolPaletteWindowHandle();
        /// <summary>
        /// Each window is registered under a LayoutWindowType; HandleRef keeps the owning object
        /// reachable alongside the raw handle.
        /// </summary>
        void RegisterWindow(LayoutWindowType pType, HandleRef pHWnd);
		Form GetHiddenAppWindow();
    }
}
