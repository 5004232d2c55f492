/*
 * Decodes an image BLOB into an array of frames plus a matching array of per-frame delays in
 * milliseconds. Animated images are copied frame by frame into independent bitmaps and the decoded
 * original is disposed. Still images keep the decoded image as their single frame. Caught decoding
 * errors are logged and leave both arrays empty, which callers see as zero frames.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using EldeVel.Utility.Logger;

namespace EldeVel.Model
{
    public sealed class ImageBlobSource : BGPageSource
    {
        private const int DefaultFrameDelay = 100;
        private int[] m_frameDelays;
        private Image[] m_frames;

        internal ImageBlobSource(System.IO.Stream stream) : base(stream)
        {
            Initialize();
        }

        internal ImageBlobSource(String pathToFile, bool needDel, String fileHash)
            : base(pathToFile, needDel, fileHash, null)
        {
            Initialize();
        }

        public Image Image
        {
            get
            {
                // Null for a source with no frames, such as one that failed to decode or was
                // disposed.
                if (m_frames.Length <= 0)
                    return null;
                return m_frames[0];
            }
        }

        public Image GetFrame(int frameIndex)
        {
            // No bounds check: the index must lie between 0 and GetFramesCount() - 1, and the same
            // holds for GetFrameDelay.
            return m_frames[frameIndex];
        }

        public int GetFrameDelay(int frameIndex)
        {
            return m_frameDelays[frameIndex];
        }

        public int GetFramesCount()
        {
            return m_frames.Length;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_frames != null)
            {
                if (m_frames.Length > 0)
                {
                    foreach (Image frame in m_frames)
                    {
                        frame.Dispose();
                    }
                    // Empty arrays make the getters report zero frames instead of handing out
                    // disposed images.
                    m_frames = new Image[0];
                    m_frameDelays = new int[0];
                }
            }

            base.Dispose(disposing);
        }

        private static bool IsWmfFile(String path)
        {
            String extension = System.IO.Path.GetExtension(path);
            return String.Equals(".emf", extension, StringComparison.InvariantCultureIgnoreCase) ||
                   String.Equals(".wmf", extension, StringComparison.InvariantCultureIgnoreCase);
        }

        private void InitFramesFromImage(Image image)
        {
            if (ImageAnimator.CanAnimate(image))
            {
                try
                {
                    int cnt = image.GetFrameCount(FrameDimension.Time);
                    m_frames = new Image[cnt];
                    m_frameDelays = new int[cnt];
                    // This property item's value is read as one 32-bit integer per frame, at
                    // offset i * 4.
                    var propery = image.GetPropertyItem(0x5100);
                    for (int i = 0; i < cnt; ++i)
                    {
                        image.SelectActiveFrame(FrameDimension.Time, i);
                        m_frames[i] = new Bitmap(image, image.Width, image.Height);
                        m_frameDelays[i] = DefaultFrameDelay;
                        if (propery != null)
                        {
                            Int32 delay = BitConverter.ToInt32(propery.Value, i * 4);
                            // Stored values are in hundredths of a second, so 5 becomes 50 ms;
                            // zero or negative entries keep the 100 ms default.
                            if (delay > 0)
                            {
                                m_frameDelays[i] = delay * 10;
                            }
                        }
                    }
                }
                catch
                {
                    // Frames created before the failure are disposed and the exception is
                    // rethrown. The finally block still disposes the source image, and Initialize
                    // then empties the arrays if it catches that exception type.
                    if (m_frames != null)
                    {
                        foreach (Image frame in m_frames)
                        {
                            if (frame != null)
                                frame.Dispose();
                        }
                    }
                    throw;
                }
                finally
                {
                    image.Dispose();
                }
            }
            else
            {
                // The decoded image itself becomes the only frame, with delay 0, so it is not
                // disposed here and is released later by Dispose.
                m_frames = new[] {image};
                m_frameDelays = new[] {0};
            }
        }

        private void Initialize()
        {
            try
            {
                // Files with an .emf or .wmf extension, in any case, are opened from PathToFile;
                // everything else is decoded from the BLOB stream.
                if (IsWmfFile(PathToFile))
                {
                    InitFramesFromImage(new Metafile(PathToFile));
                    return;
                }

                InitFramesFromImage(Image.FromStream(GetBLOBStream()));
            }
            catch (ExternalException e)
            {
                EldeVelLogManager.Logger.LogError("Unable to initialize image source.", e);
                m_frames = new Bitmap[0];
                m_frameDelays = new int[0];
            }
            catch (ArgumentException e)
            {
                EldeVelLogManager.Logger.LogError("Unable to initialize image source.", e);
                m_frames = new Bitmap[0];
                m_frameDelays = new int[0];
            }
        }
    }
}
