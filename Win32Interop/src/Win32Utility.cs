using System;
using System.Drawing;
using System.Windows.Forms;

namespace Win32Interop
{
	/// <summary>
	/// Small helpers built on the GDI and user calls.
	/// </summary>
	public static class Win32Utility
	{
		/// <summary>
		/// A bitmap with the colour format of hdc.
		/// </summary>
		public static IntPtr CreateCompatibleBitmapOverriden(IntPtr hdc, Int32 width, Int32 height)
		{
			return Gdi32.CreateCompatibleBitmap(hdc, width, height);
		}

		/// <summary>
		/// Copies the width x height area at x, y of hdc into a new managed bitmap.
		/// </summary>
		public static Bitmap CreateBitmapFromhDC(IntPtr hdc, Int32 x, Int32 y, Int32 width, Int32 height)
		{
			IntPtr hMemDC = Gdi32.CreateCompatibleDC(hdc);
			IntPtr hBitmap = CreateCompatibleBitmapOverriden(hdc, width, height);
			IntPtr hOld = Gdi32.SelectObject(hMemDC, hBitmap);
			Gdi32.BitBlt(hMemDC, 0, 0, width, height, hdc, x, y, Gdi32.SRCCOPY);
			Gdi32.SelectObject(hMemDC, hOld);
			Gdi32.DeleteDC(hMemDC);

			Bitmap bitmap = Image.FromHbitmap(hBitmap);
			Gdi32.DeleteObject(hBitmap);
			return bitmap;
		}

		public static MouseButtons GetPressedMouseButtons()
		{
			return Control.MouseButtons;
		}
	}
}
