using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Win32Interop
{
	/// <summary>
	/// Calls into the shell, version, multimedia and common-control libraries, plus the video
	/// frame grabber that Video.GetScreenShotDX uses.
	/// </summary>
	public static class Win32Functions
	{
		public delegate Boolean EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Boolean EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Boolean IsWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Int16 GetKeyState(Int32 nVirtKey);

		[DllImport("version.dll", CharSet = CharSet.Auto)]
		public static extern Int32 GetFileVersionInfoSize(String lptstrFilename, ref Int32 lpdwHandle);

		[DllImport("version.dll", CharSet = CharSet.Auto)]
		public static extern Int32 GetFileVersionInfo(String lptstrFilename, Int32 dwHandle, Int32 dwLen, IntPtr lpData);

		[DllImport("version.dll", CharSet = CharSet.Auto)]
		public static extern Int32 VerQueryValue(IntPtr pBlock, String lpSubBlock, IntPtr lplpBuffer, ref Int32 puLen);

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern UInt32 SHGetFileInfo(String pszPath, UInt32 dwFileAttributes, ref Win32Types.SHFILEINFO psfi,
			Int32 cbFileInfo, Win32Types.SHFileInfoTypeFlags uFlags);

		[DllImport("shell32.dll")]
		public static extern Int32 SHGetImageList(Win32Types.SHGetImageListTypes iImageList, ref Guid riid, out IntPtr ppv);

		[DllImport("comctl32.dll")]
		public static extern IntPtr ImageList_GetIcon(IntPtr himl, Int32 i, Int32 flags);

		[DllImport("winmm.dll", CharSet = CharSet.Auto)]
		public static extern Int32 mciSendString(String lpstrCommand, StringBuilder lpstrReturnString, Int32 uReturnLength, IntPtr hwndCallback);

		/// <summary>
		/// Grabs one frame of a video file as 32-bit pixels; the buffer is handed back through
		/// ReleaseArray.
		/// </summary>
		[DllImport("DXScreenShot.dll", CharSet = CharSet.Unicode)]
		public static extern Int64 DXGetScreenShot(String fileName, ref IntPtr data, ref Int64 length, ref Int64 width, ref Int64 height);

		[DllImport("DXScreenShot.dll")]
		public static extern void ReleaseArray(IntPtr data);
	}
}
