/*
 * Declares two Desktop Window Manager entry points in dwmapi.dll and the attribute numbers one of
 * them takes. DwmSetWindowAttribute returns its HRESULT as a plain Int32. DwmIsCompositionEnabled
 * uses PreserveSig = false, so the runtime throws on a failing HRESULT and returns the native out
 * BOOL as the method's result.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Interop
{
	public static class DwmApi
	{
		#region Win32 Types ********************************************************************

		/// <summary>
		/// DWMWA_LAST is an end marker, not an attribute to set.
		/// </summary>
		public enum DWMWINDOWATTRIBUTE
		{
			/// <summary>
			/// Each member is passed straight through as the native attribute number, so every
			/// member must keep its numeric value.
			/// </summary>
			DWMWA_NCRENDERING_ENABLED = 1,
			DWMWA_NCRENDERING_POLICY = 2,
			DWMWA_TRANSITIONS_FORCEDISABLED = 3,
			DWMWA_ALLOW_NCPAINT = 4,
			DWMWA_CAPTION_BUTTON_BOUNDS = 5,
			DWMWA_NONCLIENT_RTL_LAYOUT = 6,
			DWMWA_FORCE_ICONIC_REPRESENTATION = 7,
			DWMWA_FLIP3D_POLICY = 8,
			DWMWA_EXTENDED_FRAME_BOUNDS = 9,
			DWMWA_HAS_ICONIC_BITMAP = 10,
			DWMWA_DISALLOW_PEEK = 11,
			DWMWA_EXCLUDED_FROM_PEEK = 12,
			DWMWA_LAST = 13
		}

		#endregion

		#region Win32 Calls ********************************************************************

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa969512.aspx
		/// </devdoc>
		[DllImport("dwmapi.dll")]
		public static extern Int32 DwmSetWindowAttribute(
			IntPtr hWnd, 
			DWMWINDOWATTRIBUTE dwAttribute, 
			IntPtr pvAttribute,
			UInt32 cbAttribute);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa969508.aspx
		/// </devdoc>
		[DllImport("dwmapi.dll", PreserveSig = false)]
		public static extern Boolean DwmIsCompositionEnabled();

		#endregion
	}
}
