/*
 * Draws notebook pages and their objects with GDI+, and draws highlighter strokes through raw
 * Win32 GDI calls. DrawPage clears and paints the background under the caller's world matrix, then
 * DrawObjects hands each object to DrawObject. DrawObject saves the Graphics state, installs a
 * private clone of that matrix as WorldTransform and passes the object to DrawObjectInternal. The
 * per-type helpers map object points through WorldTransform, build pens and brushes from each
 * object's property bag, and share BgColor, Zoom and the current Page. Resized images and rendered
 * rich text are cached as bitmaps on the objects themselves and are rebuilt only when the needed
 * size, the zoom or a computed hash changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using EldeVel.Configuration;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Media;
using EldeVel.Model.Property;
using Control = System.Windows.Forms.Control;
using Win32Types = Win32Interop.Win32Types;
using Gdi32 = Win32Interop.Gdi32;
using Pen = System.Drawing.Pen;

namespace EldeVel.Graphics
{
    using Graphics = System.Drawing.Graphics;

    public abstract partial class BaseDocumentDrawer : IDocumentDrawer, IDisposable
    {
        /// <summary>
        /// Custom caps shared by every pen that SetPenLineCaps configures. GDI+ scales cap geometry
        /// by the pen width, so the ±1.5 outlines built in the static constructor make each cap
        /// three stroke widths across.
        /// </summary>
        private static readonly CustomLineCap m_ArrowLineCap;
        private static readonly CustomLineCap m_DiamondLineCap;
        private static readonly CustomLineCap m_RoundLineCap;
        private static readonly CustomLineCap m_SimpleArrowLineCap;
        private static readonly CustomLineCap m_SquareLineCap;
        /// <summary>
        /// Stamp images for the image-based fancy pen styles, keyed by line style and read by
        /// InnerDrawFancyPen. A style missing from this table makes the dictionary lookup throw
        /// there.
        /// </summary>
        private static readonly Dictionary<LineStylePropertyValues, Image> m_FancyPenImages;
        /// <summary>
        /// Icons for audio states, link kinds and shades, drawn unscaled so they keep the same
        /// pixel size at every zoom.
        /// </summary>
        private static readonly Image m_AudioPaused;
        private static readonly Image m_AudioPlaying;
        private static readonly Image m_LinkAtt;
        private static readonly Image m_LinkPage;
        private static readonly Image m_LinkShortCut;
        private static readonly Image m_LinkWeb;
        private static readonly Image m_Shade;
        /// <summary>
        /// For each rainbow style, maps a width factor (a fraction of the pen width) to the color
        /// of the band drawn at that width.
        /// </summary>
        private static readonly Dictionary<LineStylePropertyValues, Dictionary<float, Color>> m_FalceRainbowStyle;
        private readonly int m_MenuMarkerWidth;
        /// <summary>
        /// A single RTF renderer that this drawer reuses for every text bitmap it builds in
        /// UpdateTextBitmaps.
        /// </summary>
        private readonly RTFDrawer m_RTFDrawer;

        /// <summary>
        /// The current page. When it is null, ShouldDrawObject culls nothing and DrawText skips
        /// clipping text to the page border.
        /// </summary>
        private Page m_Page;
        /// <summary>
        /// When false, DrawImage skips animated images after it has updated their on-view region.
        /// </summary>
        private bool m_AnimationFlg;

        static BaseDocumentDrawer()
        {
            // Round cap: a full 360° pie of diameter 3 centered on the line end, used as a filled
            // shape.
            var path = new GraphicsPath();
            path.AddPie(-1.5F, -1.5F, 3, 3, 0, 360);
            m_RoundLineCap = new CustomLineCap(path, null);
            m_RoundLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);

            // Square cap: a 3×3 filled square centered on the line end.
            path = new GraphicsPath();
            path.AddRectangle(new RectangleF(-1.5F, -1.5F, 3, 3));
            m_SquareLineCap = new CustomLineCap(path, null);
            m_SquareLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);

            // Triangle cap: a closed figure with a base from (-1.5,-1.5) to (1.5,-1.5) and its
            // apex at (0,1.5), used as a filled shape.
            path = new GraphicsPath();
            path.AddLine(0.0F, -1.5F, 1.5F, -1.5F);
            path.AddLine(1.5F, -1.5F, 0.0F, 1.5F);
            path.AddLine(0.0F, 1.5F, -1.5F, -1.5F);
            path.AddLine(-1.5F, -1.5F, 0.0F, -1.5F);
            m_ArrowLineCap = new CustomLineCap(path, null);
            m_ArrowLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);

            // Diamond cap: four edges joining the points at ±1.5 on each axis.
            path = new GraphicsPath();
            path.AddLine(0.0F, -1.5F, 1.5F, 0.0F);
            path.AddLine(1.5F, 0.0F, 0.0F, 1.5F);
            path.AddLine(0.0F, 1.5F, -1.5F, 0.0F);
            path.AddLine(-1.5F, 0.0F, 0.0F, -1.5F);
            m_DiamondLineCap = new CustomLineCap(path, null);
            m_DiamondLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);

            // Open "V" arrow. It is passed as the stroke path rather than the fill path, so it is
            // outlined with the pen and not filled, and its own ends are flat.
            path = new GraphicsPath();
            path.AddLine(0.0F, 0.5F, 1.5F, -1.0F);
            path.AddLine(0.0F, 0.5F, -1.5F, -1.0F);
            m_SimpleArrowLineCap = new CustomLineCap(null, path);
            m_SimpleArrowLineCap.SetStrokeCaps(LineCap.Flat, LineCap.Flat);

            // Bitmap(Type, string) loads an embedded resource whose name is qualified by the
            // namespace of BaseDocumentDrawer.
            m_LinkWeb = new Bitmap(typeof(BaseDocumentDrawer), "images.linkweb.ico");
            m_LinkPage = new Bitmap(typeof(BaseDocumentDrawer), "images.linkpage.ico");
            m_LinkAtt = new Bitmap(typeof(BaseDocumentDrawer), "images.linkatt.ico");
            m_LinkShortCut = new Bitmap(typeof(BaseDocumentDrawer), "images.linkfile.ico");
            m_Shade = new Bitmap(typeof(BaseDocumentDrawer), "images.shade.ico");
            m_AudioPaused = new Bitmap(typeof(BaseDocumentDrawer), "images.audiopaused.ico");
            m_AudioPlaying = new Bitmap(typeof(BaseDocumentDrawer), "images.audioplaying.ico");

            // Only these four styles are stamp-based. InnerDrawFancyPen looks them up by style, so
            // adding a stamp style needs an entry here.
            m_FancyPenImages = new Dictionary<LineStylePropertyValues, Image>();
            m_FancyPenImages.Add(LineStylePropertyValues.Star5, new Bitmap(typeof(BaseDocumentDrawer), "images.starA.wmf"));
            m_FancyPenImages.Add(LineStylePropertyValues.Star12, new Bitmap(typeof(BaseDocumentDrawer), "images.starB.wmf"));
            m_FancyPenImages.Add(LineStylePropertyValues.BrilliantA, new Bitmap(typeof(BaseDocumentDrawer), "images.brilliantA.wmf"));
            m_FancyPenImages.Add(LineStylePropertyValues.Heart, new Bitmap(typeof(BaseDocumentDrawer), "images.heartB.wmf"));

            m_FalceRainbowStyle = new Dictionary<LineStylePropertyValues, Dictionary<float, Color>>();
            // Entries are added widest first (1, 0.75, 0.5, 0.25). InnerDrawFancyPen redraws the
            // stroke once per entry in enumeration order, so a later, narrower band is painted
            // over the earlier, wider one.
            var lColors = new Dictionary<float, Color>
                              {
                                  { 1f, Color.FromArgb(255, 255, 0, 0) },
                                  { 0.75f, Color.FromArgb(255, 255, 255, 0) },
                                  { 0.5f, Color.FromArgb(255, 0, 0, 255) },
                                  { 0.25f, Color.FromArgb(255, 255, 0, 255) },
                              };
            // The second table uses the same widths with a different color order.
            m_FalceRainbowStyle.Add(LineStylePropertyValues.FalseRainbow0, lColors);
            lColors = new Dictionary<float, Color>
                          {
                              { 1f, Color.FromArgb(255, 0, 0, 255) },
                              { 0.75f, Color.FromArgb(255, 0, 242, 255) },
                              { 0.5f, Color.FromArgb(255, 255, 255, 0) },
                              { 0.25f, Color.FromArgb(255, 255, 0, 0) },
                          };
            m_FalceRainbowStyle.Add(LineStylePropertyValues.FalseRainbow, lColors);
        }

        [SuppressMessage("Microsoft.Usage",
            "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected BaseDocumentDrawer(int pMenuMarkerWidth, float pZoom, Page pPage)
        {
            // Kept for use outside this file.
            m_MenuMarkerWidth = pMenuMarkerWidth;
            m_Page = pPage;
            // Zoom divides GlobalSettings.MarkerROI for icon offsets and multiplies image sizes in
            // GetRenderedImageSize, so it must not be zero when icons are placed.
            Zoom = pZoom;
            // The defaults are: animations on, an identity world matrix and an opaque white
            // background until a page with a FillColor is assigned.
            m_AnimationFlg = true;
            WorldTransform = new Matrix();
            BgColor = Color.FromArgb(255, 255, 255);
            m_RTFDrawer = new RTFDrawer();
        }

        /// <summary>
        /// The finalizer goes through the same Dispose(bool) path with pDisposing false, so
        /// overrides must not touch managed objects in that case.
        /// </summary>
        ~BaseDocumentDrawer()
        {
            Dispose(false);
        }

        public Matrix WorldTransform { get; set; }

        public Color BgColor { get; set; }

        public float Zoom { get; set; }

        /// <summary>
        /// Setting a page also adopts its FillColor as BgColor. A page without a FillColor keeps
        /// whatever BgColor the previous page or the constructor left.
        /// </summary>
        public Page Page
        {
            get { return m_Page; }
            set
            {
                m_Page = value;
                // The property indexer is expected to return null for an absent property, not to
                // throw.
                if (m_Page.Properties[PropertyTypes.FillColor] != null)
                {
                    BgColor = ((ColorPropertyValue)m_Page.Properties[PropertyTypes.FillColor]).Color;
                }
            }
        }

        public bool AnimationFlg
        {
            get { return m_AnimationFlg; }
            set { m_AnimationFlg = value; }
        }

        /// <summary>
        /// Styles that are not dash patterns, such as the fancy and rainbow styles, fall back to a
        /// solid line.
        /// </summary>
        private static DashStyle ConvertToDashStyle(LineStylePropertyValues pValue)
        {
            switch (pValue)
            {
                case LineStylePropertyValues.Dash:
                    return DashStyle.Dash;
                case LineStylePropertyValues.DashDot:
                    return DashStyle.DashDot;
                case LineStylePropertyValues.DashDotDot:
                    return DashStyle.DashDotDot;
                case LineStylePropertyValues.Dot:
                    return DashStyle.Dot;
                case LineStylePropertyValues.Solid:
                    return DashStyle.Solid;
                default:
                    return DashStyle.Solid;
            }
        }

        /// <summary>
        /// Standard dispose pattern: releases through Dispose(true) and then stops the finalizer
        /// from running a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Paints the background under the given world matrix and then draws every object on the
        /// page in list order, so later objects cover earlier ones.
        /// </summary>
        public void DrawPage(Page page, Graphics graphics, float scale, bool isHighQuality, bool shouldDrawIcons, bool drawToImage, Matrix world)
        {
            // The saved state is restored in the finally block, so the transform set for the
            // background doesn't stay on the Graphics when the objects are drawn.
            GraphicsState graphicsState = graphics.Save();
            // WorldTransform receives a private clone that the using block disposes, so helpers
            // that scale it never alter the caller's matrix.
            using (WorldTransform = world.Clone())
            {
                graphics.Transform = world;
                try
                {
                    DrawBackground(graphics, page);
                }
                finally
                {
                    graphics.Restore(graphicsState);
                }
            }

            // The page itself is passed as the object list; each object then gets its own state
            // save and matrix clone in DrawObject.
            DrawObjects(page, graphics, scale, isHighQuality, shouldDrawIcons, drawToImage, world);
        }

        /// <summary>
        /// Clears to the page color, then fits the background image inside Frame.Point2 (used here
        /// as the target width and height) while keeping the image's aspect ratio, and centers it
        /// on the origin.
        /// </summary>
        private void DrawBackground(Graphics graphics, Page page)
        {
            graphics.Clear(page.BackgroundColor);
            if (page.BackgroundImage != null)
            {
                PointF imageRect = page.Frame.Point2;
                float imageRectWidth = imageRect.X;
                float imageRectHeight = page.Frame.Point2.Y;
                int imageWidth = page.BackgroundImage.Width;
                int imageHeight = page.BackgroundImage.Height;

                // Example: a frame of 800×600 and an image of 400×400 give ratios of 2 and 1.5.
                // The smaller ratio, 1.5, wins, so the image is drawn at 600×600.
                float imageRelationWidth = imageRectWidth/imageWidth;
                float imageRelationHeight = imageRectHeight/imageHeight;
                float imageRelation = Math.Min(imageRelationWidth, imageRelationHeight);

                float drawWidth = imageWidth*imageRelation;
                float drawHeight = imageHeight*imageRelation;

                // Shifting by half the drawn size centers the image. With the 600×600 example, it
                // is drawn from (-300,-300).
                graphics.TranslateTransform(-drawWidth/2, -drawHeight/2);
                graphics.DrawImage(page.BackgroundImage, 0, 0, drawWidth, drawHeight);
            }
        }

        /// <summary>
        /// Draws the objects in list order, so later objects paint over earlier ones. The Graphics
        /// state and the world matrix are isolated for each object.
        /// </summary>
        public void DrawObjects(IList<ObjectWithProperties> objects, Graphics graphics, float scale,
                                bool isHighQuality, bool shouldDrawIcons, bool drawToImage, Matrix world)
        {
            foreach (ObjectWithProperties obj in objects)
            {
                DrawObject(obj, graphics, scale, isHighQuality, shouldDrawIcons, drawToImage, world);
            }
        }

        public void DrawObject(ObjectWithProperties obj, Graphics graphics, float scale, bool isHighQuality,
                               bool shouldDrawIcons, bool drawToImage, Matrix world)
        {
            // Restoring the state in the finally block keeps a transform, clip or quality setting
            // changed by one object, or by a failing draw, from reaching the next object.
            GraphicsState graphicsState = graphics.Save();
            using (WorldTransform = world.Clone())
            {
                try
                {
                    DrawObjectInternal(obj, graphics, scale, isHighQuality, shouldDrawIcons, drawToImage);
                }
                finally
                {
                    graphics.Restore(graphicsState);
                }
            }
        }

        /// <summary>
        /// Draws one object under WorldTransform, which holds the parent's world matrix on entry:
        /// hidden, unflagged and culled objects are skipped, the object's own matrix is prepended,
        /// the per-type helper draws it (a container draws its children), then its shade and its
        /// link icon follow.
        /// </summary>
        private void DrawObjectInternal(ObjectWithProperties obj, Graphics graphics, float scale, bool isHighQuality,
                                        bool shouldDrawIcons, bool drawToImage)
        {
            if (!obj.Visible || !obj.RenderFlag || !ShouldDrawObject(graphics, obj))
            {
                return;
            }

            WorldTransform.Multiply(obj.TransformMatrix, MatrixOrder.Prepend);
            var container = obj as BaseContainerObject;
            if (container != null)
            {
                Matrix containerTransform = WorldTransform;
                foreach (ObjectWithProperties child in container)
                {
                    DrawObject(child, graphics, scale, isHighQuality, shouldDrawIcons, drawToImage, containerTransform);
                }
                WorldTransform = containerTransform;
            }
            else
            {
                if (obj is Highliter || obj is BaseMarker || obj is Line)
                {
                    using (Pen lPen = CreatePen(obj, scale))
                    {
                        if (obj is Highliter) DrawHighliter((Highliter)obj, graphics, lPen);
                        else if (obj is BaseMarker) DrawPen((BaseMarker)obj, graphics, lPen);
                        else DrawLine((Line)obj, graphics, lPen);
                    }
                }
                else if (obj is FilledObject) DrawAutoShape((FilledObject)obj, graphics, scale, isHighQuality);
                else if (obj is BaseObjectWithText) DrawText((BaseObjectWithText)obj, graphics, scale, isHighQuality);
                else if (obj is ImageObject) DrawImage((ImageObject)obj, graphics, drawToImage);
                else if (obj is Eraser) DrawEraser((Eraser)obj, graphics, (int)(((Eraser)obj).EraserWidth * scale));
                // The live media control stands on the screen only; an image or bitmap has no place for it.
                else if (obj is BaseMediaObject && !drawToImage) DrawMediaObject((BaseMediaObject)obj, graphics);
            }

            if (obj.Shade.ShadeType != ShadeType.None)
            {
                DrawShade(graphics, obj, shouldDrawIcons);
            }
            if (shouldDrawIcons && obj.Link.LinkType != LinkType.None && obj.Shade.ShadeType != ShadeType.AroundRectangle)
            {
                DrawLink(obj, graphics);
            }
        }

        /// <summary>
        /// Visibility test. It unions the object's bounds with its shade and link icon bounds, then
        /// checks whether anything overlaps the visible clip region expressed in world coordinates.
        /// </summary>
        private bool ShouldDrawObject(Graphics graphics, ObjectWithProperties obj)
        {
            // With no page, or for a temporary selection, the object is always drawn without a
            // bounds check.
            if (Page == null || obj is TemporarySelection)
            {
                return true;
            }

            RectangleF boundsToRender = GetBoundsOfObject(obj);
            if (obj.Shade.ShadeType != ShadeType.None)
            {
                boundsToRender = RectangleF.Union(boundsToRender, GetShadeIconBounds(obj));
            }
            // The link icon is counted only when the shade is not AroundRectangle, the same
            // condition under which a link icon is taken into account here.
            if (obj.Link.LinkType != LinkType.None && obj.Shade.ShadeType != ShadeType.AroundRectangle)
            {
                boundsToRender = RectangleF.Union(boundsToRender, GetLinkIconBounds(obj));
            }

            // The clip rectangle is in world units because GetTransformedClipRect reads it under
            // WorldTransform, matching the object bounds.
            boundsToRender.Intersect(GetTransformedClipRect(graphics));
            // Rectangle.Ceiling rounds every field up. For example, a 0.2-unit-wide sliver of
            // overlap becomes 1 unit wide, so it still counts as visible.
            boundsToRender = Rectangle.Ceiling(boundsToRender);
            return !boundsToRender.IsEmpty;
        }

        /// <summary>
        /// Bounds of the shade icon in world units, centered on the icon position. The icon's pixel
        /// size is used directly as its world size. Must be called only for shaded objects.
        /// </summary>
        private RectangleF GetShadeIconBounds(ObjectWithProperties obj)
        {
            if (obj.Shade.ShadeType == ShadeType.None)
            {
                throw new InvalidOperationException("Object has no shade.");
            }

            // Dividing MarkerROI by Zoom keeps the icon's offset from the object at a constant
            // on-screen distance. At zoom 2 the offset is halved in world units.
            PointF shadeWorldPosition = obj.GetShadeIconWorldPosition(obj.TransformMatrix,
                GlobalSettings.MarkerROI / Zoom);
            PointF leftTop = new PointF(shadeWorldPosition.X - m_Shade.Width / 2f,
                                        shadeWorldPosition.Y - m_Shade.Height / 2f);
            return new RectangleF(leftTop, m_Shade.Size);
        }

        /// <summary>
        /// Bounds of the link icon in world units, centered the same way as the shade icon. The
        /// icon image depends on the link kind. Must be called only for linked objects.
        /// </summary>
        private RectangleF GetLinkIconBounds(ObjectWithProperties obj)
        {
            if (obj.Link.LinkType == LinkType.None)
            {
                throw new InvalidOperationException("Object has no link.");
            }
            
            PointF linkWorldPosition = obj.GetLinkIconWorldPosition(obj.TransformMatrix,
                GlobalSettings.MarkerROI / Zoom);
            Image image = GetImageForLink(obj.Link);
            PointF leftTop = new PointF(
                linkWorldPosition.X - image.Width / 2f,
                linkWorldPosition.Y - image.Height / 2f);
            return new RectangleF(leftTop, image.Size);
        }

        /// <summary>
        /// Returns the object's own bounds, unless it has a shade drawn around a rectangle; the
        /// shade region's axis-aligned box is used then, because that shade region is the area
        /// painted.
        /// </summary>
        private RectangleF GetBoundsOfObject(ObjectWithProperties obj)
        {
            RectangleF boundsToRender = obj.GetBounds();
            if (obj.Shade.ShadeType == ShadeType.AroundRectangle)
            {
                var shadeRectPoints = obj.GetShadeRegionLocalPoints();
                // The shade region points are local, so they are moved into world space by the
                // object's own matrix before the box is taken.
                obj.TransformMatrix.TransformPoints(shadeRectPoints);
                boundsToRender = AbstractRectangle.FindAABB(shadeRectPoints);
            }
            return boundsToRender;
        }

        /// <summary>
        /// Temporarily installs WorldTransform so VisibleClipBounds comes back in world
        /// coordinates, then puts the caller's transform back even if reading the bounds throws.
        /// </summary>
        private RectangleF GetTransformedClipRect(Graphics graphics)
        {
            RectangleF boundsToRender;
            Matrix lOldMatrix = graphics.Transform;
            try
            {
                graphics.Transform = WorldTransform;
                boundsToRender = graphics.VisibleClipBounds;
            }
            finally
            {
                graphics.Transform = lOldMatrix;
            }
            return boundsToRender;
        }

        /// <summary>
        /// Releases nothing here. Overrides add their own cleanup and must handle being called from
        /// the finalizer with pDisposing false.
        /// </summary>
        protected virtual void Dispose(bool pDisposing)
        {
        }

        /// <summary>
        /// Draws a highlighter stroke straight onto the device context with Win32 GDI. The points
        /// are converted to whole device pixels with WorldTransform first.
        /// </summary>
        protected virtual void DrawHighliter(Highliter pHighliter, Graphics pGraphics, Pen pPen)
        {
            if (pGraphics == null || pHighliter == null)
            {
                return;
            }

            // If the stroke color equals the background, the red channel is nudged by one. For
            // example, on white 255,255,255 the pen becomes 254,255,255, so the stroke never has
            // exactly the background color.
            if (pPen.Color == BgColor)
            {
                if (pPen.Color.R != 255)
                {
                    pPen.Color = Color.FromArgb(pPen.Color.A, pPen.Color.R + 1, pPen.Color.G, pPen.Color.B);
                }
                else
                {
                    pPen.Color = Color.FromArgb(pPen.Color.A, pPen.Color.R - 1, pPen.Color.G, pPen.Color.B);
                }
            }

            var lWin32Points = new Win32Types.POINT[pHighliter.Points == null ? 0 : pHighliter.Points.Count];
            int lIndex = 0;
            if (pHighliter.Points != null && pHighliter.Points.Count > 0)
            {
                PointF[] lPoints = pHighliter.Points.ToArray();
                // Points are mapped to device space because GDI ignores the Graphics transform.
                WorldTransform.TransformPoints(lPoints);
                foreach (var lPoint in lPoints)
                {
                    // Casting to int truncates toward zero, so 10.9 becomes 10 and -0.5 becomes 0.
                    lWin32Points[lIndex].x = (int)lPoint.X;
                    lWin32Points[lIndex].y = (int)lPoint.Y;
                    lIndex++;
                }
            }

            // Only lIndex points are passed to Polyline, the number actually filled in above.
            IntPtr lHdc = pGraphics.GetHdc();
            {
                // The width is truncated to whole pixels. ColorTranslator.ToWin32 yields a color
                // reference with no alpha, so pen transparency is not carried over to this stroke.
                IntPtr lNewPen = Gdi32.CreatePen(0, (int)pPen.Width, ColorTranslator.ToWin32(pPen.Color));
                {
                    IntPtr lOldPen = Gdi32.SelectObject(lHdc, lNewPen);
                    Gdi32.SetROP2(lHdc, 9);
                    Gdi32.Polyline(lHdc, lWin32Points, lIndex);
                    // The previous pen is selected back before the new pen is deleted, and the DC
                    // is released last. GDI objects must not be deleted while selected, and the
                    // Graphics can't be used while its HDC is held.
                    Gdi32.SelectObject(lHdc, lOldPen);
                    Gdi32.DeleteObject(lNewPen);
                    pGraphics.ReleaseHdc(lHdc);
                }
            }
        }

        /// <summary>
        /// Draws a pen stroke as a smooth cardinal curve through its points, or hands fancy pens
        /// off to the stamp and rainbow renderer. Strokes with no points draw nothing.
        /// </summary>
        protected void DrawPen(BaseMarker pBaseMarker, Graphics pGraphics, Pen pPen)
        {
            // Same background nudge as the highlighter: one red step away from BgColor, down from
            // 255 and up otherwise.
            if (pPen.Color == BgColor)
            {
                int lRedComponent = pPen.Color.R != 255 ? pPen.Color.R + 1 : pPen.Color.R - 1;
                pPen.Color = Color.FromArgb(pPen.Color.A, lRedComponent, pPen.Color.G, pPen.Color.B);
            }

            if (pBaseMarker.Points != null && pBaseMarker.Points.Count > 0)
            {
                // Is this a fancy pen?
                if (pBaseMarker is FancyPen)
                {
                    // Draw a fancy pen.
                    InnerDrawFancyPen(pBaseMarker, pGraphics, pPen, pBaseMarker.Points.ToArray());
                    return;
                }

                // If not fancy then draw a curve as it's realy much much faster!!!
                PointF[] lPoints = pBaseMarker.Points.ToArray();
                WorldTransform.TransformPoints(lPoints);
                try
                {
                    pGraphics.DrawCurve(pPen, lPoints);
                }
                catch (Exception exc)
                {
                    // A failed curve is reported and swallowed, so one bad stroke doesn't stop the
                    // rest of the page from drawing.
                    ExceptionService.Instance.HandleException("Unable to draw curve.", exc);
                }
            }
        }

        /// <summary>
        /// Renders the decorative styles. Stamp styles draw a scaled image at every point. Rainbow
        /// styles redraw the curve once per band with a narrower pen and a new color each time.
        /// </summary>
        protected void InnerDrawFancyPen(BaseMarker pBaseMarker, Graphics pGraphics, Pen pPen, PointF[] pPoints)
        {
            LineStylePropertyValues lLineStyle =
                (LineStylePropertyValues) pBaseMarker.Properties[PropertyTypes.LineStyle].Value;

            // A rainbow stroke with one point or none draws nothing. Stamp styles still stamp a
            // single point.
            if (pPoints.Length <= 1)
            {
                if (lLineStyle == LineStylePropertyValues.FalseRainbow || lLineStyle == LineStylePropertyValues.FalseRainbow0)
                {
                    return; // не рисуем падуговый флуд
                }
            }

            if (m_Page != null)
            {
                m_Page.TemporaryObjects.Contains(pBaseMarker);
            }

            var lProperty = (LineWeightPropertyValue) pBaseMarker.Properties[PropertyTypes.PenWidth];
            // The pen width property is truncated to whole pixels and sets both the stamp size and
            // the clip margin. A width of 0 makes the Bitmap constructor throw, and the catch
            // below reports that.
            int lLineWidth = (int) lProperty.Weight;

            // The transform and clip are saved here and put back in the finally block, because the
            // stamp branch replaces the transform with WorldTransform.
            Matrix lOldMatrix = pGraphics.Transform;
            Region lOldClip = pGraphics.Clip;
            try
            {
                switch (lLineStyle)
                {
                    case LineStylePropertyValues.Star5:
                    case LineStylePropertyValues.Star12:
                    case LineStylePropertyValues.BrilliantA:
                    case LineStylePropertyValues.Heart:
                        // Stamp styles render the style's image once into a square bitmap of the
                        // stroke width, then draw that bitmap repeatedly.
                        Image image = m_FancyPenImages[lLineStyle];

                        // Create new image with the same size as the brush.
                        //
                        // Note: Unfortunately, we cannot create a non-square image
                        // This is because the stroke width is not proparly adaptated.            
                        var bitmap = new Bitmap(lLineWidth, lLineWidth);
                        Graphics g = Graphics.FromImage(bitmap);
                        try
                        {
                            // Set high interpolation mode in order to draw smooth brush textures
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            // The whole source image is squeezed into the square, so a non-square
                            // stamp image is distorted to fit.
                            g.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        }
                        finally
                        {
                            if (g != null) g.Dispose();
                        }

                        // Set the world transform because we use it in order to set the region's clip.
                        pGraphics.Transform = WorldTransform;
                        // Clip the graphics object the the visible comopnent of the world.
                        RectangleF lClipRect = pGraphics.Clip.GetBounds(pGraphics);

                        // The clip bounds are widened by half a stamp on each side so stamps
                        // centered just outside the view still draw their visible half. For
                        // example, width 20 widens each side by 10.
                        lClipRect.Inflate(lLineWidth / 2f, lLineWidth / 2f);
                        for (int i = 0; i < pPoints.Length; i++)
                        {
                            // Points here are in world units, because the Graphics transform is
                            // now WorldTransform.
                            if (lClipRect.Contains(pPoints[i]))
                            {
                                // Subtracting half the width centers each stamp on its point.
                                float x = pPoints[i].X - lLineWidth / 2f;
                                float y = pPoints[i].Y - lLineWidth / 2f;
                                pGraphics.DrawImage(bitmap, x, y);
                            }
                        }
                        bitmap.Dispose();

                        break;
                    case LineStylePropertyValues.FalseRainbow0:
                    case LineStylePropertyValues.FalseRainbow:
                        // This branch maps the points through WorldTransform itself and changes
                        // the caller's array in place. DrawPen passes a fresh copy.
                        WorldTransform.TransformPoints(pPoints);
                        float lBasePenWidth = pPen.Width;
                        foreach (var lStyle in m_FalceRainbowStyle[lLineStyle])
                        {
                            // Each band's width is a fraction of the original width. With width 8,
                            // the bands are 8, 6, 4 and 2 pixels wide. The caller's pen is left at
                            // the last band's width and color.
                            pPen.Width = lBasePenWidth * lStyle.Key;
                            pPen.Color = lStyle.Value;
                            pGraphics.DrawCurve(pPen, pPoints);
                        }

                        break;
                }
            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("Unable to draw fancy pen.", exc);
            }
            finally
            {
                // Restore the entry graphic state.
                pGraphics.Transform = lOldMatrix;
                pGraphics.Clip = lOldClip;
            }
        }

        /// <summary>
        /// Builds the fill brush from FillColor and Transparency. A missing color gives black RGB,
        /// and a missing transparency gives full opacity.
        /// </summary>
        private static Brush CreateBackgroundBrush(ObjectWithProperties pObject)
        {
            Color lColor = Color.Empty;
            AbstractPropertyValue lColorProperty = pObject.Properties[PropertyTypes.FillColor];
            if (lColorProperty != null)
            {
                lColor = ((ColorPropertyValue)lColorProperty).Color;
            }
            float lTransparency = 0;
            lColorProperty = pObject.Properties[PropertyTypes.Transparency];
            if (lColorProperty != null)
            {
                lTransparency = ((TransparencyPropertyValue)lColorProperty).Transparency;
            }
            // Alpha is 255 minus the transparency. For example, a transparency of 55 gives alpha
            // 200. Values outside 0–255 make Color.FromArgb throw.
            var lPropertyColor = Color.FromArgb(255 - (int)lTransparency, lColor);
            return new SolidBrush(lPropertyColor);
        }

        /// <summary>
        /// Builds the outline pen from the object's properties in a single pass. Properties that
        /// are absent keep the defaults declared above.
        /// </summary>
        private static Pen CreatePen(ObjectWithProperties pObject, float pZoom)
        {
            float lPenWidth = 0;
            Color lColor = Color.Empty;
            float lTransparency = 0;
            LineEndPropertyValues lDraftStart = LineEndPropertyValues.None;
            LineEndPropertyValues lDraftEnd = LineEndPropertyValues.None;
            LineStylePropertyValues lLineStyle = LineStylePropertyValues.Solid;
            foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> i in pObject.Properties)
            {
                switch (i.Key)
                {
                    case PropertyTypes.LineColor:
                        lColor = ((ColorPropertyValue)i.Value).Color;
                        break;
                    case PropertyTypes.Transparency:
                        lTransparency = ((TransparencyPropertyValue)i.Value).Transparency;
                        break;
                    case PropertyTypes.PenWidth:
                        lPenWidth = ((LineWeightPropertyValue)i.Value).Weight;
                        break;
                    // LineEnd feeds the start cap and StartArrowheadStyle feeds the end cap.
                    case PropertyTypes.LineEnd:
                        lDraftStart = ((LineEndPropertyValue)i.Value).End;
                        break;
                    case PropertyTypes.StartArrowheadStyle:
                        lDraftEnd = ((LineEndPropertyValue)i.Value).End;
                        break;
                    case PropertyTypes.LineStyle:
                        lLineStyle = ((LineStylePropertyValue)i.Value).Style;
                        break;
                }
            }
            // The zoomed width is truncated to a whole number through uint. For example, weight 3
            // at zoom 1.5 gives 4.5, which becomes 4. Widths that round to 0 give GDI+'s thinnest
            // pen.
            lPenWidth = (uint)(lPenWidth * pZoom);
            // Only the RGB of the line color is kept; the alpha comes from transparency alone.
            Color lPropertyColor = Color.FromArgb(255 - (int)lTransparency, lColor.R, lColor.G, lColor.B);
            var lPen = new Pen(lPropertyColor, lPenWidth);
            SetPenLineCaps(lDraftStart, lDraftEnd, lPen);
            lPen.DashStyle = ConvertToDashStyle(lLineStyle);
            // Round joins avoid spikes at sharp corners of zoomed outlines.
            lPen.LineJoin = LineJoin.Round;
            return lPen;
        }

        /// <summary>
        /// Draws a shape in three layers: the fill, then the text, then the outline on top. The
        /// outline path is rebuilt here from the shape's parts.
        /// </summary>
        private void DrawAutoShape(FilledObject pFilledObject, Graphics pGraphics, float pZoomX, bool pIsHighQuality)
        {
            // The fill and the text background swap depend on the FillColor property being
            // present, not on its value.
            bool lShouldPaintBackground = pFilledObject.Properties.ContainsKey(PropertyTypes.FillColor);
            using (Brush lBackgroundBrush = CreateBackgroundBrush(pFilledObject))
            {
                using (var lPath = new GraphicsPath())
                {
                    // Uses float.MinValue as a sentinel meaning no segment has been added yet.
                    var lLastPoint = new PointF(float.MinValue, float.MinValue);
                    if (lShouldPaintBackground)
                    {
                        FillFigure(pFilledObject, pGraphics, lBackgroundBrush);
                    }

                    foreach (FilledObjectPart lPart in pFilledObject.Parts)
                    {
                        if (lPart is AbstractLine)
                        {
                            var lLine = lPart as AbstractLine;
                            // Segments that don't start where the previous one ended open a new
                            // figure, so GDI+ doesn't join them with a connecting line. For
                            // example, after (0,0)-(10,0), a segment (20,0)-(30,0) starts a new
                            // figure.
                            if (lLastPoint.X == float.MinValue)
                            {
                                lLastPoint = new PointF(lLine.Point2.X, lLine.Point2.Y);
                            }
                            else if ((lLastPoint.X != lLine.Point1.X) || (lLastPoint.Y != lLine.Point1.Y))
                            {
                                // need this stuff in order to draw shit
                                lPath.StartFigure();
                            }
                            lPath.AddLine(lLine.Point1, lLine.Point2);
                            lLastPoint.X = lLine.Point2.X;
                            lLastPoint.Y = lLine.Point2.Y;
                        }
                        else if (lPart is BezierSpline2D)
                        {
                            var lBezier = lPart as BezierSpline2D;
                            if (lLastPoint.X == float.MinValue)
                            {
                                lLastPoint = new PointF(lBezier.Point2.X, lBezier.Point2.Y);
                            }
                            else if ((lLastPoint.X != lBezier.Point1.X) || (lLastPoint.Y != lBezier.Point1.Y))
                            {
                                // need this stuff in order to draw shit
                                lPath.StartFigure();
                            }
                            lPath.AddBezier(lBezier.Point1, lBezier.Control1, lBezier.Control2, lBezier.Point2);
                            lLastPoint.X = lBezier.Point2.X;
                            lLastPoint.Y = lBezier.Point2.Y;
                        }
                        else if (lPart is AbstractEllipse)
                        {
                            // Ellipses don't update the last point, so a line after an ellipse is
                            // checked against the segment before the ellipse.
                            var lEllipse = lPart as AbstractEllipse;
                            lPath.AddEllipse(lEllipse.Point1.X, lEllipse.Point1.Y,
                                             lEllipse.Point2.X - lEllipse.Point1.X,
                                             lEllipse.Point2.Y - lEllipse.Point1.Y);
                        }
                    }
                    if (lShouldPaintBackground && (pFilledObject).Path.PathData.Points.Length > 0)
                    {
                        // cast from Transparent RGBA bug
                        Color lBgColor = BgColor;
                        // While the text draws, BgColor is swapped for the opaque fill RGB, so the
                        // text bitmap is rendered against the shape's fill. The original BgColor
                        // is restored right after.
                        var lSolidBrush = (SolidBrush) lBackgroundBrush;
                        BgColor = Color.FromArgb(lSolidBrush.Color.R, lSolidBrush.Color.G, lSolidBrush.Color.B);
                        DrawText(pFilledObject, pGraphics, pZoomX, pIsHighQuality);
                        BgColor = lBgColor;
                    }
                    else
                    {
                        DrawText(pFilledObject, pGraphics, pZoomX, pIsHighQuality);
                    }

                    // The path is built in local units and mapped to device space only now, after
                    // the text has drawn.
                    lPath.Transform(WorldTransform);
                    try
                    {
                        using (Pen lPen = CreatePen(pFilledObject, pZoomX))
                        {
                            pGraphics.DrawPath(lPen, lPath);
                        }
                    }
                    catch (OutOfMemoryException exc)
                    {
                        // A path GDI+ can't draw is reported, and the shape is left without its
                        // outline.
                        ExceptionService.Instance.HandleException("Unable to draw a path.", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Paints over an eraser's path in the opaque background color with round joins and caps.
        /// An eraser without lines draws nothing.
        /// </summary>
        private void DrawEraser(Eraser pEraser, Graphics pGraphics, int pPenWidth)
        {
            if (pEraser.Lines.Count == 0)
            {
                return;
            }

            // The segments are chained by taking each start point plus the final end point. For
            // example, A-B and B-C give A, B, C. This assumes each segment starts where the
            // previous one ended.
            var lPoints = new List<PointF>();
            foreach (AbstractLine lLine in pEraser.Lines)
            {
                lPoints.Add(lLine.Point1);
            }
            AbstractLine lLastLine = pEraser.Lines[pEraser.Lines.Count - 1];
            lPoints.Add(lLastLine.Point2);

            PointF[] lPointsArray = lPoints.ToArray();
            WorldTransform.TransformPoints(lPointsArray);
            // cast from Transparent RGBA bug
            var lColor = Color.FromArgb(BgColor.R, BgColor.G, BgColor.B);
            // The points are already in device space, so the width is in pixels and is not scaled
            // by WorldTransform.
            using (Pen lPen = new Pen(lColor, (float)pPenWidth))
            {
                lPen.LineJoin = LineJoin.Round;
                lPen.StartCap = LineCap.Round;
                lPen.EndCap = LineCap.Round;
                pGraphics.DrawLines(lPen, lPointsArray);
            }
        }

        /// <summary>
        /// Draws a picture centered on its local origin at its pixel size, through a cached resized
        /// bitmap. It uses a straight copy when it can and an alpha-scaling color matrix otherwise.
        /// </summary>
        private void DrawImage(ImageObject imageObject, Graphics graphics, bool drawToImage)
        {
            // With zoom 0 the image is not drawn and its on-view region is not updated.
            if ((imageObject.Image == null) || (Zoom == 0))
            {
                return;
            }

            Size size = imageObject.Image.Size;
            // The local rectangle is centered on the origin. For example, a 200×100 image spans
            // (-100,-50) to (100,50).
            var lRectangle = new Rectangle(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            // The on-view region is updated before the animation and size checks, so the image
            // keeps its on-view region even when it isn't painted.
            imageObject.SetImageRegionOnView(lRectangle, WorldTransform);

            if ((imageObject != null) && imageObject.IsAnimated && !m_AnimationFlg)
            {
                return;
            }

            // Skips images whose diagonal projects to 0.1 pixel or less on either axis.
            if (!CanDrawObjectTo(lRectangle))
            {
                return;
            }

            Image lImageToDraw = GetImageToDraw(imageObject);
            float lTransparency = GetTransparency(imageObject);

            GraphicsState graphicsState = graphics.Save();
            try
            {
                graphics.Transform = WorldTransform;
                // QualityAlways switches to bilinear filtering; otherwise nearest-neighbor is
                // used.
                graphics.InterpolationMode = imageObject.QualityAlways ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The unscaled fast path needs full opacity, a cached bitmap at the original pixel
                // size and drawToImage set.
                if (lTransparency == 0 && lImageToDraw.Size == size && drawToImage != false)
                {
                    graphics.DrawImageUnscaled(lImageToDraw, lRectangle.X, lRectangle.Y);
                }
                else
                {
                    using (var attributes = new ImageAttributes())
                    {
                        // The fourth row scales alpha by 1 - transparency/255. For example, a
                        // transparency of 51 leaves 80% of each pixel's alpha.
                        attributes.SetColorMatrix(new ColorMatrix(new[]
                                                                      {
                                                                          new[] {1f, 0, 0, 0f, 0},
                                                                          new[] {0, 1f, 0, 0f, 0},
                                                                          new[] {0, 0, 1f, 0f, 0},
                                                                          new[] {0, 0, 0, 1f - lTransparency/255f, 0},
                                                                          new[] {0, 0, 0, 0f, 1f}
                                                                      }), ColorMatrixFlag.Default,
                                                  ColorAdjustType.Bitmap);
                        try
                        {
                            graphics.DrawImage(lImageToDraw, lRectangle, 0, 0, lImageToDraw.Width,
                                               lImageToDraw.Height, GraphicsUnit.Pixel, attributes);
                        }
                        catch (ExternalException exc)
                        {
                            // A GDI+ drawing failure inside the transparent path is reported and
                            // swallowed.
                            ExceptionService.Instance.HandleException("Unable to draw an image.", exc);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any other failure is reported and then rethrown to the caller. The finally block
                // still restores the Graphics state.
                ExceptionService.Instance.HandleException("Unable to draw an image.", exc);
                throw;
            }
            finally
            {
                graphics.Restore(graphicsState);
            }
        }

        /// <summary>
        /// Maps the rectangle's top-left and bottom-right corners to the device and requires more
        /// than 0.1 unit of spread on both axes.
        /// </summary>
        private bool CanDrawObjectTo(Rectangle rectangle)
        {
            var points = new[]
                        {
                            new PointF(rectangle.Left, rectangle.Top),
                            new PointF(rectangle.Right, rectangle.Bottom)
                        };
            WorldTransform.TransformPoints(points);
            return Math.Abs(points[0].X - points[1].X) > 0.1f && Math.Abs(points[0].Y - points[1].Y) > 0.1f;
        }

        /// <summary>
        /// Draws a text bitmap into the destination rectangle with its alpha scaled by 1 -
        /// transparency/255, the same matrix DrawImage uses.
        /// </summary>
        private static void DrawImageWithText(Image pImage, Graphics pGraphics, Rectangle pDestRect, float pTransparency)
        {
            float[][] colorMatrixElements = new[]
                                        {
                                            new[] {1f, 0, 0, 0f, 0},
                                            new[] {0, 1f, 0, 0f, 0},
                                            new[] {0, 0, 1f, 0f, 0},
                                            new[] {0, 0, 0, 1f - pTransparency/255f, 0},
                                            new[] {0, 0, 0, 0f, 1f}
                                        };
            using (var lImageAttributes = new ImageAttributes())
            {
                lImageAttributes.SetColorMatrix(new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default,
                                                ColorAdjustType.Bitmap);
                pGraphics.DrawImage(pImage, pDestRect, 0, 0, pImage.Width,
                                    pImage.Height, GraphicsUnit.Pixel, lImageAttributes);
            }
        }

        /// <summary>
        /// A line with no geometry draws nothing. Otherwise both ends are mapped to device space
        /// and drawn with the caller's pen.
        /// </summary>
        private void DrawLine(Line pLine, Graphics pGraphics, Pen pPen)
        {
            AbstractLine lAbstractLine = pLine.AbstractLine;
            if (lAbstractLine != null)
            {
                PointF[] lPoints = new PointF[] { lAbstractLine.Point1, lAbstractLine.Point2 };
                WorldTransform.TransformPoints(lPoints);
                pGraphics.DrawLine(pPen, lPoints[0], lPoints[1]);
            }
        }

        /// <summary>
        /// Draws the link icon at fixed pixel size, centered on its device position.
        /// </summary>
        private void DrawLink(ObjectWithProperties pObject, Graphics pGraphics)
        {
            Image lLinkImage = GetImageForLink(pObject.Link);
            PointF lLinkIconPosition = pObject.GetLinkIconWorldPosition(WorldTransform,
                                                                        GlobalSettings.MarkerROI / Zoom);

            var lWorldMatrix = pGraphics.Transform;
            // The transform is reset because the icon position is already in device units; the
            // caller's transform is put back after drawing.
            pGraphics.ResetTransform();
            pGraphics.DrawImageUnscaled(lLinkImage, (int)(lLinkIconPosition.X - lLinkImage.Width / 2d),
                                        (int)(lLinkIconPosition.Y - lLinkImage.Height / 2d));
            pGraphics.Transform = lWorldMatrix;
        }

        /// <summary>
        /// Chooses the icon for a link kind. Page-like targets and unknown kinds use the page icon.
        /// </summary>
        private Image GetImageForLink(Link link)
        {
            switch (link.LinkType)
            {
                case LinkType.Attachment:
                    // Attachment links must carry an Attachment. File attachments use the
                    // attachment icon; other attachments use the web icon.
                    var lAttachment = (Attachment)link.LinkObject;
                    if (lAttachment.AttachmentType == AttachmentType.File)
                    {
                        return m_LinkAtt;
                    }
                    return m_LinkWeb;
                case LinkType.Bookmark:
                case LinkType.Page:
                case LinkType.Pages:
                case LinkType.Query:
                case LinkType.Text:
                    return m_LinkPage;
                case LinkType.ShortCut:
                    return m_LinkShortCut;
                case LinkType.Web:
                    return m_LinkWeb;
                case LinkType.AudioPaused:
                    return m_AudioPaused;
                case LinkType.AudioPlaying:
                    return m_AudioPlaying;
                default:
                    return m_LinkPage;
            }
        }

        /// <summary>
        /// Places the live media control over the object's area on screen instead of painting the
        /// media, and paints a gray box for a failed Flash control.
        /// </summary>
        private void DrawMediaObject(BaseMediaObject pMediaObject, Graphics pGraphics)
        {
            PointF lPosition;
            PointF lScale;
            float lAngle;
            try
            {
                // Only the translation and scale of WorldTransform are used. The angle is read but
                // not applied, so the control stays axis-aligned.
                MathHelper.DecomposeMatrix(WorldTransform, out lPosition, out lScale, out lAngle);
                
                // Example: a 320×240 frame at scale 0.5 gives 160×120. Centered on (400,300), its
                // top-left is (320,240).
                var lSize = new SizeF(pMediaObject.Frame.Width * lScale.X, pMediaObject.Frame.Height * lScale.Y);
                var lLocation = new Point(
                    (int)(lPosition.X - lSize.Width / 2f),
                    (int)(lPosition.Y - lSize.Height / 2f));
                var lRenderedSize = Size.Ceiling(lSize);
                // Rounding up, plus a floor of 1 pixel, keeps the control size valid for a tiny
                // frame.
                if (lRenderedSize.Width == 0) lRenderedSize.Width = 1;
                if (lRenderedSize.Height == 0) lRenderedSize.Height = 1;

                bool lnReset = false;
                IMediaControl lControl = pMediaObject.MediaControl;
                Control lMediaControl = lControl.Control;
                // The control is moved or resized, and refreshed, only when its placement changes,
                // so an unchanged control isn't repainted on every pass.
                if (lMediaControl.Location != lLocation)
                {
                    lMediaControl.Location = lLocation;
                    lnReset = true;
                }
                if (lMediaControl.Size != lRenderedSize)
                {
                    lMediaControl.Size = lRenderedSize;
                    lnReset = true;
                }

                // The gray box is painted at the control's device location as a placeholder.
                if (pMediaObject is Flash && lControl.HasError)
                {
                    pGraphics.FillRectangle(Brushes.Gray, lLocation.X, lLocation.Y, lRenderedSize.Width, lRenderedSize.Height);
                }

                if (lnReset)
                {
                    lMediaControl.Refresh();
                }
            }
            catch (Exception exc)
            {
                // Placement failures are reported and swallowed, so one bad control doesn't stop
                // the page.
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
            }
        }

        /// <summary>
        /// Paints a shade in device space: for the around-rectangle kind, a filled polygon over the
        /// shade region, then optionally the shade icon at fixed pixel size.
        /// </summary>
        private void DrawShade(Graphics graphics, ObjectWithProperties shadedObject, bool shouldDrawIcons)
        {
            // The caller's transform is saved and cleared because the shade points and the icon
            // position are already mapped through WorldTransform; the finally block puts it back.
            Matrix readyWorldTransform = graphics.Transform;
            graphics.ResetTransform();
            try
            {
                if (shadedObject.Shade.ShadeType == ShadeType.AroundRectangle)
                {
                    var lShadeRegionPoints = shadedObject.GetShadeRegionLocalPoints();
                    WorldTransform.TransformPoints(lShadeRegionPoints);
                    using (var lPathGraphics = new GraphicsPath())
                    {
                        lPathGraphics.AddLines(lShadeRegionPoints);
                        // Closing the figure joins the last shade point back to the first before
                        // filling.
                        lPathGraphics.CloseFigure();
                        using (var lBrush = new SolidBrush(shadedObject.Shade.ShadeColor))
                        {
                            graphics.FillPath(lBrush, lPathGraphics);
                        }
                    }
                }

                // The icon is drawn for every shade type except None, and only when icons are
                // requested.
                if (shouldDrawIcons && shadedObject.Shade.ShadeType != ShadeType.None)
                {
                    var shadeIconPosition = shadedObject.GetShadeIconWorldPosition(WorldTransform, GlobalSettings.MarkerROI / Zoom);
                    graphics.DrawImageUnscaled(m_Shade, (int)(shadeIconPosition.X - m_Shade.Width / 2f),
                        (int)(shadeIconPosition.Y - m_Shade.Height / 2f));
                }
            }
            finally
            {
                graphics.Transform = readyWorldTransform;
            }
        }

        /// <summary>
        /// Fills one triangle per edge of the shade region, each pointing to the midpoint of points
        /// 0 and 2, in cycling colors so each edge of the region can be told apart. Assumes at
        /// least three points.
        /// </summary>
        private void DebugShade(Graphics graphics, ObjectWithProperties shadedObject)
        {
            if (shadedObject.Shade.ShadeType == ShadeType.AroundRectangle)
            {
                var points = shadedObject.GetShadeRegionLocalPoints();
                WorldTransform.TransformPoints(points);
                var brushes = new[]
                                          {
                                              Brushes.Red, Brushes.Green, Brushes.Blue, Brushes.Gray, Brushes.HotPink,
                                              Brushes.Honeydew
                                          };
                // Points 0 and 2 are treated as opposite corners, so their midpoint is the
                // region's center for a rectangle.
                var midPoint = new PointF((points[0].X + points[2].X) / 2f, (points[0].Y + points[2].Y) / 2f);

                for (int index = 0; index < points.Length; index++)
                {
                    var path = new GraphicsPath();
                    path.StartFigure();
                    path.AddLine(points[(index + 1) % points.Length], points[index]);
                    path.AddLine(points[index], midPoint);
                    path.AddLine(midPoint, points[(index + 1) % points.Length]);
                    path.CloseFigure();
                    graphics.FillPath(brushes[index % brushes.Length], path);
                    path.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws an object's rich text from a cached bitmap clipped to the page. The bitmap is
        /// rebuilt first when the view has changed.
        /// </summary>
        private void DrawText(BaseObjectWithText pObjectWithText, Graphics pGraphics, float pZoomX, bool pIsHighQuality)
        {
            if (pObjectWithText.AbstractTextualObject == null)
            {
                return;
            }
            // WorldTransform is cloned so the text-only scaling below is undone in the finally
            // block and doesn't affect the outline drawn afterward.
            Matrix lOldWorldTransform = WorldTransform.Clone();
            try
            {
                float scaleX = pObjectWithText.AbstractTextualObject.HFlipped ? -1 : 1;
                float scaleY = pObjectWithText.AbstractTextualObject.VFlipped ? -1 : 1;
                // The text rectangle is measured in scaled units, so dividing by |Scale| keeps
                // glyphs from being stretched twice; the ±1 factors reapply the text's own flips.
                WorldTransform.Scale(scaleX / Math.Abs(pObjectWithText.Scale.X),scaleY / Math.Abs(pObjectWithText.Scale.Y));
                Rectangle lTextBoxRect = GetRectangleToRenderTextTo(pObjectWithText);
                // Without a page, the whole text box counts as visible.
                Rectangle lTextVisibleRect = Page != null ? Rectangle.Round(GetTextVisibleImageRectangle(pObjectWithText, Page)) : lTextBoxRect;

                // получить координаты точек не трансформированных а потом трансформировать
                Point[] lventualCoordinates;
                // Maps the box origin and the visible origin into one frame: a shift by minus half
                // the frame runs first (Matrix operations prepend by default), then the ancestors'
                // scales, then the object's scale signs.
                using (var lNewRevertedMatrix = new Matrix())
                {
                    lNewRevertedMatrix.Scale((float)Math.Sign(pObjectWithText.Scale.X), (float)Math.Sign(pObjectWithText.Scale.Y));
                    for (ObjectWithProperties lParent = pObjectWithText.Parent; !(lParent == null || lParent is Page); lParent = lParent.Parent)
                    {
                        lNewRevertedMatrix.Scale(lParent.Scale.X, lParent.Scale.Y);
                    }

                    lNewRevertedMatrix.Translate(-pObjectWithText.Frame.Width / 2f, -pObjectWithText.Frame.Height / 2f);
                    lventualCoordinates = new[] { lTextBoxRect.Location, lTextVisibleRect.Location, new Point(lTextVisibleRect.Right, lTextVisibleRect.Bottom) };
                    lNewRevertedMatrix.TransformPoints(lventualCoordinates);
                }

                // The location is the offset of the visible part inside the full box. When the
                // whole box is visible, both origins coincide and the offset is (0,0).
                var lScaledDrawRect = new Rectangle(
                Math.Abs(lventualCoordinates[0].X) - Math.Abs(lventualCoordinates[1].X),
                Math.Abs(lventualCoordinates[0].Y) - Math.Abs(lventualCoordinates[1].Y),
                lTextVisibleRect.Width,
                lTextVisibleRect.Height);
                UpdateTextBitmaps(pObjectWithText, pZoomX, lScaledDrawRect);

                Matrix lOldMatrix = pGraphics.Transform;
                try
                {
                    // The bitmap is drawn under the text-adjusted WorldTransform, and the Graphics
                    // transform is put back afterward.
                    pGraphics.Transform = WorldTransform;
                    if (!lTextVisibleRect.IsEmpty)
                    {
                        // The caller picks high or low quality. Both bitmaps are kept up to date
                        // together in UpdateTextBitmaps.
                        Bitmap lBmpToDraw = pIsHighQuality ? pObjectWithText.HQBitmap : pObjectWithText.LQBitmap;
                        DrawImageWithText(lBmpToDraw, pGraphics, lTextVisibleRect, GetTransparency(pObjectWithText));
                    }
                }
                finally
                {
                    pGraphics.Transform = lOldMatrix;
                }
            }
            finally
            {
                WorldTransform.Reset();
                WorldTransform.Multiply(lOldWorldTransform);
                lOldWorldTransform.Dispose();
            }
        }

        /// <summary>
        /// Returns the part of the text box inside the page, in the text's scaled local units. The
        /// result is empty when they don't overlap, and DrawText then skips the draw.
        /// </summary>
        private RectangleF GetTextVisibleImageRectangle(BaseObjectWithText pObjectWithText, Page pPage)
        {
            AbstractRectangle pageBorders = pPage.GetBounds();
            // If the page rectangle is centered on the origin, mirroring X gives the other two
            // corners. For example, (-w/2,-h/2), (w/2,-h/2), (w/2,h/2) and (-w/2,h/2).
            var pageBordersPoints = new[]
                                    {
                                        pageBorders.Point1,
                                        new PointF(pageBorders.Point1.X*-1, pageBorders.Point1.Y),
                                        pageBorders.Point2,
                                        new PointF(pageBorders.Point2.X*-1, pageBorders.Point2.Y),
                                        pObjectWithText.Position
                                    };

            Matrix worldMatrix = pObjectWithText.GetGlobalTransformMatrix();
            var objectLocalMatrix = new Matrix();
            try
            {
                // Combines the world offset, each ancestor's inverse scale and negated angle, and
                // the object's negated angle and flipped scale signs, to carry the page corners
                // into the object's frame.
                objectLocalMatrix.Scale(Math.Sign(pObjectWithText.Scale.X)*-1, Math.Sign(pObjectWithText.Scale.Y)*-1);
                objectLocalMatrix.Rotate(-pObjectWithText.Angle);

                for (ObjectWithProperties parent = pObjectWithText.Parent; parent != null && !(parent is Page); parent = parent.Parent)
                {
                    objectLocalMatrix.Scale(1 / parent.Scale.X, 1 / parent.Scale.Y);
                    objectLocalMatrix.Rotate(-parent.Angle);
                }

                objectLocalMatrix.Translate(worldMatrix.OffsetX, worldMatrix.OffsetY);
                objectLocalMatrix.TransformPoints(pageBordersPoints);
            }
            finally
            {
                objectLocalMatrix.Dispose();
            }

            // The four transformed corners form the page outline, and its axis-aligned box is used
            // as the mask.
            var lUnhideableArea = new GraphicsPath();
            lUnhideableArea.AddLine(pageBordersPoints[0], pageBordersPoints[1]);
            lUnhideableArea.AddLine(pageBordersPoints[1], pageBordersPoints[2]);
            lUnhideableArea.AddLine(pageBordersPoints[2], pageBordersPoints[3]);
            lUnhideableArea.AddLine(pageBordersPoints[3], pageBordersPoints[0]);

            RectangleF lVisibleMask = lUnhideableArea.GetBounds();
            lUnhideableArea.Dispose();
            Rectangle lTextBoxRect = GetRectangleToRenderTextTo(pObjectWithText);
            // Intersect leaves an empty rectangle when the text box lies entirely off the page.
            lVisibleMask.Intersect(lTextBoxRect);

            return lVisibleMask;
        }

        /// <summary>
        /// Fills a shape's stored path in the given brush. It copies the path first, so mapping it
        /// to device space leaves the object's own path unchanged.
        /// </summary>
        private void FillFigure(FilledObject pFilledObject, Graphics pGraphics, Brush pBackgroundBrush)
        {
            if (pFilledObject.Path.PathData.Points.Length > 0)
            {
                using (var lPathGraphics = new GraphicsPath(pFilledObject.Path.PathPoints, pFilledObject.Path.PathTypes))
                {
                    lPathGraphics.Transform(WorldTransform);
                    pGraphics.FillPath(pBackgroundBrush, lPathGraphics);
                }
            }
        }

        /// <summary>
        /// Returns the text box in scaled local units, swapping and negating the ends of flipped
        /// axes so left stays below right.
        /// </summary>
        private static Rectangle GetRectangleToRenderTextTo(BaseObjectWithText pObjectWithText)
        {
            var abstractTextualObject = pObjectWithText.AbstractTextualObject;
            // Example: HFlipped with Point1.X = -10 and Point2.X = 30 gives left -30 and right 10;
            // with Scale.X = 2 that becomes -60 to 20.
            var textRectangleVerticalPoints = new PointF(
                abstractTextualObject.HFlipped ? -abstractTextualObject.Point2.X : abstractTextualObject.Point1.X,
                abstractTextualObject.VFlipped ? -abstractTextualObject.Point2.Y : abstractTextualObject.Point1.Y);
            var textRectangleHorisontalPoints = new PointF(
                abstractTextualObject.HFlipped ? -abstractTextualObject.Point1.X : abstractTextualObject.Point2.X,
                abstractTextualObject.VFlipped ? -abstractTextualObject.Point1.Y : abstractTextualObject.Point2.Y);
            PointF scale = pObjectWithText.Scale;
            int scaledLeft = (int) Math.Round(textRectangleVerticalPoints.X*Math.Abs(scale.X));
            int scaledTop = (int) Math.Round(textRectangleVerticalPoints.Y*Math.Abs(scale.Y));
            int scaledRight = (int) Math.Round(textRectangleHorisontalPoints.X*Math.Abs(scale.X));
            int scaledBottom = (int) Math.Round(textRectangleHorisontalPoints.Y*Math.Abs(scale.Y));
            return Rectangle.FromLTRB(scaledLeft, scaledTop, scaledRight, scaledBottom);
        }

        /// <summary>
        /// Returns the RTF with font sizes multiplied by the combined X scale of the ancestors,
        /// because the object's own scale is already in the text box size. Null input or missing
        /// text throws.
        /// </summary>
        private static string GetScaledText(BaseObjectWithText pObjectWithText)
        {
            if (pObjectWithText == null)
            {
                throw new ArgumentNullException("pObjectWithText");
            }
            if (pObjectWithText.AbstractTextualObject == null)
            {
                throw new ArgumentException("pObjectWithText.AbstractTextualObject is null", "pObjectWithText");
            }

            float lLocalScaleX = pObjectWithText.Scale.X;

            float lOverallScaleX = pObjectWithText.Scale.X;
            // Only X scales are combined, so font size follows horizontal scaling alone.
            for (ObjectWithProperties lParent = pObjectWithText.Parent; !(lParent == null || lParent is Page); lParent = lParent.Parent)
            {
                lOverallScaleX = lOverallScaleX * lParent.Scale.X;
            }

            // Example: local scale 2 and a parent at 1.5 give an overall scale of 3, so fonts grow
            // by |3/2| = 1.5.
            string text = RTFFormater.IncreaseFontSize(pObjectWithText.AbstractTextualObject.RTFText, Math.Abs(lOverallScaleX / lLocalScaleX));
            return text;
        }

        /// <summary>
        /// Measures the device-pixel size of a local rectangle by mapping its corners through
        /// WorldTransform. The object's and ancestors' flips and rotations are prepended, so the
        /// size is taken along the text's own axes.
        /// </summary>
        private Size GetTextSizeAfterScaling(BaseObjectWithText pObjectWithText, RectangleF pTextRect)
        {
            PointF lLocalScale = pObjectWithText.Scale;
            var lNewPnt = new[]
                              {
                                  new PointF(0,0),
                                  new PointF(pTextRect.Width,pTextRect.Height)
                              };
            Matrix m2 = WorldTransform.Clone();
            try
            {
                m2.Scale(Math.Sign(lLocalScale.X), Math.Sign(lLocalScale.Y));
                m2.Rotate(-pObjectWithText.Angle);
                for (ObjectWithProperties lParent = pObjectWithText.Parent; !(lParent == null || lParent is Page); lParent = lParent.Parent)
                {
                    m2.Scale(Math.Sign(lParent.Scale.X), Math.Sign(lParent.Scale.Y));
                    m2.Rotate(-lParent.Angle);
                }
                // Centering the rectangle on the origin before mapping mirrors how the text box
                // sits around the object's center.
                m2.Translate(-pTextRect.Width / 2f, -pTextRect.Height / 2f);
                m2.TransformPoints(lNewPnt);
            }
            finally
            {
                m2.Dispose();
            }
            // Corners are sorted so flips still give positive sizes, and the floor below keeps at
            // least a 1×1 bitmap.
            int left = (int)Math.Min(lNewPnt[0].X, lNewPnt[1].X);
            int top = (int)Math.Min(lNewPnt[0].Y, lNewPnt[1].Y);
            int right = (int)Math.Max(lNewPnt[0].X, lNewPnt[1].X);
            int bottom = (int)Math.Max(lNewPnt[0].Y, lNewPnt[1].Y);
            if (right - left < 1)
            {
                right = left + 1;
            }
            if (bottom - top < 1)
            {
                bottom = top + 1;
            }
            return Rectangle.FromLTRB(left, top, right, bottom).Size;
        }

        /// <summary>
        /// Returns the Transparency property, or 0 (fully opaque) when it is absent.
        /// </summary>
        private static float GetTransparency(ObjectWithProperties pObject)
        {
            AbstractPropertyValue lColor = pObject.Properties[PropertyTypes.Transparency];
            if (lColor != null)
            {
                return ((TransparencyPropertyValue)lColor).Transparency;
            }
            return 0;
        }

        /// <summary>
        /// Decides whether the cached image bitmap must be rebuilt for the new target size. A
        /// missing cache always needs one.
        /// </summary>
        private static bool IsNeedToUpdateStoredBitmap(ImageObject imageObject, Size size)
        {
            Bitmap storedBitmap = imageObject.StoredBitmapToDraw;
            if (storedBitmap == null)
            {
                return true;
            }
            if (!imageObject.QualityAlways)
            {
                // Without QualityAlways, the cache is reused until the target exceeds it by more
                // than 33%. For example, with a cache 300 pixels wide, 399 is still reused and 400
                // triggers a rebuild.
                return (storedBitmap.Width * 1.33f) < size.Width || (storedBitmap.Height * 1.33f) < size.Height;
            }
            // With QualityAlways, any size change rebuilds the cache.
            return storedBitmap.Size != size;
        }

        /// <summary>
        /// The text bitmaps are rebuilt when the view hash changes or either bitmap is missing.
        /// </summary>
        private static bool IsNeedToUpdateTextBitmaps(BaseObjectWithText pObjectWithText, int pNewHashCode)
        {
            return pObjectWithText.HashCode != pNewHashCode || pObjectWithText.HQBitmap == null || pObjectWithText.LQBitmap == null;
        }

        /// <summary>
        /// Sets the start and end caps from the line-end properties. None and unknown values give
        /// round caps, Straight gives flat caps, and the rest use the shared custom caps.
        /// </summary>
        private static void SetPenLineCaps(LineEndPropertyValues pStart, LineEndPropertyValues pEnd, Pen pPen)
        {
            switch (pStart)
            {
                case LineEndPropertyValues.None:
                    pPen.StartCap = LineCap.Round;
                    break;
                case LineEndPropertyValues.Diamond:
                    pPen.CustomStartCap = m_DiamondLineCap;
                    break;
                case LineEndPropertyValues.Triangle:
                    pPen.CustomStartCap = m_ArrowLineCap;
                    break;
                case LineEndPropertyValues.Round:
                    pPen.CustomStartCap = m_RoundLineCap;
                    break;
                case LineEndPropertyValues.Square:
                    pPen.CustomStartCap = m_SquareLineCap;
                    break;
                case LineEndPropertyValues.Straight:
                    pPen.StartCap = LineCap.Flat;
                    break;
                case LineEndPropertyValues.Arrow:
                    pPen.CustomStartCap = m_SimpleArrowLineCap;
                    break;
                default:
                    pPen.StartCap = LineCap.Round;
                    break;
            }
            switch (pEnd)
            {
                case LineEndPropertyValues.None:
                    pPen.EndCap = LineCap.Round;
                    break;
                case LineEndPropertyValues.Diamond:
                    pPen.CustomEndCap = m_DiamondLineCap;
                    break;
                case LineEndPropertyValues.Triangle:
                    pPen.CustomEndCap = m_ArrowLineCap;
                    break;
                case LineEndPropertyValues.Round:
                    pPen.CustomEndCap = m_RoundLineCap;
                    break;
                case LineEndPropertyValues.Square:
                    pPen.CustomEndCap = m_SquareLineCap;
                    break;
                case LineEndPropertyValues.Straight:
                    pPen.EndCap = LineCap.Flat;
                    break;
                case LineEndPropertyValues.Arrow:
                    pPen.CustomEndCap = m_SimpleArrowLineCap;
                    break;
                default:
                    pPen.EndCap = LineCap.Round;
                    break;
            }
        }

        /// <summary>
        /// Returns the bitmap to draw for an image. Animated images always use the original so
        /// their frames keep advancing; others use a cache sized for the current zoom.
        /// </summary>
        private Image GetImageToDraw(ImageObject imageObject)
        {
            if (imageObject.IsAnimated)
            {
                return imageObject.Image;
            }
            var newSize = GetRenderedImageSize(imageObject);
            if (IsNeedToUpdateStoredBitmap(imageObject, newSize))
            {
                // The old cache is disposed unless it is the original image, which
                // CreateNewStoredBitmap returns as is when no downscale is needed.
                if (imageObject.StoredBitmapToDraw != null && (imageObject.StoredBitmapToDraw != imageObject.Image))
                {
                    imageObject.StoredBitmapToDraw.Dispose();
                }
                imageObject.StoredBitmapToDraw = CreateNewStoredBitmap(imageObject, newSize);
            }
            return imageObject.StoredBitmapToDraw;
        }

        /// <summary>
        /// Builds the cache bitmap. Metafiles are rasterized first; non-metafile images are cast to
        /// Bitmap. Images are only ever shrunk here, never enlarged.
        /// </summary>
        private static Bitmap CreateNewStoredBitmap(ImageObject imageObject, Size newSize)
        {
            Bitmap imageToDrawFrom;
            Metafile metafile = imageObject.Image as Metafile;
            if (metafile != null)
            {
                imageToDrawFrom = ConvertMetafileToBitmap(metafile);
            }
            else
            {
                imageToDrawFrom = (Bitmap) imageObject.Image;
            }
            // When the target is larger on either axis, the unscaled source is returned, and the
            // final DrawImage call does the enlarging.
            if (newSize.Width > imageToDrawFrom.Width || newSize.Height > imageToDrawFrom.Height)
            {
                return imageToDrawFrom;
            }
            var resizedBitmap = new Bitmap(newSize.Width, newSize.Height);
            using (Graphics graphics = Graphics.FromImage(resizedBitmap))
            {
                // The bitmap is cleared to transparent so transparent source areas stay
                // transparent after resampling.
                graphics.Clear(Color.Transparent);
                graphics.InterpolationMode = imageObject.QualityAlways ? InterpolationMode.HighQualityBilinear : InterpolationMode.Bilinear;
                graphics.DrawImage(imageToDrawFrom, 0, 0, newSize.Width, newSize.Height);
            }
            if (metafile != null)
            {
                imageToDrawFrom.Dispose();
            }
            return resizedBitmap;
        }

        /// <summary>
        /// Rasterizes a metafile so its longer side is 800 pixels, keeping its aspect ratio.
        /// </summary>
        private static Bitmap ConvertMetafileToBitmap(Metafile metafile)
        {
            float k;
            if (metafile.Height >= metafile.Width)
            {
                // Example: 1600×400 gives k = 0.5 and a 800×200 bitmap; each side is at least 1
                // pixel.
                k = 800f/metafile.Height;
            }
            else
            {
                k = 800f/metafile.Width;
            }

            var lWidth = Math.Max((int) (metafile.Width*k), 1);
            var lHeight = Math.Max((int)(metafile.Height * k), 1);
            var bitMap = new Bitmap(lWidth, lHeight);
            using (Graphics graphics = Graphics.FromImage(bitMap))
            {
                graphics.Clear(Color.Transparent);
                graphics.DrawImage(metafile, new Rectangle(0, 0, lWidth, lHeight));
            }
            return bitMap;
        }

        /// <summary>
        /// Computes the on-screen pixel size of an image: its pixel size times |own scale|, times
        /// Zoom, times every ancestor's scale up to the page.
        /// </summary>
        private Size GetRenderedImageSize(ImageObject imageObject)
        {
// ReSharper disable InconsistentNaming
            var scale_X = imageObject.Image.Width*Math.Abs(imageObject.Scale.X)*Zoom;
            var scale_Y = imageObject.Image.Height*Math.Abs(imageObject.Scale.Y)*Zoom;
// ReSharper restore InconsistentNaming
            for (ObjectWithProperties parent = imageObject.Parent; !(parent == null || parent is Page); parent = parent.Parent)
            {
                scale_X *= parent.Scale.X;
                scale_Y *= parent.Scale.Y;
            }
            // Example: 200 pixels at scale 0.5, zoom 2 and a parent at 1.5 gives 300. Negative
            // ancestor scales are made positive here, and each side is at least 1.
            return new Size(Math.Max((int) Math.Abs(scale_X), 1), Math.Max((int) Math.Abs(scale_Y), 1));
        }

        /// <summary>
        /// Re-renders an object's text into fresh HQ and LQ bitmaps when the view changes, and
        /// stores them with the new hash and visible offset on the object.
        /// </summary>
        private void UpdateTextBitmaps(BaseObjectWithText pObjectWithText, float pZoomX, Rectangle pTextVisibleRect)
        {
            // The hash mixes the object's hash code, the world X scale, the zoom, the visible
            // origin (0 treated as 1) and the visible area. Example: scale 1, zoom 1, rectangle
            // (0,0,100,50) adds 10000×2 + 5000 = 25000.
            int lNewHashCode = pObjectWithText.GetHashCode() + (int) (WorldTransform.Elements[0]*pZoomX*10000f*
                               ((pTextVisibleRect.X == 0 ? 1 : pTextVisibleRect.X) + (pTextVisibleRect.Y == 0 ? 1 : pTextVisibleRect.Y)) +
                                pTextVisibleRect.Width*pTextVisibleRect.Height);

            if (!IsNeedToUpdateTextBitmaps(pObjectWithText, lNewHashCode))
            {
                return;
            }

            // Full text box size in pixels, which the RTF renderer uses to lay out the text before
            // cutting out the visible part.
            Size lSizeAfterScaling = GetTextSizeAfterScaling(pObjectWithText,
                Rectangle.FromLTRB(
                (int)Math.Round(pObjectWithText.AbstractTextualObject.Point1.X * Math.Abs(pObjectWithText.Scale.X)),
                (int)Math.Round(pObjectWithText.AbstractTextualObject.Point1.Y * Math.Abs(pObjectWithText.Scale.Y)),
                (int)Math.Round(pObjectWithText.AbstractTextualObject.Point2.X * Math.Abs(pObjectWithText.Scale.X)),
                (int)Math.Round(pObjectWithText.AbstractTextualObject.Point2.Y * Math.Abs(pObjectWithText.Scale.Y))));

            // Rectangle is a value type, so resizing it to device pixels here changes only this
            // method's copy.
            pTextVisibleRect.Size = GetTextSizeAfterScaling(pObjectWithText, pTextVisibleRect);
            pObjectWithText.VisibleBitmapOffset = pTextVisibleRect.Location;

            Bitmap lHQBitmap = pObjectWithText.HQBitmap;
            Bitmap lLQBitmap = pObjectWithText.LQBitmap;
            
            // The previous bitmaps are disposed before they are replaced. Callers must not keep
            // references to them across an update.
            if (lHQBitmap != null) lHQBitmap.Dispose();
            lHQBitmap = new Bitmap(pTextVisibleRect.Size.Width, pTextVisibleRect.Size.Height);
            
            if (lLQBitmap != null) lLQBitmap.Dispose();
            lLQBitmap = new Bitmap(pTextVisibleRect.Size.Width, pTextVisibleRect.Size.Height);

            string lScaledText = GetScaledText(pObjectWithText);
            Color lBgColor = BgColor;
            // The background is passed to the renderer opaque.
            Color lColor = Color.FromArgb(lBgColor.R, lBgColor.G, lBgColor.B);
            m_RTFDrawer.Draw(lScaledText, pZoomX, lColor, ref lHQBitmap, ref lLQBitmap, pTextVisibleRect, lSizeAfterScaling);

            // The hash and the bitmaps are stored only after the render succeeds, so a throwing
            // render leaves the object marked as needing another update.
            pObjectWithText.HashCode = lNewHashCode;
            pObjectWithText.HQBitmap = lHQBitmap;
            pObjectWithText.LQBitmap = lLQBitmap;
        }
    }
}
