/*
 * Displays an image held by an ImageBlobSource and steps through its frames when there are
 * several. Animate advances a shared frame index once the current frame's delay has passed, and
 * the Image getter reads the frame at that index; both go through one lock. Changing the source
 * resets the index and sizes Frame to the image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Drawn
{
    public sealed class ImageObject : AbstractBLOBObject, IEquatable<ImageObject>, IAnimated
    {
        /// <summary>
        /// Serializes Animate's check-and-advance of the frame index and timestamp against readers
        /// of the current frame.
        /// </summary>
        private readonly Object m_changeFrameLock = new Object();
        private int m_curFrameIndex;
        private DateTime m_lastFrameUpdateTime;

        public ImageObject(ImageBlobSource source)
            : this()
        {
            Source = source;
        }

        public ImageObject()
        {
            m_lastFrameUpdateTime = DateTime.Now;
            m_curFrameIndex = 0;
            QualityAlways = true;
        }

        public Image Image
        {
            get
            {
                // Returns null when there is no source or it decoded no frames, so callers must
                // handle a missing image.
                if (Source == null)
                    return null;

                if (Source.GetFramesCount() == 0)
                    return null;
                Image image;
                lock (m_changeFrameLock)
                {
                    image = Source.GetFrame(m_curFrameIndex);
                }
                return image;
            }
        }

        public Region ImageRegionOnView { get; private set; }

        public bool CanBePaused
        {
            get { return true; }
        }

        public bool IsAnimated
        {
            get
            {
                if (Source == null)
                {
                    return false;
                }

                return Source.GetFramesCount() > 1;
            }
        }

        public bool QualityAlways { get; set; }

        public new ImageBlobSource Source
        {
            // The cast throws if the base source is not an ImageBlobSource.
            get { return (ImageBlobSource) base.Source; }
            set { base.Source = value; }
        }

        public Bitmap StoredBitmapToDraw { get; set; }

        public bool Animate(IAnimationTimer animationTimer)
        {
            // Returns true only when the frame changed, and never advances while the shade type is
            // AddWhite. With a 100 ms delay, a call 60 ms after the last switch returns false; a
            // call at 120 ms moves frame 2 of 3 to index 0 via the modulo and restarts the timer.
            if (!IsAnimated || Shade.ShadeType == ShadeType.AddWhite)
            {
                return false;
            }
            Int32 delay = Source.GetFrameDelay(m_curFrameIndex);
            lock (m_changeFrameLock)
            {
                TimeSpan passedTime = DateTime.Now - m_lastFrameUpdateTime;
                if (passedTime.TotalMilliseconds < delay)
                {
                    return false;
                }
                m_lastFrameUpdateTime = DateTime.Now;
                m_curFrameIndex++;
                m_curFrameIndex = m_curFrameIndex%Source.GetFramesCount();
            }
            return true;
        }

        public new ImageObject Clone()
        {
            return (ImageObject) CloneInternal();
        }

        public bool Equals(ImageObject other)
        {
            return base.Equals(other);
        }

        public void SetImageRegionOnView(Rectangle rect, Matrix transformMatrix)
        {
            Point[] points = new[]
                                 {
                                     new Point(rect.Left, rect.Top),
                                     new Point(rect.Left, rect.Bottom),
                                     new Point(rect.Right, rect.Bottom),
                                     new Point(rect.Right, rect.Top),
                                     new Point(rect.Left, rect.Top)
                                 };
            transformMatrix.TransformPoints(points);

            // Point type 0 starts the figure and 1 draws a line, so the five points trace the
            // transformed rectangle as a closed quadrilateral that the matrix may rotate or skew.
            byte[] pointTypes = new byte[] {0, 1, 1, 1, 1};

            // The new region is assigned before the old one is disposed, so the property never
            // exposes a disposed region.
            Region oldRegion = ImageRegionOnView;
            using (GraphicsPath path = new GraphicsPath(points, pointTypes))
            {
                ImageRegionOnView = new Region(path);
            }
            if (oldRegion != null)
            {
                oldRegion.Dispose();
            }
        }

        public override void VisitObject(IVisitor visitor)
        {
            visitor.VisitImageObject(this);
        }

        protected override object CloneInternal()
        {
            ImageObject imageObject = new ImageObject();
            CopyTo(imageObject);
            return imageObject;
        }

        protected override void OnSourceChanged()
        {
            if (base.Source != null && !(base.Source is ImageBlobSource))
            {
                throw new InvalidOperationException("Invalid Source value.");
            }
            // C# lock is reentrant, so reading Image inside this block, which locks the same
            // object, does not deadlock; Frame takes the first frame's pixel size at the origin.
            lock (m_changeFrameLock)
            {
                m_curFrameIndex = 0;
                m_lastFrameUpdateTime = DateTime.Now;
                if (Image != null)
                {
                    Frame = new AbstractRectangle(PointF.Empty, new PointF(Image.Width, Image.Height));
                }
            }
        }

        private void CopyTo(ImageObject imageObject)
        {
            base.CopyTo(imageObject);
            lock (m_changeFrameLock)
            {
                // IsDrawGifFrontMedia is read on the target after base.CopyTo; when it is false
                // the clone restarts from the first frame.
                if (imageObject.IsDrawGifFrontMedia)
                {
                    imageObject.m_curFrameIndex = m_curFrameIndex;
                }
                else
                {
                    imageObject.m_curFrameIndex = 0;
                }
                imageObject.m_lastFrameUpdateTime = m_lastFrameUpdateTime;
            }
        }
    }
}
