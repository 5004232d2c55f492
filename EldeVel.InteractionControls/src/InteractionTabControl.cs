/*
 * Selects tabs in a TabControl from person input given in screen coordinates. A press hit-tests
 * for the TabItem under the point; moves, releases and leaves do nothing.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace EldeVel.InteractionControls
{
    public class InteractionTabControl : TabControl, IInteraction
    {
        /// <summary>
        /// Matches only entries that are TabItem objects themselves, not data items shown in
        /// generated tabs. It returns the first whose Name matches, or null.
        /// </summary>
        public TabItem GetItemByName(string name)
        {
            foreach (var item in Items)
            {
                TabItem tabItem = item as TabItem;
                if (tabItem != null && tabItem.Name == name)
                {
                    return tabItem;
                }
            }
            return null;
        }

        public bool PersonInputDown(Point point)
        {
            TabItem tabItem = HitTester.HitTest(this, PointFromScreen(point));
            // Disabled tabs are ignored, so a press on them leaves the selection unchanged.
            if (tabItem != null && tabItem.IsEnabled) SelectedItem = tabItem;

            return true;
        }

        public void PersonInputMove(Point point)
        {
        }

        public void PersonInputUp(Point point)
        {
        }

        public void PersonInputLeave()
        {
        }

        public bool IsPopupOpen()
        {
            return false;
        }

        public System.Windows.UIElement GetPopup()
        {
            return null;
        }

        /// <summary>
        /// Walks the visual tree from the control and stops at the first TabItem it meets. The
        /// filter resets m_tabItem to null on every other visual, so the result is null when no tab
        /// is under the point.
        /// </summary>
        private class HitTester
        {
            public static TabItem HitTest(Visual reference, Point point)
            {
                HitTester hitTester = new HitTester();
                VisualTreeHelper.HitTest(reference,
                    hitTester.HitTestFilterCallBack, HitTestResultCallback,
                            new PointHitTestParameters(point));
                return hitTester.m_tabItem;
            }

            private HitTestFilterBehavior HitTestFilterCallBack(DependencyObject target)
            {
                m_tabItem = target as TabItem;
                if (m_tabItem != null)
                    return HitTestFilterBehavior.Stop;

                return HitTestFilterBehavior.Continue;
            }

            private static HitTestResultBehavior HitTestResultCallback(HitTestResult result)
            {
                return HitTestResultBehavior.Continue;
            }

            private TabItem m_tabItem;
        }
    }
}
