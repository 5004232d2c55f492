/*
 * Adapts ListBox to person input given in screen coordinates. Pressing or moving over an item
 * selects it. Scroll bar hits go to a ScrollBarHandler, which holds the press state until release
 * or leave.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace EldeVel.InteractionControls
{
    public class InteractionListBox : ListBox, IInteraction
    {
        public bool PersonInputDown(Point point)
        {
            ListBoxItem item;
            ScrollBar scrollBar;
            SelectorsHitTester<ListBoxItem>.HitTest(
                this, PointFromScreen(point), out item, out scrollBar);
            // Focus is taken only on press, so moving across items changes the selection without
            // refocusing.
            if (item != null)
            {
                item.IsSelected = true;
                Focus();
            }

            if (scrollBar != null)
                m_scrollBarHandler.OnScrollBarDown(point, scrollBar);

            // Returns true whether an item, a scroll bar or nothing was hit.
            return true;
        }

        public void PersonInputMove(Point point)
        {
            ListBoxItem item;
            ScrollBar scrollBar;
            SelectorsHitTester<ListBoxItem>.HitTest(
                this, PointFromScreen(point), out item, out scrollBar);
            // Moving with the input held selects each item passed over in turn, so the last item
            // touched stays selected.
            if (item != null) item.IsSelected = true;

            if (scrollBar != null)
                m_scrollBarHandler.OnScrollBarMove(point, scrollBar);
        }

        public void PersonInputUp(Point point)
        {
            // Clears any repeat-button press so later moves scroll by position again.
            m_scrollBarHandler.ScrolBarUp();
        }

        public void PersonInputLeave()
        {
            m_scrollBarHandler.ScrolBarUp();
        }

        public bool IsPopupOpen()
        {
            return false;
        }

        public System.Windows.UIElement GetPopup()
        {
            return null;
        }

        private readonly ScrollBarHandler m_scrollBarHandler = new ScrollBarHandler();
    }
}
