using System;
using System.Drawing;

using EldeVel.Model;

namespace EldeVel.components.SidePanel.PagesList
{
    /// <summary>
    /// Event arguments for PageChange event
    /// </summary>
    public class PageListViewEventArgs : EventArgs
    {
        /// <summary>
        /// Index of activated page
        /// </summary>
        public int ActivePage { get; set; }

        /// <summary>
        /// Rectangle of page within Page View
        /// </summary>
        public RectangleF ViewRectangle { get; set; }

        /// <summary>
        /// Rectangle of page within Page View before change
        /// </summary>
        public RectangleF OldViewRectangle { get; set; }
    }
}
