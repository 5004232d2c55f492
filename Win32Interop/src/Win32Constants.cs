using System;

namespace Win32Interop
{
	/// <summary>
	/// Win32 constants, grouped by the call or message they belong to.
	/// </summary>
	public static class Win32Constants
	{
		public const Int32 WM_USER = 0x0400;
		public const Int32 WM_SYSCOMMAND = 0x0112;
		public const Int32 ERROR_ALREADY_EXISTS = 183;
		public const UInt32 SYNCHRONIZE = 0x00100000;
		public const UInt32 SEMAPHORE_ALL_ACCESS = 0x001F0003;
		public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);

		public enum Messages
		{
			WM_KILLFOCUS = 0x0008,
			WM_PAINT = 0x000F,
			WM_CLOSE = 0x0010,
			WM_QUERYENDSESSION = 0x0011,
			WM_QUIT = 0x0012,
			WM_ENDSESSION = 0x0016,
			WM_SETTINGCHANGE = 0x001A,
			WM_COPYDATA = 0x004A,
			WM_DISPLAYCHANGE = 0x007E,
			WM_NCHITTEST = 0x0084,
			WM_SYSCOMMAND = 0x0112,
			WM_VSCROLL = 0x0115,
			WM_INITMENU = 0x0116,
			WM_MOUSEMOVE = 0x0200,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202,
			WM_LBUTTONDBLCLK = 0x0203,
			WM_RBUTTONDOWN = 0x0204,
			WM_RBUTTONUP = 0x0205,
			WM_GETTITLEBARINFOEX = 0x033F,
			TB_SETDISABLEDIMAGELIST = WM_USER + 54,
		}

		/// <summary>
		/// Touch and pointer messages.
		/// </summary>
		public enum WMessage
		{
			WM_TOUCH = 0x0240,
			WM_POINTERUPDATE = 0x0245,
			WM_POINTERDOWN = 0x0246,
			WM_POINTERUP = 0x0247,
		}

		/// <summary>
		/// TOUCHEVENTF_ values. DisableHit is this program's own bit, above the system ones.
		/// </summary>
		[Flags]
		public enum TouchEventFlags
		{
			None = 0x0000,
			Move = 0x0001,
			Down = 0x0002,
			Up = 0x0004,
			InRange = 0x0008,
			Primary = 0x0010,
			NoCoalesce = 0x0020,
			Pen = 0x0040,
			Palm = 0x0080,
			Absolute = 0x0100,
			DisableHit = 0x1000,
		}

		[Flags]
		public enum TouchInputMask
		{
			None = 0x0000,
			TimeFromSystem = 0x0001,
			ExtraInfo = 0x0002,
			ContactArea = 0x0004,
		}

		[Flags]
		public enum PointerFlags : uint
		{
			NEW = 0x00000001,
			INRANGE = 0x00000002,
			INCONTACT = 0x00000004,
			PRIMARY = 0x00002000,
			DOWN = 0x00010000,
			UPDATE = 0x00020000,
			UP = 0x00040000,
		}

		[Flags]
		public enum WindowStyles : uint
		{
			WS_VISIBLE = 0x10000000,
			WS_CAPTION = 0x00C00000,
			WS_SYSMENU = 0x00080000,
			WS_EX_TRANSPARENT = 0x00000020,
			WS_EX_APPWINDOW = 0x00040000,
			WS_EX_LAYERED = 0x00080000,
		}

		public enum SystemCommands : uint
		{
			SC_SIZE = 0xF000,
			SC_MOVE = 0xF010,
			SC_MINIMIZE = 0xF020,
			SC_MAXIMIZE = 0xF030,
			SC_CLOSE = 0xF060,
			SC_RESTORE = 0xF120,
		}

		public enum ShowWindow
		{
			SW_SHOWNORMAL = 1,
		}

		[Flags]
		public enum SetWindowPos : uint
		{
			SWP_NOSIZE = 0x0001,
			SWP_NOMOVE = 0x0002,
			SWP_SHOWWINDOW = 0x0040,
		}

		public enum GetWindowCmd : uint
		{
			GW_HWNDPREV = 3,
		}

		public enum GetWindow_Cmd : uint
		{
			GW_HWNDPREV = 3,
		}

		public enum WindowLong
		{
			GWL_STYLE = -16,
		}

		[Flags]
		public enum ScrollInfoMask : uint
		{
			SIF_RANGE = 0x0001,
			SIF_PAGE = 0x0002,
			SIF_POS = 0x0004,
			SIF_TRACKPOS = 0x0010,
		}

		[Flags]
		public enum MaskFlags : uint
		{
			SIF_RANGE = 0x0001,
			SIF_PAGE = 0x0002,
			SIF_POS = 0x0004,
			SIF_TRACKPOS = 0x0010,
		}

		public enum ScrollBarDirection
		{
			SB_VERT = 1,
		}

		public enum OrientationConstants
		{
			SB_VERT = 1,
		}

		public enum ScrollBarCommands
		{
			SB_LINEUP = 0,
			SB_LINEDOWN = 1,
		}

		[Flags]
		public enum ErrorModes : uint
		{
			SEM_FAILCRITICALERRORS = 0x0001,
		}

		[Flags]
		public enum FileMapProtection : uint
		{
			PageReadWrite = 0x04,
		}

		[Flags]
		public enum FileMapAccess : uint
		{
			FileMapAllAccess = 0x000F001F,
		}

		public enum CombineMode
		{
			RGN_AND = 1,
			RGN_OR = 2,
			RGN_XOR = 3,
			RGN_DIFF = 4,
			RGN_COPY = 5,
		}

		public enum CombineRgnResult
		{
			ERROR = 0,
			NULLREGION = 1,
			SIMPLEREGION = 2,
			COMPLEXREGION = 3,
		}
	}

	/// <summary>
	/// Mouse messages, as WM_PARENTNOTIFY reports them in wParam.
	/// </summary>
	public enum WindowMessages
	{
		WM_LBUTTONDOWN = 0x0201,
		WM_RBUTTONDOWN = 0x0204,
	}
}
