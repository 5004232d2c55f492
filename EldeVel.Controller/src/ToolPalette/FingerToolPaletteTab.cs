/*
 * A tab at the left or right edge of the screen that opens the finger tool palette: a press and
 * release on it raises Click. While AllowDrag is true the tab can be dragged up and down the edge;
 * dropping it raises OnSetTabPosition, so the new position can be stored. IsGeneralIcons picks the
 * general or the kid icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EldeVel.Controller.ToolPalette
{
    public class FingerToolPaletteTab : ContentControl
    {
        public static readonly DependencyProperty DockStyleProperty =
            DependencyProperty.Register("DockStyle", typeof(TabDockStyle), typeof(FingerToolPaletteTab),
                new PropertyMetadata(TabDockStyle.Left));

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FingerToolPaletteTab));

        private bool m_isGeneralIcons = true;
        private Point? m_pressPoint;
        private bool m_dragged;

        public FingerToolPaletteTab()
        {
            Width = 40;
            Height = 120;
            Content = new Image();
            IsGeneralIcons = true;
            PreviewMouseDown += OnPressed;
            PreviewMouseMove += OnMoved;
            PreviewMouseUp += OnReleased;
        }

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public event EventHandler OnSetTabPosition;

        public TabDockStyle DockStyle
        {
            get { return (TabDockStyle)GetValue(DockStyleProperty); }
            set { SetValue(DockStyleProperty, value); }
        }

        public bool AllowDrag { get; set; }

        public bool IsGeneralIcons
        {
            get { return m_isGeneralIcons; }
            set
            {
                m_isGeneralIcons = value;
                ((Image)Content).Source = ToolPaletteHelper.ConvertBitmapToBitmapSource(value ? Properties.Resources.menu_30 : Properties.Resources.menu_30_kid);
            }
        }

        public bool IsHorizontalDockStyle()
        {
            return DockStyle == TabDockStyle.Bottom;
        }

        /// <summary>Puts the tab at the given top, against its edge of the parent canvas.</summary>
        public void SetTabPos(double top)
        {
            Canvas.SetTop(this, top);
            var parent = Parent as FrameworkElement;
            Canvas.SetLeft(this, DockStyle == TabDockStyle.Right && parent != null ? parent.ActualWidth - Width : 0);
        }

        public void CenterTopPosition()
        {
            var parent = Parent as FrameworkElement;
            SetTabPos(parent == null ? 0 : (parent.ActualHeight - Height) / 2);
        }

        private void OnPressed(object sender, MouseButtonEventArgs e)
        {
            m_pressPoint = e.GetPosition(this);
            m_dragged = false;
            if (AllowDrag)
                CaptureMouse();
        }

        private void OnMoved(object sender, MouseEventArgs e)
        {
            if (m_pressPoint == null || !IsMouseCaptured)
                return;
            double offset = e.GetPosition(this).Y - m_pressPoint.Value.Y;
            if (Math.Abs(offset) < SystemParameters.MinimumVerticalDragDistance && !m_dragged)
                return;
            m_dragged = true;
            SetTabPos(Canvas.GetTop(this) + offset);
        }

        private void OnReleased(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            m_pressPoint = null;
            if (m_dragged)
            {
                m_dragged = false;
                if (OnSetTabPosition != null)
                    OnSetTabPosition(this, EventArgs.Empty);
            }
            else
                RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        }
    }
}
