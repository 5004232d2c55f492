/*
 * Lets a ToggleButton be operated by person input. A press marks it pressed, and a release while
 * still pressed runs OnClick, which toggles IsChecked and raises Click. A leave cancels before the
 * release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EldeVel.InteractionControls
{
    public class InteractionToggleButton : ToggleButton, IInteraction
    {
        public bool PersonInputDown(Point point)
        {
            IsPressed = true;
            return true;
        }

        public void PersonInputMove(Point point)
        {
        }

        public void PersonInputUp(Point point)
        {
            if (IsPressed)
            {
                OnClick();
                IsPressed = false;
            }
        }

        public void PersonInputLeave()
        {
            IsPressed = false;
        }

        public bool IsPopupOpen()
        {
            return false;
        }

        public System.Windows.UIElement GetPopup()
        {
            return null;
        }
    }
}
