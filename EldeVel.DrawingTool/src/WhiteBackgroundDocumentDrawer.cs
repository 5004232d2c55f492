using EldeVel.Model;
using EldeVel.Graphics;

namespace EldeVel.DrawingTool
{
    /// <summary>
    /// White Background drawing class
    /// </summary>
    sealed class WhiteBackgroundDocumentDrawer : BaseDocumentDrawer
    {
        #region Constructors
        /// <summary>
        /// WhiteBackgroundDocumentDrawer Constructor
        /// </summary>
        /// <param name="pMenuMarkerWidth">MenuMarkerWidth</param>
        /// <param name="pZoom">PageItem's Zoom</param>
        /// <param name="pPage">target page</param>
        public WhiteBackgroundDocumentDrawer(int pMenuMarkerWidth, float pZoom, Page pPage)
            : base(pMenuMarkerWidth, pZoom, pPage)
        {
        }

        #endregion
    }
}
