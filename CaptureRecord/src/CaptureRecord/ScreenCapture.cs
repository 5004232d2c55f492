/*
 * Grabs screen rectangles and windows in two ways. One-shot methods create and release their own
 * desktop and memory device contexts and return a managed Bitmap, which the clipboard helpers wrap
 * in custom formats. Frame methods reuse the desktop DC, memory DC and bitmap held by the
 * instance. Init must run first to size that bitmap and the pixel buffer. The "2" and cursor
 * methods then draw into the bitmap, GetDIBits copies it out, and DeInit frees the bitmap and
 * buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Win32Interop;
using Win32Interop.Wrappers;
using EldeVel.Utility;

namespace CaptureRecord
{
    public class ScreenCapture
    {
        /// <summary>
        /// ci is kept between calls, so its size field stays set; hicon holds only the cursor copy
        /// made during one DrawCursorToCurrDC call.
        /// </summary>
        IntPtr hicon;
        Win32Types.CURSORINFO ci;
        Win32Types.BITMAPINFO bih;
        /// <summary>
        /// These three handles are set once in the constructor and released only in the finalizer,
        /// so every frame capture shares them.
        /// </summary>
        readonly IntPtr desktopHandle;
        readonly IntPtr hdcSrc;
        readonly IntPtr hdcDest;
        /// <summary>
        /// hBitmap and pBits exist only between Init and DeInit; hOld keeps the bitmap that Init
        /// displaced, so DeInit and the finalizer can reselect it before deleting.
        /// </summary>
        private IntPtr hBitmap, hOld, pBits;

        public ScreenCapture() {
            desktopHandle = User32.GetDesktopWindow();
            hdcSrc = User32.GetWindowDC(desktopHandle);
            hdcDest = Gdi32.CreateCompatibleDC(hdcSrc);
            // The header is only partly filled here; Init completes it with the size and bit
            // depth.
            bih = new Win32Types.BITMAPINFO();
            bih.bmiHeader.biSize = Marshal.SizeOf(bih);
            bih.bmiHeader.biPlanes = 1;

            ci = new Win32Types.CURSORINFO();
        }

        ~ScreenCapture() {
            Gdi32.SelectObject(hdcDest, hOld);
            Gdi32.DeleteDC(hdcDest);
            User32.ReleaseDC(desktopHandle, hdcSrc);
        }

        public Win32Types.BITMAPINFO GetBIH() {
            return bih;
        }

        public IntPtr GetDIBits() {
		
            // GetDIBits takes the header from unmanaged memory, so it is copied there and freed
            // right after the call.
            IntPtr pBih = Marshal.AllocCoTaskMem(Marshal.SizeOf(bih));
            Marshal.StructureToPtr(bih, pBih, false);
			
            // Copies all biHeight rows of hBitmap into pBits in the layout that bih describes,
            // overwriting the previous frame; the same pointer is returned every time and stays
            // valid until DeInit.
            int res = Gdi32.GetDIBits(hdcDest, hBitmap, 0, (uint)bih.bmiHeader.biHeight, pBits, pBih, 0);
            Marshal.FreeCoTaskMem(pBih);

            return pBits;
        }

        public void Init(int width, int height) {
            // Selecting the bitmap into the memory DC is what makes CaptureScreenPart2 and the
            // cursor drawing paint into it.
            hBitmap = Gdi32.CreateCompatibleBitmap(hdcSrc, width, height);
            hOld = Gdi32.SelectObject(hdcDest, hBitmap); 	
			
            bih.bmiHeader.biWidth = width;
            bih.bmiHeader.biHeight = height;
            bih.bmiHeader.biBitCount = (short)Gdi32.GetDeviceCaps(hdcSrc, 12); // 12: Number of bits per pixel.
            // Each row is padded to a multiple of four bytes: 1920 x 1080 at 32 bits gives
            // 1920*4*1080 = 8,294,400 bytes, 1366 at 24 bits rows of 4100 bytes. pBits gets that size.
            bih.bmiHeader.biSizeImage = (bih.bmiHeader.biWidth*bih.bmiHeader.biBitCount+31)/32*4*bih.bmiHeader.biHeight;
			
            pBits = Marshal.AllocCoTaskMem(bih.bmiHeader.biSizeImage);
        }

        /// <summary>
        /// Only valid after Init; GetDIBits and the frame methods must not run again until Init is
        /// called anew.
        /// </summary>
        public void DeInit() {
            Gdi32.SelectObject(hdcDest, hOld);
            Gdi32.DeleteObject(hBitmap);
            Marshal.FreeCoTaskMem(pBits);
        }

        public Bitmap CaptureScreen() {
            // Covers only the primary screen, with its origin taken as 0,0.
            return CaptureScreenPart(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
        }

        public Bitmap CaptureScreenPart(int x, int y, int width, int height) {
			
            IntPtr hDesk = User32.GetDesktopWindow();
            IntPtr hSrce = User32.GetWindowDC(hDesk);
            IntPtr hDest = Gdi32.CreateCompatibleDC(hSrce);
            IntPtr hBmp = Gdi32.CreateCompatibleBitmap(hSrce, width, height);
            IntPtr hOldBmp = Gdi32.SelectObject(hDest, hBmp);

            Win32Types.RECT rc = new Win32Types.RECT(0,0,width,height); 
            // Fills the bitmap first, so parts of the rectangle outside every monitor keep a solid
            // fill instead of undefined content.
            IntPtr hBrush = Gdi32.CreateSolidBrush(0x00FFFFFF);
            User32.FillRect(hDest, ref rc, hBrush);
            Gdi32.DeleteObject(hBrush);
			
            Gdi32.BitBlt(hDest,
                0, 0,
                width, height,
                hSrce,
                x, y,
                RasterOperationCode.SourceCopy | RasterOperationCode.CaptureBlt);
			
            foreach (Screen screen in Screen.AllScreens)
            {
                Rectangle bds = screen.Bounds;
                // Clips each monitor to the requested rectangle: capturing x=1800 over a monitor
                // at 1920,0 gives bds.Left 1920, drawn at destination x 120.
                bds.Intersect(new Rectangle(new Point(x, y), new Size(width, height)));
                // Intersect yields an empty rectangle when there is no overlap, so monitors with
                // height 0 are skipped.
                if (bds.Height>0) {
                    Gdi32.BitBlt(hDest,
                        bds.Left-x, bds.Top-y,
                        bds.Width, bds.Height,
                        hSrce,
                        bds.Left, bds.Top,
                        RasterOperationCode.SourceCopy | RasterOperationCode.CaptureBlt);
                }
            }

            // The bitmap is deselected before FromHbitmap builds a managed copy, which lets the
            // GDI bitmap be deleted at once.
            Gdi32.SelectObject(hDest, hOldBmp);
            Gdi32.DeleteDC(hDest);
            User32.ReleaseDC(hDesk, hSrce);

            Bitmap bmp = Bitmap.FromHbitmap(hBmp);
            Gdi32.DeleteObject(hBmp);

            return bmp;
			
        }
		
        /// <summary>
        /// Performs the same per-monitor copy as CaptureScreenPart, but into Init's bitmap with no
        /// pre-fill, so areas outside monitors keep the previous frame; pixels beyond the size
        /// given to Init fall outside the bitmap.
        /// </summary>
        public void CaptureScreenPart2(int x, int y, int width, int height) {
            foreach (Screen screen in Screen.AllScreens)
            {
                Rectangle bds = screen.Bounds;
                bds.Intersect(new Rectangle(new Point(x, y), new Size(width, height)));
                if (bds.Height > 0) {
                    Gdi32.BitBlt(hdcDest,
                        bds.Left - x, bds.Top - y,
                        bds.Width, bds.Height,
                        hdcSrc,
                        bds.Left, bds.Top,
                        RasterOperationCode.SourceCopy | RasterOperationCode.CaptureBlt);
                }
            }
        }

        public Bitmap CaptureWindow(IntPtr found, Rectangle rFrame)
        {
            // Climbs the parent chain to the topmost ancestor; a window with no parent is raised
            // itself.
            IntPtr hParent = User32.GetParent(found);
            IntPtr hLastParent = IntPtr.Zero;
            while (hParent != IntPtr.Zero)
            {
                hLastParent = hParent;
                hParent = User32.GetParent(hParent);
            }
            if (hLastParent != IntPtr.Zero)
            {
                User32.BringWindowToTop(hLastParent);
            }
            else
            {
                User32.BringWindowToTop(found);
            }
            // The copy reads screen pixels, not the window, so the raised window is given time to
            // appear first.
            Thread.Sleep(100);
            return CaptureScreenPart(rFrame.Left, rFrame.Top, rFrame.Width, rFrame.Height);
        }
        public void CaptureWindow2(IntPtr found, Rectangle rFrame)
        {
            CaptureScreenPart2(rFrame.Left, rFrame.Top, rFrame.Width, rFrame.Height);
        }
        // captures window to clipboard
        public void CaptureWindowToClipboard(IntPtr handle, bool bNewPage, Rectangle rFrame) {
            Bitmap bmp = CaptureWindow(handle, rFrame);
            CopyToClipboard(bmp, bNewPage);
        }
        // captures screen to clipboard
        public void CaptureScreenToClipboard(bool bNewPage) {
            Bitmap bmp = CaptureScreen();
            CopyToClipboard(bmp, bNewPage);
        }
		// captures part of screen to clipboard
		public void CaptureScreenPartToClipboard(bool bNewPage, int x, int y,int width,int height) {
			Bitmap bmp = CaptureScreenPart(x,y,width,height);
			CopyToClipboard(bmp, bNewPage);
		}
		
        /// <summary>
        /// Stores the image, the new-page flag and a true marker under three custom formats in one
        /// data object.
        /// </summary>
        private static void CopyToClipboard(Bitmap bmp, bool bNewPage) {
            try {
                DataObject dta = new DataObject();
                dta.SetData("PNSClipboardImage", bmp);
                dta.SetData("PNSClipboardNewPage", bNewPage);
                dta.SetData("PNSClipboardIsActual", true);
                Clipboard.SetDataObject(dta);
            }
            catch (ExternalException err) {
                ExceptionService.Instance.HandleException("TODO: change message here", err);
            }
        }

        // Captures window to video sequence
        public void CaptureWindowWithMouseCursor(IntPtr handle, Rectangle rFrame) {
            CaptureScreenPart2(rFrame.Left, rFrame.Top, rFrame.Width, rFrame.Height);

            DrawCursorToCurrDC(rFrame);
        }

        // Captures screen part to video sequence
        public void CaptureScreenPartWithMouseCursor(int x, int y, int width, int height)
        {
            CaptureScreenPart2(x, y, width, height);
            DrawCursorToCurrDC(new Rectangle(x, y, width, height));
        }

        private void DrawCursorToCurrDC(Rectangle rFrame)
        {
            // The result that is tested is the second call's, made after cbSize has been set.
            User32.GetCursorInfo(ref ci);
            ci.cbSize = (UInt32)Marshal.SizeOf(ci);
            Win32Types.ICONINFO iconInfo = new Win32Types.ICONINFO();
            if (User32.GetCursorInfo(ref ci) && ci.flags == 1) //0x1 A non-zero value indicates that the cursor is visible
            {
                hicon = User32.CopyIcon(ci.hCursor);
                if (User32.GetIconInfo(hicon, ref iconInfo))
                {
                    // The hotspot offset gives the icon's top-left corner: a cursor at 500,300
                    // with hotspot 0,0 in a frame at 100,50 is drawn at 400,250.
                    int cursorX = ci.ptScreenPos.x - iconInfo.xHotspot;
                    int cursorY = ci.ptScreenPos.y - iconInfo.yHotspot;
                    // Only the top-left corner is tested, so a cursor whose corner lies left of or
                    // above the frame is skipped even if partly visible.
                    if (rFrame.Contains(cursorX, cursorY))
                    {
                        User32.DrawIconEx(hdcDest, cursorX - rFrame.Left, cursorY - rFrame.Top, hicon, 0, 0, 0, IntPtr.Zero, 0x0003 | 0x0004);
                    }
                    // GetIconInfo creates both bitmaps, and the caller must delete them; the
                    // copied icon is destroyed separately below.
                    Gdi32.DeleteObject(iconInfo.hbmColor);
                    Gdi32.DeleteObject(iconInfo.hbmMask);
                }
                User32.DestroyIcon(hicon);
            }
        }
    }
}
