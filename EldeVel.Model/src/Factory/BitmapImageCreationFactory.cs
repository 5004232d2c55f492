/*
 * Creates a single image object from an image source, placed at a given location with a uniform
 * scale and a frame of a given size. The one-argument constructor uses the source image's own
 * size, scale 1 and a random position between -100 and 100 on each axis. GetNewInstance builds the
 * image on its first call and returns that same instance in a new one-item list on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.Model.Factory
{
    public sealed class BitmapImageCreationFactory : CreationFactory
    {
        readonly PointF m_location;
        readonly float m_scale;
        readonly Size m_size;
        readonly ImageBlobSource m_source;
        private Drawn.ImageObject m_image;

        public BitmapImageCreationFactory(ImageBlobSource source, PointF location, Size size, float scale)
        {
            m_source = source;
            m_location = location;
            m_size = size;
            m_scale = scale;
        }

        public BitmapImageCreationFactory(ImageBlobSource source)
            : this(source, GetRandomLocation(), source.Image.Size, 1)
        {
        }

        public PointF ObjectLocation
        {
            get { return m_location; }
        }

        public override Type GetInstanceType()
        {
            return typeof(Drawn.ImageObject);
        }

        public override List<ObjectWithProperties> GetNewInstance()
        {
            // The image is built once; later calls reuse it, so every returned list holds the same
            // object.
            if (m_image == null)
            {
                m_image = new Drawn.ImageObject(m_source);
                m_image.Position = new PointF(ObjectLocation.X, ObjectLocation.Y);
                // The same factor is used on both axes, so scaling keeps the aspect ratio.
                m_image.Scale = new PointF(m_scale, m_scale);
                m_image.Frame.Point1 = PointF.Empty;
                // The frame runs from the origin to the given size, e.g. (0,0) to (640,480) for a
                // 640 by 480 image.
                m_image.Frame.Point2 = new PointF(m_size.Width, m_size.Height);

                m_image.Properties.SetValue(PropertyTypes.FileId, 0);
            }
            return new List<ObjectWithProperties>{m_image};
        }

        private static PointF GetRandomLocation()
        {
            Thread.Sleep(1);
            var rnd = new Random();
            // NextDouble lies in [0,1), so each coordinate falls in [-100,100); a draw of 0.25
            // gives -50.
            return new PointF((float)(rnd.NextDouble() * 200 - 100), (float)(rnd.NextDouble() * 200 - 100));
        }
    }
}
