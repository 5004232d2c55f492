/*
 * Renders an RTF string into two caller-owned bitmaps: a smoothed one and a hard-edged one. Draw
 * picks an oversampling factor and renders the text through a rich text control's EM_FORMATRANGE
 * message into a larger temporary bitmap. It then shrinks that bitmap into hqBitmap with bicubic
 * filtering, using a colour key derived from the back colour. Next it clears every pixel whose
 * colour is neither in the RTF colour table nor black, and shrinks the result into lqBitmap with
 * nearest-neighbour sampling. Both outputs share the one temporary bitmap, so the smooth copy must
 * be drawn before the pixels are cleared.
 */
namespace EldeVel.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;

    public sealed class RTFDrawer
    {
        private const int EM_FORMATRANGE = 1081;

        /// <summary>
        /// Both ref bitmaps must already exist; only their top-left visibleRect-sized area is drawn
        /// over, without clearing it first. A rectangle with zero or negative width or height
        /// returns before anything is created.
        /// </summary>
        public void Draw(string rtfString, float zoom, Color backColor, ref Bitmap hqBitmap, ref Bitmap lqBitmap, Rectangle visibleRect, Size originalSize)
        {
            if (visibleRect.Width <= 0 || visibleRect.Height <= 0) { return; }
            float maxDimension = Math.Max(visibleRect.Width, visibleRect.Height);
            // The oversampling factor scales the longest side towards 1200 pixels, clamped to
            // between 1 and 4. For example, 400x300 gives 3 and a 1200x900 work bitmap, 200x100
            // gives 6 clamped to 4, and 2000x1000 gives 0.6 raised to 1.
            float quality = 1200 / maxDimension;
            if (quality < 1.0F)
            {
                quality = 1.0F;
            }
            else if (quality > 4.0F)
            {
                quality = 4.0F;
            }
            int qualityBitmapWidth = (int)((float)visibleRect.Width * quality);
            int qualityBitmapHeight = (int)((float)visibleRect.Height * quality);
            using (Bitmap qualityBitmap = new(qualityBitmapWidth, qualityBitmapHeight))
            {
                // The key colour differs from the back colour by one step of blue, so it is never
                // equal to it. For example, white (255,255,255) gives (255,255,254), and a blue of
                // 0 becomes 1.
                int transparentColorBlueValue = ((backColor.B == 0)) ? backColor.B + 1 : backColor.B - 1;
                Color transparentColor = Color.FromArgb(backColor.R, backColor.G, transparentColorBlueValue);
                RenderRtfToBitmap(rtfString, transparentColor, qualityBitmap, visibleRect, originalSize, zoom, quality);
                using (ImageAttributes imageAttributes = new())
                {
                    // Pixels of exactly the key colour are skipped by both DrawImage calls below.
                    imageAttributes.SetColorKey(transparentColor, transparentColor);
                    using (Graphics g = Graphics.FromImage(hqBitmap))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.DrawImage(qualityBitmap, new Rectangle(0, 0, visibleRect.Width, visibleRect.Height), 0, 0, qualityBitmapWidth, qualityBitmapHeight, GraphicsUnit.Pixel, imageAttributes);
                    }
                    // Pixels in these colours keep their values; every other pixel of the work
                    // bitmap is cleared. The key colour is also cleared unless the table lists it.
                    List<Color> colors = GetColorsFromRtf(rtfString);
                    // The colour table's default entry carries no \red word, so it yields nothing;
                    // black is added here so pure black pixels survive either way.
                    colors.Add(Color.Black);
                    colors.Sort(new ColorComparer());
                    // This changes qualityBitmap in place, so the bicubic draw above must come
                    // first.
                    RemoveColorsFromBitmap(qualityBitmap, colors);
                    using (Graphics g = Graphics.FromImage(lqBitmap))
                    {
                        g.InterpolationMode = InterpolationMode.NearestNeighbor;
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawImage(qualityBitmap, new Rectangle(0, 0, visibleRect.Width, visibleRect.Height), 0, 0, qualityBitmapWidth, qualityBitmapHeight, GraphicsUnit.Pixel, imageAttributes);
                    }
                }
            }
        }

        /// <summary>
        /// The zoom handed on is multiplied by the oversampling factor, and the page size is scaled
        /// by it too, so the text fills the larger bitmap at the same layout.
        /// </summary>
        private void RenderRtfToBitmap(string rtfString, Color transparentColor, Bitmap bitmap, Rectangle visibleRect, Size originalSize, float zoom, float quality)
        {
            using (EldeVel.Model.Dialogs.RichTextBox50 rtb = new()
            {
                DetectUrls = false,
                BackColor = transparentColor,
            })
            {
                // The window is made before the text goes in, as the Rtf setter does on Windows:
                // Mono's RichTextBox gives all its text the control's font and colour when its
                // window is made.
                rtb.CreateControl();
                rtb.Rtf = rtfString;
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    GetRtfImageOld(rtb.Handle, zoom * quality, g, new Rectangle(visibleRect.X, visibleRect.Y, bitmap.Width, bitmap.Height), new Size((int)(originalSize.Width * quality), (int)(originalSize.Height * quality)));
                }
            }
        }

        /// <summary>
        /// Only the low 24 RGB bits are compared, so alpha is ignored. A pixel that matches no
        /// listed colour is set to 0, which is fully transparent black. The cost is one linear scan
        /// of the list per pixel.
        /// </summary>
        private static unsafe void RemoveColorsFromBitmap(Bitmap bitmap, List<Color> colors)
        {
            if (bitmap == null) { return; }
            int colorsCount = colors.Count;
            int[] colorsArrayRGB = new int[colors.Count];
            for (int colorIndex = 0; colorIndex < colorsCount; colorIndex++) { colorsArrayRGB[colorIndex] = colors[colorIndex].ToArgb() & 0xFFFFFF; }
            int height = bitmap.Height;
            int width = bitmap.Width;
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // The pointer advances one int per pixel across all rows, reading the locked data as
            // packed 32-bit ARGB values.
            int* pixels = (int*)bitmapData.Scan0.ToPointer();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int color = *pixels & 0xFFFFFF;
                    bool removeColor = true;
                    for (int ci = 0; ci < colorsCount; ci++)
                    {
                        if (colorsArrayRGB[ci] == color) { removeColor = false; break; }
                    }
                    if (removeColor) { *pixels = 0; }
                    pixels++;
                }
            }
            bitmap.UnlockBits(bitmapData);
        }

        /// <summary>
        /// Once any \colortbl group is found, the \redN, \greenN and \blueN words are collected
        /// from the whole string and paired by their order of appearance. The number of red matches
        /// sets how many entries are read.
        /// </summary>
        private List<Color> GetColorsFromRtf(string rtf)
        {
            List<Color> colors = new();
            Regex colorTableRegex = new(@"{\\colortbl[^}]*}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            MatchCollection colorTableCollection = colorTableRegex.Matches(rtf);
            if (colorTableCollection.Count > 0)
            {
                Regex rRedRegex = new(@"\\red\d{1,3}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                Regex rGreenRegex = new(@"\\green\d{1,3}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                Regex rBlueRegex = new(@"\\blue\d{1,3}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                MatchCollection redColorsCollection = rRedRegex.Matches(rtf);
                MatchCollection greenColorsCollection = rGreenRegex.Matches(rtf);
                MatchCollection blueColorsCollection = rBlueRegex.Matches(rtf);
                int colorsCount = redColorsCollection.Count;
                for (int i = 0; i < colorsCount; i++)
                {
                    try
                    {
                        // The offsets 4, 6 and 5 are the lengths of "\red", "\green" and "\blue",
                        // so "\red12" yields 12. A component above 255, or a missing green or blue
                        // match, throws; that entry is reported and skipped.
                        int red = Convert.ToInt32(redColorsCollection[i].Value.Substring(4));
                        int green = Convert.ToInt32(greenColorsCollection[i].Value.Substring(6));
                        int blue = Convert.ToInt32(blueColorsCollection[i].Value.Substring(5));
                        colors.Add(Color.FromArgb(red, green, blue));
                    }
                    catch (Exception ex)
                    {
                        EldeVel.Utility.ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }
                }
            }
            return colors;
        }

        /// <summary>
        /// The visible offset is negated so that the visible area's top-left lands at the device
        /// origin. Target extents are converted to twips and divided by zoom. For example, 1000 px
        /// at 96 DPI is 15000 twips, or 7500 at zoom 2, plus the left offset.
        /// </summary>
        private void GetRtfImageOld(nint richHandle, float zoom, Graphics g, Rectangle visibleImageRect, Size originalImageSize)
        {
            int targetLeft = visibleImageRect.X * -1;
            int targetTop = visibleImageRect.Y * -1;
            int targetWidth = originalImageSize.Width;
            int targetHeight = originalImageSize.Height;
            Win32Interop.Win32Types.CHARRANGE chRange;
            chRange.cpMin = 0;
            // The range 0 to -1 asks the control to format the whole text.
            chRange.cpMax = -1;
            Win32Interop.Win32Types.RECT rectTarget;
            rectTarget.Top = PixelsToTwips(targetTop, g.DpiX);
            rectTarget.Bottom = (int)System.Math.Round(PixelsToTwips(targetHeight * 2, g.DpiY) / zoom) + PixelsToTwips(targetTop, g.DpiY);
            rectTarget.Left = PixelsToTwips(targetLeft, g.DpiX);
            rectTarget.Right = (int)System.Math.Round(PixelsToTwips(targetWidth, g.DpiX) / zoom) + PixelsToTwips(targetLeft, g.DpiX);
            Win32Interop.Win32Types.RECT rectPage;
            rectPage.Top = PixelsToTwips(0, g.DpiX);
            rectPage.Bottom = PixelsToTwips(targetHeight, g.DpiY) - 14400;
            rectPage.Left = PixelsToTwips(0, g.DpiX);
            rectPage.Right = PixelsToTwips(targetWidth, g.DpiX) - 14400;
            int imageInTwips = PixelsToTwips(targetWidth, g.DpiX);
            int imageInHeightTwips = PixelsToTwips(targetHeight, g.DpiX);
            IntPtr hdc = g.GetHdc();
            Win32Interop.Win32Types.FORMATRANGE fmtRange;
            fmtRange.chrg = chRange;
            fmtRange.hdc = hdc;
            fmtRange.hdcTarget = hdc;
            fmtRange.rc = rectTarget;
            fmtRange.rcPage = rectPage;
            IntPtr fmtRangePtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, fmtRangePtr, false);
            Win32Interop.Gdi32.SetMapMode(hdc, 8);
            Win32Interop.Gdi32.SetWindowExtEx(hdc, imageInTwips * 2, imageInHeightTwips * 2, IntPtr.Zero);
            // The viewport extents are the window extents times zoom, so each logical unit is
            // scaled by zoom onto device pixels.
            Win32Interop.Gdi32.SetViewportExtEx(hdc, (int)System.Math.Round(imageInTwips * 2 * zoom), (int)System.Math.Round(imageInHeightTwips * 2 * zoom), IntPtr.Zero);
            // A wParam of 1 makes the control render, not just measure. The struct memory is freed
            // only after SendMessage returns, and the HDC is released before the Graphics is used
            // again.
            Win32Interop.User32.SendMessage(richHandle, EM_FORMATRANGE, 1, fmtRangePtr);
            Marshal.FreeCoTaskMem(fmtRangePtr);
            g.ReleaseHdc(hdc);
        }

        /// <summary>
        /// A twip is 1/1440 inch, so 48 px at 96 DPI is half an inch, or 720 twips. The result is
        /// truncated toward zero.
        /// </summary>
        private static int PixelsToTwips(float n, float dpi) => (int)((n / dpi) * 1440);

        private class ColorComparer : IComparer<Color>
        {
            /// <summary>
            /// Colours are compared as signed ARGB integers.
            /// </summary>
            public int Compare(Color x, Color y) => x.ToArgb().CompareTo(y.ToArgb());
        }
    }
}
