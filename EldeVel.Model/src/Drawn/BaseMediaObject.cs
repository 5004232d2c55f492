using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Media;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Drawn
{
    /// <summary>
    /// Video or flash object on a page: a BLOB object shown through a media control that sits over
    /// the view. The page objects that overlap it are painted into bitmaps that give the control
    /// its visible region.
    /// </summary>
    public abstract class BaseMediaObject : AbstractBLOBObject
    {
        private IMediaControl m_MediaControl;
        private Size m_MediaControlSize = new Size(320, 240);

        public string FileName { get; set; }

        public IMediaControl MediaControl
        {
            get { return m_MediaControl; }
        }

        public Size MediaControlSize
        {
            get { return m_MediaControl != null ? m_MediaControl.Control.Size : m_MediaControlSize; }
            set
            {
                m_MediaControlSize = value;
                if (m_MediaControl != null)
                    m_MediaControl.Control.Size = value;
            }
        }

        public bool Loop
        {
            get { return m_MediaControl != null && m_MediaControl.Loop; }
            set
            {
                if (m_MediaControl != null)
                    m_MediaControl.Loop = value;
            }
        }

        public virtual bool CanShowMediaControl
        {
            get { return m_MediaControl != null && Visible; }
        }

        /// <summary>Bitmap the engine renders the control's area into.</summary>
        public Bitmap TempBitmap { get; set; }

        /// <summary>The control's area as drawn over the page color.</summary>
        public Bitmap BitmapPageColor { get; set; }

        /// <summary>The control's area as drawn over the mask color.</summary>
        public Bitmap BitmapMaskColor { get; private set; }

        /// <summary>Region of the control left visible by the objects drawn over it.</summary>
        public Region ControlRegion { get; private set; }

        /// <summary>
        /// Media can be placed when the configuration does not switch video off.
        /// </summary>
        public static bool IsMediaFeatureEnabled()
        {
            return SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().VideoControl != "0";
        }

        /// <summary>
        /// Checks that the control is installed, then creates it and loads FileName into it.
        /// </summary>
        public void CreateControl()
        {
            CheckMediaControlVersion();
            DisposeControl();
            m_MediaControl = CreateControlInstance();
            m_MediaControl.Control.Size = m_MediaControlSize;
            m_MediaControl.Initialize(FileName);
            AddEventHandlers();
            InitializeFrame();
        }

        public void DisposeControl()
        {
            if (m_MediaControl == null)
                return;
            RemoveEventHandlers();
            m_MediaControl.Dispose();
            m_MediaControl = null;
        }

        public BaseMediaObject CloneWithControl()
        {
            return CloneWithControlInternal();
        }

        /// <summary>
        /// A still picture of the object, placed like it, that stands in for it while it is dragged.
        /// </summary>
        public ImageObject CloneImage()
        {
            var stream = new MemoryStream();
            using (Bitmap preview = CreatePreview())
                preview.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            var image = new ImageObject(new ImageBlobSource(stream));
            image.Position = Position;
            image.Scale = Scale;
            image.Angle = Angle;
            image.Frame = Frame.Clone();
            image.Parent = Parent;
            return image;
        }

        /// <summary>
        /// Pixels of pBitmap that keep pMaskColor are where the control shows; the rest is covered.
        /// </summary>
        public void SetBitmap(Bitmap pBitmap, Color pMaskColor)
        {
            if (BitmapMaskColor != null)
                BitmapMaskColor.Dispose();
            BitmapMaskColor = (Bitmap)pBitmap.Clone();
            ControlRegion = GetRegion(pBitmap, pMaskColor, new Rectangle(Point.Empty, pBitmap.Size));
            UpdateControlRegion();
        }

        /// <summary>
        /// Same as SetBitmap while objects are being drawn; only pClip, in view coordinates, is taken again.
        /// </summary>
        public void SetBitmapTemporary(Bitmap pBitmap, Color pMaskColor, Rectangle pClip)
        {
            if (m_MediaControl == null)
                return;
            Point location = m_MediaControl.Control.Location;
            var clip = Rectangle.Intersect(new Rectangle(pClip.X - location.X, pClip.Y - location.Y, pClip.Width, pClip.Height),
                                           new Rectangle(Point.Empty, pBitmap.Size));
            if (ControlRegion == null)
                ControlRegion = new Region(new Rectangle(Point.Empty, pBitmap.Size));
            ControlRegion.Exclude(clip);
            ControlRegion.Union(GetRegion(pBitmap, pMaskColor, clip));
            UpdateControlRegion();
        }

        private static Region GetRegion(Bitmap pBitmap, Color pMaskColor, Rectangle pArea)
        {
            var region = new Region(Rectangle.Empty);
            int mask = pMaskColor.ToArgb();
            for (int y = pArea.Top; y < pArea.Bottom; y++)
            {
                int start = -1;
                for (int x = pArea.Left; x <= pArea.Right; x++)
                {
                    bool visible = x < pArea.Right && pBitmap.GetPixel(x, y).ToArgb() == mask;
                    if (visible && start < 0)
                        start = x;
                    else if (!visible && start >= 0)
                    {
                        region.Union(new Rectangle(start, y, x - start, 1));
                        start = -1;
                    }
                }
            }
            return region;
        }

        /// <summary>
        /// Gives the control its visible region, or shows it whole when none is known yet.
        /// </summary>
        protected void UpdateControlRegion()
        {
            if (m_MediaControl != null && m_MediaControl.Control != null)
                m_MediaControl.Control.Region = ControlRegion != null ? ControlRegion.Clone() : null;
        }

        /// <summary>
        /// Sizes the frame to the control once the media is loaded.
        /// </summary>
        protected void InitializeFrame()
        {
            if (m_MediaControl == null)
                return;
            Size size = m_MediaControl.Control.Size;
            if (size.Width > 0 && size.Height > 0)
                Frame = new AbstractRectangle(new PointF(0, 0), new PointF(size.Width, size.Height));
        }

        /// <summary>
        /// Draws the media as it shows when no control can be drawn: a gray area.
        /// </summary>
        protected virtual void DrawMediaObject(System.Drawing.Graphics g)
        {
            g.Clear(Color.Gray);
        }

        /// <summary>
        /// A picture of the object at its frame size, drawn by DrawMediaObject.
        /// </summary>
        protected virtual Bitmap CreatePreview()
        {
            var bitmap = new Bitmap(Math.Max(1, (int)Frame.Width), Math.Max(1, (int)Frame.Height));
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                DrawMediaObject(g);
            return bitmap;
        }

        protected abstract void AddEventHandlers();

        protected abstract void RemoveEventHandlers();

        protected abstract void CheckMediaControlVersion();

        protected abstract IMediaControl CreateControlInstance();

        protected abstract BaseMediaObject CloneWithControlInternal();

        /// <summary>
        /// With pWithControl the copy gets its own control, loaded with the same file.
        /// </summary>
        protected void CopyTo(BaseMediaObject pObject, bool pWithControl)
        {
            base.CopyTo(pObject);
            pObject.FileName = FileName;
            pObject.m_MediaControlSize = MediaControlSize;
            if (pWithControl && m_MediaControl != null)
            {
                pObject.CreateControl();
                pObject.Loop = Loop;
            }
        }

        public override bool ContainsMediaObjects()
        {
            return true;
        }

        public override bool ContainsMediaObjectsOnly()
        {
            return true;
        }

        public override bool ContainsMediaObjectWithoutLoop()
        {
            return !Loop;
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing)
                DisposeControl();
            base.Dispose(pDisposing);
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitBaseMediaObject(this);
        }
    }
}
