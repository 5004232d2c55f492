/*
 * Wraps a page picture as a rectangle centred on the origin, reaching half the picture's width and
 * height to each side. The picture is loaded on the first read of Image. Metafile extensions are
 * opened by file name, and anything else is decoded from the source's stream. The rectangle is
 * then resized to match. Setting the big bitmap keeps a GDI bitmap handle in step with it.
 * Disposal releases that handle, the bitmaps and the picture, and after that every accessor throws
 * ObjectDisposedException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.Model.Abstractions
{
    /// <summary>
    /// Abstracts an Image.  
    /// </summary>
    public sealed class AbstractImage : AbstractRectangle
    {
        private Bitmap m_BigBitmap;
        /// <summary>
        /// GDI handle made from m_BigBitmap by GetHbitmap. It is deleted whenever the bitmap is
        /// replaced, or when the object is disposed or finalized, and it is IntPtr.Zero when there
        /// is none.
        /// </summary>
        private nint m_BigBitmapHImage = IntPtr.Zero;
        private bool m_Disposed;
        private Image m_Image;
        private Bitmap m_SmallBitmap;
        private BGPageSource m_Source;

        /// <summary>
        /// Leaves the picture empty and the rectangle unset; cloning uses this, and Image can later
        /// be loaded from Source.
        /// </summary>
        public AbstractImage()
        {
        }

        /// <summary>Constructor</summary>
        public AbstractImage(Image pImage)
            : base(new PointF(-pImage.Width/2f, -pImage.Height/2f), new PointF(pImage.Width/2f, pImage.Height/2f))
        {
            // The base rectangle already spans the picture: a 200 by 100 image gives corners
            // (-100,-50) and (100,50).
            Image = pImage;
        }

        public BGPageSource Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        /// <summary>
        ///   Gets or sets the m_SmallBitmap.
        /// </summary>
        /// <value>The small bitmap.</value>
        public Bitmap SmallBitmap
        {
            get
            {
                CheckDisposed();
                return m_SmallBitmap;
            }
            set
            {
                CheckDisposed();
                m_SmallBitmap = value;
            }
        }

        /// <summary>
        ///   Gets or sets the big bitmap.
        /// </summary>
        /// <value>The big bitmap.</value>
        public Bitmap BigBitmap
        {
            get
            {
                CheckDisposed();
                return m_BigBitmap;
            }
            set
            {
                CheckDisposed();
                // Assigning the bitmap already held does nothing, so its handle is not deleted and
                // recreated.
                if (!ReferenceEquals(m_BigBitmap, value))
                {
                    m_BigBitmap = value;

                    // The old handle is freed before a new one is made, so this object holds at
                    // most one handle.
                    if (m_BigBitmapHImage != IntPtr.Zero)
                    {
                        Gdi32.DeleteObject(m_BigBitmapHImage);
                        m_BigBitmapHImage = IntPtr.Zero;
                    }

                    if (m_BigBitmap != null)
                    {
                        m_BigBitmapHImage = m_BigBitmap.GetHbitmap();
                    }
                }
            }
        }

        public Image Image
        {
            get
            {
                CheckDisposed();

                // Loads only while no picture is held and a source is set; with no source the
                // getter returns null.
                if (m_Image == null && Source != null)
                {
                    var lFileName = Source.GetBLOBName();
                    // The extension match is case-sensitive: only these four exact spellings open
                    // as metafiles by name, and every other extension takes the stream path.
                    switch (Path.GetExtension(lFileName))
                    {
                        case ".emf":
                        case ".wmf":
                        case ".WMF":
                        case ".EMF":
                            m_Image = new Metafile(lFileName);
                            break;
                        default:
                            var stream = Source.GetBLOBStream();
                            // If the stream cannot seek, the failure is reported, and decoding
                            // continues from the current position.
                            try
                            {
                                stream.Position = 0;
                            }
                            catch (Exception e)
                            {
                                ExceptionHandler.Instance.HandleException("Failed to set stream position", e);
                            }
                            m_Image = System.Drawing.Image.FromStream(stream);
                            break;
                    }
                    // Re-centres the rectangle on the loaded picture's size, as the constructor
                    // does.
                    AssignNewVals(
                        new PointF(-m_Image.Width/2f, -m_Image.Height/2f),
                        new PointF(m_Image.Width/2f, m_Image.Height/2f));
                }
                return m_Image;
            }
            set
            {
                CheckDisposed();
                // Assigning a picture does not resize the rectangle; only the constructor and the
                // lazy load do that.
                m_Image = value;
            }
        }

        public nint BigBitmapHImage
        {
            get
            {
                CheckDisposed();
                return m_BigBitmapHImage;
            }
        }


        ~AbstractImage()
        {
            // The finalizer passes false, so only the native handle is freed and no managed
            // objects are touched.
            Dispose(false);
        }

        /// <inheritdoc/>
        protected override object CloneInternal()
        {
            CheckDisposed();

            // Uses the empty constructor so no picture is loaded into the copy before CopyTo fills
            // it.
            var result = new AbstractImage();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Creates a copy of this object
        /// </summary>
        /// <returns>The cloned object</returns>
        public AbstractImage Clone()
        {
            return (AbstractImage) CloneInternal();
        }

        /// <summary>
        /// Copies all our properties to specified object  
        /// </summary>
        /// <param name="pAbstractImage">The object that gets the copy</param>
        private void CopyTo(AbstractImage pAbstractImage)
        {
            base.CopyTo(pAbstractImage);

            // The copy receives duplicates of the bitmaps and picture, and the same Source. The
            // BigBitmap setter gives it its own GDI handle.
            pAbstractImage.Source = m_Source;
            pAbstractImage.SmallBitmap = (Bitmap) m_SmallBitmap?.Clone();
            pAbstractImage.BigBitmap = (Bitmap) m_BigBitmap?.Clone();
            pAbstractImage.Image = (Image) m_Image?.Clone();
        }


        /// <summary>
        /// Throws an exception if this object is already disposed
        /// </summary>
        private void CheckDisposed()
        {
            if (m_Disposed) throw new ObjectDisposedException(GetType().Name, "This object is already disposed.");
        }

        public override void Dispose()
        {
            // The flag is set only after both disposals, so later calls do nothing.
            if (!m_Disposed)
            {
                Dispose(true);
                base.Dispose();

                m_Disposed = true;
            }
        }

        private void Dispose(bool pDisposing)
        {
            if (m_BigBitmapHImage != IntPtr.Zero)
            {
                Gdi32.DeleteObject(m_BigBitmapHImage);
                m_BigBitmapHImage = IntPtr.Zero;
            }

            if (pDisposing)
            {
                if (m_SmallBitmap != null)
                {
                    m_SmallBitmap.Dispose();
                    m_SmallBitmap = null;
                }
                if (m_Image != null)
                {
                    m_Image.Dispose();
                    m_Image = null;
                }
                if (m_BigBitmap != null)
                {
                    m_BigBitmap.Dispose();
                    m_BigBitmap = null;
                }
                m_Source = null;
                // Everything has been released, so the finalizer is no longer needed.
                GC.SuppressFinalize(this);
            }
        }

        #region IVisitable Members

        public override void VisitObject(IVisitor pVisitor)
        {
            // Passes itself to the visitor's image-specific method, so the visitor picks its
            // handling by type.
            pVisitor.VisitAbstractImage(this);
        }

        #endregion
    }
}
