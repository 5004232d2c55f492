/*
 * Declares P/Invoke bindings for GDI drawing, region, path, bitmap and blit functions, nearly all
 * from gdi32.dll, with TransparentBlt from Msimg32.dll. Every import sets SetLastError, so after a
 * failing call Marshal.GetLastWin32Error gives the native error code. Handles pass between calls
 * as IntPtr. Objects from CreateCompatibleDC and the other Create functions belong to the caller
 * and are freed with DeleteDC or DeleteObject. SelectObject returns the object it replaced in the
 * DC. The path calls depend on order: BeginPath and EndPath bracket drawing on a DC before
 * PathToRegion, StrokePath, WidenPath or SelectClipPath use that path.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace Win32Interop
{
	/// <summary>
	/// BitBlt has two overloads. The nine-argument one binds to native BitBlt and returns an Int32.
	/// The eleven-argument one binds through EntryPoint to StretchBlt, so it scales the source
	/// width and height to the destination size and returns a Boolean. The separate StretchBlt
	/// declaration binds the same native function but returns an Int32. Passing SRCCOPY as dwRop
	/// copies source pixels unchanged. GetEnhMetaFileBits fills the caller's byte array in place,
	/// since the array is marshalled as LPArray with In and Out. CreateDIBSection returns a pointer
	/// to the bitmap's pixel memory through lplpVoid.
	/// </summary>
	public static class Gdi32
	{
		/// <summary>
		/// The raster operation that copies the source rectangle as it is.
		/// </summary>
		public const Int32 SRCCOPY = 0x00CC0020;

		#region Win32 Calls ********************************************************************/	

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd162357.aspx
		/// </devdoc>
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern IntPtr ExtCreateRegion(
			IntPtr lpXform,
			UInt32 nCount,
			IntPtr lpRgnData);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144937.aspx
		/// </devdoc>
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern Int32 GetRegionData(
			IntPtr hRgn,
			UInt32 dwCount,
			IntPtr lpRgnData);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd145089.aspx
		/// </devdoc>
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern Int32 OffsetRgn(
			IntPtr hrgn,
			Int32 nXOffset,
			Int32 nYOffset);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd162738.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr PathToRegion(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144879.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Boolean BeginPath(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd183370.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 BitBlt(
			IntPtr hdcDest,
			Int32 nXDest,
			Int32 nYDest,
			Int32 nWidth,
			Int32 nHeight,
			IntPtr hdcSrc,
			Int32 nXSrc,
			Int32 nYSrc,
			Int32 dwRop);

		/// /// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/aa932313.aspx
		/// </devdoc
		[DllImport("Gdi32.dll", SetLastError = true, EntryPoint = "StretchBlt")]
		public static extern Boolean BitBlt(
			IntPtr hObject,
			Int32 nXDest,
			Int32 nYDest,
			Int32 nWDest,
			Int32 nHDest,
			IntPtr hObjectSource,
			Int32 nXSrc,
			Int32 nYSrc,
			Int32 WSrc,
			Int32 nHSrc,
			Int32 dwRop);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183370(v=vs.85).aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateCompatibleBitmap(
			IntPtr hDC,
			Int32 nWidth,
			Int32 nHeight);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183489.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183494.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateDIBSection(
			IntPtr hdc,
			ref Win32Types.BITMAPINFO pBitmapInfo,
			Int32 un,
			out IntPtr lplpVoid,
			IntPtr handle,
			Int32 dw);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183509.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreatePen(
			Int32 fnPenStyle,
			Int32 nWidth,
			Int32 crColor);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183513.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateRectRgn(
			Int32 X1,
			Int32 Y1,
			Int32 X2,
			Int32 Y2);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183514.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Win32Constants.CombineRgnResult CombineRgn(
			IntPtr hrgnDest,
			IntPtr hrgnSrc1,
			IntPtr hrgnSrc2,
			Win32Constants.CombineMode fnCombineMode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183515.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr CreateSolidBrush(
			Int32 crColor);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183533.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Boolean DeleteDC(
			IntPtr hDC);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd183539.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 DeleteObject(
			IntPtr hObject);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144910.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Boolean Ellipse(
			IntPtr hDC,
			Int32 left,
			Int32 top,
			Int32 right,
			Int32 bottom);	

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd145003.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Boolean EndPath(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd162360.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 FillRgn(
			IntPtr hDC,
			IntPtr hRgn,
			IntPtr hBrush);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd144877.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 GetDeviceCaps(
			IntPtr hdc,
			Int32 nIndex);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd144879.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 GetDIBits(
			IntPtr hdc,
			IntPtr hbmp,
			UInt32 uStartScan,
			UInt32 cScanLines,
			IntPtr lpvBits,
			IntPtr lpbi,
			UInt32 uUsage);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145012.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern Int32 GetEnhMetaFileBits(
			IntPtr hemf,
			Int32 cbBuffer,
			[In, Out, MarshalAs(UnmanagedType.LPArray)] Byte[] lpbBuffer);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144909.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 GetPixel(
			IntPtr hdc,
			Int32 nXPos,
			Int32 nYPos);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144927.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr GetStockObject(
			Int32 fnObject);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145026.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 LineTo(
			IntPtr hDC,
			Int32 nXEnd,
			Int32 nYEnd);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145037.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 MoveToEx(
			IntPtr hDC,
			Int32 x,
			Int32 y,
			IntPtr lpPoint);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd144870.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 PolyBezier(
			IntPtr hdc,
			Win32Types.POINT[] lppt,
			Int32 cPoints);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145040.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 Polyline(
			IntPtr hdc,
			Win32Types.POINT[] lppt,
			Int32 cPoints);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145041.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Boolean Rectangle(
			IntPtr hdc,
			Int32 nLeftRect,
			Int32 nTopRect,
			Int32 nRightRect,
			Int32 nBottomRect);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145051.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SelectClipPath(
			IntPtr hdc,
			Int32 mode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145053.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Win32Constants.CombineRgnResult SelectClipRgn(
			IntPtr hdc,
			IntPtr hRgn);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145055.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern IntPtr SelectObject(
			IntPtr hDC,
			IntPtr hGdiObj);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145063.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetBkColor(
			IntPtr hdc,
			Int32 color);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145064.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetBkMode(
			IntPtr hdc,
			Int32 iBkMode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd372986.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetDCBrushColor(
			IntPtr hDC,
			Int32 color);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145069.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetMapMode(
			IntPtr hdc,
			Int32 nMapMode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145072.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetROP2(
			IntPtr hDC,
			Int32 fnDrawMode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145081.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetStretchBltMode(
			IntPtr hdc,
			Int32 iStretchMode);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145090.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetViewportExtEx(
			IntPtr hdc,
			Int32 nX,
			Int32 nY,
			IntPtr lpSize);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145105.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetWindowExtEx(
			IntPtr hdc,
			Int32 nX,
			Int32 nY,
			IntPtr lpSize);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd162424.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 SetWorldTransform(
			IntPtr hdc, 
			ref Win32Types.XFORM lpXform);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145120.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 StretchBlt(
			IntPtr hdcDest,
			Int32 nXOriginDest,
			Int32 nYOriginDest,
			Int32 nWidthDest,
			Int32 nHeightDest,
			IntPtr hdcSrc,
			Int32 nXOriginSrc,
			Int32 nYOriginSrc,
			Int32 nWidthSrc,
			Int32 nHeightSrc,
			Int32 dwRop);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd162487.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 StretchDIBits(
			IntPtr hdc,
			Int32 xDest,
			Int32 yDest,
			Int32 nDestWidth,
			Int32 nDestHeight,
			Int32 nXSrc,
			Int32 nYSrc,
			Int32 WSrc,
			Int32 nHSrc,
			IntPtr lpBits,
			ref Win32Types.BITMAPINFO lpBitsInfo,
			UInt32 iUsage,
			Int32 dwRop);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd162517.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 StrokePath(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145224.aspx
		/// </devdoc>
		[DllImport("Msimg32.dll", SetLastError = true)]
		public static extern Int32 TransparentBlt(
			IntPtr hdcDest,
			Int32 xoriginDest,
			Int32 yoriginDest,
			Int32 wDest,
			Int32 hDest,
			IntPtr hdcSrc,
			Int32 xoriginSrc,
			Int32 yoriginSrc,
			Int32 wSrc,
			Int32 hSrc,
			Int32 crTransparent);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/dd145228.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 WidenPath(
			IntPtr hdc);

		/// <devdoc>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/dd162968.aspx
		/// </devdoc>
		[DllImport("Gdi32.dll", SetLastError = true)]
		public static extern Int32 EqualRgn(
			IntPtr hSrcRgn1,
			IntPtr hSrcRgn2);

		#endregion
	}
}
