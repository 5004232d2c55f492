/*
 * Renders pages for a view through a cached off-screen GDI bitmap, and answers pointer hit tests
 * against page objects and their selection markers. OnUpdatePage and Draw paint the page into a
 * memory DC (m_HBmpDC) the size of the view. They redraw the whole page, or only the newest object
 * when CanOptimize sees the page grew by one object at its end. OnPaint and DrawSelectionRectangle
 * then blit that bitmap and draw animated objects, the selection and temporary objects on top,
 * while media objects get bitmaps built from the page objects around them. m_DocumentDrawer, its
 * WorldTransform and m_IsPaintingNow are shared state that hit tests overwrite and export methods
 * swap out and restore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Media;
using EldeVel.Model.Property;
using EldeVel.Utility;
using Win32Interop;
using static Win32Interop.Win32Types;
using Font = System.Drawing.Font;
using Pen = System.Drawing.Pen;

namespace EldeVel.Graphics
{
    using Graphics = System.Drawing.Graphics;
    using Utility = EldeVel.Model.Utility;
    using SingletonRepository = EldeVel.Model.SingletonRepository;

    /// <summary>
    /// This class encapsulates graphics operations needed for displaying and changing any kind of Interactive Object.
    /// </summary>
    public abstract partial class BaseEngine : IEngine, IDisposable
    {
        #region Fields

        /// <summary>
        /// The lock marker
        /// </summary>
        private readonly Image m_LockMarker;

        /// <summary>
        /// The ROI of the markers needed for markers hit testing.
        /// </summary>
        private readonly int m_MarkerROI;

        /// <summary>
        /// The m_MaskWidth
        /// </summary>
        private readonly int m_MaskWidth;

        /// <summary>
        /// The menu marker
        /// </summary>
        protected readonly Image m_MenuMarker;

        /// <summary>
        /// The old invalid regions
        /// </summary>
        protected readonly List<Rectangle> m_OldInvalidRegions;

        /// <summary>
        /// The 003b1 marker
        /// </summary>
        private readonly Image m_RotateFreeMarker;

        /// <summary>
        /// The 003b3 marker
        /// </summary>
        private readonly Image m_RotateLRMarker;

        /// <summary>
        /// The rotate marker
        /// </summary>
        private readonly Image m_RotateMarker;

        /// <summary>
        /// The 003b2 marker
        /// </summary>
        private readonly Image m_RotateUDMarker;

        /// <summary>
        /// The size marker
        /// </summary>
        private readonly Image m_SizeMarker;

        /// <summary>
        /// The class used for drawing a page.
        /// </summary>
        protected IDocumentDrawer m_DocumentDrawer;

        /// <summary>
        /// The HBMP
        /// </summary>
        private IntPtr m_HBmp;

        /// <summary>
        /// The HBMP DC
        /// </summary>
        protected IntPtr m_HBmpDC;

        /// <summary>
        /// The size of the HBMP
        /// </summary>
        private Size m_HBmpSize;

        /// <summary>
        /// The HOld BMP
        /// </summary>
        private IntPtr m_HOldBmp;

        /// <summary>
        /// The page which was last sent to the GFX SDK. 
        /// The most important objects (e. g. video) can be sent as a unit from this Page to the SDK.
        /// </summary>
        private List<ObjectWithProperties> m_LastPage;

        /// <summary>
        /// The m_MediaPaintClip
        /// </summary>
        protected Rectangle m_MediaPaintClip;

        /// <summary>
        /// The m_TransparentColor
        /// </summary>
        protected Color m_TransparentColor;

        /// <summary>
        /// The m_IsPaintingNow
        /// </summary>
        private bool m_IsPaintingNow;

        /// <summary>
        /// The temporary clip for delayed paint
        /// </summary>
        private Rectangle? m_TempClipForDelayedPaint;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEngine" /> class.
        /// </summary>
        protected BaseEngine()
        {
            // m_IsPaintingNow guards OnUpdatePage against reentry and makes OnPaint fall back to
            // blitting; it starts false so the first paint is free to build the bitmap.
            m_IsPaintingNow = false;
            m_MediaPaintClip = Rectangle.Empty;
            // An empty snapshot makes CanOptimize return false, so the first update after
            // construction always draws the whole page.
            m_LastPage = new List<ObjectWithProperties>();
            // An empty size differs from any real view size, so the first Draw,
            // RenderAnimatedObjects or RenderTemporaryObjects call builds the bitmap or renders
            // the page first.
            m_HBmpSize = Size.Empty;
            // Subclasses can read m_OldInvalidRegions; DrawSelectionRectangle sets it to the whole
            // view and OnUpdatePage empties it.
            m_OldInvalidRegions = new List<Rectangle>();

            CanPaint = true;
            // m_MaskWidth is added to pen widths when hit testing lines and freehand markers, so a
            // thin stroke still catches the pointer within that extra band in world units.
            m_MaskWidth = GlobalSettings.MaskWidth;
            // m_MarkerROI is the half-width, in view pixels, of the square around each marker that
            // counts as a hit; IsPointOnIcon divides it by the zoom to get a tolerance in world
            // units.
            m_MarkerROI = GlobalSettings.MarkerROI;

            // Marker icons are loaded from resources embedded beside the BaseEngine type; the
            // Bitmap constructor throws if a resource name is not found, so an absent icon stops
            // construction.
            m_RotateFreeMarker = new Bitmap(typeof(BaseEngine), "images.003b_1.ico");
            // Only the free-rotation icon is passed to RTLUtility.SetRightToLeft; the other icons
            // are used as loaded.
            RTLUtility.SetRightToLeft(m_RotateFreeMarker);
            m_RotateLRMarker = new Bitmap(typeof(BaseEngine), "images.003b_3.ico");
            m_RotateUDMarker = new Bitmap(typeof(BaseEngine), "images.003b_2.ico");
            m_MenuMarker = new Bitmap(typeof(BaseEngine), "images.menumarker.ico");
            m_RotateMarker = new Bitmap(typeof(BaseEngine), "images.rotatemarker.ico");
            m_SizeMarker = new Bitmap(typeof(BaseEngine), "images.sizemarker.ico");
            m_LockMarker = new Bitmap(typeof(BaseEngine), "images.lock.ico");

            // The drawer is created with no earlier drawer to take settings from; its Zoom is set
            // later through OnNewZoomK.
            m_DocumentDrawer = CreateDocumentDrawer(null);
        }

        #endregion Constructors

        #region Properties

        public bool CanPaint { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Lets callers see whether OnUpdatePage is currently rendering into the off-screen bitmap.
        /// </summary>
        public bool GetIsPaintingNowVal()
        {
            return m_IsPaintingNow;
        }

        /// <summary>
        /// Non-null only while OnPaint has clip areas waiting to be flushed; the value is the union
        /// of those clips in view pixels.
        /// </summary>
        public Rectangle? GetTempClipForDelayedPaintVal()
        {
            return m_TempClipForDelayedPaint;
        }

        /// <summary>
        /// Releases the drawer and the off-screen GDI bitmap and DC through Dispose(true), then
        /// tells the runtime that no finalization is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region IEngine members

        /// <summary>
        /// Invalidates the specified region of the given Graphics object.
        /// </summary>
        /// <param name="pView"></param>
        /// <param name="pPage"></param>
        /// <param name="pRegion">Region to invalidate.</param>
        public abstract void InvalidateRegion(IView pView, Page pPage,
            AbstractRectangle pRegion);

        public abstract Bitmap ToTransparentBitmap(Page pPage, int pWidth, int pHeight,
            int pOriginalWidth, int pOriginalHeight);

        /// <summary>
        /// Redraws the whole view in one step. The cached page bitmap is copied into a second
        /// memory DC, and animated objects, the selection and temporary objects are drawn there.
        /// The result is then blitted to the screen in a single copy, so the view never shows a
        /// half-drawn frame. Returns at once for a null or zero-sized view.
        /// </summary>
        public virtual void DrawSelectionRectangle(IView pControl, PointF pStart, PointF pEnd, bool pRedrawBackground,
            Page pParent)
        {
            if (pControl == null || pControl.Width <= 0 || pControl.Height <= 0) return;

            // The using disposes the world-to-view matrix assigned to the shared drawer when the
            // block ends; DrawSelectionWidgets maps marker points through this same WorldTransform
            // while it is in place.
            using (m_DocumentDrawer.WorldTransform = CreateWorldToViewTransform(pControl.Size, m_DocumentDrawer.Zoom, m_DocumentDrawer.Zoom))
            {
                var pClip = new Rectangle(0, 0, pControl.Width, pControl.Height);
                // The whole view is recorded as the one dirty area, replacing whatever was listed
                // before.
                m_OldInvalidRegions.Clear();
                m_OldInvalidRegions.Add(pClip);

                using (Graphics gfx = pControl.CreateGraphics())
                {
                    gfx.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    gfx.SmoothingMode = SmoothingMode.AntiAlias;

                    // While its HDC is out, the GDI+ surface gfx cannot be drawn on, so all
                    // drawing until ReleaseHdc goes through the clone DC.
                    IntPtr pHdc = gfx.GetHdc();
                    IntPtr pCloneHdc = Gdi32.CreateCompatibleDC(pHdc);
                    // The clone bitmap has the view's size, so the copy below and the final blit
                    // use the same rectangle starting at 0,0.
                    IntPtr pCloneBmp = Win32Utility.CreateCompatibleBitmapOverriden(pHdc, pControl.Width, pControl.Height);
                    IntPtr pOldBmp = Gdi32.SelectObject(pCloneHdc, pCloneBmp);

                    // The frame starts as a pixel-for-pixel copy of the cached page held in
                    // m_HBmpDC.
                    Gdi32.BitBlt(pCloneHdc, 0, 0, pControl.Width, pControl.Height, m_HBmpDC, 0, 0, Gdi32.SRCCOPY);

                    using (Graphics cloneGrapics = Graphics.FromHdc(pCloneHdc))
                    {
                        cloneGrapics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        cloneGrapics.SmoothingMode = SmoothingMode.AntiAlias;

                        // The call order sets stacking: animated objects go over the cached page,
                        // the selection over those, and temporary objects on top of everything.
                        RenderAnimatedObjects(pControl, pParent, cloneGrapics);

                        DrawSelection(pControl.GetSelection(), pControl.Width, pControl.Height, cloneGrapics);

                        RenderTemporaryObjects(pControl, pParent, cloneGrapics, pClip);
                    }

                    // One blit puts the finished frame on screen.
                    Gdi32.BitBlt(pHdc, 0, 0, pControl.Width, pControl.Height, pCloneHdc, 0, 0, Gdi32.SRCCOPY);

                    Gdi32.SelectObject(pCloneHdc, pOldBmp);
                    Gdi32.DeleteObject(pCloneBmp);
                    // The clone DC and its bitmap are created and released on every call; nothing
                    // from this frame is kept.
                    Gdi32.DeleteDC(pCloneHdc);

                    gfx.ReleaseHdc(pHdc);
                }
            }
        }

        /// <summary>
        /// Gets the figure at the specified point.
        /// </summary>
        /// <param name="pControl">The document view.</param>
        /// <param name="pPoint">The point.</param>
        /// <param name="pPage">The page.</param>
        /// <returns>figure at the specified point; null if there is no figure there.</returns>
        public virtual ObjectWithProperties GetFigureAtPoint(IView pControl, PointF pPoint, Page pPage)
        {
            // Hit testing runs in two stages. First the topmost selected object under the point is
            // found, counting its markers. Then only unselected objects stacked above it are
            // checked from the top down with exact shape tests. An unselected object above the
            // selected hit wins; otherwise the selected hit is returned, or null when there is
            // none. A null page returns null.
            if (pPage != null)
            {
                ObjectWithProperties selObj = GetSelectedHitTargetCandidate(pPoint, pControl.GetSelection());
                // Example: a selected hit at index 2 of five objects passes 3, so indices 4 and 3
                // are checked. With no selected hit, or one that is not a top-level page object,
                // IndexOf gives -1, the call passes 0 and the whole page is checked.
                int startIndex = selObj == null ? -1 : pPage.IndexOf(selObj);

                List<ObjectWithProperties> nonSelectedObjects = GetListOfNonSelectedHitTargetCandidates(pPoint, pControl.GetSelection(), pPage, startIndex + 1);

                foreach (ObjectWithProperties owp in nonSelectedObjects)
                {
                    // GetGroupFigureAtPoint may return the object itself or its group; any
                    // non-null result counts and the top-level candidate is returned, so a click
                    // on a group member yields the group.
                    ObjectWithProperties hitObj = GetGroupFigureAtPoint(owp, pPoint);
                    if (hitObj != null)
                    {
                        return owp;
                    }
                }

                return selObj;
            }
            return null;
        }

        /// <summary>
        /// Walks the selection from its last entry to its first and stops at the first object whose
        /// interior, outline or one of its markers is under the point. Lines are tested as a
        /// segment with a round pen widened by m_MaskWidth; everything else as its frame rectangle
        /// centered on the origin. The path is built in object space, scaled and rotated, and the
        /// point is shifted by the object's Position instead of translating the path.
        /// </summary>
        private ObjectWithProperties GetSelectedHitTargetCandidate(PointF pPoint, IList<ObjectWithProperties> pSelectedObjects)
        {
            var graphicsPath = new GraphicsPath();
            ObjectWithProperties found = null;

            // Later selection entries are tested first, and the found == null test ends the loop
            // right after the first hit; one path object is reused and Reset for each entry.
            for (int i = pSelectedObjects.Count - 1; i >= 0 && found == null; i--)
            {
                ObjectWithProperties current = pSelectedObjects[i];

                graphicsPath.Reset();
                Pen outlinePen;

                var baseLine = current as Line;
                if (baseLine != null)
                {
                    float lineWeight = baseLine.TypeLineWeight;

                    outlinePen = new Pen(Color.Black, lineWeight + m_MaskWidth)
                    {
                        StartCap = LineCap.Round,
                        EndCap = LineCap.Round,
                        LineJoin = LineJoin.Round
                    };

                    if (baseLine.AbstractLine != null)
                    {
                        // A line with no AbstractLine leaves the path empty, so only its markers
                        // can make it a hit.
                        graphicsPath.AddLine(baseLine.AbstractLine.Point1, baseLine.AbstractLine.Point2);
                    }
                }
                else
                {
                    float lineWeight = current.TypeLineWeightWithBounds;

                    outlinePen = new Pen(Color.Black, lineWeight)
                    {
                        StartCap = LineCap.Round,
                        EndCap = LineCap.Round,
                        LineJoin = LineJoin.Round
                    };

                    // Frame.Point2 is read as the width and height, so the rectangle spans
                    // -w/2..w/2 and -h/2..h/2 around the object's center; a 100 by 50 frame gives
                    // corners (-50,-25) and (50,25).
                    float w = current.Frame.Point2.X;
                    float h = current.Frame.Point2.Y;

                    graphicsPath.AddLine(-w / 2, -h / 2, w / 2, -h / 2);
                    graphicsPath.AddLine(w / 2, -h / 2, w / 2, h / 2);
                    graphicsPath.AddLine(w / 2, h / 2, -w / 2, h / 2);
                    graphicsPath.AddLine(-w / 2, h / 2, -w / 2, -h / 2);
                }

                using (var figureTtransform = new Matrix())
                {
                    // With the default prepend order, the path is scaled first and then rotated
                    // about the object's center.
                    figureTtransform.Rotate(current.Angle);
                    figureTtransform.Scale(current.Scale.X, current.Scale.Y);

                    graphicsPath.Transform(figureTtransform);
                }

                // Example: Position (200,100) and pointer (240,110) give (40,10), inside the
                // unrotated 100 by 50 frame above.
                float hitX = pPoint.X - current.Position.X;
                float hitY = pPoint.Y - current.Position.Y;

                // IsVisible tests the filled interior, and IsOutlineVisible tests a band of the
                // pen's width along the edges, so points up to half the pen width outside the
                // frame also hit.
                if (graphicsPath.IsVisible(hitX, hitY)
                    || graphicsPath.IsOutlineVisible(hitX, hitY, outlinePen))
                {
                    outlinePen.Dispose();

                    found = current;
                }

                // Marker positions depend on the view's size and zoom, so the controller's active
                // view supplies them here.
                IController controller = SingletonRepository.ServiceManager.GetController();
                IView activeView = controller.ActiveView;

                // The marker test also sets or clears the selection's MousePressedFigure as a side
                // effect, on every loop pass.
                MarkerType markerHit = GetObjectMarkerHitByWorldPoint(current, activeView, pPoint);
                // This list covers every marker kind that GetObjectMarkerHitByViewPoint can
                // return, so any result other than None makes the object the hit.
                if (markerHit == MarkerType.Menu
                    || markerHit == MarkerType.Size1
                    || markerHit == MarkerType.Size2
                    || markerHit == MarkerType.Size4
                    || markerHit == MarkerType.Size3
                    || markerHit == MarkerType.Size
                    || markerHit == MarkerType.Rotate)
                {
                    found = current;
                }
            }
            graphicsPath.Dispose();

            return found;
        }

        /// <summary>
        /// Collects visible, unselected objects whose selection bounds contain the point, going
        /// from the top of the stacking order down to pStartIndex. This is only a cheap rectangle
        /// filter. GetFigureAtPoint then runs the exact shape test on each candidate, in the
        /// returned top-first order.
        /// </summary>
        private List<ObjectWithProperties> GetListOfNonSelectedHitTargetCandidates(PointF pPoint, IList<ObjectWithProperties> pSelectedObjects, IList<ObjectWithProperties> pAllObjects, int pStartIndex)
        {
            var nonSelectedObjects = new List<ObjectWithProperties>();

            // A pStartIndex past the last index yields an empty list; pStartIndex 0 covers the
            // whole page.
            for (int i = pAllObjects.Count - 1; i >= pStartIndex; i--)
            {
                ObjectWithProperties current = pAllObjects[i];

                if (!pSelectedObjects.Contains(current) && current.Visible)
                {
                    // GetSelectionBounds holds two corners in world coordinates, and the size is
                    // their difference; a reversed pair gives a negative size, for which
                    // RectangleF.Contains never matches.
                    AbstractRectangle bounds2 = current.GetSelectionBounds();

                    RectangleF bounds = new RectangleF(bounds2.Point1.X, bounds2.Point1.Y,
                        bounds2.Point2.X - bounds2.Point1.X, bounds2.Point2.Y - bounds2.Point1.Y);

                    if (bounds.Contains(pPoint))
                    {
                        nonSelectedObjects.Add(current);
                    }
                }
            }
            return nonSelectedObjects;
        }

        /// <summary>
        /// Exact hit test for one object: returns the object, or the enclosing group, when the
        /// point is on it, and null otherwise. Groups without group shading are tested child by
        /// child, recursively. Everything else is first rejected by its selection bounds and then
        /// tested by shape. Groups, group-shaded objects, Text, ImageObject, Video and Flash are
        /// tested as a filled frame rectangle. Freehand markers, lines, erasers and filled objects
        /// are tested by their stroke outlines.
        /// </summary>
        private ObjectWithProperties GetGroupFigureAtPoint(ObjectWithProperties pOwp, PointF pPoint)
        {
            var graphicsPath = new GraphicsPath();
            graphicsPath.Reset();

            using (var aaFigureTransform = new Matrix())
            {
                // The same order as in GetSelectedHitTargetCandidate: scale, then rotate; instead
                // of translating, the point is shifted by Position.
                aaFigureTransform.Rotate(pOwp.Angle);
                aaFigureTransform.Scale(pOwp.Scale.X, pOwp.Scale.Y);

                bool isTextFigure = false;
                // Default pen for the outline test; several branches below replace it with a pen
                // suited to their shape.
                var aaOutlinePen = new Pen(Color.Black, pOwp.TypeLineWeightWithBounds)
                {
                    StartCap = LineCap.Round,
                    EndCap = LineCap.Round,
                    LineJoin = LineJoin.Round
                };

                var aaGroup = pOwp as Group;
                // A group with group shading is treated as one solid rectangle in the else branch,
                // not through its children.
                if (aaGroup != null && pOwp.Shade.ShadeType != ShadeType.Group)
                {
                    foreach (ObjectWithProperties child in aaGroup)
                    {
                        // Only the group's own Visible flag is checked, once per child; a hidden
                        // group tests no children and returns null.
                        if (aaGroup.Visible)
                        {
                            // The calls with false and then true bracket the recursive test. The
                            // child is tested after the first call and put back by the second
                            // before its result is used.
                            child.TransformRelativeToGroup(aaGroup, false);
                            ObjectWithProperties hitChild = GetGroupFigureAtPoint(child, pPoint);
                            child.TransformRelativeToGroup(aaGroup, true);

                            if (hitChild != null)
                            {
                                aaOutlinePen.Dispose();
                                graphicsPath.Dispose();
                                // Returns the group rather than the child, so nested hits resolve
                                // to the outermost object passed in.
                                return aaGroup;
                            }
                        }
                    }
                }
                else
                {
                    AbstractRectangle aaBounds = pOwp.GetSelectionBounds();
                    RectangleF aaBoundsRect = new RectangleF(aaBounds.Point1.X, aaBounds.Point1.Y,
                        aaBounds.Point2.X - aaBounds.Point1.X, aaBounds.Point2.Y - aaBounds.Point1.Y);

                    // Cheap rejection: outside the selection bounds, no shape test runs.
                    if (!aaBoundsRect.Contains(pPoint))
                    {
                        aaOutlinePen.Dispose();
                        graphicsPath.Dispose();
                        return null;
                    }

                    // Objects of these kinds are hit anywhere inside their frame, not only on
                    // their stroke.
                    if (pOwp is Group || pOwp.Shade.ShadeType == ShadeType.Group || pOwp is Text || pOwp is ImageObject || pOwp is Video || pOwp is Flash)
                    {
                        var aaOwnerLineRepresentation = pOwp as Line;
                        // A Line among these kinds is tested along its segment with a round pen
                        // m_MaskWidth wide; a Line without AbstractLine leaves the path empty and
                        // can hit only through nothing.
                        if (aaOwnerLineRepresentation != null)
                        {
                            if (aaOwnerLineRepresentation.AbstractLine != null)
                            {
                                aaOutlinePen = new Pen(Color.Black, (float)m_MaskWidth)
                                {
                                    LineJoin = LineJoin.Round,
                                    StartCap = LineCap.Round,
                                    EndCap = LineCap.Round
                                };

                                graphicsPath.AddLine(aaOwnerLineRepresentation.AbstractLine.Point1, aaOwnerLineRepresentation.AbstractLine.Point2);

                            }
                        }
                        else
                        {
                            float aaLineweight = pOwp.TypeLineWeightWithBounds;

                            // Square caps extend the outline band past the frame corners by half
                            // the pen width.
                            aaOutlinePen = new Pen(Color.Black, aaLineweight)
                            {
                                StartCap = LineCap.Square,
                                EndCap = LineCap.Square
                            };

                            // The same centered frame as in GetSelectedHitTargetCandidate, with
                            // Frame.Point2 read as width and height.
                            float aaW = pOwp.Frame.Point2.X;
                            float aaH = pOwp.Frame.Point2.Y;

                            graphicsPath.AddLine(-aaW / 2, -aaH / 2, aaW / 2, -aaH / 2);
                            graphicsPath.AddLine(aaW / 2, -aaH / 2, aaW / 2, aaH / 2);
                            graphicsPath.AddLine(aaW / 2, aaH / 2, -aaW / 2, aaH / 2);
                            graphicsPath.AddLine(-aaW / 2, aaH / 2, -aaW / 2, -aaH / 2);
                        }
                        graphicsPath.Transform(aaFigureTransform);

                        // Interior or outline band, with the point shifted into the object's local
                        // origin.
                        if (graphicsPath.IsVisible(pPoint.X - pOwp.Position.X, pPoint.Y - pOwp.Position.Y)
                            || graphicsPath.IsOutlineVisible(pPoint.X - pOwp.Position.X, pPoint.Y - pOwp.Position.Y, aaOutlinePen))
                        {
                            aaOutlinePen.Dispose();
                            graphicsPath.Dispose();
                            return pOwp;
                        }
                    }
                    else
                    {
                        var aaHelpLine = pOwp as BaseMarker;
                        if (aaHelpLine != null)
                        {
                            // A curve needs at least two points, so a single recorded point
                            // becomes a one-unit diagonal stroke; a marker with no points leaves
                            // the path empty and cannot be hit.
                            if (aaHelpLine.Points.Count > 1)
                            {
                                graphicsPath.AddCurve(aaHelpLine.Points.ToArray());
                            }
                            else if (aaHelpLine.Points.Count == 1)
                            {
                                PointF pointF = aaHelpLine.Points[0];
                                graphicsPath.AddCurve(new[] { pointF, new PointF(pointF.X + 1, pointF.Y + 1) });
                            }
                        }
                        else
                        {
                            var aaLine = pOwp as Line;
                            if (aaLine != null)
                            {
                                if (aaLine.AbstractLine != null)
                                {
                                    graphicsPath.AddLine(aaLine.AbstractLine.Point1, aaLine.AbstractLine.Point2);
                                }
                            }
                            else
                            {
                                var aaEraser = pOwp as Eraser;
                                if (aaEraser != null)
                                {
                                    // Every eraser segment is added to the same path, so the
                                    // stroke test covers all of them.
                                    foreach (AbstractLine line in aaEraser.Lines)
                                        graphicsPath.AddLine(line.Point1, line.Point2);
                                }
                                else
                                {
                                    var aaFilledObject = pOwp as FilledObject;
                                    if (aaFilledObject != null)
                                    {
                                        // Filled-object parts map one to one onto path segments:
                                        // lines, cubic Béziers, and ellipses given by two bounding
                                        // corners.
                                        foreach (FilledObjectPart part in aaFilledObject.Parts)
                                        {
                                            if (part is AbstractLine)
                                            {
                                                graphicsPath.AddLine(((AbstractLine)part).Point1, ((AbstractLine)part).Point2);
                                            }
                                            else if (part is BezierSpline2D)
                                            {
                                                graphicsPath.AddBezier(((BezierSpline2D)part).Point1,
                                                    ((BezierSpline2D)part).Control1,
                                                    ((BezierSpline2D)part).Control2,
                                                    ((BezierSpline2D)part).Point2);
                                            }
                                            else if (part is AbstractEllipse)
                                            {
                                                // Example: corners (0,0) and (40,20) add an ellipse
                                                // at (0,0) with width 40 and height 20.
                                                PointF[] aaPolygonPoints = { ((AbstractEllipse)part).Point1, ((AbstractEllipse)part).Point2 };
                                                graphicsPath.AddEllipse(aaPolygonPoints[0].X, aaPolygonPoints[0].Y,
                                                                        aaPolygonPoints[1].X - aaPolygonPoints[0].X,
                                                                        aaPolygonPoints[1].Y - aaPolygonPoints[0].Y);
                                            }
                                        }
                                        // A TransparentColor property enables the interior test
                                        // further down; without it, only the stroke of a filled
                                        // object is hit.
                                        if (pOwp.Properties.ContainsKey(PropertyTypes.TransparentColor))
                                        {
                                            isTextFigure = true;
                                        }
                                    }
                                    else
                                    {
                                        // Every object type that reaches this point must match one
                                        // of the branches above; a new drawable type without a
                                        // branch makes hit testing throw.
                                        throw new InvalidOperationException("Unknown type of object.");
                                    }
                                }
                            }
                        }

                        graphicsPath.Transform(aaFigureTransform);

                        // Lines and markers use their own stroke width plus m_MaskWidth with round
                        // ends; other stroked types keep the TypeLineWeightWithBounds pen.
                        // Example: weight 3 and mask width 10 give a 13-unit band, 6.5 on each
                        // side of the stroke.
                        if (pOwp is Line || pOwp is BaseMarker)
                        {
                            float aaLineweight = pOwp.TypeLineWeight;

                            aaOutlinePen = new Pen(Color.Black, aaLineweight + m_MaskWidth)
                            {
                                LineJoin = LineJoin.Round,
                                StartCap = LineCap.Round,
                                EndCap = LineCap.Round
                            };
                        }

                        // The stroke band is tested first; an interior counts only in the
                        // filled-object case below.
                        if (graphicsPath.IsOutlineVisible(pPoint.X - pOwp.Position.X, pPoint.Y - pOwp.Position.Y, aaOutlinePen))
                        {
                            aaOutlinePen.Dispose();
                            graphicsPath.Dispose();
                            return pOwp;
                        }
                        else if (isTextFigure)
                        {
                            if (pOwp is FilledObject)
                            {
                                var aaFillableOwp = (FilledObject)pOwp;
                                GraphicsPath aaFillingGp;

                                // The object's own Path is used for the interior when it has
                                // points; it is copied and transformed so the object's path stays
                                // untouched. Otherwise the outline path built above is used.
                                if (aaFillableOwp.Path != null && aaFillableOwp.Path.PointCount > 0)
                                {
                                    aaFillingGp = new GraphicsPath(aaFillableOwp.Path.PathPoints, aaFillableOwp.Path.PathTypes);
                                    aaFillingGp.Transform(aaFigureTransform);
                                }
                                else
                                {
                                    aaFillingGp = graphicsPath;
                                }

                                if (aaFillingGp.IsVisible(pPoint.X - pOwp.Position.X, pPoint.Y - pOwp.Position.Y))
                                {
                                    aaOutlinePen.Dispose();
                                    graphicsPath.Dispose();
                                    aaFillingGp.Dispose();
                                    return pOwp;
                                }

                                aaFillingGp.Dispose();
                            }
                            else
                            {
                                if (graphicsPath.IsVisible(pPoint.X - pOwp.Position.X, pPoint.Y - pOwp.Position.Y))
                                {
                                    aaOutlinePen.Dispose();
                                    graphicsPath.Dispose();
                                    return pOwp;
                                }
                            }
                        }
                    }
                }

                aaOutlinePen.Dispose();
                graphicsPath.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Resolves a touch point to an ID. A temporary object's ID is returned if
        /// HitTestTemporaryObjects finds one. Otherwise it is the ID of the figure under the point,
        /// or the selection's own ID when that figure is selected. Guid.Empty means nothing was
        /// hit.
        /// </summary>
        public virtual System.Guid HitTestTouch(IView control, PointF pPoint, Page pPage)
        {
            Guid result = HitTestTemporaryObjects(control, pPoint, pPage);
            if (result != System.Guid.Empty) return result;

            ObjectWithProperties onObj = GetFigureAtPoint(control, pPoint, pPage);
            if (onObj == null) return System.Guid.Empty;
            result = onObj.ID;

            Selection currentSelection = control.GetSelection();
            if (currentSelection.Contains(onObj))
                result = currentSelection.ID;
            return result;
        }

        /// <summary>
        /// The ID of the topmost temporary object under the point, or Guid.Empty when none is.
        /// </summary>
        private Guid HitTestTemporaryObjects(IView pControl, PointF pPoint, Page pPage)
        {
            if (pPage != null)
            {
                for (int i = pPage.TemporaryObjects.Count - 1; i >= 0; i--)
                {
                    if (GetGroupFigureAtPoint(pPage.TemporaryObjects[i], pPoint) != null)
                    {
                        return pPage.TemporaryObjects[i].ID;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Determines whether the specified point is above object widget (marker).
        /// </summary>
        /// <param name="view"></param>
        /// <param name="worldCoordinates">World coordinates of the pointer.</param>
        /// <returns></returns>
        public bool IsAboveObjectWidget(IView view, PointF worldCoordinates)
        {
            // Widgets are the selection markers and the link or shade icons of page objects; the
            // icon type found is not needed here.
            MarkerType mt = IsPointOnMarker(view, worldCoordinates);

            if (mt == MarkerType.None)
            {
                // IsPointOnIcon needs a ref string; its value after the call is not looked at
                // here.
                string id = "";
                ObjectWithProperties hit = IsPointOnIcon(view.Page, worldCoordinates, ref id);
                if (hit == null) return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the mouse over media object
        /// </summary>
        /// <returns></returns>
        public bool IsAboveMediaObject(IView view, PointF worldCoordinates)
        {
            // World, then view, then screen coordinates, truncated to whole pixels, because
            // WindowFromPoint works on screen pixels.
            var viewCoordinates = view.WorldPointToViewPoint(worldCoordinates);
            var screenCoordinates = view.PointToScreen(new Point((int)viewCoordinates.X, (int)viewCoordinates.Y));
            POINT point = new POINT
                {
                    x = screenCoordinates.X,
                    y = screenCoordinates.Y,
                };

            // WindowFromPoint returns the deepest visible window at that screen point, which is a
            // child window when one covers the view there.
            IntPtr activeHwnd = User32.WindowFromPoint(point);

            IntPtr viewHwnd = view.GetViewHandle();
            // Without a view window the check cannot be made, and the answer is false.
            if (viewHwnd == IntPtr.Zero)
            {
                 return false;
            }

            // Any window other than the view at that point, whatever it is, counts as media being
            // above the view.
            if (viewHwnd != activeHwnd)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first object in list order for which IsPointOnLinkOrShade reports a hit,
        /// with pStrIconType filled in by that call; null if none hits.
        /// </summary>
        public ObjectWithProperties IsPointOnIcon(IList<ObjectWithProperties> pObjects, PointF pPoint,
            ref string pStrIconType)
        {
            foreach (ObjectWithProperties hit in pObjects)
            {
                // The marker radius is in view pixels, so dividing by Zoom gives world units: a
                // radius of 8 at zoom 2 allows 4 world units.
                ObjectWithProperties pOwp = hit.IsPointOnLinkOrShade(ref pStrIconType, pPoint, m_MarkerROI / m_DocumentDrawer.Zoom);
                if (pOwp != null) return pOwp;
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh world-to-view matrix for the view's size and current zoom, converts the
        /// point with the view's own WorldPointToViewPoint, and delegates; the matrix is disposed
        /// after the call.
        /// </summary>
        private MarkerType GetObjectMarkerHitByWorldPoint(ObjectWithProperties owp, IView pControl, PointF pPoint)
        {
            using (Matrix worldToViewTransform = CreateWorldToViewTransform(
                    pControl.Size, m_DocumentDrawer.Zoom, m_DocumentDrawer.Zoom))
            {
                return GetObjectMarkerHitByViewPoint(owp, pControl, pControl.WorldPointToViewPoint(pPoint),
                    worldToViewTransform);
            }
        }

        /// <summary>
        /// Returns which marker of owp lies under a point in view space. Each marker is tested as a
        /// square of ±m_MarkerROI pixels around a position computed from the object's frame.
        /// m_DocumentDrawer.WorldTransform is overwritten with worldToViewTransform times the
        /// object's TransformMatrix and is left set to this object afterwards. MousePressedFigure
        /// is set to owp during the test and reset to null when no marker is hit.
        /// </summary>
        private MarkerType GetObjectMarkerHitByViewPoint(ObjectWithProperties owp, IView pControl, PointF pPoint,
            Matrix worldToViewTransform)
        {
            PointF cursorViewPoint = pPoint;
            // Markers sit outside the frame by half the line weight, so thick strokes do not cover
            // them.
            float markerOffset = owp.TypeLineWeightWithBounds / 2;

            // Cloning keeps the caller's matrix unchanged by the Multiply below.
            m_DocumentDrawer.WorldTransform = worldToViewTransform.Clone();

            // Multiply prepends by default, so object-space points pass through TransformMatrix
            // first and then through world-to-view.
            m_DocumentDrawer.WorldTransform.Multiply(owp.TransformMatrix);

            // For line types Line, Arrow
            var aaBaseLine = owp as Line;
            if (aaBaseLine != null)
            {
                AbstractLine aaLine2 = aaBaseLine.AbstractLine;
                if (aaLine2 != null)
                {
                    PointF p1, p2;
                    {
                        p1 = aaLine2.Point1;
                        p2 = aaLine2.Point2;
                    }
                    // Slots 0 and 1 are the end points and slot 2 the midpoint, all in object
                    // space before the transform.
                    PointF[] pPolygonPoints = {
                              p1,
                              p2,
                              new PointF( (p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2 ) // Midpoint
                          };

                    m_DocumentDrawer.WorldTransform.TransformPoints(pPolygonPoints);

                    pControl.GetSelection().MousePressedFigure = owp;

                    bool aaOnLineEnd2 = false, aaOnLineEnd1 = false, aaOnLineCenter = false;
                    // A square test around end 2: with ROI 6 and the end at (100,50), x must lie
                    // in 94..106 and y in 44..56. The ends count only for unlocked objects
                    // (LockMode.Normal).
                    if ((cursorViewPoint.X >= pPolygonPoints[1].X - m_MarkerROI
                            && cursorViewPoint.X <= pPolygonPoints[1].X
                            + m_MarkerROI)
                            && (cursorViewPoint.Y >= pPolygonPoints[1].Y
                                - m_MarkerROI
                                && cursorViewPoint.Y <= pPolygonPoints[1].Y
                                + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal)
                    {
                        aaOnLineEnd2 = true;
                    }

                    if ((cursorViewPoint.X >= pPolygonPoints[0].X - m_MarkerROI
                            && cursorViewPoint.X <= pPolygonPoints[0].X
                            + m_MarkerROI)
                            && (cursorViewPoint.Y >= pPolygonPoints[0].Y
                                - m_MarkerROI
                                && cursorViewPoint.Y <= pPolygonPoints[0].Y
                                + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal)
                    {
                        aaOnLineEnd1 = true;
                    }

                    // The midpoint has no lock check, so a locked line still reports Menu there.
                    if ((cursorViewPoint.X >= pPolygonPoints[2].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[2].X
                        + m_MarkerROI) &&
                        (cursorViewPoint.Y >= pPolygonPoints[2].Y
                        - m_MarkerROI
                        && cursorViewPoint.Y <= pPolygonPoints[2].Y
                        + m_MarkerROI))
                    {
                        aaOnLineCenter = true;
                    }

                    // Priority when squares overlap, as on a very short line: end 2, then end 1,
                    // then the midpoint.
                    if (aaOnLineEnd2)
                    {
                        return MarkerType.Size4;
                    }

                    if (aaOnLineEnd1)
                    {
                        return MarkerType.Size3;
                    }

                    if (aaOnLineCenter)
                    {
                        return MarkerType.Menu;
                    }
                }
            }
            else if (owp is Video || owp is Flash)
            {
                // Video and Flash get the rectangle markers of other objects except rotation.
                pControl.GetSelection().MousePressedFigure = owp;

                // Dividing by the absolute scale keeps the offset at half the line weight after
                // scaling, and a negative, flipped scale does not move markers inward. Example:
                // line weight 4 and scale 2 give an offset of 2/2 = 1 object unit, which becomes 2
                // after scaling.
                PointF aaPositiveScale = new PointF(Math.Abs(owp.Scale.X), Math.Abs(owp.Scale.Y));

                PointF topLeft = new PointF(-owp.Frame.Point2.X / 2 - markerOffset / aaPositiveScale.X, -owp.Frame.Point2.Y / 2 - markerOffset / aaPositiveScale.Y);
                PointF bottomRight = new PointF(owp.Frame.Point2.X / 2 + markerOffset / aaPositiveScale.X, owp.Frame.Point2.Y / 2 + markerOffset / aaPositiveScale.Y);

                // Eight candidate handle positions in object space; after the remapping below,
                // slots 1 to 4 are the ones tested.
                PointF[] pPolygonPoints = { new PointF(topLeft.X, topLeft.Y), // Upper left corner
                                                      new PointF(bottomRight.X, bottomRight.Y),  // Lower right corner
                                                      new PointF(bottomRight.X, (topLeft.Y+bottomRight.Y)/2),  // Right Center
                                                      new PointF((topLeft.X+bottomRight.X)/2, bottomRight.Y), // Bottom center
                                                      new PointF(bottomRight.X, topLeft.Y),  // Upper right corner
                                                      new PointF(topLeft.X, bottomRight.Y),  // Bottom left corner
                                                      new PointF(topLeft.X, (topLeft.Y+bottomRight.Y)/2), // Left Center
                                                      new PointF((topLeft.X+bottomRight.X)/2, topLeft.Y)  // Top Center
                                                  }; 

                m_DocumentDrawer.WorldTransform.TransformPoints(pPolygonPoints);

                // The swaps mirror the handle slots for flips. A right-to-left layout mirrors them
                // horizontally as well, so right-to-left with no flip matches left-to-right with
                // FlippedH, and right-to-left with only FlippedH keeps the slots as built.
                if (Locale.IsRightToLeft)
                {
                    if (!owp.FlippedH && !owp.FlippedV)
                    {
                        // Slots 0 and 4 swap, slot 1 takes the bottom-left corner and slot 2 the
                        // left center.
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[0];
                        pPolygonPoints[0] = pTempPoint;

                        pPolygonPoints[1] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                    }
                    else if (!owp.FlippedH && owp.FlippedV)
                    {
                        // Slots 0 and 1 swap, slot 4 takes the bottom-left corner, slot 2 the left
                        // center and slot 3 the top center.
                        PointF pTempPoint = pPolygonPoints[0];
                        pPolygonPoints[0] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[4] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                    else if (owp.FlippedH && owp.FlippedV)
                    {
                        // Slots 4 and 1 swap, slot 0 takes the bottom-left corner and slot 3 the
                        // top center.
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[0] = pPolygonPoints[5];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                }
                else
                {
                    // Left-to-right with no flip keeps the slots as built; the three flip cases
                    // below exclude each other even though they are not chained with else.
                    if (owp.FlippedH && !owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[0];
                        pPolygonPoints[0] = pTempPoint;

                        pPolygonPoints[1] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                    }
                    if (!owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[0] = pPolygonPoints[5];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                    if (owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[0];
                        pPolygonPoints[0] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[4] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                }

                // The flag names do not follow the slots: slot 1 begins as the lower-right corner
                // and slot 4 as the upper-right corner.
                bool aaOnUpperLeftCorner = false;
                bool aaOnBottomRightCorner = false;
                bool aaOnRightCenter = false;
                bool aaOnBottomCenter = false;

                // Slot 1 reports Size only for unlocked objects.
                if ((cursorViewPoint.X >= pPolygonPoints[1].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[1].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[1].Y - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[1].Y
                            + m_MarkerROI) && owp.LockMode == LockMode.Normal)
                {
                    aaOnUpperLeftCorner = true;
                }

                // Slot 4 has no lock check, so it reports Menu in every lock mode.
                if ((cursorViewPoint.X >= pPolygonPoints[4].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[4].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[4].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[4].Y
                            + m_MarkerROI))
                {
                    aaOnBottomRightCorner = true;
                }

                // The side handles in slots 2 and 3 are tested only for unlocked objects that are
                // not groups.
                if ((cursorViewPoint.X >= pPolygonPoints[2].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[2].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[2].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[2].Y
                            + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal
                            && !(owp is Group))
                {
                    aaOnRightCenter = true;
                }

                if ((cursorViewPoint.X >= pPolygonPoints[3].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[3].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[3].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[3].Y
                            + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal
                            && !(owp is Group))
                {
                    aaOnBottomCenter = true;
                }

                // Fixed priority when squares overlap: Size, then Menu, Size1 and Size2.
                if (aaOnUpperLeftCorner)
                {
                    return MarkerType.Size;
                }

                if (aaOnBottomRightCorner)
                {
                    return MarkerType.Menu;
                }

                if (aaOnRightCenter)
                {
                    return MarkerType.Size1;
                }

                if (aaOnBottomCenter)
                {
                    return MarkerType.Size2;
                }
            }
            else
            {
                // The same handle layout and remapping as the media branch, plus slot 0 for
                // rotation.
                pControl.GetSelection().MousePressedFigure = owp;

                PointF aaPositiveScale = new PointF(Math.Abs(owp.Scale.X), Math.Abs(owp.Scale.Y));

                PointF topLeft = new PointF(-owp.Frame.Point2.X / 2 - markerOffset / aaPositiveScale.X, -owp.Frame.Point2.Y / 2 - markerOffset / aaPositiveScale.Y);
                PointF bottomRight = new PointF(owp.Frame.Point2.X / 2 + markerOffset / aaPositiveScale.X, owp.Frame.Point2.Y / 2 + markerOffset / aaPositiveScale.Y);

                PointF[] pPolygonPoints = { new PointF(topLeft.X, topLeft.Y), // Upper left corner
                                                      new PointF(bottomRight.X, bottomRight.Y),  // Lower right corner
                                                      new PointF(bottomRight.X, (topLeft.Y+bottomRight.Y)/2),  // Right Center
                                                      new PointF((topLeft.X+bottomRight.X)/2, bottomRight.Y), // Bottom center
                                                      new PointF(bottomRight.X, topLeft.Y),  // Upper right corner
                                                      new PointF(topLeft.X, bottomRight.Y),  // Bottom left corner
                                                      new PointF(topLeft.X, (topLeft.Y+bottomRight.Y)/2), // Left Center
                                                      new PointF((topLeft.X+bottomRight.X)/2, topLeft.Y)  // Top Center
                                                  }; 

                m_DocumentDrawer.WorldTransform.TransformPoints(pPolygonPoints);

                // The same slot remapping as for Video and Flash above.
                if (Locale.IsRightToLeft)
                {
                    if (!owp.FlippedH && !owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[0];
                        pPolygonPoints[0] = pTempPoint;

                        pPolygonPoints[1] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                    }
                    else if (!owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[0];
                        pPolygonPoints[0] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[4] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                    else if (owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[0] = pPolygonPoints[5];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                }
                else
                {
                    if (owp.FlippedH && !owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[0];
                        pPolygonPoints[0] = pTempPoint;

                        pPolygonPoints[1] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                    }
                    if (!owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[4];
                        pPolygonPoints[4] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[0] = pPolygonPoints[5];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                    if (owp.FlippedH && owp.FlippedV)
                    {
                        PointF pTempPoint = pPolygonPoints[0];
                        pPolygonPoints[0] = pPolygonPoints[1];
                        pPolygonPoints[1] = pTempPoint;

                        pPolygonPoints[4] = pPolygonPoints[5];
                        pPolygonPoints[2] = pPolygonPoints[6];
                        pPolygonPoints[3] = pPolygonPoints[7];
                    }
                }

                bool aaOnUpperLeftCorner = false;
                bool aaOnBottomRightCorner = false;
                bool aaOnRightCenter = false;
                bool aaOnBottomCenter = false;
                bool aaOnRotateMarker = false;

                if ((cursorViewPoint.X >= pPolygonPoints[1].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[1].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[1].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[1].Y
                            + m_MarkerROI) && owp.LockMode == LockMode.Normal)
                {
                    aaOnUpperLeftCorner = true;
                }

                if ((cursorViewPoint.X >= pPolygonPoints[4].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[4].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[4].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[4].Y
                            + m_MarkerROI))
                {
                    aaOnBottomRightCorner = true;
                }

                if ((cursorViewPoint.X >= pPolygonPoints[2].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[2].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[2].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[2].Y
                            + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal
                            && !(owp is Group))
                {
                    aaOnRightCenter = true;
                }

                if ((cursorViewPoint.X >= pPolygonPoints[3].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[3].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[3].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[3].Y
                            + m_MarkerROI)
                            && owp.LockMode == LockMode.Normal
                            && !(owp is Group))
                {
                    aaOnBottomCenter = true;
                }

                // Slot 0, the upper-left corner before remapping, reports Rotate for unlocked
                // objects and for NoLockMenu; other lock modes cannot rotate from it.
                if ((cursorViewPoint.X >= pPolygonPoints[0].X - m_MarkerROI
                        && cursorViewPoint.X <= pPolygonPoints[0].X
                        + m_MarkerROI)
                        && (cursorViewPoint.Y >= pPolygonPoints[0].Y
                            - m_MarkerROI
                            && cursorViewPoint.Y <= pPolygonPoints[0].Y
                            + m_MarkerROI))
                {
                    if (owp.LockMode == LockMode.NoLockMenu
                        || owp.LockMode == LockMode.Normal)
                    {
                        aaOnRotateMarker = true;
                    }
                }

                // Rotate has the lowest priority of the five results.
                if (aaOnUpperLeftCorner)
                {
                    return MarkerType.Size;
                }

                if (aaOnBottomRightCorner)
                {
                    return MarkerType.Menu;
                }

                if (aaOnRightCenter)
                {
                    return MarkerType.Size1;
                }

                if (aaOnBottomCenter)
                {
                    return MarkerType.Size2;
                }

                if (aaOnRotateMarker)
                {
                    return MarkerType.Rotate;
                }
            }

            // Reached when no marker is hit, including a Line without AbstractLine; the pressed
            // figure is cleared.
            pControl.GetSelection().MousePressedFigure = null;
            return MarkerType.None;
        }

        /// <summary>
        /// Gets the marker at the specified point.
        /// </summary>
        /// <param name="pControl">The view</param>
        /// <param name="pPoint">The point</param>
        /// <returns>
        /// Marker at the specified point; None if no marker is at the specified point.
        /// </returns>
        public MarkerType IsPointOnMarker(IView pControl, PointF pPoint)
        {
            // Tests the markers of every selected object with one shared world-to-view matrix and
            // returns the first result that is not None, in selection order. Each test also
            // updates the selection's MousePressedFigure, so after a complete miss it is null.
            PointF viewPoint = pControl.WorldPointToViewPoint(pPoint);

            using (Matrix worldToViewTransform = CreateWorldToViewTransform(
                        pControl.Size, m_DocumentDrawer.Zoom, m_DocumentDrawer.Zoom))
            {
                foreach (ObjectWithProperties owProps in pControl.GetSelection())
                {
                    MarkerType hitMarker = GetObjectMarkerHitByViewPoint(owProps, pControl, viewPoint, worldToViewTransform);
                    if (hitMarker != MarkerType.None)
                    {
                        return hitMarker;
                    }
                }
            }

            return MarkerType.None;
        }

        /// <summary>
        /// Any zoom change drops the off-screen bitmap and replaces the drawer, so the next paint
        /// renders the page again at the new scale. A zero or negative factor still drops the
        /// bitmap but keeps the old zoom.
        /// </summary>
        public void OnNewZoomK(float pNewZoomK)
        {
            DisposeHashBmp(false);

            if (pNewZoomK > 0)
            {
                m_DocumentDrawer.Zoom = pNewZoomK;
            }
        }

        /// <summary>
        /// Paints one clip of the view. While OnUpdatePage is rendering, the clip is merged into
        /// m_TempClipForDelayedPaint and the current bitmap is blitted. The area is then
        /// invalidated again so another paint follows. The first paint after rendering ends blits
        /// the merged area once and clears it. Example: a pending (0,0,100,100) and a new
        /// (50,50,100,100) merge to (0,0,150,150).
        /// </summary>
        public void OnPaint(IView pControl, Page pPage, Graphics pGraphics, Rectangle pClip)
        {
            if (m_IsPaintingNow)
            {
                if (m_TempClipForDelayedPaint == null)
                {
                    m_TempClipForDelayedPaint = pClip;
                }
                else
                {
                    m_TempClipForDelayedPaint = Rectangle.Union(m_TempClipForDelayedPaint.Value, pClip);
                }

                BitBlitBitmap(pGraphics, m_TempClipForDelayedPaint.Value);
                // Invalidating the merged area queues another paint, which does the full drawing
                // once rendering has finished.
                pControl.Invalidate(m_TempClipForDelayedPaint.Value);
                return;
            }

            // Clips deferred during rendering are merged with this one and flushed once, and then
            // nothing else is drawn on this pass.
            if (m_TempClipForDelayedPaint != null)
            {
                m_TempClipForDelayedPaint = Rectangle.Union(m_TempClipForDelayedPaint.Value, pClip);
                BitBlitBitmap(pGraphics, m_TempClipForDelayedPaint.Value);
                pControl.Invalidate(m_TempClipForDelayedPaint.Value);
                m_TempClipForDelayedPaint = null;
                return;
            }

            // The caller's clip, modes and transform are saved and put back in finally, because
            // this method changes them.
            GraphicsState pGraphicsState = pGraphics.Save();
            try
            {
                // Intersect keeps any clip the caller already had.
                pGraphics.SetClip(pClip, CombineMode.Intersect);
                pGraphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                pGraphics.SmoothingMode = SmoothingMode.AntiAlias;

                // With no bitmap yet, as after a zoom change or resize, the page is rendered
                // first. OnUpdatePage draws nothing for a null page or a zero-size view, and the
                // blit below then does nothing.
                if (m_HBmpDC == IntPtr.Zero)
                {
                    OnUpdatePage(pControl, pPage);
                }

                BitBlitBitmap(pGraphics, pClip);

                // Animated objects are drawn live over the blitted bitmap on every paint.
                if (pPage.AnimatedObjectsCount > 0)
                {
                    RenderAnimatedObjects(pControl, pPage, pGraphics);
                }

                // The selection is drawn over the blitted bitmap on every paint.
                DrawSelection(pControl.GetSelection(), pControl.Width, pControl.Height, pGraphics);

                if (pPage.HasTemporaryObjects)
                {
                    RenderTemporaryObjects(pControl, pPage, pGraphics, pClip);
                }

                // Media is composed here only when there are no temporary objects; with them,
                // RenderTemporaryObjects builds the media bitmaps through RenderObjectsInRealTime.
                if (!pPage.HasTemporaryObjects)
                {
                    DrawMedia(pPage, pControl, pGraphics, null);
                }
            }
            finally
            {
                pGraphics.Restore(pGraphicsState);
            }
        }

        /// <summary>
        /// Copies pClip from the cached bitmap to the same position on the target, which works
        /// because the bitmap has the size of the view. Does nothing without a bitmap or for a clip
        /// with zero width or height.
        /// </summary>
        private void BitBlitBitmap(Graphics pGraphics, Rectangle pClip)
        {
            if (m_HBmpDC == IntPtr.Zero)
            {
                return;
            }

            if (pClip.Width == 0 || pClip.Height == 0)
            {
                return;
            }

            IntPtr dc = pGraphics.GetHdc();
            int nReturn = Gdi32.BitBlt(dc, pClip.X, pClip.Y,
                pClip.Width, pClip.Height, m_HBmpDC, pClip.X, pClip.Y, Gdi32.SRCCOPY);
            // A failed BitBlt throws a Win32Exception to the caller.
            if (nReturn == 0)
            {
                throw new Win32Exception("Can not perform a BitBlt operation.");
            }
            pGraphics.ReleaseHdc(dc);
        }

        /// <summary>
        /// True when the page equals the last drawn page plus one object appended at the end, with
        /// every earlier object the same instance at the same index. Draw then paints only that new
        /// object over the cached bitmap. Example: last page A,B,C and page A,B,C,D gives true;
        /// A,C,B,D fails at index 1. An empty snapshot always gives false, so the first draw and
        /// the draw after SetPage cover the whole page.
        /// </summary>
        private bool CanOptimize(Page pPage)
        {
            bool needOptimize = false;
            if (pPage != null && pPage.Count - m_LastPage.Count == 1)
            {
                bool areAllEqual = true;
                for (int i = 0; i < pPage.Count - 1; i++)
                {
                    // FindIndex returns -1 for an object not in the snapshot, which never equals
                    // i. Each lookup scans the snapshot, so the check grows with the square of the
                    // page size.
                    if (i != m_LastPage.FindIndex(obj => ReferenceEquals(obj, pPage[i])))
                    {
                        areAllEqual = false;
                        break;
                    }
                }

                if (areAllEqual && m_LastPage.Count > 0)
                {
                    needOptimize = true;
                }
            }

            return needOptimize;
        }

        /// <summary>
        /// Notifies the engine that the size of the view where the document is drawn is changed.
        /// </summary>
        public void OnResize(IView pControl, Page pPage)
        {
            // The bitmap is dropped first so OnUpdatePage rebuilds it at the new size; Invalidate
            // and Update then ask the view to repaint with it.
            DisposeHashBmp(false);
            OnUpdatePage(pControl, pPage);
            pControl.Invalidate();
            pControl.Update();
        }

        /// <summary>
        /// Notifies a graphics engine to update a whole drawing page.
        /// </summary>
        public void OnUpdatePage(IView pControl, Page pPage)
        {
            // Whether only the newest object needs drawing is decided from the page snapshot.
            OnUpdatePage(pControl, pPage, CanOptimize(pPage));
        }

        /// <summary>
        /// The same decision, for an update region supplied by the caller.
        /// </summary>
        public void OnUpdatePage(IView pControl, Page pPage, Region pUpdateRegion)
        {
            OnUpdatePage(pControl, pPage, pUpdateRegion, CanOptimize(pPage));
        }

        /// <summary>
        /// Uses the whole view as the update region. The early return avoids building a Region
        /// while another update is running. An OutOfMemoryException, which GDI+ also raises for
        /// some invalid drawing parameters, goes to the fatal handler.
        /// </summary>
        public void OnUpdatePage(IView pControl, Page pPage, bool needOptimize)
        {
            try
            {
                if (m_IsPaintingNow)
                {
                    return;
                }

                Rectangle pUpdateRegion = new Rectangle(0, 0, pControl.Width, pControl.Height);

                OnUpdatePage(pControl, pPage, new Region(pUpdateRegion), needOptimize);
            }
            catch (OutOfMemoryException ex)
            {
                ExceptionService.Instance.HandleFatalException(ex);
            }
        }

        /// <summary>
        /// Renders the page into the off-screen bitmap and then composes media onto the view.
        /// m_IsPaintingNow is set for the whole run and cleared in finally, so a nested call
        /// returns at once and OnPaint meanwhile only blits. The flag is cleared even after the
        /// early return for a null page, null view or zero size.
        /// </summary>
        public void OnUpdatePage(IView pControl, Page pPage, Region pUpdateRegion, bool needOptimize)
        {
            if (m_IsPaintingNow)
            {
                return;
            }

            m_IsPaintingNow = true;

            try
            {
                if (pPage == null || pControl == null || pControl.Width == 0 || pControl.Height == 0)
                {
                    return;
                }

                // Pending invalid regions and the page's temporary objects are cleared before
                // rendering.
                m_OldInvalidRegions.Clear();
                pPage.ClearTemporaryObjects();
                // GetPageBackgroundColor is virtual, so subclasses choose the background color
                // given to the drawer.
                m_DocumentDrawer.BgColor = GetPageBackgroundColor(pPage);

                // Drawing only the newest object needs the rest of the page already in the bitmap,
                // so an absent or wrongly sized bitmap forces a full draw.
                if (m_HBmpDC == IntPtr.Zero || m_HBmpSize.Width != pControl.Width
                    || m_HBmpSize.Height != pControl.Height)
                {
                    needOptimize = false;
                }

                Draw(pPage, pControl.Size, pUpdateRegion, needOptimize);

                // Media is drawn straight onto the view surface, after the bitmap has been brought
                // up to date.
                using (Graphics gfx = pControl.CreateGraphics())
                {
                    DrawMedia(pPage, pControl, gfx, null);
                }
            }
            catch (OutOfMemoryException ex)
            {
                ExceptionService.Instance.HandleFatalException(ex);
            }
            finally
            {
                m_IsPaintingNow = false;
            }
        }

        /// <summary>
        /// Marks a view pixel with a small red plus: four one-pixel lines from p going up, down,
        /// left and right. It is drawn directly on the view, not into the cached bitmap, so the
        /// next blit of that area covers it.
        /// </summary>
        public void DrawPoint(IView pControl, Point p)
        {
            using (Graphics gfx = pControl.CreateGraphics())
            {
                gfx.DrawLine(Pens.Red, p.X, p.Y, p.X, p.Y + 1);
                gfx.DrawLine(Pens.Red, p.X, p.Y, p.X, p.Y - 1);
                gfx.DrawLine(Pens.Red, p.X, p.Y, p.X - 1, p.Y);
                gfx.DrawLine(Pens.Red, p.X, p.Y, p.X + 1, p.Y);
            }
        }

        public void SetPage(Page pPage)
        {
            /* We reset m_LastPage so that the next draw is not optimized
			 */
            m_LastPage = new List<ObjectWithProperties>();
            // The drawer is also given the new page, so later draws and exports through it use
            // that page.
            m_DocumentDrawer.Page = pPage;
        }

        /// <summary>
        /// Draws pPage into a caller's Graphics, scaled from pOriginalWidth x pOriginalHeight to
        /// pWidth x pHeight. A fresh drawer made from the current one does the drawing. With
        /// pIsTransparent, the page background is temporarily set to m_TransparentColor. The page
        /// color, the drawer and the graphics transform are restored in finally even if drawing
        /// throws. A null page or graphics does nothing.
        /// </summary>
        public virtual void ToImage(Page pPage, Graphics pGraphics, int pWidth, int pHeight,
            int pOriginalWidth, int pOriginalHeight, bool pIsTransparent)
        {
            if (pPage == null || pGraphics == null)
            {
                return;
            }

            pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            pGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Matrix oldGFXTransform = pGraphics.Transform;
            IDocumentDrawer oldDrawer = m_DocumentDrawer;
            Color oldPageColor = pPage.BackgroundColor;

            if (pIsTransparent)
            {
                pPage.BackgroundColor = m_TransparentColor;
            }

            try
            {
                m_DocumentDrawer = CreateDocumentDrawer(m_DocumentDrawer);

                // Separate x and y factors allow the aspect ratio to change. Example: 400 x 300
                // from 800 x 600 gives 0.5 and 0.5; an original size of zero gives an infinite
                // factor.
                float zoomX = pWidth / (float)pOriginalWidth;
                float zoomY = pHeight / (float)pOriginalHeight;

                using (Matrix worldTransform = CreateWorldToViewTransform(
                        new Size(pWidth, pHeight), zoomX, zoomY))
                {
                    // Only zoomX is passed as the drawer's zoom argument, while the matrix carries
                    // both factors.
                    m_DocumentDrawer.DrawPage(pPage, pGraphics, zoomX, true, false, true, worldTransform);
                }
            }
            finally
            {
                if (pIsTransparent)
                {
                    pPage.BackgroundColor = oldPageColor;
                }

                m_DocumentDrawer = oldDrawer;
                // The caller's transform, saved before drawing, is put back whatever the drawer
                // did to it.
                pGraphics.Transform = oldGFXTransform;
            }
        }

        public virtual Image ToImageEx(Page pPage, int pWidth, int pHeight,
            int pOriginalWidth, int pOriginalHeight, bool pTransparent)
        {
            // Defaults resetZoom to false, which keeps the drawer's current zoom.
            return ToImageEx(pPage, pWidth, pHeight, pOriginalWidth, pOriginalHeight, pTransparent, false);
        }

        /// <summary>
        /// Renders pPage into a new pWidth x pHeight image through GDI. A temporary control
        /// supplies a DC for the screen, and a memory DC holds a GDI bitmap made from a managed
        /// Bitmap. ExportToImageExInner draws into it, and Win32Utility.CreateBitmapFromhDC copies
        /// the result out before all handles are released. Returns null for a null page.
        /// </summary>
        public virtual Image ToImageEx(Page pPage, int pWidth, int pHeight,
            int pOriginalWidth, int pOriginalHeight, bool pTransparent, bool resetZoom)
        {
            if (pPage == null)
            {
                return null;
            }
            Image img;

            // The control is never shown; it only supplies a device context for the memory DC to
            // be compatible with.
            using (Control c = new Control())
            {
                using (Graphics gfx = c.CreateGraphics())
                {
                    IntPtr pWindowHDC = gfx.GetHdc();
                    IntPtr pMemHDC = Gdi32.CreateCompatibleDC(pWindowHDC);

                    using (Bitmap memBitmap = new Bitmap(pWidth, pHeight))
                    {
                        // GetHbitmap creates a separate GDI bitmap owned by this method; drawing
                        // lands in that bitmap, not in memBitmap, and it must be freed with
                        // DeleteObject.
                        IntPtr pMemBmp = memBitmap.GetHbitmap();
                        IntPtr pOld = Gdi32.SelectObject(pMemHDC, pMemBmp);

                        using (Graphics memGraphics = Graphics.FromHdc(pMemHDC))
                        {
                            ExportToImageExInner(memGraphics, pPage, new Size(pWidth, pHeight), 
                                new Size(pOriginalWidth, pOriginalHeight), pTransparent, resetZoom);
                        }

                        // The image is copied out while the GDI bitmap is still selected into the
                        // memory DC.
                        img = Win32Utility.CreateBitmapFromhDC(pMemHDC, 0, 0, pWidth, pHeight);

                        // pOld is selected back before the bitmap is deleted, because GDI does not
                        // delete a bitmap that is still selected into a DC.
                        Gdi32.SelectObject(pMemHDC, pOld);
                        Gdi32.DeleteObject(pMemBmp);
                        Gdi32.DeleteDC(pMemHDC);
                    }

                    gfx.ReleaseHdc(pWindowHDC);
                }

            }
            return img;
        }

        #endregion IEngine members

        /// <summary>
        /// Creates the document drawer used for drawing a page.
        /// </summary>
        /// <param name="pDrawer">The existing drawer, or null.</param>
        /// <returns>The new document drawer.</returns>
        protected abstract IDocumentDrawer CreateDocumentDrawer(IDocumentDrawer pDrawer);

        /// <summary>
        /// Draws the selection.
        /// </summary>
        /// <param name="pSelection">The selection.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pGraphics">The graphics.</param>
        protected abstract void DrawSelection(Selection pSelection, float pWidth, float pHeight, Graphics pGraphics);

        /// <summary>
        /// Creates the transform that represents the world-to-view transformation.
        /// </summary>
        /// <param name="pViewSize">Size of the view.</param>
        /// <param name="pZoomX">The pZoomX.</param>
        /// <param name="pZoomY">The pZoomY.</param>
        /// <returns>World-to-view transform.</returns>
        protected Matrix CreateWorldToViewTransform(Size pViewSize, float pZoomX, float pZoomY)
        {
            // Maps world coordinates to view pixels: scale by the zoom factors, then put the world
            // origin at the view center. Because Scale is prepended, it applies first. Example:
            // view 800 x 600, zoom 2, world (10,-5) maps to (420,290). The caller owns the
            // returned matrix and must dispose it.
            var retTransform = new Matrix();
            retTransform.Translate(pViewSize.Width / 2.0f, pViewSize.Height / 2.0f);
            retTransform.Scale(pZoomX, pZoomY);
            return retTransform;
        }

        /// <summary>
        /// <param name="pDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        /// </summary>
        protected virtual void Dispose(bool pDisposing)
        {
            // The drawer is disposed only on an explicit Dispose; the GDI bitmap and DC are
            // released either way, and DisposeHashBmp(true) creates no replacement drawer.
            if (pDisposing)
            {
                m_DocumentDrawer.Dispose();
            }

            DisposeHashBmp(true);
        }

        /// <summary>
        /// Draws the selection widgets (borders and markers), put into separate function so a color can easily be planted.
        /// </summary>
        /// <param name="pObject">The p object.</param>
        /// <param name="pAngle">The p angle.</param>
        /// <param name="pPoint1">The p point1.</param>
        /// <param name="pPoint2">The p point2.</param>
        /// <param name="pPen">The p pen.</param>
        /// <param name="pGraphics">The p graphics.</param>
        /// <param name="pIsLine">if set to <c>true</c> [p is line].</param>
        /// <param name="pIsText">if set to <c>true</c> [p is text].</param>
        /// <param name="pLockMode">The p lock mode.</param>
        protected void DrawSelectionWidgets(ObjectWithProperties pObject, float pAngle, PointF pPoint1,
            PointF pPoint2, Pen pPen, Graphics pGraphics, bool pIsLine, bool pIsText, LockMode pLockMode)
        {
            // Draws the selection frame and marker icons for one object in view pixels. The
            // graphics transform is set to identity, and every point is mapped through
            // m_DocumentDrawer.WorldTransform, so the caller must set that transform for this
            // object beforehand. The caller's transform is put back at the end. Icon positions
            // follow the lock mode, the flip state and the right-to-left setting.
            if (pGraphics == null)
                return;

            int arrChanged = 0;
            // For an unrotated object, smoothing is switched off so frame lines and icons land on
            // whole pixels. Afterwards the modes are set to HighQualityBicubic and AntiAlias, not
            // to whatever they were before.
            if (pAngle == 0 &&
                (pGraphics.SmoothingMode != SmoothingMode.None ||
                 pGraphics.InterpolationMode != InterpolationMode.NearestNeighbor))
            {
                arrChanged = 1;
                pGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                pGraphics.SmoothingMode = SmoothingMode.None;
            }

            Matrix transform = pGraphics.Transform;
            var identity = new Matrix();
            identity.Reset();
            pGraphics.Transform = identity;

            if (pIsLine)
            {
                PointF[] pPolygonPoints = {
                              pPoint1,
                              pPoint2,
                              new PointF( (pPoint1.X + pPoint2.X) / 2, (pPoint1.Y + pPoint2.Y) / 2 ) // Midpoint
                          };

                // Points go from object space to view pixels here and are then rounded, so icons
                // and frame lines align with the pixel grid.
                m_DocumentDrawer.WorldTransform.TransformPoints(pPolygonPoints);

                for (int i = 0; i < pPolygonPoints.Length; i++)
                {
                    pPolygonPoints[i].X = (int)Math.Round(pPolygonPoints[i].X);
                    pPolygonPoints[i].Y = (int)Math.Round(pPolygonPoints[i].Y);
                }

                try
                {
                    if (pLockMode == LockMode.Normal)  // If the figure is not locked.
                    {
                        // Each icon is centered on its point by subtracting half its size; a
                        // 16-pixel icon at x = 100 is drawn from x = 92.
                        pGraphics.DrawImageUnscaled(m_MenuMarker, (int)pPolygonPoints[2].X - m_MenuMarker.Width / 2,
                            (int)pPolygonPoints[2].Y - m_MenuMarker.Height / 2);
                        pGraphics.DrawImageUnscaled(m_SizeMarker, (int)pPolygonPoints[0].X - m_SizeMarker.Width / 2,
                            (int)pPolygonPoints[0].Y - m_SizeMarker.Height / 2);
                        pGraphics.DrawImageUnscaled(m_SizeMarker, (int)pPolygonPoints[1].X - m_SizeMarker.Width / 2,
                            (int)pPolygonPoints[1].Y - m_SizeMarker.Height / 2);
                    }
                    else
                    {
                        // Any lock mode other than Normal shows only the lock icon, at the
                        // midpoint.
                        pGraphics.DrawImageUnscaled(m_LockMarker, (int)pPolygonPoints[2].X - m_LockMarker.Width / 2, (int)pPolygonPoints[2].Y - m_LockMarker.Height / 2);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", ex);
                }
            }
            else
            {
                // Nine slots: 0 is Point1 and 1 is Point2, 2 and 3 are the other two corners, 4 to
                // 7 are the edge centers as labelled, and 8 is a copy of Point1. Frame edges and
                // icons pick their slots by index.
                PointF[] pPolygonPoints = {
                              pPoint1,
                              pPoint2,
                              new PointF( pPoint1.X, pPoint2.Y ),
                              new PointF( pPoint2.X, pPoint1.Y ),
                              new PointF( pPoint2.X, (pPoint1.Y + pPoint2.Y) / 2 ), // Right Center
                              new PointF( (pPoint1.X + pPoint2.X) / 2, pPoint2.Y ), // Bottom center
                              new PointF( (pPoint1.X + pPoint2.X) / 2, pPoint1.Y ), // Top Center
                              new PointF( pPoint1.X, (pPoint1.Y + pPoint2.Y) / 2 ), // Left Center
                              new PointF( pPoint1.X, pPoint1.Y )
                          };


                m_DocumentDrawer.WorldTransform.TransformPoints(pPolygonPoints);

                for (int i = 0; i < pPolygonPoints.Length; i++)
                {
                    pPolygonPoints[i].X = (int)Math.Round(pPolygonPoints[i].X);
                    pPolygonPoints[i].Y = (int)Math.Round(pPolygonPoints[i].Y);
                }

                // The four frame edges run 0-2, 1-2, 0-3 and 1-3, closing the rectangle between
                // Point1 and Point2.
                pGraphics.DrawLine(pPen, pPolygonPoints[0], pPolygonPoints[2]);
                pGraphics.DrawLine(pPen, pPolygonPoints[1], pPolygonPoints[2]);

                pGraphics.DrawLine(pPen, pPolygonPoints[0], pPolygonPoints[3]);
                pGraphics.DrawLine(pPen, pPolygonPoints[1], pPolygonPoints[3]);

                // Each DrawOutlineItem call gets four slot indices, one per flip state (H only, V
                // only, both, neither), and translates to the chosen slot. The icon is then drawn
                // at minus half its size so it centers there, and ResetTransform clears the
                // placement before the next icon.
                int idxArrH, idxArrV, idxArrHV, idxArrNHNV;

                // For the video object we don't need a rotation marker since the video window rotation is prohibited.
                if (pLockMode == LockMode.Normal)  // If the figure is not locked.
                {
                    if (!(pObject is Video || pObject is Flash))
                    {
                        // Rotate marker bottom left
                        if (Locale.IsRightToLeft)
                        {
                            // No RotateTransform comes before this placement, so this icon is not
                            // turned with the object.
                            idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                        }
                        else
                        {
                            idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                        }
                        DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                        try
                        {
                            // The translation appended by DrawOutlineItem moves the icon's center
                            // onto the chosen slot.
                            pGraphics.DrawImageUnscaled(m_RotateMarker, -m_RotateMarker.Width / 2, -m_RotateMarker.Height / 2);
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        }

                        pGraphics.ResetTransform();
                    }

                    // Text objects get neither the up-down nor the left-right rotate icon.
                    if (!pIsText)
                    {
                        // The rotation is appended first and the translation after, so the icon
                        // turns about its own center and then moves to its slot. Example: at an
                        // angle of 90 and slot (200,120), the icon is turned a quarter turn and
                        // centered on (200,120).
                        pGraphics.RotateTransform(pAngle, MatrixOrder.Append);

                        // These four cases pick the bottom-center slot 5 when not flipped
                        // vertically and the top-center slot 6 when flipped vertically; the choice
                        // is made inline instead of through DrawOutlineItem.
                        if (pObject.FlippedH && !pObject.FlippedV)
                        {
                            pGraphics.TranslateTransform(pPolygonPoints[5].X, pPolygonPoints[5].Y, MatrixOrder.Append);
                        }
                        if (!pObject.FlippedH && pObject.FlippedV)
                        {
                            pGraphics.TranslateTransform(pPolygonPoints[6].X, pPolygonPoints[6].Y, MatrixOrder.Append);
                        }
                        if (pObject.FlippedH && pObject.FlippedV)
                        {
                            pGraphics.TranslateTransform(pPolygonPoints[6].X, pPolygonPoints[6].Y, MatrixOrder.Append);
                        }
                        if (!pObject.FlippedH && !pObject.FlippedV)
                        {
                            pGraphics.TranslateTransform(pPolygonPoints[5].X, pPolygonPoints[5].Y, MatrixOrder.Append);
                        }
                        try
                        {
                            pGraphics.DrawImageUnscaled(m_RotateUDMarker, -m_RotateUDMarker.Width / 2, -m_RotateUDMarker.Height / 2);
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        }

                        pGraphics.ResetTransform();

                        pGraphics.RotateTransform(pAngle, MatrixOrder.Append);

                        // Rotate marker bottom center
                        if (Locale.IsRightToLeft)
                        {
                            // Here the choice is between slot 4, the right center, and slot 7, the
                            // left center; a horizontal flip swaps them, and so does a
                            // right-to-left layout.
                            idxArrH = 4; idxArrV = 7; idxArrHV = 4; idxArrNHNV = 7;
                        }
                        else
                        {
                            idxArrH = 7; idxArrV = 4; idxArrHV = 7; idxArrNHNV = 4;
                        }
                        DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                        try
                        {
                            pGraphics.DrawImageUnscaled(m_RotateLRMarker, -m_RotateLRMarker.Width / 2, -m_RotateLRMarker.Height / 2);
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        }

                        pGraphics.ResetTransform();
                    }

                    //Menu marker
                    if (Locale.IsRightToLeft)
                    {
                        // Corner for the menu icon: slot 3 for left-to-right with no flip, moved
                        // to slot 0, 1 or 2 by the flips; right-to-left reverses the table.
                        idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                    }
                    else
                    {
                        idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                    }
                    DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                    try
                    {
                        pGraphics.DrawImageUnscaled(m_MenuMarker, -m_MenuMarker.Width / 2, -m_MenuMarker.Height / 2);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }

                    pGraphics.ResetTransform();

                    // Unlike the menu icon, the free-rotation icon is turned with the object.
                    pGraphics.RotateTransform(pAngle, MatrixOrder.Append);
                    // Rotate marker upper left
                    if (Locale.IsRightToLeft)
                    {
                        idxArrH = 1; idxArrV = 8; idxArrHV = 3; idxArrNHNV = 2;
                    }
                    else
                    {
                        // Slot 1 (Point2) for left-to-right with no flip; slot 8, the copy of
                        // Point1, serves the case with both flips.
                        idxArrH = 2; idxArrV = 3; idxArrHV = 8; idxArrNHNV = 1;
                    }
                    DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                    try
                    {
                        pGraphics.DrawImageUnscaled(m_RotateFreeMarker, -m_RotateFreeMarker.Width / 2, -m_RotateFreeMarker.Height / 2);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }

                    pGraphics.ResetTransform();
                }
                else if (pLockMode == LockMode.NoResizeMove)  // If the figure is not resizeable.
                {
                    // Lock marker bottom right
                    if (Locale.IsRightToLeft)
                    {
                        // The lock icon uses the same corner table as the menu icon, so it takes
                        // the menu's place.
                        idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                    }
                    else
                    {
                        idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                    }
                    DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                    try
                    {
                        pGraphics.DrawImageUnscaled(m_LockMarker, -m_LockMarker.Width / 2, -m_LockMarker.Height / 2);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }

                    pGraphics.ResetTransform();
                }
                else if (pLockMode == LockMode.NoMoveResize)  // If the figure is not translatable.
                {
                    // Lock marker bottom right
                    if (Locale.IsRightToLeft)
                    {
                        // The same placement as for NoResizeMove.
                        idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                    }
                    else
                    {
                        idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                    }
                    DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                    try
                    {
                        pGraphics.DrawImageUnscaled(m_LockMarker, -m_LockMarker.Width / 2, -m_LockMarker.Height / 2);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }

                    pGraphics.ResetTransform();
                }
                else if (pLockMode == LockMode.NoLockMenu) // If the figure is not lockable.
                {
                    // Lock marker bottom right
                    if (Locale.IsRightToLeft)
                    {
                        // NoLockMenu shows the lock icon in the menu corner and, for objects other
                        // than Video and Flash, the unturned rotate icon in its usual corner; no
                        // size or menu icons are drawn.
                        idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                    }
                    else
                    {
                        idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                    }
                    DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                    try
                    {
                        pGraphics.DrawImageUnscaled(m_LockMarker, -m_LockMarker.Width / 2, -m_LockMarker.Height / 2);
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }

                    pGraphics.ResetTransform();

                    // Rotate marker bottom left
                    if (!(pObject is Video || pObject is Flash))
                    {
                        if (Locale.IsRightToLeft)
                        {
                            idxArrH = 0; idxArrV = 1; idxArrHV = 2; idxArrNHNV = 3;
                        }
                        else
                        {
                            idxArrH = 3; idxArrV = 2; idxArrHV = 1; idxArrNHNV = 0;
                        }
                        DrawOutlineItem(pObject, pGraphics, pPolygonPoints, idxArrH, idxArrV, idxArrHV, idxArrNHNV);

                        try
                        {
                            pGraphics.DrawImageUnscaled(m_RotateMarker, -m_RotateMarker.Width / 2, -m_RotateMarker.Height / 2);
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        }

                        pGraphics.ResetTransform();
                    }
                }
            }

            // The caller's transform comes back, and the identity matrix created above is freed.
            pGraphics.Transform = transform;
            identity.Dispose();

            if (arrChanged == 1)
            {
                pGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            }
        }

        /// <summary>
        /// The exportToImageExInner
        /// </summary>
        /// <param name="pGraphics">The p graphics</param>
        /// <param name="pPage">The p page.</param>
        /// <param name="pSize">The p size.</param>
        /// <param name="pOriginalSize">The p original size.</param>
        /// <param name="pIsTransparent">The p is transparent.</param>
        /// <param name="resetZoom"></param>
        protected void ExportToImageExInner(Graphics pGraphics, Page pPage, Size pSize,
            Size pOriginalSize, bool pIsTransparent, bool resetZoom)
        {
            // Works like ToImage, for drawing onto an export surface. A new drawer is created from
            // the current one, given the page, optionally reset to zoom 1, and used with a matrix
            // that scales pOriginalSize to pSize. The page color and the drawer are restored in
            // finally. Unlike ToImage, it does not put back the graphics transform.
            pGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            IDocumentDrawer oldDrawer = m_DocumentDrawer;
            Color oldPageColor = pPage.BackgroundColor;

            if (pIsTransparent)
            {
                pPage.BackgroundColor = m_TransparentColor;
            }

            try
            {
                m_DocumentDrawer = CreateDocumentDrawer(m_DocumentDrawer);
                m_DocumentDrawer.Page = pPage;

                if (resetZoom)
                {
                    m_DocumentDrawer.Zoom = 1.0f;
                }

                // Example: exporting an 800 x 600 page at 200 x 150 gives zoomX = zoomY = 0.25.
                float zoomX = pSize.Width / (float)pOriginalSize.Width;
                float zoomY = pSize.Height / (float)pOriginalSize.Height;

                using (Matrix transform = CreateWorldToViewTransform(pSize, zoomX, zoomY))
                {
                    m_DocumentDrawer.DrawPage(pPage, pGraphics, zoomX, true, true, true, transform);
                }
            }
            finally
            {
                if (pIsTransparent)
                {
                    pPage.BackgroundColor = oldPageColor;
                }

                m_DocumentDrawer = oldDrawer;
            }
        }

        /// <summary>
        /// Gets the color of the page background.
        /// </summary>
        /// <param name="pPage">The p page.</param>
        /// <returns>materials color.</returns>
        protected virtual Color GetPageBackgroundColor(Page pPage)
        {
            // Overridable hook called by OnUpdatePage; the base version returns the page's own
            // color.
            return pPage.BackgroundColor;
        }

        /// <summary>
        /// Union of the on-view image regions of all animated objects, read through ImageObject,
        /// descending into groups that report animated members. It starts empty, so a page without
        /// animation gives an empty region and the clip built from it lets nothing through.
        /// </summary>
        private Region GetRegionForAllAnimatedObjects(IEnumerable<ObjectWithProperties> objs)
        {
            Region pRegion = new Region();
            pRegion.MakeEmpty();

            foreach (ObjectWithProperties owp in objs)
            {
                if (owp is IAnimated && ((IAnimated)owp).IsAnimated)
                {
                    Region p = ((ImageObject)owp).ImageRegionOnView;
                    if (p != null)
                    {
                        pRegion.Union(p);
                    }
                }

                if (owp is Group && ((Group)owp).AnimatedObjectsCount > 0)
                {
                    pRegion.Union(GetRegionForAllAnimatedObjects((Group)owp));
                }
            }

            return pRegion;
        }

        /// <summary>
        /// Renders the animated objects.
        /// </summary>
        /// <param name="pControl">The p control.</param>
        /// <param name="pPage">The p page.</param>
        /// <param name="pGraphics">The p graphics.</param>
        protected void RenderAnimatedObjects(IView pControl, Page pPage, Graphics pGraphics)
        {
            // Repaints animated objects over content that is already drawn. The clip is replaced,
            // not intersected, by the animated regions, so the caller's clip does not limit it.
            // Within that clip, every top-level object from the first animated one upward in page
            // order is redrawn. Objects stacked above an animation therefore stay in front of it.
            // Errors are reported, and the graphics state is restored in all cases.
            GraphicsState pGraphicsState = pGraphics.Save();

            try
            {
                // A size mismatch means the cached bitmap belongs to an older view size, so the
                // page is rendered again first.
                if (pControl.Width != m_HBmpSize.Width || pControl.Height != m_HBmpSize.Height)
                {
                    OnUpdatePage(pControl, pPage);
                }

                pGraphics.SetClip(GetRegionForAllAnimatedObjects(pPage), CombineMode.Replace);

                var zoom = m_DocumentDrawer.Zoom;
                using (Matrix worldTransform = CreateWorldToViewTransform(pControl.Size, zoom, zoom))
                {
                    // Once set by the first animated object, the flag stays set, so every later
                    // object is drawn as well.
                    bool aaIsFirstObject = false;
                    foreach (ObjectWithProperties owp in pPage)
                    {
                        if (aaIsFirstObject ||
                            ((owp is IAnimated && ((IAnimated)owp).IsAnimated) ||
                             (owp is Group && ((Group)owp).AnimatedObjectsCount > 0)))
                        {
                            aaIsFirstObject = true;
                            m_DocumentDrawer.DrawObject(owp, pGraphics, m_DocumentDrawer.Zoom, true, true, false, worldTransform);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }
            finally
            {
                pGraphics.Restore(pGraphicsState);
            }
        }

        /// <summary>
        /// Renders the temporary objects.
        /// </summary>
        /// <param name="pControl">The p control.</param>
        /// <param name="pPage">The p page.</param>
        /// <param name="pGraphics">The p graphics.</param>
        /// <param name="pClip">The p clip.</param>
        protected void RenderTemporaryObjects(IView pControl, Page pPage, Graphics pGraphics, Rectangle pClip)
        {
            // Draws the page's temporary objects in two passes with one transform. The render
            // flags are changed through the Utility helpers between the passes and reset with
            // SetRenderFlagAll afterwards. Media bitmaps are then refreshed through
            // RenderObjectsInRealTime. pClip replaces the caller's clip; errors are reported and
            // the graphics state is restored.
            GraphicsState pGraphicsState = pGraphics.Save();

            try
            {
                // The same rebuild as in RenderAnimatedObjects when the cached bitmap no longer
                // matches the view size.
                if (pControl.Width != m_HBmpSize.Width || pControl.Height != m_HBmpSize.Height)
                {
                    OnUpdatePage(pControl, pPage);
                }

                pGraphics.SetClip(pClip, CombineMode.Replace);
                var zoom = m_DocumentDrawer.Zoom;
                using (Matrix worldTransform = CreateWorldToViewTransform(
                        pControl.Size, zoom, zoom))
                {
                    Utility.SetNotRenderFlagMedia(pPage.TemporaryObjects);
                    m_DocumentDrawer.DrawObjects(pPage.TemporaryObjects, pGraphics, m_DocumentDrawer.Zoom, true, false, false, worldTransform);
                    Utility.SetRenderFlagAll(pPage.TemporaryObjects);
                    Utility.SetRenderFlagMedia(pPage.TemporaryObjects);
                    m_DocumentDrawer.DrawObjects(pPage.TemporaryObjects, pGraphics, m_DocumentDrawer.Zoom, true, false, false, worldTransform);
                    Utility.SetRenderFlagAll(pPage.TemporaryObjects);

                    RenderObjectsInRealTime(pControl, pPage, pGraphics, pClip);
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }
            finally
            {
                pGraphics.Restore(pGraphicsState);
            }
        }

        /// <summary>
        /// Releases the off-screen GDI bitmap and its DC if they exist; later calls do nothing
        /// until CreateHashBitmap runs again. Outside of disposal, the drawer is also replaced by
        /// one created from it and the old one is disposed. Zoom changes and resizes therefore
        /// start with a new drawer.
        /// </summary>
        private void DisposeHashBmp(bool pDisposing)
        {
            if (m_HBmpDC != IntPtr.Zero)
            {
                if (!pDisposing)
                {
                    var oldDrawer = CreateDocumentDrawer(m_DocumentDrawer);
                    m_DocumentDrawer.Dispose();
                    m_DocumentDrawer = oldDrawer;
                }

                // The empty size makes the next size comparison fail, which forces a rebuild.
                m_HBmpSize = Size.Empty;
                // The DC's first bitmap goes back into it before the DC and the page bitmap are
                // deleted, because GDI does not delete a bitmap still selected into a DC.
                Gdi32.SelectObject(m_HBmpDC, m_HOldBmp);
                m_HOldBmp = IntPtr.Zero;
                Gdi32.DeleteDC(m_HBmpDC);
                m_HBmpDC = IntPtr.Zero;

                Gdi32.DeleteObject(m_HBmp);
                m_HBmp = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Draws the specified p page.
        /// </summary>
        /// <param name="pPage">The p page.</param>
        /// <param name="pSize">The p size.</param>
        /// <param name="pUpdateRegion">The p update region.</param>
        /// <param name="pNeedOptimize">if set to <c>true</c> [p need optimize].</param>
        private void Draw(Page pPage, Size pSize, Region pUpdateRegion, bool pNeedOptimize)
        {
            // Renders the page into the off-screen bitmap, creating it at pSize when absent or of
            // another size, and records the drawn objects for CanOptimize.
            if (m_HBmpDC == IntPtr.Zero || m_HBmpSize.Width != pSize.Width ||
                m_HBmpSize.Height != pSize.Height)
            {
                CreateHashBitmap(pSize);
            }

            using (Graphics graphics = Graphics.FromHdc(m_HBmpDC))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                Matrix oldWTransform = graphics.Transform;

                if (pNeedOptimize)// In this case we need only previous graphics and
                {
                    // Draw the new object.
                    var zoom = m_DocumentDrawer.Zoom;
                    using (Matrix worldTransform = CreateWorldToViewTransform(
                                pSize, zoom, zoom))
                    {
                        // Only the last object is drawn, over the previous contents; no clip is
                        // set in this case, so pUpdateRegion has no effect.
                        m_DocumentDrawer.DrawObject(pPage[pPage.Count - 1], graphics,
                            m_DocumentDrawer.Zoom, true, true, false, worldTransform);
                    }
                }
                else
                {
                    // Else we need to draw all the graphics again.
                    graphics.SetClip(pUpdateRegion, CombineMode.Intersect);
                    // The whole page is drawn, but only pixels inside the update region change;
                    // outside it the bitmap keeps its earlier contents.
                    var zoom = m_DocumentDrawer.Zoom;
                    using (Matrix worldTransform = CreateWorldToViewTransform(
                                pSize, zoom, zoom))
                    {
                        // Disable animation for the animation picture effects.
                        m_DocumentDrawer.AnimationFlg = false;

                        m_DocumentDrawer.DrawPage(pPage, graphics, zoom, true, true, false, worldTransform);

                        // Reset animation flag.
                        m_DocumentDrawer.AnimationFlg = true;
                    }
                }

                // A copy of the object list, so later edits to the page do not change the
                // snapshot.
                m_LastPage = new List<ObjectWithProperties>(pPage);

                // The transform is put back before the border, so the border is drawn in bitmap
                // pixels.
                graphics.Transform = oldWTransform;

                // A one-pixel black border along the bitmap edge; the size minus one keeps the
                // right and bottom edges inside, since DrawRectangle covers width plus one pixels.
                // Example: 800 x 600 draws from x 0 to 799 and y 0 to 599.
                graphics.DrawRectangle(Pens.Black, 0, 0, pSize.Width - 1, pSize.Height - 1);
            }
        }

        /// <summary>
        /// Draw a video object on the page.
        /// </summary>
        /// <param name="pPage">The p page.</param>
        /// <param name="pControl">The p control.</param>
        /// <param name="pGraphics">The p graphics.</param>
        /// <param name="pPreviewGraphics">The p preview graphics.</param>
        private void DrawMedia(Page pPage, IView pControl, Graphics pGraphics, Graphics pPreviewGraphics)
        {
            // Composes every media object on the page, including those inside groups, onto
            // pGraphics. A TransparentColor page property supplies the second background color
            // from its RGB values. It also switches the first background to a fixed preview color.
            // Without the property both stay Color.Empty, whose components are zero. Errors are
            // reported, not thrown.
            if (pPage == null) return;
            if (pControl == null) return;
            if (pControl.Width == 0 || pControl.Height == 0) return;

            Color previewClearColor = Color.Empty;
            Color bgColorTrue = Color.Empty;
            AbstractPropertyValue pObjColor;
            if (pPage.Properties.TryGetValue(PropertyTypes.TransparentColor, out pObjColor))
            {
                ColorPropertyValue pApValue = (ColorPropertyValue)pObjColor;
                Color bgColor = pApValue.Color;
                // The three-argument FromArgb makes the color opaque, dropping any alpha in the
                // property.
                bgColorTrue = Color.FromArgb(bgColor.R, pApValue.Color.G, pApValue.Color.B);
                previewClearColor = Color.FromArgb(28, 3, 84);
            }

            try
            {
                var ungroupedObjects = new List<ObjectWithProperties>();
                // Flattening groups makes media nested inside groups reachable.
                Utility.GetUngroupedObjects(pPage, ungroupedObjects, false);
                foreach (ObjectWithProperties owp in ungroupedObjects)
                {
                    var mediaObject = owp as BaseMediaObject;
                    if (mediaObject != null)
                    {
                        DrawMedia(pGraphics, pPreviewGraphics, pControl, pPage, mediaObject, previewClearColor, bgColorTrue);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to draw media objects.", ex);
            }
        }

        /// <summary>
        /// Builds the media object's bitmap at its control's size. Objects chosen by
        /// SetRenderFlagBeforeAfter are drawn over the first color, and the result goes to
        /// SetBitmap with that color. They are then drawn again over the second color and the
        /// bitmap is placed on the view at the control's location. A clone is kept in
        /// BitmapPageColor, which RenderObjectsInRealTime later uses as background. A control with
        /// zero width or height is skipped.
        /// </summary>
        private void DrawMedia(Graphics pGraphics, Graphics pPreviewGraphics, IView pControl, Page pPage,
            BaseMediaObject mediaObject, Color bgColor, Color bgColorTrue)
        {
            IMediaControl mediaControl = mediaObject.MediaControl;
            System.Windows.Forms.Control control = mediaControl.Control;
            Bitmap bitmap = mediaObject.TempBitmap;

            if (control.Width > 0 && control.Height > 0)
            {
                // The cached bitmap is reused while its size matches the control; otherwise it is
                // disposed and replaced.
                if (bitmap == null || bitmap.Width != control.Width || bitmap.Height != control.Height)
                {
                    if(bitmap != null)
                        bitmap.Dispose();
                    bitmap = new Bitmap(control.Width, control.Height);
                    mediaObject.TempBitmap = bitmap;
                }

                bool aaIsAfterFlag = false;
                // The list returned here is what both render passes draw.
                var aaAffectedObjects = Utility.SetRenderFlagBeforeAfter(pPage, mediaObject, ref aaIsAfterFlag);

                // Alpha is forced to 255 so the background is opaque even for Color.Empty, whose
                // components are zero.
                RenderObjects(pControl, mediaObject, Color.FromArgb(255, bgColor.R, bgColor.G, bgColor.B), null, bitmap, aaAffectedObjects, false, true);

                mediaObject.SetBitmap(bitmap, Color.FromArgb(255, bgColor.R, bgColor.G, bgColor.B));

                RenderObjects(pControl, mediaObject, Color.FromArgb(255, bgColorTrue.R, bgColorTrue.G, bgColorTrue.B), null, bitmap, aaAffectedObjects, false, true);

                // The control's Location is used as a view position, so the bitmap covers the same
                // area as the control.
                pGraphics.DrawImage(bitmap, control.Location.X, control.Location.Y);
                // A clone, so later drawing into TempBitmap does not change this copy.
                mediaObject.BitmapPageColor = (Bitmap)bitmap.Clone();
            }
        }

        /// <summary>
        /// Draws pPage's objects into pBitmap in the media control's local coordinates. The
        /// background is pBackColor when set, else pBackBitmap, else left as it is. The
        /// world-to-view matrix is shifted by minus the control's location. The selection is drawn
        /// before or after the objects, as pDrawSelectionFirst says. Example: with the control at
        /// (100,50), an object at view (150,80) lands at (50,30). A null bitmap does nothing.
        /// </summary>
        private void RenderObjects(IView pControl, BaseMediaObject pVideoObj, Color pBackColor, Bitmap pBackBitmap,
            Bitmap pBitmap, IList<ObjectWithProperties> pPage, bool pDrawSelectionFirst, bool pDrawLink)
        {
            if (pBitmap == null)
            {
                return;
            }
            
            using (Graphics bitmapGraphics = Graphics.FromImage(pBitmap))
            {
                // Drawing goes through a second Graphics on the bitmap's HDC; the HDC is released
                // in finally, which unlocks the outer Graphics again.
                IntPtr dc = bitmapGraphics.GetHdc();
                try
                {
                    using (Graphics gfx = Graphics.FromHdc(dc))
                    {
                        gfx.InterpolationMode = InterpolationMode.NearestNeighbor;
                        gfx.SmoothingMode = SmoothingMode.None;

                        // Color.Empty means no solid fill, so the background bitmap is used
                        // instead when one is given.
                        if (pBackColor != Color.Empty)
                        {
                            gfx.Clear(pBackColor);
                        }
                        else if (pBackBitmap != null)
                        {
                            gfx.DrawImage(pBackBitmap, 0, 0);
                        }

                        Point pLoc = pVideoObj.MediaControl.Control.Location;

                        if (pDrawSelectionFirst)
                        {
                            DrawSelection(pControl.GetSelection(), pControl.Width - pLoc.X * 2,
                                pControl.Height - pLoc.Y * 2, gfx);
                        }
                        var zoom = m_DocumentDrawer.Zoom;
                        using (Matrix transform = CreateWorldToViewTransform(pControl.Size, zoom, zoom))
                        {
                            // Appending the translation applies it after scaling and centering, so
                            // it shifts view pixels, not world units.
                            transform.Translate(-pLoc.X, -pLoc.Y, MatrixOrder.Append);
                            m_DocumentDrawer.DrawObjects(pPage, gfx, m_DocumentDrawer.Zoom, false, pDrawLink, true, transform);
                        }

                        if (!pDrawSelectionFirst)
                        {
                            DrawSelection(pControl.GetSelection(), pControl.Width - pLoc.X * 2,
                                pControl.Height - pLoc.Y * 2, gfx);
                        }
                    }
                }
                finally
                {
                    bitmapGraphics.ReleaseHdc(dc);
                }
            }
        }

        /// <summary>
        /// Refreshes media bitmaps while temporary objects exist. For each media object, nested
        /// ones included, the temporary objects are drawn over its saved BitmapPageColor, and the
        /// result is placed on the view at the control's location. They are then drawn again over
        /// BitmapMaskColor and passed to SetBitmapTemporary with the preview color and the paint
        /// clip relative to the control. m_MediaPaintClip is cleared at the end in every case.
        /// </summary>
        private void RenderObjectsInRealTime(IView pControl, Page pPage, Graphics pGraphics, Rectangle pClip)
        {
            if (pPage != null && pPage.HasTemporaryObjects)
            {
                Color previewClearColor = Color.Empty;
                // The indexer reads the property directly; any non-null value selects the fixed
                // preview color.
                if (pPage.Properties[PropertyTypes.TransparentColor] != null)
                {
                    previewClearColor = Color.FromArgb(28, 3, 84);
                }

                // The clip is turned into a world rectangle from its top-left and bottom-right
                // corners for the bounds test below.
                PointF pLoc = pControl.ViewPointToWorldPoint(pClip.Location);
                PointF pLoc2 = pControl.ViewPointToWorldPoint(new PointF(pClip.Right, pClip.Bottom));

                RectangleF rectClip = new RectangleF(pLoc, new SizeF(pLoc2.X - pLoc.X, pLoc2.Y - pLoc.Y));

                var temporaryObjects = new List<ObjectWithProperties>();
                Utility.GetUngroupedObjects(pPage.TemporaryObjects, temporaryObjects, false);

                var ungroupedMediaObjects = new List<ObjectWithProperties>();
                Utility.GetUngroupedObjects(pPage, ungroupedMediaObjects, false);

                // Temporary images have QualityAlways turned off for these renders and turned on
                // after; the final value is true whatever it was before.
                foreach (ObjectWithProperties temporaryObject in pPage.TemporaryObjects)
                {
                    var imageObject = temporaryObject as ImageObject;
                    if (imageObject != null)
                    {
                        imageObject.QualityAlways = false;
                    }
                }

                foreach (ObjectWithProperties owp in ungroupedMediaObjects)
                {
                    if (owp is BaseMediaObject)
                    {
                        var mediaObject = (BaseMediaObject)owp;
                        try
                        {
                            // Check if temporary objects has media with the same control.
                            bool contains = false;

                            IMediaControl mediaControl = mediaObject.MediaControl;
                            foreach (ObjectWithProperties temporaryObject in temporaryObjects)
                            {
                                if (temporaryObject is BaseMediaObject)
                                {
                                    var tempMedia = temporaryObject as BaseMediaObject;
                                    if (tempMedia.MediaControl == mediaControl)
                                    {
                                        contains = true;
                                        break;
                                    }
                                }
                            }

                            if (contains)
                            {
                                continue;
                            }

                            // Objects of the page outside the clip are skipped.
                            if (pPage.Contains(owp))
                            {
                                // Only top-level page objects are checked against the clip; media
                                // nested in groups is always refreshed.
                                RectangleF rect = owp.GetBounds();
                                if (!rect.IntersectsWith(rectClip))
                                {
                                    continue;
                                }
                            }
                            
                            // TempBitmap can be null if DrawMedia has not run for this object;
                            // RenderObjects then returns at once and the null check below skips
                            // the rest.
                            RenderObjects(pControl, mediaObject, Color.Empty, mediaObject.BitmapPageColor, mediaObject.TempBitmap, pPage.TemporaryObjects, true, false);

                            Bitmap bmp = mediaObject.TempBitmap;
                            if (bmp != null)
                            {
                                int x = mediaControl.Control.Location.X;
                                int y = mediaControl.Control.Location.Y;
                                pGraphics.DrawImage(bmp, x, y);

                                RenderObjects(pControl, mediaObject, Color.Empty, mediaObject.BitmapMaskColor, bmp, pPage.TemporaryObjects, true, false);

                                Rectangle pClipRect = Rectangle.Empty;
                                if (m_MediaPaintClip != Rectangle.Empty)
                                {
                                    // Example: paint clip (120,80,50,40) with the control at
                                    // (100,50) gives (20,30,50,40) in bitmap coordinates; an empty
                                    // paint clip is passed on as Rectangle.Empty.
                                    pClipRect = new Rectangle(m_MediaPaintClip.X - x, m_MediaPaintClip.Y - y,
                                        m_MediaPaintClip.Width, m_MediaPaintClip.Height);
                                }

                                // Alpha 255 makes the key color opaque; without a TransparentColor
                                // property it is opaque black.
                                mediaObject.SetBitmapTemporary(bmp, Color.FromArgb(255, previewClearColor.R, previewClearColor.G, previewClearColor.B), pClipRect);
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Instance.HandleException("Unable to update temporary bitmap for media object.", ex);
                        }
                    }
                }

                foreach (ObjectWithProperties temporaryObject in pPage.TemporaryObjects)
                {
                    var imageObject = temporaryObject as ImageObject;
                    if (imageObject != null)
                    {
                        imageObject.QualityAlways = true;
                    }
                }
            }
            
            m_MediaPaintClip = Rectangle.Empty;
        }

        #region Utility functions

        /// <summary>
        /// Replaces the off-screen bitmap with a new one of the given size. A 32-bit ARGB Bitmap
        /// supplies the size and, through GetHbitmap, a separate GDI bitmap. A memory DC compatible
        /// with the Bitmap's own DC holds that GDI bitmap. The bitmap first selected in the DC is
        /// kept in m_HOldBmp so DisposeHashBmp can put it back. The managed Bitmap is disposed at
        /// the end, while the GDI bitmap lives on in m_HBmp.
        /// </summary>
        private void CreateHashBitmap(Size size)
        {
            DisposeHashBmp(false);

            // A zero width or height makes the Bitmap constructor throw ArgumentException;
            // OnUpdatePage returns before Draw for zero sizes.
            using (Bitmap b2 = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
            {
                m_HBmpSize = new Size(b2.Width, b2.Height);

                using (Graphics gfx = Graphics.FromImage(b2))
                {
                    IntPtr dc = gfx.GetHdc();
                    m_HBmpDC = Gdi32.CreateCompatibleDC(dc);
                    m_HBmp = b2.GetHbitmap(Color.Empty);
                    m_HOldBmp = Gdi32.SelectObject(m_HBmpDC, m_HBmp);
                    gfx.ReleaseHdc(dc);
                }
            }
        }

        /// <summary>
        /// Appends a translation to one of four slots of arr, chosen by the flip state: idxArrH for
        /// horizontal only, idxArrV for vertical only, idxArrHV for both, idxArrNHNV for neither.
        /// The four conditions exclude each other and cover every case, so exactly one translation
        /// is added, after any rotation already set.
        /// </summary>
        private void DrawOutlineItem(ObjectWithProperties pObject, Graphics pGraphics, PointF[] arr, int idxArrH, int idxArrV, int idxArrHV, int idxArrNHNV)
        {
            if (pObject.FlippedH && !pObject.FlippedV)
            {
                pGraphics.TranslateTransform(arr[idxArrH].X, arr[idxArrH].Y, MatrixOrder.Append);
            }
            if (!pObject.FlippedH && pObject.FlippedV)
            {
                pGraphics.TranslateTransform(arr[idxArrV].X, arr[idxArrV].Y, MatrixOrder.Append);
            }
            if (pObject.FlippedH && pObject.FlippedV)
            {
                pGraphics.TranslateTransform(arr[idxArrHV].X, arr[idxArrHV].Y, MatrixOrder.Append);
            }
            if (!pObject.FlippedH && !pObject.FlippedV)
            {
                pGraphics.TranslateTransform(arr[idxArrNHNV].X, arr[idxArrNHNV].Y, MatrixOrder.Append);
            }
        }

        #endregion Utility functions

        #endregion Methods

    }
}
