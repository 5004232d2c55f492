/*
 * Tool palette radio button that shows a bitmap, keeps its command in Tag and turns touch or pen
 * input into clicks. PersonInputDown marks the button pressed, PersonInputUp raises OnClick only
 * if it is still pressed, and PersonInputLeave cancels the press, so a press that leaves the
 * button never clicks.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using EldeVel.InteractionControls;
using EldeVel.Model.Interface;

using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace EldeVel.Controller.ToolPalette
{
    [StopHitTesting]
    internal class ToolListRadioButton : RadioButton, IInteraction
    {
        /// <summary>
        /// Used only to look up the list button styles in UpdateButtonStyle.
        /// </summary>
        private readonly IToolPalette m_ToolPalette;

        public ToolListRadioButton(Bitmap bmp, IGuiCommand command, IToolPalette toolPalette, string radioGroupName)
        {
            m_ToolPalette = toolPalette;
            GroupName = radioGroupName;
            SetPicture(bmp);
            Tag = command;
        }

        public void SetPicture(Bitmap bmp)
        {
            // A null bitmap leaves the button disabled, fully transparent and hidden; since Hidden
            // is used rather than Collapsed, it still takes layout space.
            if (bmp == null)
            {
                IsEnabled = false;
                Opacity = 0;
                Visibility = Visibility.Hidden;
            }
            else
            {
                var img = new Image
                {
                    Source = ToolPaletteHelper.ConvertBitmapToBitmapSource(bmp)
                };
                Content = img;
                IsEnabled = true;
                Opacity = 1;
                Visibility = Visibility.Visible;
            }
        }

        #region IInteraction Members

        /// <summary>
        /// Always claims the input by returning true.
        /// </summary>
        public bool PersonInputDown(Point point)
        {
            IsPressed = true;
            return true;
        }

        public void PersonInputMove(Point point) { }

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

        public UIElement GetPopup()
        {
            return null;
        }

        #endregion IInteraction Members

        /// <summary>
        /// True picks the GeneralListButton style and false picks KidListButton; a missing or
        /// non-Style resource gives a null Style.
        /// </summary>
        public void UpdateButtonStyle(bool pIsGeneralStyle)
        {
            if (pIsGeneralStyle)
            {
                Style = m_ToolPalette.FrameworkElementResources["GeneralListButton"] as Style;
            }
            else
            {
                Style = m_ToolPalette.FrameworkElementResources["KidListButton"] as Style;
            }
        }
    }
}
