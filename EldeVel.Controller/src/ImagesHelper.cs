/*
 * Image utilities for Windows Forms and WPF. Pictures are copied, recoloured, rescaled or
 * re-encoded into new bitmaps, so callers keep ownership of what they pass in. Files are loaded
 * through memory streams, and metafiles are rendered to PNG first. Icons come either from a
 * module's resources or from the shell's system image list. Icon lookup by index goes through a
 * static list that the enumeration callback fills, and a lock guards each fill.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using Win32Interop;

namespace EldeVel.Controller
{
    using Graphics = System.Drawing.Graphics;

    public static class ImagesHelper
    {
        /// <summary>
        /// Sequential layout with 2-byte packing lays the fields out back to back with no padding,
        /// 6 bytes in total, as in the packed binary icon header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct ICONDIR
        {
            public ushort idReserved;
            public ushort idType;
            public ushort idCount;
        }

        /// <summary>
        /// With Pack = 2 the offsets are 0,1,2,3,4,6,8,12, giving a 16-byte entry with no padding
        /// after the four leading bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct ICONDIRENTRY
        {
            public byte bWidth;
            public byte bHeight;
            public byte bColorCount;
            public byte bReserved;
            public ushort wPlanes;
            public ushort wBitCount;
            public uint dwBytesInRes;
            public uint dwImageOffset;
        }

        /// <summary>
        /// Shared between LoadIcon and EnumResNameProc: the callback can only report names through
        /// static state, so LoadIcon resets this list before each enumeration.
        /// </summary>
        private static List<object> m_iconsIDs;

        /// <summary>
        /// The copy is set to 96 DPI so that WPF, which sizes images by DPI, shows one pixel per
        /// device-independent unit. PNG keeps the alpha channel. The stream stays open because it
        /// is the BitmapImage's source.
        /// </summary>
        public static BitmapImage ConvertImageToWPF(this Image image)
        {
            var bitmap = new Bitmap(image);
            bitmap.SetResolution(96, 96);
            var ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Png);
            bitmap.Dispose();

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            return bitmapImage;
        }

        /// <summary>Mirrors the image for a right-to-left language.</summary>
        public static void SetRightToLeft(this Image image)
        {
            if (EldeVel.Localization.Locale.IsRightToLeft)
                image.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }

        public static Bitmap MakeBlackAndWhiteImage(Image sourceBitmap)
        {
            return MakeBlackAndWhiteImage(sourceBitmap, 0, 1.0);
        }

        public static Bitmap MakeDisabledImage(Image sourceBitmap)
        {
            return MakeBlackAndWhiteImage(sourceBitmap, 120, 0.4);
        }

        /// <summary>
        /// Luma weights give the grey level, which is then scaled by contrast and shifted by
        /// brightness, each capped at 255. Alpha is kept. Example (200,100,50): 60+59+5.5=124.5,
        /// which truncates to 124. With MakeDisabledImage, 124*0.4=49.6 gives 49, and 49+120 gives
        /// 169.
        /// </summary>
        public static Bitmap MakeBlackAndWhiteImage(Image sourceBitmap, byte brightnessFactor, double contrast)
        {
            if (sourceBitmap == null) return null;
            var bitmap = new Bitmap(sourceBitmap);
            for (int y = 0; y < bitmap.Height; ++y)
            {
                for (int x = 0; x < bitmap.Width; ++x)
                {
                    Color pixel = bitmap.GetPixel(x, y);
                    // Make a Black&White pixel.
                    byte newPixel = (byte)(0.3 * pixel.R + .59 * pixel.G + .11 * pixel.B);
                    // Apply contrast
                    var newContrastedPixel = (byte)Math.Min(255, (contrast * newPixel));
                    // Apply brightness
                    var newColor = (byte)Math.Min(255, (newContrastedPixel + brightnessFactor));
                    bitmap.SetPixel(x, y, Color.FromArgb(pixel.A, newColor, newColor, newColor));
                }
            }
            return bitmap;
        }

        public static Bitmap LayoutImageInTransparentRectangle(Bitmap pSource, int pWidth, int pHeight)
        {
            if (pSource == null) return null;
            var bitmap = new Bitmap(pSource);
            bitmap.SetResolution(96, 96);

            // If either side already reaches the frame, the picture is stretched to exactly pWidth
            // x pHeight, and its aspect ratio is not kept.
            if (bitmap.Width >= pWidth || bitmap.Height >= pHeight)
            {
                var stretched = new Bitmap(bitmap, pWidth, pHeight);
                bitmap.Dispose();
                return stretched;
            }

            // Smaller pictures are centred, and an odd margin rounds up. For example, a width of
            // 31 in a 48 frame gives ceil(8.5)=9.
            int xDestination = (int)Math.Ceiling(((double)pWidth - bitmap.Width) / 2);
            int yDestination = (int)Math.Ceiling(((double)pHeight - bitmap.Height) / 2);

            var bmpNew = new Bitmap(pWidth, pHeight);
            bmpNew.SetResolution(96, 96);
            using (Graphics grfx = Graphics.FromImage(bmpNew))
            {
                grfx.Clear(Color.Transparent);
                grfx.DrawImage(bitmap, xDestination, yDestination);
            }
            bitmap.Dispose();
            return bmpNew;
        }

        /// <summary>
        /// Returns null after logging on any failure, including a missing file or undecodable data.
        /// </summary>
        public static Bitmap LoadImageToMemory(string fileName)
        {
            try
            {
                var extension = Path.GetExtension(fileName) ?? string.Empty;
                MemoryStream memoryStream;

                // The extension test ignores case, so .WMF and .Emf take this branch too. The
                // metafile is rendered to PNG in memory, so it becomes a raster image from here
                // on.
                if (extension.ToLower() == ".wmf" || extension.ToLower() == ".emf")
                {
                    using (var metafile = new Metafile(fileName))
                    {
                        memoryStream = new MemoryStream();
                        metafile.Save(memoryStream, ImageFormat.Png);
                        memoryStream.Position = 0;
                    }
                }
                else
                {                    
                    // Reading the whole file into memory means GDI+, which needs its source stream
                    // for the image's lifetime, depends on this stream and not on the file, so the
                    // file is closed at once.
                    memoryStream = CreateMemoryStream(fileName);
                }
                var rawImage = Image.FromStream(memoryStream);
                // Non-Bitmap images, such as metafiles, are redrawn into a Bitmap so the method
                // can always return one.
                Bitmap bitmap = (rawImage is Bitmap) ? (Bitmap)rawImage : new Bitmap(rawImage);
                bitmap.SetResolution((float)DpiHelper.DpiX, (float)DpiHelper.DpiY);
                return bitmap;
            }
            catch (Exception e)
            {
                EldeVelLogManager.Logger.LogError("Error Loading Image", e);
            }
            return null;
        }

        /// <summary>
        /// Sets the stream's length to the file size and reads straight into its internal buffer.
        /// Position stays 0, so the stream is ready to decode. The file length must fit in an int.
        /// </summary>
        public static MemoryStream CreateMemoryStream(string filePath)
        {
            var memoryStream = new MemoryStream();
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                memoryStream.SetLength(stream.Length);
                stream.Read(memoryStream.GetBuffer(), 0, (int)stream.Length);
            }
            return memoryStream;
        }

        public static Bitmap CreateThumbnailImage(Image image, int nWidth, int nHeight)        
        {
            Rectangle rect;

            // Compares aspect ratios to pick the side that limits the fit. For example, 50x100
            // into 64x64 gives 0.5 < 1, so the height is filled: ratio 0.64, width 32, rect
            // (16,0,32,64).
            if (((double)image.Width / (double)image.Height) < (nWidth / (double)nHeight))
            {
                var fShrinkRatio = (float)nHeight / (float)image.Height;
                var fResizedWidth = image.Width * fShrinkRatio;
                rect = new Rectangle((nWidth - (int)fResizedWidth) / 2, 0, (int)fResizedWidth, nHeight);
            }
            else
            {
                // For example, 200x100 into 64x64 gives ratio 0.32 and height 32, centred as rect
                // (0,16,64,32).
                var fShrinkRatio = (float)nWidth / (float)image.Width;
                var fResizedHeight = image.Height * fShrinkRatio;
                rect = new Rectangle(0, (nHeight - (int)fResizedHeight) / 2, nWidth, (int)fResizedHeight);
            }

            // A premultiplied-ARGB canvas cleared to transparent leaves the letterbox bands
            // see-through.
            var resultImage = new Bitmap(nWidth, nHeight, PixelFormat.Format32bppPArgb);
            using (Graphics grphResult = Graphics.FromImage(resultImage))
            {
                grphResult.Clear(Color.Transparent);
                grphResult.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grphResult.DrawImage(image, rect);
            }

            return resultImage;
        }

        public static Icon LoadIcon(string fileName, int size)
        {
            return LoadIcon(fileName, size, 0);
        }

        public static Icon LoadIcon(string fileName, int size, int index)
        {
            var hLibrary = IntPtr.Zero;
            Icon iconRes;

            try
            {
                // The module is loaded as a data file, so its resources can be read without
                // running its code.
                hLibrary = Kernel32.LoadLibraryEx(fileName, IntPtr.Zero, Kernel32.LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE);

                if (hLibrary == IntPtr.Zero)
                {
                    return null;
                }

                bool succeed;
                List<object> iconsIds;
                // The lock keeps concurrent LoadIcon calls from resetting or filling the shared
                // list during another call's enumeration. The resource type is passed as an
                // integer ID.
                lock (typeof(ImagesHelper))
                {
                    m_iconsIDs = new List<object>();
                    succeed = Kernel32.EnumResourceNames(hLibrary, new IntPtr(14), EnumResNameProc, IntPtr.Zero);
                    iconsIds = new List<object>(m_iconsIDs);
                }

                if (iconsIds.Count == 0)
                {
                    return null;
                }

                // An index past the end falls back to the first icon, not an error.
                if (index >= iconsIds.Count)
                {
                    index = 0;
                }

                iconRes = LoadIconFromLib(hLibrary, iconsIds[index], size);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit path, including the early null returns, so the module handle
                // is always released.
                Kernel32.FreeLibrary(hLibrary);
            }

            return iconRes;           
        }

        /// <summary>
        /// Builds an icon from the module's group icon resource pId: the entry whose width lies
        /// nearest to size is written with a one-entry ICONDIR header into a stream. Null when a
        /// resource is missing.
        /// </summary>
        private static Icon LoadIconFromLib(IntPtr hLibrary, object pId, int size)
        {
            byte[] group = LoadResourceBytes(hLibrary, pId, 14);
            if (group == null || group.Length < 6)
                return null;
            // Group entries are 14 bytes from offset 6; a width byte of 0 means 256.
            int count = BitConverter.ToUInt16(group, 4), best = -1, bestWidth = 0;
            for (int i = 0; i < count && 6 + i * 14 + 14 <= group.Length; i++)
            {
                int width = group[6 + i * 14] == 0 ? 256 : group[6 + i * 14];
                if (best < 0 || Math.Abs(width - size) < Math.Abs(bestWidth - size))
                {
                    best = i;
                    bestWidth = width;
                }
            }
            if (best < 0)
                return null;
            int entry = 6 + best * 14;
            byte[] image = LoadResourceBytes(hLibrary, new IntPtr(BitConverter.ToUInt16(group, entry + 12)), 3);
            if (image == null)
                return null;

            var dir = new ICONDIR { idReserved = 0, idType = 1, idCount = 1 };
            var dirEntry = new ICONDIRENTRY
                {
                    bWidth = group[entry], bHeight = group[entry + 1], bColorCount = group[entry + 2],
                    wPlanes = BitConverter.ToUInt16(group, entry + 4), wBitCount = BitConverter.ToUInt16(group, entry + 6),
                    dwBytesInRes = (uint)image.Length, dwImageOffset = 6 + 16
                };
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(dir.idReserved); writer.Write(dir.idType); writer.Write(dir.idCount);
            writer.Write(dirEntry.bWidth); writer.Write(dirEntry.bHeight); writer.Write(dirEntry.bColorCount);
            writer.Write(dirEntry.bReserved); writer.Write(dirEntry.wPlanes); writer.Write(dirEntry.wBitCount);
            writer.Write(dirEntry.dwBytesInRes); writer.Write(dirEntry.dwImageOffset);
            writer.Write(image);
            stream.Position = 0;
            return new Icon(stream, size, size);
        }

        /// <summary>
        /// Copies one resource of the module; pName is an integer ID as IntPtr or a name string.
        /// </summary>
        private static byte[] LoadResourceBytes(IntPtr hModule, object pName, int pType)
        {
            IntPtr info = pName is string
                ? FindResource(hModule, (string)pName, new IntPtr(pType))
                : FindResource(hModule, (IntPtr)pName, new IntPtr(pType));
            if (info == IntPtr.Zero)
                return null;
            IntPtr data = LockResource(LoadResource(hModule, info));
            if (data == IntPtr.Zero)
                return null;
            var bytes = new byte[SizeofResource(hModule, info)];
            Marshal.Copy(data, bytes, 0, bytes.Length);
            return bytes;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindResource(IntPtr hModule, IntPtr lpName, IntPtr lpType);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindResource(IntPtr hModule, string lpName, IntPtr lpType);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LockResource(IntPtr hResData);

        [DllImport("kernel32.dll")]
        private static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

        /// <summary>
        /// Integer resource IDs are stored as the IntPtr itself. Named resources are copied to
        /// strings, because the name pointer is valid only during the callback. Returning true
        /// continues the enumeration through all names.
        /// </summary>
        private static bool EnumResNameProc(IntPtr hModule, IntPtr pType, IntPtr pName, IntPtr param)
        {
            if (Kernel32.IS_INTRESOURCE(pName))
            {
                m_iconsIDs.Add(pName);
            }
            else
            {
                m_iconsIDs.Add(Marshal.PtrToStringUni(pName));
            }
            return true;
        }

        public static Icon LoadIconByFilename(string fileName, int size)
        {
            Icon icon = null;

            try
            {
                // Maps the requested size to a shell list: up to 16 takes the small list, 17 to 32
                // the large one (so 24 gives large), and anything above that the extra-large one.
                Win32Types.SHGetImageListTypes iconSize = Win32Types.SHGetImageListTypes.SHIL_SMALL;                
                if (size <= 16)
                    iconSize = Win32Types.SHGetImageListTypes.SHIL_SMALL;
                else if
                    (size <= 32)
                    iconSize = Win32Types.SHGetImageListTypes.SHIL_LARGE;
                else
                    iconSize = Win32Types.SHGetImageListTypes.SHIL_EXTRALARGE;

                Win32Types.SHFILEINFO shFileInfo = new Win32Types.SHFILEINFO();
                // With this flag SHGetFileInfo fills iIcon with the file type's index in the
                // system image list, and a nonzero result means it succeeded.
                uint flags = (uint)Win32Types.SHFileInfoTypeFlags.SHGFI_SYSICONINDEX;
                uint result = Win32Functions.SHGetFileInfo(fileName,
                                                           0,
                                                           ref shFileInfo,
                                                           Marshal.SizeOf(shFileInfo),
                                                           (Win32Types.SHFileInfoTypeFlags)flags);

                if (result != 0)
                {
                    Guid iidImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");
                    IntPtr hImageList;
                    Win32Functions.SHGetImageList(iconSize, ref iidImageList, out hImageList);
                    IntPtr hIcon = Win32Functions.ImageList_GetIcon(hImageList, shFileInfo.iIcon, 0);

                    using (var tempIcon = Icon.FromHandle(hIcon))
                    {
                        icon = (Icon)tempIcon.Clone();
                    }
                    User32.DestroyIcon(hIcon);
                }
            }
            catch (Exception)
            {
            
            }

            // Stays null when the shell lookup fails or any call throws.
            return icon;
        }
    }
}
