/*
 * Conversions between the System.Drawing types of the model and the WPF types of the tool
 * palettes: colours, points, rectangles and bitmaps.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace EldeVel.Controller.ToolPalette
{
    public static class ToolPaletteHelper
    {
        public static System.Windows.Media.Color ConvertDrawingColorToWPFColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static System.Drawing.Color ConvertWPFColorToDrawingColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Point ConvertDrawingPointToWPFPoint(System.Drawing.Point point)
        {
            return new Point(point.X, point.Y);
        }

        public static System.Drawing.Point ConvertWPFPointToDrawingPoint(Point point)
        {
            return new System.Drawing.Point((int)point.X, (int)point.Y);
        }

        public static Rect ConvertDrawingRectangleToWPFRect(System.Drawing.Rectangle rect)
        {
            return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>The bitmap is copied as PNG, so its transparency is kept.</summary>
        public static BitmapSource ConvertBitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            var source = new BitmapImage();
            source.BeginInit();
            source.CacheOption = BitmapCacheOption.OnLoad;
            source.StreamSource = stream;
            source.EndInit();
            return source;
        }
    }
}
