/*
 * Reports pointer positions, in the canvas's own coordinates truncated to int, through the Input
 * event. Mouse input reports on left-button press and on moves until release or leave. Person
 * input reports on down, every move and up, with no press state. All mouse events are marked
 * handled so they do not bubble to ancestors.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace EldeVel.InteractionControls
{
    public class InteractionCanvas : Canvas, IInteraction
    {
        public delegate void InputHandler(int x, int y);
        public event InputHandler Input;

        public InteractionCanvas()
        {
            MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
            MouseLeftButtonUp += Canvas_MouseLeftButtonUp;
            MouseMove += Canvas_MouseMove;
            MouseLeave += Canvas_MouseLeave;
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The int cast truncates toward zero: 12.7 becomes 12 and -0.5 becomes 0.
            NotifyInput((int)Mouse.GetPosition(this).X, (int)Mouse.GetPosition(this).Y);
            // Despite its name, m_IsMouseOver is set by the button press, not by entering the
            // canvas.
            m_IsMouseOver = true;
            e.Handled = true;
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_IsMouseOver = false;
            e.Handled = true;
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_IsMouseOver)
            {
                NotifyInput((int)Mouse.GetPosition(this).X, (int)Mouse.GetPosition(this).Y);
            }
            e.Handled = true;
        }

        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving ends the drag. Re-entering with the button still held reports nothing until
            // the next press.
            m_IsMouseOver = false;
            e.Handled = true;
        }

        private void NotifyInput(int x, int y)
        {
            // Input is null when there are no subscribers.
            if (Input != null) Input(x, y);
        }

        public bool PersonInputDown(Point point)
        {
            Focus();
            Point pointInControl = PointFromScreen(point);
            NotifyInput((int)pointInControl.X, (int)pointInControl.Y);
            return true;
        }

        public void PersonInputMove(Point point)
        {
            Point pointInControl = PointFromScreen(point);
            NotifyInput((int)pointInControl.X, (int)pointInControl.Y);
        }

        public void PersonInputUp(Point point)
        {
            Point pointInControl = PointFromScreen(point);
            NotifyInput((int)pointInControl.X, (int)pointInControl.Y);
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

        private bool m_IsMouseOver = false;
    }    
}
