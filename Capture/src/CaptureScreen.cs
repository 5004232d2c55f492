/*
 * Grabs screen pixels through GDI into a managed Bitmap and puts the image on the clipboard as a
 * custom data object. Every capture goes through CaptureScreenPart, which copies each monitor's
 * overlap with the requested rectangle into a memory bitmap. CaptureWindow first raises the
 * target's outermost ancestor and then captures a given screen rectangle. The ...ToClipboard
 * wrappers hand the result to CopyToClipboard together with the caller's new-page flag.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using Win32Interop;
using static Win32Interop.Win32Types;
using static Win32Interop.Win32Constants;
using CaptureRecord;

using EldeVel.Utility;

namespace Capture
{
	public delegate void GlobalMouseEventHandler(Object sender, GlobalHookMouseEventArgs e);

	public class ScreenCapture
	{
		/// <summary>
		/// Uses the primary monitor's size, anchored at the virtual-screen origin, so only monitors
		/// overlapping that rectangle contribute.
		/// </summary>
		public Bitmap CaptureScreen()
		{
			return CaptureScreenPart(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
		}

		public Bitmap CaptureScreenPart(int x, int y, int width, int height)
		{
			IntPtr hDesktopWnd = User32.GetDesktopWindow();
			IntPtr hDesktopDC = User32.GetWindowDC(hDesktopWnd);
			IntPtr hMemoryDC = Gdi32.CreateCompatibleDC(hDesktopDC);

			// The bitmap is sized width by height in the desktop's format and must be selected
			// into the memory DC before anything is drawn on it.
			IntPtr hBitmap = Win32Utility.CreateCompatibleBitmapOverriden(hDesktopDC, width, height);

			IntPtr hOld = Gdi32.SelectObject(hMemoryDC, hBitmap);

			// Pre-fills the whole bitmap so pixels that no monitor covers, such as gaps in a
			// multi-monitor layout, get the brush colour. The brush is deleted as soon as FillRect
			// has used it.
			RECT r = new RECT(0, 0, width, height);
			IntPtr hBrush = Gdi32.CreateSolidBrush(0x00ffffff);
			User32.FillRect(hMemoryDC, ref r, hBrush);
			Gdi32.DeleteObject(hBrush);

			int nMonitorCount = Screen.AllScreens.GetLength(0);
			for (int i = 0; i < nMonitorCount; i++)
			{
				Rectangle rectScreen = Screen.AllScreens[i].Bounds;
				// Clips the monitor to the requested rectangle; the destination offset subtracts x
				// and y. Example: with x = -1920, a monitor at -1920..0 lands at destination 0 and
				// one at 0..1920 lands at 1920.
				rectScreen.Intersect(new Rectangle(new Point(x, y), new Size(width, height)));
				// Intersect leaves an empty rectangle when there is no overlap, so monitors
				// outside the request are skipped.
				if (rectScreen.Height > 0)
				{
					Gdi32.BitBlt(hMemoryDC, (rectScreen.Left - x), (rectScreen.Top - y), rectScreen.Width, rectScreen.Height, hDesktopDC, rectScreen.Left, rectScreen.Top, 0x40CC0020);
				}
			}

			// The original object is restored before the DC is deleted, so the bitmap is no longer
			// selected when it is converted and freed.
			Gdi32.SelectObject(hMemoryDC, hOld);
			Gdi32.DeleteDC(hMemoryDC);
			User32.ReleaseDC(hDesktopWnd, hDesktopDC);

			// FromHbitmap builds a GDI+ image from the handle, after which the GDI bitmap is
			// deleted.
			Image myScreenImg = Image.FromHbitmap(hBitmap);
			Gdi32.DeleteObject(hBitmap);
			return (Bitmap)myScreenImg;
		}

		public Bitmap CaptureWindow(IntPtr found, System.Drawing.Rectangle rFrame)
		{
			// Climbs GetParent to the outermost ancestor. pTopWnd stays zero when found has no
			// parent, and then the else branch raises found itself.
			IntPtr pParent = User32.GetParent(found);
			IntPtr pTopWnd = IntPtr.Zero;
			while (pParent != IntPtr.Zero)
			{
				pTopWnd = pParent;
				pParent = User32.GetParent(pParent);
			}

			if ((IntPtr.Zero != found) && (IntPtr.Zero != pTopWnd))
			{
				User32.BringWindowToTop(pTopWnd);
			}
			else
			{
				User32.BringWindowToTop(found);
			}

			// Gives the raised window time to repaint, since the capture reads whatever pixels are
			// on screen inside rFrame.
			Thread.Sleep(100);

			// The capture uses the caller's screen rectangle, not a rectangle queried from the
			// window.
			System.Drawing.Rectangle rClient = rFrame;

			return CaptureScreenPart(rClient.Left, rClient.Top, rClient.Width, rClient.Height);
		}

		public void CaptureWindowToClipboard(IntPtr handle, bool bNewPage, System.Drawing.Rectangle rFrame)
		{
			Bitmap mybmp = CaptureWindow(handle, rFrame);
			CopyToClipboard(mybmp, bNewPage);
		}

		public void CaptureScreenToClipboard(bool bNewPage)
		{
			Bitmap screenImage = CaptureScreen();
			CopyToClipboard(screenImage, bNewPage);
		}

		public void CaptureScreenPartToClipboard(bool bNewPage, int x, int y, int width, int height)
		{
			Bitmap screenImage = CaptureScreenPart(x, y, width, height);
			CopyToClipboard(screenImage, bNewPage);
		}

		/// <summary>
		/// Stores the bitmap, the new-page flag and a true marker under custom format names in one
		/// data object, so a reader gets all three together. Only ExternalException, which
		/// Clipboard raises when the clipboard cannot be set, is reported; any other exception
		/// propagates.
		/// </summary>
		static void CopyToClipboard(Bitmap bmp, bool bNewPage)
		{
			try
			{
				DataObject clipBoardDataObject = new DataObject();
				clipBoardDataObject.SetData("PNSClipboardImage", bmp);
				clipBoardDataObject.SetData("PNSClipboardNewPage", bNewPage);
				clipBoardDataObject.SetData("PNSClipboardIsActual", true);
				Clipboard.SetDataObject(clipBoardDataObject);
			}
			catch (System.Runtime.InteropServices.ExternalException e)
			{
				ExceptionService.Instance.HandleException("Failed to copy image to clipboard", e);
			}
		}
	}
}
