/*
 * The drawing tool's engine: the whiteboard pages (the first ten) are drawn by the white
 * background drawer, the transparent page and the slide pages by the transparent layer drawer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;

namespace EldeVel.DrawingTool
{
    internal sealed class DrawingToolEngine : BaseEngine
    {
        private const int WHITE_BOARD_PAGES_COUNT = 10;
        private readonly IView m_View;

        public DrawingToolEngine(IView pView)
        {
            m_View = pView;
            m_TransparentColor = EldeVel.Configuration.GlobalSettings.DTBackgroundColor;
        }

        /// <summary>
        /// Sets the page and takes the drawer that belongs to it.
        /// </summary>
        public void ShowPage(Page pPage)
        {
            SetPage(pPage);
            IDocumentDrawer oldDrawer = m_DocumentDrawer;
            m_DocumentDrawer = CreateDocumentDrawer(oldDrawer);
            oldDrawer.Dispose();
        }

        public override void InvalidateRegion(IView pView, Page pPage, AbstractRectangle pRegion)
        {
            PointF point1 = pView.WorldPointToViewPoint(pRegion.Point1);
            PointF point2 = pView.WorldPointToViewPoint(pRegion.Point2);
            RectangleF rect = RectangleF.FromLTRB(System.Math.Min(point1.X, point2.X), System.Math.Min(point1.Y, point2.Y),
                System.Math.Max(point1.X, point2.X), System.Math.Max(point1.Y, point2.Y));
            pView.Invalidate(Rectangle.Round(rect));
        }

        public override Bitmap ToTransparentBitmap(Page pPage, int pWidth, int pHeight, int pOriginalWidth, int pOriginalHeight)
        {
            return (Bitmap)ToImageEx(pPage, pWidth, pHeight, pOriginalWidth, pOriginalHeight, true);
        }

        /// <summary>
        /// Called by the base constructor too, before this class's fields are set, so the choice
        /// rests on the page the old drawer held.
        /// </summary>
        protected override IDocumentDrawer CreateDocumentDrawer(IDocumentDrawer pDrawer)
        {
            Page page = pDrawer != null ? pDrawer.Page : null;
            float zoom = pDrawer != null ? pDrawer.Zoom : 1f;
            int markerWidth = m_MenuMarker.Width;
            if (page != null && page.Document != null && page.Document.GetPageIndex(page) < WHITE_BOARD_PAGES_COUNT)
            {
                return new WhiteBackgroundDocumentDrawer(markerWidth, zoom, page);
            }
            return new TransparentLayerDocumentDrawer(markerWidth, zoom, page);
        }

        protected override void DrawSelection(Selection pSelection, float pWidth, float pHeight, System.Drawing.Graphics pGraphics)
        {
            using (Matrix world = CreateWorldToViewTransform(new Size((int)pWidth, (int)pHeight), m_DocumentDrawer.Zoom, m_DocumentDrawer.Zoom))
            using (System.Drawing.Pen pen = new System.Drawing.Pen(Color.Blue) { DashStyle = DashStyle.Dash })
            {
                Matrix oldTransform = m_DocumentDrawer.WorldTransform;
                foreach (ObjectWithProperties obj in pSelection)
                {
                    using (Matrix objectTransform = world.Clone())
                    {
                        objectTransform.Translate(obj.Position.X, obj.Position.Y);
                        objectTransform.Rotate(obj.Angle);
                        m_DocumentDrawer.WorldTransform = objectTransform;
                        DrawSelectionWidgets(obj, obj.Angle, obj.Frame.Point1, obj.Frame.Point2, pen, pGraphics,
                            obj is Line, obj is Text, obj.LockMode);
                    }
                }
                m_DocumentDrawer.WorldTransform = oldTransform;
            }
        }
    }
}
