/*
 * Navigator pane that takes the visible view rectangle, a selected page index, or a request for a
 * full refresh.
 */
using System.Drawing;

namespace EldeVel.Model.Interface
{
    public interface INavigationPane
    {
        void UpdateViewRectangle(RectangleF newRect);

        void UpdateNavigator(int SelectedIndex, bool reDrawPage, bool ChangeIndex);

        void FullUpdateNavigator(bool bRedrawPage);
    }
}
