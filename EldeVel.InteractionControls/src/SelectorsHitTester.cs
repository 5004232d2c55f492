/*
 * Finds which item or scroll bar of a selector, such as a list box or tab control, lies under a
 * point given in the selector's own coordinates. It walks the selector's visual tree with WPF hit
 * testing and stops at the first visual that is either the item type T or a ScrollBar. The filter
 * callback stores what it finds in instance fields, and HitTest reads them back after the walk.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EldeVel.InteractionControls
{
    /// <summary>
    /// SelectorsHitTester class for selectors, e. g. ListBox, TabControl...
    /// </summary>
    /// <typeparam name="T">ListBoxItem, TabItem...</typeparam>
    class SelectorsHitTester<T> where T : ContentControl
    {
        /// <summary>
        /// Perform hit testing for selectors.
        /// </summary>
        /// <param name="reference">Selector</param>
        /// <param name="point">point in selector</param>
        /// <param name="item">founded item</param>
        /// <param name="scrollBar">founded scrollbar</param>
        public static void HitTest(Visual reference, Point point, 
            out T item, out ScrollBar scrollBar)
        {
            // A new instance per call keeps the found item and scroll bar separate from any other
            // concurrent or earlier hit test.
            SelectorsHitTester<T> hitTester = new SelectorsHitTester<T>();
            // The filter sees visuals as the walk descends from the reference, so an item is found
            // before any of its child visuals. Returning Stop ends the whole walk, not just that
            // branch.
            VisualTreeHelper.HitTest(reference,
                new HitTestFilterCallback(hitTester.HitTestFilterCallBack),
                    new HitTestResultCallback(HitTestResultCallback),
                        new PointHitTestParameters(point));

            // At most one of the two outputs is non-null: the filter overwrites m_item with null
            // on every visual that is not a T, and it returns as soon as either is found. Both are
            // null when nothing matches.
            item = hitTester.m_item;
            scrollBar = hitTester.m_scrollBar;
        }

        /// <summary>
        /// Filter callback, called for every item in selector.
        /// </summary>
        /// <param name="pTarget">visual item</param>
        /// <returns>HitTestFilterBehavior.Stop when item founded, 
        /// HitTestFilterBehavior.Continue otherwise</returns>
        private HitTestFilterBehavior HitTestFilterCallBack(DependencyObject pTarget)
        {
            m_item = pTarget as T;
            if (m_item != null) return HitTestFilterBehavior.Stop;

            m_scrollBar = pTarget as ScrollBar;
            if (m_scrollBar != null) return HitTestFilterBehavior.Stop;

            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// Simply return Continue (for HitTest) to do it recursively.
        /// </summary>
        /// <param name="result">result from filter called back</param>
        /// <returns>HitTestResultBehavior.Continue</returns>
        private static HitTestResultBehavior HitTestResultCallback(HitTestResult result)
        {
            return HitTestResultBehavior.Continue;
        }

        private T m_item;
        private ScrollBar m_scrollBar;
    }
}
