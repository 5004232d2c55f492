/*
 * Sealed drawer with no members of its own; everything it does comes from BaseDocumentDrawer.
 */
using System.Drawing;

using EldeVel.Utility;
using EldeVel.Configuration;
using EldeVel.Model;

namespace EldeVel.Graphics
{
    /// <summary>
    /// Eldevel document drawer
    /// </summary>
    sealed class EldevelDocumentDrawer : BaseDocumentDrawer
    {
        /// <summary>
        /// Passes marker width, zoom and page unchanged and in order to the base constructor.
        /// </summary>
        public EldevelDocumentDrawer(int pMenuMarkerWidth, float pZoom, Page pPage)
            : base(pMenuMarkerWidth, pZoom, pPage)
        {

        }
    }
}
