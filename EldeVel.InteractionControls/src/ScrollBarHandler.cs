/*
 * Turns screen-coordinate presses and drags on a ScrollBar into scroll offset changes on the
 * ScrollViewer that templates that bar. The expected call order is OnScrollBarDown, then any
 * number of OnScrollBarMove calls, then ScrolBarUp. A press on a repeat button records that
 * button, and while one is recorded, moves are ignored. This lets a held button step once instead
 * of dragging. Any other press, and each following move, jumps the scroll position to the value
 * under the point.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;

namespace EldeVel.InteractionControls
{
    class ScrollBarHandler
    {
        public void OnScrollBarDown(Point point, ScrollBar scrollBar)
        {
            Track track;
            ScrollBarHitTester.HitTest(
                scrollBar, scrollBar.PointFromScreen(point), out track,
                    out m_decreaseRepeatButton, out m_increaseRepeatButton);
                       
            // A decrease press steps only while Value is above Minimum, and an increase press only
            // while it is below Maximum.
            // The button's own line command runs, as a click on it would, so the ScrollViewer
            // scrolls by its line step.
            if (m_decreaseRepeatButton != null)
            {
                if (scrollBar.Value > scrollBar.Minimum)
                    ((RoutedCommand)m_decreaseRepeatButton.Command).Execute(null, m_decreaseRepeatButton);
            }
            else if (m_increaseRepeatButton != null)
            {
                if (scrollBar.Value < scrollBar.Maximum)
                    ((RoutedCommand)m_increaseRepeatButton.Command).Execute(null, m_increaseRepeatButton);
            }
            else
            {
                // Reached for presses on the thumb, the track or anywhere else on the bar. It
                // jumps straight to the point.
                MoveScrollToPoint(scrollBar, point);
            }
        }

        public void OnScrollBarMove(Point point, ScrollBar scrollBar)
        {
            if (!IsButtonPressed)
                MoveScrollToPoint(scrollBar, point);
        }

        public void ScrolBarUp()
        {
            m_decreaseRepeatButton = null;
            m_increaseRepeatButton = null;
        }

        private bool IsButtonPressed
        {
            get
            {
                return m_decreaseRepeatButton != null || m_increaseRepeatButton != null;
            }
        }

        private static void MoveScrollToPoint(ScrollBar scrollBar, Point pointInScreen)
        {
            Point pointInScrollBar = scrollBar.PointFromScreen(pointInScreen);
            // Track.ValueFromPoint maps the point along the track to a value in the bar's range.
            double value = scrollBar.Track.ValueFromPoint(pointInScrollBar);
            SetScrollPos(scrollBar, value);
        }

        private static void SetScrollPos(ScrollBar scrollBar, double position)
        {
            // Offsets are applied only when the bar's templated parent is a ScrollViewer. For any
            // other scroll bar these calls change nothing.
            ScrollViewer scv = scrollBar.TemplatedParent as ScrollViewer;
            if (scv != null)
            {
                if (scrollBar.Orientation == Orientation.Horizontal)
                    scv.ScrollToHorizontalOffset(position);
                else
                    scv.ScrollToVerticalOffset(position);
            }
        }

        private RepeatButton m_decreaseRepeatButton;
        private RepeatButton m_increaseRepeatButton;
    }
}
