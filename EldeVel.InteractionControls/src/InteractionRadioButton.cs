/*
 * Lets a RadioButton be operated by person input. IsChecked is set as soon as the press happens.
 * OnClick runs on release only if no leave came in between, but a leave does not undo the check.
 */
namespace EldeVel.InteractionControls
{
    public class InteractionRadioButton : System.Windows.Controls.RadioButton, IInteraction
    {
        public bool PersonInputDown(System.Windows.Point point)
        {
            IsPressed = true;
            IsChecked = true;
            Focus();
            return true;
        }

        public void PersonInputMove(System.Windows.Point point)
        {
        }

        public void PersonInputUp(System.Windows.Point point)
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
