/*
 * The book's engine: pages are drawn by the Eldevel drawer. The selection markers are drawn at
 * the places the base class hit-tests them, and an invalidated world region is repainted together
 * with the one before it, so a moved or grown outline leaves nothing behind.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;

namespace EldeVel.Graphics
{
    public class GDIEngine2 : BaseEngine
    {
        public override void InvalidateRegion(IView pView, Page pPage, AbstractRectangle pRegion)
        {
            PointF point1 = pView.WorldPointToViewPoint(pRegion.Point1);
            PointF point2 = pView.WorldPointToViewPoint(pRegion.Point2);
            // Rounded outwards and by one pixel more, so anti-aliased edges are repainted too.
            Rectangle rect = Rectangle.FromLTRB((int)Math.Floor(Math.Min(point1.X, point2.X)) - 1,
                (int)Math.Floor(Math.Min(point1.Y, point2.Y)) - 1,
                (int)Math.Ceiling(Math.Max(point1.X, point2.X)) + 1,
                (int)Math.Ceiling(Math.Max(point1.Y, point2.Y)) + 1);

            Rectangle paintClip = rect;
            foreach (Rectangle old in m_OldInvalidRegions)
            {
                paintClip = Rectangle.Union(paintClip, old);
            }
            m_OldInvalidRegions.Clear();
            m_OldInvalidRegions.Add(rect);

            m_MediaPaintClip = m_MediaPaintClip == Rectangle.Empty ? paintClip : Rectangle.Union(m_MediaPaintClip, paintClip);
            pView.Invalidate(paintClip);
        }

        public override Bitmap ToTransparentBitmap(Page pPage, int pWidth, int pHeight, int pOriginalWidth, int pOriginalHeight)
        {
            return (Bitmap)ToImageEx(pPage, pWidth, pHeight, pOriginalWidth, pOriginalHeight, true);
        }

        /// <summary>
        /// The new drawer keeps the page and zoom of the one it replaces.
        /// </summary>
        protected override IDocumentDrawer CreateDocumentDrawer(IDocumentDrawer pDrawer)
        {
            return new EldevelDocumentDrawer(m_MenuMarker.Width, pDrawer != null ? pDrawer.Zoom : 1f,
                pDrawer != null ? pDrawer.Page : null);
        }

        /// <summary>
        /// Lines get their end and middle markers, other objects a frame around their bounds with
        /// the markers outside it by half the line weight, both in the object's own transform.
        /// </summary>
        protected override void DrawSelection(Selection pSelection, float pWidth, float pHeight, System.Drawing.Graphics pGraphics)
        {
            Matrix oldTransform = m_DocumentDrawer.WorldTransform;
            using (Matrix worldToView = CreateWorldToViewTransform(new Size((int)pWidth, (int)pHeight), m_DocumentDrawer.Zoom, m_DocumentDrawer.Zoom))
            using (var pen = new System.Drawing.Pen(Color.Blue) { DashStyle = DashStyle.Dash })
            {
                foreach (ObjectWithProperties owp in pSelection)
                {
                    using (Matrix transform = worldToView.Clone())
                    {
                        transform.Multiply(owp.TransformMatrix);
                        m_DocumentDrawer.WorldTransform = transform;

                        var line = owp as Line;
                        if (line != null)
                        {
                            if (line.AbstractLine != null)
                            {
                                DrawSelectionWidgets(owp, owp.Angle, line.AbstractLine.Point1, line.AbstractLine.Point2,
                                    pen, pGraphics, true, false, owp.LockMode);
                            }
                            continue;
                        }

                        float markerOffset = owp.TypeLineWeightWithBounds / 2;
                        float offsetX = markerOffset / Math.Abs(owp.Scale.X);
                        float offsetY = markerOffset / Math.Abs(owp.Scale.Y);
                        PointF size = owp.Frame.Point2;
                        DrawSelectionWidgets(owp, owp.Angle,
                            new PointF(-size.X / 2 - offsetX, -size.Y / 2 - offsetY),
                            new PointF(size.X / 2 + offsetX, size.Y / 2 + offsetY),
                            pen, pGraphics, false, owp is Text, owp.LockMode);
                    }
                }
            }
            m_DocumentDrawer.WorldTransform = oldTransform;
        }
    }
}
