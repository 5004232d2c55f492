using System;
using System.Runtime.InteropServices;

namespace Win32Interop
{
	public static class User32
	{
		#region Win32 Types ********************************************************************

		public const Int32 GWL_STYLE = -16;
		public const Int32 GWL_EXSTYLE = -20;
		public const UInt32 WS_EX_TOOLWINDOW = 0x00000080;
		public const UInt32 WS_EX_APPWINDOW = 0x00040000;
		public const Int32 EM_SETTARGETDEVICE = Win32Constants.WM_USER + 72;

		public enum SystemMetric
		{
			CxScreen = 0,
			CyScreen = 1,
			SM_SHUTTINGDOWN = 0x2000,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct TITLEBARINFOEX
		{
			public Int32 cbSize;
			public Win32Types.RECT rcTitleBar;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public Int32[] rgstate;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public Win32Types.RECT[] rgrect;
		}

		public delegate Boolean EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

		#endregion

		#region Win32 Calls ********************************************************************

		[DllImport("user32.dll")]
		public static extern Boolean BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Boolean ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		[DllImport("user32.dll")]
		public static extern Boolean ClientToScreen(IntPtr hWnd, ref Win32Types.POINT lpPoint);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern Boolean CloseTouchInputHandle(IntPtr hTouchInput);

		[DllImport("user32.dll")]
		public static extern IntPtr CopyIcon(IntPtr hIcon);

		[DllImport("user32.dll")]
		public static extern Boolean DestroyIcon(IntPtr hIcon);

		[DllImport("user32.dll")]
		public static extern Boolean DrawIconEx(IntPtr hdc, Int32 xLeft, Int32 yTop, IntPtr hIcon,
			Int32 cxWidth, Int32 cyHeight, Int32 istepIfAniCur, IntPtr hbrFlickerFreeDraw, Int32 diFlags);

		[DllImport("user32.dll")]
		public static extern Int32 EnableMenuItem(IntPtr hMenu, Win32Constants.SystemCommands uIDEnableItem, UInt32 uEnable);

		[DllImport("user32.dll")]
		public static extern Boolean EnumThreadWindows(Int32 dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Int32 FillRect(IntPtr hDC, ref Win32Types.RECT lprc, IntPtr hbr);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

		[DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindowByCaption(IntPtr zeroOnly, String lpWindowName);

		[DllImport("user32.dll")]
		public static extern Boolean GetClientRect(IntPtr hWnd, ref Win32Types.RECT lpRect);

		[DllImport("user32.dll")]
		public static extern Boolean GetCursorInfo(ref Win32Types.CURSORINFO pci);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern Boolean GetIconInfo(IntPtr hIcon, ref Win32Types.ICONINFO piconinfo);

		[DllImport("user32.dll")]
		public static extern Int32 GetMessageExtraInfo();

		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern Boolean GetPointerInfo(UInt32 pointerId, IntPtr pointerInfo);

		[DllImport("user32.dll")]
		public static extern Boolean GetScrollInfo(IntPtr hwnd, Int32 fnBar, ref Win32Types.SCROLLINFO lpsi);

		[DllImport("user32.dll")]
		public static extern Int32 GetScrollPos(IntPtr hWnd, Int32 nBar);

		[DllImport("user32.dll")]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

		[DllImport("user32.dll")]
		public static extern Int32 GetSystemMetrics(SystemMetric smIndex);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern Boolean GetTouchInputInfo(IntPtr hTouchInput, UInt32 cInputs, IntPtr pInputs, Int32 cbSize);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindow(IntPtr hWnd, UInt32 uCmd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Boolean GetWindowInfo(IntPtr hwnd, ref Win32Types.WINDOWINFO pwi);

		[DllImport("user32.dll")]
		public static extern UInt32 GetWindowLong(IntPtr hWnd, Int32 nIndex);

		[DllImport("user32.dll")]
		public static extern Boolean GetWindowRect(IntPtr hWnd, ref Win32Types.RECT lpRect);

		[DllImport("user32.dll")]
		public static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, out UInt32 lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, out Int32 lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern Boolean InvalidateRect(IntPtr hWnd, IntPtr lpRect, Boolean bErase);

		[DllImport("user32.dll")]
		public static extern Boolean IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Boolean LockWindowUpdate(IntPtr hWndLock);

		[DllImport("user32.dll")]
		public static extern Boolean PostMessage(IntPtr hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);

		[DllImport("user32.dll")]
		public static extern Boolean PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, Int32 lParam);

		[DllImport("user32.dll")]
		public static extern Boolean PostMessage(Int32 hWnd, UInt32 Msg, IntPtr wParam, Int32 lParam);

		[DllImport("user32.dll")]
		public static extern Boolean PostMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Boolean PostMessage(IntPtr hWnd, Win32Constants.Messages Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr RealChildWindowFromPoint(IntPtr hwndParent, Win32Types.POINT ptParentClientCoords);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern UInt32 RegisterWindowMessage(String lpString);

		[DllImport("user32.dll")]
		public static extern Int32 ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern Boolean ScreenToClient(IntPtr hWnd, ref Win32Types.POINT lpPoint);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, UInt32 wParam, UInt32 lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Win32Constants.Messages Msg, Int32 wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, IntPtr wParam, ref User32.TITLEBARINFOEX lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, ref Win32Types.CHARFORMAT lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, ref Win32Types.PARAFORMAT lParam);

		[DllImport("user32.dll")]
		public static extern Int32 SetClipboardViewer(Int32 hWndNewViewer);

		[DllImport("user32.dll")]
		public static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Boolean SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern Int32 SetWindowLong(IntPtr hWnd, Int32 nIndex, UInt32 dwNewLong);

		[DllImport("user32.dll")]
		public static extern Boolean SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, Int32 X, Int32 Y,
			Int32 cx, Int32 cy, Win32Constants.SetWindowPos uFlags);

		[DllImport("user32.dll")]
		public static extern Boolean ShowWindow(IntPtr hWnd, Win32Constants.ShowWindow nCmdShow);

		[DllImport("user32.dll")]
		public static extern Boolean SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, ref Win32Types.RECT pvParam, UInt32 fWinIni);

		[DllImport("user32.dll")]
		public static extern IntPtr WindowFromPoint(Win32Types.POINT Point);

		#endregion
	}
}
