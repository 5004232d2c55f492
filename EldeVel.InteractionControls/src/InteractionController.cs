/*
 * Turns mouse input on a WPF control into touch-style interaction calls. The Preview mouse
 * handlers either let a mouse event through, when its source allows mouse, or swallow it and raise
 * ForwardedMouseEvent with a screen point. Some other code then feeds points back through
 * HandleEvent. HandleEvent picks a target (an open popup, else the visual hit-test result, else
 * the hosting control) and calls its PersonInputDown, Move or Up. It remembers the last target in
 * m_prevControl so that target can be told when input leaves it. On an InteractionWindow, presses
 * that hit no control are checked against the window's non-client area, so a Down followed by an
 * Up can close the window.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Win32Interop;
using Point = System.Windows.Point;

namespace EldeVel.InteractionControls
{
  public class InteractionController
  {
    private readonly Control m_control;
    /// <summary>
    /// The hosted control cast to IInteraction; it is null when the control does not implement the
    /// interface, and then HandleEvent never falls back to it.
    /// </summary>
    private readonly IInteraction m_controlInteraction;

    /// <summary>
    /// Target of the last Down or Move, cleared on Up; used to send PersonInputLeave when the
    /// target changes.
    /// </summary>
    private IInteraction m_prevControl;
    private bool m_IsModal;
    private readonly bool m_allowMouse;

    /// <summary>
    /// Set by a Down on the matching non-client area and checked by the following Up, so the window
    /// closes only when both press and release land there; every Down first resets it.
    /// </summary>
    private bool m_closeFlg = false;
    public Control Control { get { return m_control; } }

    public IInteraction ControlInteraction { get { return m_controlInteraction; } }

    public bool IsModal
    {
      get { return m_IsModal; }
      set { m_IsModal = value; }
    }

    #region Forward interactions

    public class ForwardedMouseEventArgs : EventArgs
    {
      private readonly InteractionEventType m_eventType;
      private readonly Point m_screenPoint;

      public InteractionEventType EventType { get { return m_eventType; } }

      public Point ScreenPoint { get { return m_screenPoint; } }

      public ForwardedMouseEventArgs(InteractionEventType eventType, Point screenPoint)
      {
        m_eventType = eventType;
        m_screenPoint = screenPoint;
      }
    }

    public event EventHandler<ForwardedMouseEventArgs> ForwardedMouseEvent;

    /// <summary>
    /// Does nothing when there are no subscribers; the point arrives relative to m_control and
    /// leaves in screen coordinates, the form HandleEvent expects back.
    /// </summary>
    private void OnForwardedMouseEvent(InteractionEventType eventType, Point point)
    {
      if (ForwardedMouseEvent != null)
      {
        // convert forwound point from window-relative to screen-relative coordinates
        Point screenPoint = m_control.PointToScreen(point);
        ForwardedMouseEvent(this, new ForwardedMouseEventArgs(eventType, screenPoint));
      }
    }

    #endregion Forward interactions

    public InteractionController(Control control, bool allowMouse, bool IsModalFlag)
    {
      m_IsModal = IsModalFlag;

      m_control = control;
      m_controlInteraction = control as IInteraction;
      m_allowMouse = allowMouse;

      // Preview (tunnelling) handlers run before child controls see the event, so marking it
      // handled here keeps the mouse from reaching them.
      m_control.PreviewMouseDown += control_PreviewMouseDown;
      m_control.PreviewMouseMove += control_PreviewMouseMove;
      m_control.PreviewMouseUp += control_PreviewMouseUp;
      m_control.PreviewMouseWheel += control_PreviewMouseWheel;
    }

    #region Event handlers

    private void control_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // A mouse-allowed source keeps normal mouse behaviour; the event is consumed only if an open
      // popup takes focus.
      if (IsAllowMouse(e.Source))
      {
        FocusPopup(e);
        return;
      }

      OnForwardedMouseEvent(InteractionEventType.Down, e.GetPosition(m_control));
      e.Handled = true;
    }

    private void control_PreviewMouseMove(object sender, MouseEventArgs e)
    {
      if (IsAllowMouse(e.Source))
      {
        FocusPopup(e);
        return;
      }

      // Moves are forwarded only while the left button is down, but they are swallowed either way.
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        OnForwardedMouseEvent(InteractionEventType.Move, e.GetPosition(m_control));
      }

      e.Handled = true;
    }

    private void control_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      if (IsAllowMouse(e.Source))
      {
        FocusPopup(e);
        return;
      }

      OnForwardedMouseEvent(InteractionEventType.Up, e.GetPosition(m_control));
      e.Handled = true;
    }

    private void control_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (IsAllowMouse(e.Source))
      {
        FocusPopup(e);
        return;
      }
      
      // The wheel is never forwarded; when mouse input is not allowed it is simply swallowed.
      e.Handled = true;
    }

    #endregion Event handlers

    /// <summary>
    /// Focuses the popup element of the first IInteraction with an open popup and marks the event
    /// handled; the check box and combo box here return null from GetPopup, so for them nothing
    /// changes.
    /// </summary>
    private void FocusPopup(RoutedEventArgs e)
    {
      IInteraction openedPopup = FindOpenedPopup(m_control);
      if (openedPopup != null && openedPopup.GetPopup() != null)
      {
        openedPopup.GetPopup().Focus();

        e.Handled = true;
      }
    }

    /// <summary>
    /// A source implementing IMouseAllowable decides for itself; a null AllowMouse, or a source
    /// without the interface, falls back to m_allowMouse.
    /// </summary>
    private bool IsAllowMouse(object source)
    {
      if (source is IMouseAllowable)
      {
        IMouseAllowable sourceObj = (IMouseAllowable)source;
        bool? result = sourceObj.AllowMouse;
        
        if(!result.HasValue)
        {
          return m_allowMouse;
        }

        return result.GetValueOrDefault();
      }

      return m_allowMouse;
    }

    /// <summary>
    /// The point is in screen coordinates. Returns the target's PersonInputDown result for Down and
    /// true for Move and Up; with no target it returns IsModal, so a modal controller reports input
    /// as consumed even on a miss.
    /// </summary>
    public bool HandleEvent(InteractionEventType eventType, Point point)
    {
      IInteraction hittedControl = FindOpenedPopup(m_control);
      if (hittedControl == null)
      {
        hittedControl = HitTester.HitTest(m_control, m_control.PointFromScreen(point));
      }

      #region Work with CaptionBar
      // Non-client handling runs only on a miss inside an InteractionWindow, and only for Down and
      // Up; Move is ignored.
      if ((hittedControl == null) 
          && (m_control as InteractionWindow != null))
      {
        if ((eventType == InteractionEventType.Down) 
            || (eventType == InteractionEventType.Up))
        {
          if (eventType == InteractionEventType.Down)
          {
            m_closeFlg = false;
          }

          WindowInteropHelper helper = new WindowInteropHelper((InteractionWindow)m_control);
          IntPtr hWnd = helper.Handle;

          Win32Types.RECT rc = new Win32Types.RECT();
          User32.GetWindowRect(hWnd, ref rc);

          Rectangle rect = rc.ToRectangle();
          // GetWindowRect gives screen coordinates, which matches the incoming point.
          if (rect.Contains((int)point.X, (int)point.Y))
          {
            // Packs the point into one value for the hit-test message, with Y in the high 16 bits
            // and X in the low: for (100, 50) this gives 50 << 16 | 100 = 3276900.
            int ptl = (int)point.Y;
            ptl <<= 16;
            ptl |= (int)point.X & 0xFFFF;

            int result = User32.SendMessage(hWnd, Win32Constants.Messages.WM_NCHITTEST, 0, (IntPtr)ptl);
            // A result of 20 arms the flag on Down and, on the following Up, posts WM_CLOSE if the
            // flag is armed; posting returns without waiting for the window to close.
            if (result == 20)
            {
              if (eventType == InteractionEventType.Down)
              {
                m_closeFlg = true;
              }
              else if (m_closeFlg)
              {
                User32.PostMessage(hWnd, Win32Constants.Messages.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
              }
            }
            else if (result == 2)
            {
              // For a result of 2 on OS major version 6 or later, the title bar info is fetched
              // and the rectangle at index 5 is tested against the point with the same
              // arm-then-close rule.
              Version osVersion = Environment.OSVersion.Version;

              if (osVersion.Major >= 6)
              {
                Win32Types.RECT captionRect = new Win32Types.RECT();
                User32.TITLEBARINFOEX titlebarInfo = new User32.TITLEBARINFOEX();
                // The structure size must be filled in before sending the message.
                titlebarInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof (User32.TITLEBARINFOEX));
                result = User32.SendMessage(hWnd, (int)Win32Constants.Messages.WM_GETTITLEBARINFOEX, IntPtr.Zero,
                                            ref titlebarInfo);

                captionRect.Top = titlebarInfo.rgrect[5].Top;
                captionRect.Left = titlebarInfo.rgrect[5].Left;
                captionRect.Right = titlebarInfo.rgrect[5].Width;
                captionRect.Bottom = titlebarInfo.rgrect[5].Height;

                Rectangle closeButtonRect = captionRect.ToRectangle();
                if (closeButtonRect.Contains((int)point.X, (int)point.Y))
                {
                  if (eventType == InteractionEventType.Down)
                  {
                    m_closeFlg = true;
                  }
                  else if (m_closeFlg)
                  {
                    User32.PostMessage(hWnd, Win32Constants.Messages.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                  }
                }
              }
            }
          }
        }
      }
      #endregion

      // A disabled element counts as a miss, so it never receives interaction calls.
      UIElement element = (hittedControl as UIElement);

      if (element != null)
      {
        if (!element.IsEnabled)
        {
          hittedControl = null;
        }
      }
        
      // The hosting control takes over on a miss, and also whenever its own popup is open, so an
      // open drop-down receives all input even over other controls.
      if (m_controlInteraction != null)
      {
        if (hittedControl == null || m_controlInteraction.IsPopupOpen())
        {
          hittedControl = m_controlInteraction;
        }
      }

      if (hittedControl != null)
      {
        // Leave goes to the old target before the new target's call, so the old one can drop any
        // pressed state first.
        if (m_prevControl != null && m_prevControl != hittedControl)
          m_prevControl.PersonInputLeave();

        bool processed = true;
        switch (eventType)
        {
        case InteractionEventType.Down:
          // Only Down can report false; Move and Up always count as processed.
          processed = hittedControl.PersonInputDown(point);
          m_prevControl = hittedControl;
          break;

        case InteractionEventType.Move:
          hittedControl.PersonInputMove(point);
          m_prevControl = hittedControl;
          break;

        case InteractionEventType.Up:
          hittedControl.PersonInputUp(point);
          // Up ends the gesture, so the next Down on another control will not send Leave to this
          // target.
          m_prevControl = null;
          break;

        default:
          throw new Exception("Unknown action type: " + eventType);
        }
        return processed;
      }

      return IsModal;
    }

    /// <summary>
    /// Depth-first search of the logical tree for the first IInteraction whose popup is open; a
    /// matching child is returned before its descendants are searched, and null comes back when
    /// none is open.
    /// </summary>
    private static IInteraction FindOpenedPopup(DependencyObject parent)
    {
      foreach (object obj in LogicalTreeHelper.GetChildren(parent))
      {
        IInteraction child = obj as IInteraction;
        if (child != null && child.IsPopupOpen())
          return child;

        DependencyObject childObject = obj as DependencyObject;
        if (childObject != null)
        {
          child = FindOpenedPopup(childObject);
          if (child != null && child.IsPopupOpen())
            return child;
        }
      }

      return null;
    }

    /// <summary>
    /// Walks the visual tree under the reference through the filter callback; m_result ends as the
    /// last visible IInteraction visited. A type carrying StopHitTestingAttribute ends the walk at
    /// itself.
    /// </summary>
    private class HitTester
    {
      private IInteraction m_result;

      public static IInteraction HitTest(Visual reference, Point point)
      {
        HitTester hitTester = new HitTester();
        VisualTreeHelper.HitTest(reference, hitTester.HitTestFilterCallBack
          , new HitTestResultCallback(HitTestResultCallback), new PointHitTestParameters(point));
        return hitTester.m_result;
      }

      private HitTestFilterBehavior HitTestFilterCallBack(DependencyObject target)
      {
        IInteraction interactionObject = target as IInteraction;
        if (interactionObject != null)
        {
          UIElement targetAsElement = target as UIElement;
          if (targetAsElement != null && targetAsElement.IsVisible)
          {
            m_result = interactionObject;

            if (StopHitTestingAttribute.IsTypeContainsAttribute(targetAsElement))
              return HitTestFilterBehavior.Stop;
          }
        }
        return HitTestFilterBehavior.Continue;
      }

      /// <summary>
      /// Results are ignored; the answer comes only from the filter.
      /// </summary>
      private static HitTestResultBehavior HitTestResultCallback(HitTestResult result)
      {
        return HitTestResultBehavior.Continue;
      }
    }

    /// <summary>
    /// Sends Leave to the last target without clearing m_prevControl, so a later Down on a
    /// different target sends Leave to it again.
    /// </summary>
    public void HandleLeaveEvent()
    {
      if (m_prevControl != null)
      {
        m_prevControl.PersonInputLeave();
      }
    }
  }
}
