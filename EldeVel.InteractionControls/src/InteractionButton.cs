/*
 * Gives Button press-then-release clicking from person input. A press marks it pressed and focuses
 * it. A release while still pressed raises Click. A leave cancels the press.
 */
using System.Windows;
using System.Windows.Controls;

namespace EldeVel.InteractionControls
{
    public class InteractionButton : Button, IInteraction, IMouseAllowable
    {
        public bool PersonInputDown(Point point)
        {
            IsPressed = true;
            Focus();
            return true;
        }

        public void PersonInputMove(Point point)
        {
            
        }

        public void PersonInputUp(Point point)
        {
            // A leave before the release has already cleared IsPressed, so no click is raised.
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

        public bool? AllowMouse { get; set; }
    }
}
