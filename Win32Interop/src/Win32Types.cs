using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Win32Interop
{
	/// <summary>
	/// Win32 structures and the enumerations that travel inside them.
	/// </summary>
	public static class Win32Types
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public Int32 x;
			public Int32 y;

			public POINT(Int32 x, Int32 y)
			{
				this.x = x;
				this.y = y;
			}

			public static explicit operator POINT(Point point)
			{
				return new POINT(point.X, point.Y);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public Int32 Left;
			public Int32 Top;
			public Int32 Right;
			public Int32 Bottom;

			public RECT(Int32 left, Int32 top, Int32 right, Int32 bottom)
			{
				Left = left;
				Top = top;
				Right = right;
				Bottom = bottom;
			}

			public Int32 Width => Right - Left;

			public Int32 Height => Bottom - Top;

			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(Left, Top, Right, Bottom);
			}

			public static explicit operator Rectangle(RECT rect)
			{
				return rect.ToRectangle();
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct XFORM
		{
			public Single eM11;
			public Single eM12;
			public Single eM21;
			public Single eM22;
			public Single eDx;
			public Single eDy;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFOHEADER
		{
			public Int32 biSize;
			public Int32 biWidth;
			public Int32 biHeight;
			public Int16 biPlanes;
			public Int16 biBitCount;
			public Int32 biCompression;
			public Int32 biSizeImage;
			public Int32 biXPelsPerMeter;
			public Int32 biYPelsPerMeter;
			public Int32 biClrUsed;
			public Int32 biClrImportant;
		}

		/// <summary>
		/// Holds the header alone, so Marshal.SizeOf gives the header size that biSize expects.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFO
		{
			public BITMAPINFOHEADER bmiHeader;
		}

		/// <summary>
		/// x and y are in hundredths of a pixel.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TOUCHINPUT : ICloneable
		{
			public Int32 x;
			public Int32 y;
			public IntPtr hSource;
			public Int32 dwID;
			public Win32Constants.TouchEventFlags dwFlags;
			public Win32Constants.TouchInputMask dwMask;
			public Int32 dwTime;
			public IntPtr dwExtraInfo;
			public Int32 cxContact;
			public Int32 cyContact;

			public Boolean IsDownEvent => (dwFlags & Win32Constants.TouchEventFlags.Down) != 0;

			public Boolean IsMoveEvent => (dwFlags & Win32Constants.TouchEventFlags.Move) != 0;

			public Boolean IsUpEvent => (dwFlags & Win32Constants.TouchEventFlags.Up) != 0;

			public Object Clone()
			{
				return this;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINTER_INFO
		{
			public UInt32 pointerType;
			public UInt32 pointerId;
			public UInt32 frameId;
			public UInt32 pointerFlags;
			public IntPtr sourceDevice;
			public IntPtr hwndTarget;
			public POINT ptPixelLocation;
			public POINT ptHimetricLocation;
			public POINT ptPixelLocationRaw;
			public POINT ptHimetricLocationRaw;
			public UInt32 dwTime;
			public UInt32 historyCount;
			public Int32 inputData;
			public UInt32 dwKeyStates;
			public UInt64 PerformanceCount;
			public Int32 ButtonChangeType;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWINFO
		{
			public UInt32 cbSize;
			public RECT rcWindow;
			public RECT rcClient;
			public UInt32 dwStyle;
			public UInt32 dwExStyle;
			public UInt32 dwWindowStatus;
			public UInt32 cxWindowBorders;
			public UInt32 cyWindowBorders;
			public UInt16 atomWindowType;
			public UInt16 wCreatorVersion;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CURSORINFO
		{
			public UInt32 cbSize;
			public Int32 flags;
			public IntPtr hCursor;
			public POINT ptScreenPos;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct ICONINFO
		{
			public Boolean fIcon;
			public Int32 xHotspot;
			public Int32 yHotspot;
			public IntPtr hbmMask;
			public IntPtr hbmColor;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SCROLLINFO
		{
			public UInt32 cbSize;
			public UInt32 fMask;
			public Int32 nMin;
			public Int32 nMax;
			public UInt32 nPage;
			public Int32 nPos;
			public Int32 nTrackPos;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CHARRANGE
		{
			public Int32 cpMin;
			public Int32 cpMax;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public RECT rc;
			public RECT rcPage;
			public CHARRANGE chrg;
		}

		/// <summary>
		/// The CHARFORMAT2 layout, which carries sStyle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct CHARFORMAT
		{
			public Int32 cbSize;
			public UInt32 dwMask;
			public UInt32 dwEffects;
			public Int32 yHeight;
			public Int32 yOffset;
			public Int32 crTextColor;
			public Byte bCharSet;
			public Byte bPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public String szFaceName;
			public Int16 wWeight;
			public Int16 sSpacing;
			public Int32 crBackColor;
			public Int32 lcid;
			public Int32 dwReserved;
			public Int16 sStyle;
			public Int16 wKerning;
			public Byte bUnderlineType;
			public Byte bAnimation;
			public Byte bRevAuthor;
			public Byte bReserved1;
		}

		/// <summary>
		/// The PARAFORMAT2 layout, which carries dySpaceBefore.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct PARAFORMAT
		{
			public Int32 cbSize;
			public UInt32 dwMask;
			public Int16 wNumbering;
			public Int16 wEffects;
			public Int32 dxStartIndent;
			public Int32 dxRightIndent;
			public Int32 dxOffset;
			public Int16 wAlignment;
			public Int16 cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public Int32[] rgxTabs;
			public Int32 dySpaceBefore;
			public Int32 dySpaceAfter;
			public Int32 dyLineSpacing;
			public Int16 sStyle;
			public Byte bLineSpacingRule;
			public Byte bOutlineLevel;
			public Int16 wShadingWeight;
			public Int16 wShadingStyle;
			public Int16 wNumberingStart;
			public Int16 wNumberingStyle;
			public Int16 wNumberingTab;
			public Int16 wBorderSpace;
			public Int16 wBorderWidth;
			public Int16 wBorders;
		}

		/// <summary>
		/// A class, because Font.ToLogFont fills the object it is handed.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class LOGFONT
		{
			public Int32 lfHeight;
			public Int32 lfWidth;
			public Int32 lfEscapement;
			public Int32 lfOrientation;
			public Int32 lfWeight;
			public Byte lfItalic;
			public Byte lfUnderline;
			public Byte lfStrikeOut;
			public Byte lfCharSet;
			public Byte lfOutPrecision;
			public Byte lfClipPrecision;
			public Byte lfQuality;
			public Byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public String lfFaceName;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MEMORYSTATUS
		{
			public UInt32 dwLength;
			public UInt32 dwMemoryLoad;
			public UInt32 dwTotalPhys;
			public UInt32 dwAvailPhys;
			public UInt32 dwTotalPageFile;
			public UInt32 dwAvailPageFile;
			public UInt32 dwTotalVirtual;
			public UInt32 dwAvailVirtual;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SECURITY_ATTRIBUTES
		{
			public Int32 nLength;
			public IntPtr lpSecurityDescriptor;
			public Boolean bInheritHandle;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct COPYDATASTRUCT
		{
			public Int32 dwData;
			public Int32 cbData;
			public IntPtr lpData;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct VS_FIXEDFILEINFO
		{
			public UInt32 dwSignature;
			public UInt32 dwStrucVersion;
			public UInt32 dwFileVersionMS;
			public UInt32 dwFileVersionLS;
			public UInt32 dwProductVersionMS;
			public UInt32 dwProductVersionLS;
			public UInt32 dwFileFlagsMask;
			public UInt32 dwFileFlags;
			public UInt32 dwFileOS;
			public UInt32 dwFileType;
			public UInt32 dwFileSubtype;
			public UInt32 dwFileDateMS;
			public UInt32 dwFileDateLS;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public Int32 iIcon;
			public UInt32 dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public String szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public String szTypeName;
		}

		[Flags]
		public enum SHFileInfoTypeFlags : uint
		{
			SHGFI_SYSICONINDEX = 0x4000,
		}

		public enum SHGetImageListTypes
		{
			SHIL_LARGE = 0,
			SHIL_SMALL = 1,
			SHIL_EXTRALARGE = 2,
		}

		public enum SPIActions : uint
		{
			SPI_GETWORKAREA = 0x0030,
		}
	}
}
