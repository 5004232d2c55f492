/*
 * Draws document pages on the transparent overlay. Everything is drawn as in BaseDocumentDrawer
 * except highlighter strokes, which are made half-transparent.
 */
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Graphics;
using System.Drawing;
using Pen = System.Drawing.Pen;

namespace EldeVel.DrawingTool
{
    /// <summary>
    /// Transparent Layer drawing class
    /// </summary>
    sealed class TransparentLayerDocumentDrawer : BaseDocumentDrawer
    {
        #region Constructors
        /// <summary>
        /// TransparentLayerDocumentDrawer Constructor
        /// </summary>
        /// <param name="pMenuMarkerWidth">MenuMarkerWidth</param>
        /// <param name="pZoom">PageItem's Zoom</param>
        /// <param name="pPage">target page</param>
        public TransparentLayerDocumentDrawer(int pMenuMarkerWidth, float pZoom, Page pPage)
            : base(pMenuMarkerWidth, pZoom, pPage)
        {
        }
        #endregion

        #region Protected Method

        /// <summary>
        /// Draw highliter object
        /// </summary>
        protected override void DrawHighliter(Highliter pHighliter, System.Drawing.Graphics pGraphics, Pen pPen)
        {
            // Alpha 127 of 255 gives about 50% opacity while the pen's red, green and blue stay
            // the same. The caller's pen keeps this colour after the call.
            pPen.Color = Color.FromArgb(127, pPen.Color);
            DrawPen(pHighliter, pGraphics, pPen);
        }

        #endregion
    }
}
