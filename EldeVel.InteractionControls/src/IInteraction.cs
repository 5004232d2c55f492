/*
 * A WPF element that takes person input (pen, touch or forwarded mouse) from InteractionController.
 * Points are in screen coordinates.
 */
using System.Windows;

namespace EldeVel.InteractionControls
{
    public interface IInteraction
    {
        /// <summary>
        /// Returns whether the press was taken.
        /// </summary>
        bool PersonInputDown(Point point);
        void PersonInputMove(Point point);
        void PersonInputUp(Point point);
        /// <summary>
        /// The input went on to another element; pressed state is dropped.
        /// </summary>
        void PersonInputLeave();
        /// <summary>
        /// While true, the element gets all input, wherever it lands.
        /// </summary>
        bool IsPopupOpen();
        /// <summary>
        /// The element to focus while the popup is open, or null.
        /// </summary>
        UIElement GetPopup();
    }
}
