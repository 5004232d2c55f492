/*
 * The drawing tool's engine: the whiteboard pages (the first ten) are drawn by the white
 * background drawer, the transparent page and the slide pages by the transparent layer drawer.
 * Selection markers and invalidation are the book engine's.
 */
using System.Drawing;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Interface;

namespace EldeVel.DrawingTool
{
    internal sealed class DrawingToolEngine : GDIEngine2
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
    }
}
