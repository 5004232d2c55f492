/*
 * Drives a Slider from person input given in screen coordinates. A press on either repeat button
 * steps by LargeChange, and a press on the thumb starts a drag. Moves then set Value in proportion
 * to the distance travelled. Up or leave ends the drag. All values are clamped to the
 * Minimum..Maximum range.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using EldeVel.Localization;

namespace EldeVel.InteractionControls
{
    public class InteractionSlider : Slider, IInteraction
    {
        static InteractionSlider()
        {
            // Makes the theme look up a style keyed to InteractionSlider. Its template must supply
            // PART_Track, or m_track stays null.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(InteractionSlider),
                new FrameworkPropertyMetadata(typeof(InteractionSlider)));
        }

        public InteractionSlider() : base()
        {
            // The track is fetched again after every layout pass so that a reapplied template is
            // picked up. m_track is null until the first layout.
            LayoutUpdated += InteractionSlider_LayoutUpdated;
        }

        private void InteractionSlider_LayoutUpdated(object sender, EventArgs e)
        {
            m_track = GetTemplateChild("PART_Track") as Track;
        }

        public bool PersonInputDown(Point point)
        {
            if (IsOverElement(m_track.DecreaseRepeatButton, point))
            {
                if (Value > Minimum) Value = Correct(Value - LargeChange);
            }
            else if (IsOverElement(m_track.Thumb, point))
            {
                // Only a thumb press records a start point, so drags always begin on the thumb.
                m_startDragPoint = point;
                m_startDragValue = Value;
            }
            else if (IsOverElement(m_track.IncreaseRepeatButton, point))
            {
                if (Value < Maximum) Value = Correct(Value + LargeChange);
            }

            return true;
        }

        public void PersonInputMove(Point point)
        {
            if (!m_startDragPoint.HasValue) return;

            // Moving right increases the value, or moving left in right-to-left locales. Moving up
            // increases it unless IsDirectionReversed.
            Matrix fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
            Vector moved = fromDevice.Transform(point - m_startDragPoint.Value);
            double diff = Orientation == System.Windows.Controls.Orientation.Horizontal ?
                (Locale.IsRightToLeft ? -moved.X : moved.X) : 
                moved.Y * (IsDirectionReversed ? 1 : -1);
            double maximumPlace = Orientation == System.Windows.Controls.Orientation.Horizontal ? 
                m_track.ActualWidth - m_track.Thumb.ActualWidth : 
                m_track.ActualHeight - m_track.Thumb.ActualHeight;
            // For example, with a range of 0..100, a track 220 wide and a thumb 20 wide,
            // maximumPlace is 200. Dragging 50 px from a start value of 30 gives 30 + 50/200*100 =
            // 55.
            Value = Correct(m_startDragValue + diff / maximumPlace * (Maximum - Minimum));
        }

        public void PersonInputUp(Point point)
        {
            m_startDragPoint = null;
        }

        public void PersonInputLeave()
        {
            m_startDragPoint = null;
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
        /// Tests against the element's own box after converting the point. Left and top edges count
        /// as inside; right and bottom edges do not.
        /// </summary>
        private static bool IsOverElement(FrameworkElement element, Point point)
        {
            Point pointInControl = element.PointFromScreen(point);
            Size size = new Size(element.ActualWidth, element.ActualHeight);
            return pointInControl.X >= 0 && pointInControl.X < size.Width &&
                pointInControl.Y >= 0 && pointInControl.Y < size.Height;
        }

        private double Correct(double value)
        {
            if (value > Maximum) return Maximum;
            if (value < Minimum) return Minimum;
            return value;
        }

        private Track m_track;
        private Point? m_startDragPoint;
        private double m_startDragValue;
    }
}
