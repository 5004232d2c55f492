/*
 * A combo box driven by interaction calls. The first Down opens the drop-down. Later Downs, Moves
 * and Ups hit-test the popup for an item or a scroll bar, selecting items on hover and closing on
 * release over an item or outside. Each layout pass also posts the popup's window handle, with the
 * main form handle, to a separate messages-manager window found by its class name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using EldeVel.Configuration;
using EldeVel.Utility.Logger;
using Win32Interop;

namespace EldeVel.InteractionControls
{
  public class InteractionComboBox : ComboBox, IInteraction
  {
    private readonly ScrollBarHandler m_scrollBarHandler = new ScrollBarHandler();
    private Popup m_popup;
    /// <summary>
    /// True from the Down that opened the drop-down until the next Up, so the same press neither
    /// selects nor closes.
    /// </summary>
    private bool m_isOpening;


    public InteractionComboBox()
    {
      LayoutUpdated += InteractionComboBox_LayoutUpdated;
    }

    private void InteractionComboBox_LayoutUpdated(object sender, EventArgs e)
    {
      // Runs on every layout pass, so the registration message is posted again each time all the
      // checks below pass; this is also the only place m_popup is set, which FindComboBoxItem
      // relies on.
      m_popup = GetTemplateChild("PART_Popup") as Popup;

      if(GlobalSettings.MainFormHandle == IntPtr.Zero)
        return;

      if (m_popup == null)
      {
        return;
      }

      if (m_popup.Child == null)
      {
        return;
      }

      HwndSource popupWindowHandle = PresentationSource.FromVisual(m_popup.Child) as HwndSource;

      if(popupWindowHandle == null)
        return;

      string msgStr = @"WM_REGTOOLFORM";
      int msgId = (int)User32.RegisterWindowMessage(msgStr);
      IntPtr messagesManagerWndHandle = User32.FindWindow(@"313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA", null);
      if (messagesManagerWndHandle != IntPtr.Zero)
      {
        EldeVelLogManager.Logger.LogDebug("InteractionComboBox popup: registered in MessagesManager");

        User32.PostMessage(messagesManagerWndHandle, msgId, GlobalSettings.MainFormHandle, popupWindowHandle.Handle);
      }
      else
        EldeVelLogManager.Logger.LogDebug("InteractionComboBox popup: can't find MM window");
    }

    /// <summary>
    /// pPoint is in screen coordinates and is converted relative to the popup's content before the
    /// hit test.
    /// </summary>
    private void FindComboBoxItem(Point pPoint
      , out ComboBoxItem pItem
      , out ScrollBar pScrollBar
      )
    {
      SelectorsHitTester<ComboBoxItem>.HitTest(m_popup.Child, m_popup.Child.PointFromScreen(pPoint), out pItem, out pScrollBar);
    }

    #region IInteraction Members

    public bool PersonInputDown(Point point)
    {
      if (!IsDropDownOpen)
      {
        IsDropDownOpen = true;
        m_isOpening = true;
      }
      else
      {
        ComboBoxItem comboBoxItem;
        ScrollBar scrollBar;
        FindComboBoxItem(point, out comboBoxItem, out scrollBar);

        // A press outside both the items and the scroll bar closes the list.
        if((comboBoxItem == null) && (scrollBar == null))
          IsDropDownOpen = false;

        if(scrollBar != null)
          m_scrollBarHandler.OnScrollBarDown(point, scrollBar);
      }

      return true;
    }

    public void PersonInputMove(Point point)
    {
      if (IsDropDownOpen && !m_isOpening)
      {
        ComboBoxItem comboBoxItem;
        ScrollBar scrollBar;
        FindComboBoxItem(point, out comboBoxItem, out scrollBar);

        if (comboBoxItem != null)
        {
          comboBoxItem.IsSelected = true;
        }

        if(scrollBar != null)
          m_scrollBarHandler.OnScrollBarMove(point, scrollBar);
      }
    }

    public void PersonInputUp(Point point)
    {
      if (IsDropDownOpen && !m_isOpening)
      {
        ComboBoxItem comboBoxItem;
        ScrollBar scrollBar;
        FindComboBoxItem(point, out comboBoxItem, out scrollBar);

        if (comboBoxItem != null)
        {
          comboBoxItem.IsSelected = true;
          IsDropDownOpen = false;
        }
        else
        {
          // Releasing over neither an item nor the scroll bar closes the list; releasing on the
          // scroll bar keeps it open.
          if(scrollBar == null)
          {
            IsDropDownOpen = false;
          }
        }
      }

      // Every Up ends any scroll bar press, wherever it lands, and ends the opening press.
      m_scrollBarHandler.ScrolBarUp();
      m_isOpening = false;
    }

    public void PersonInputLeave()
    {
      m_scrollBarHandler.ScrolBarUp();
    }

    public bool IsPopupOpen()
    {
      return IsDropDownOpen;
    }

    public UIElement GetPopup()
    {
      return null;
    }

    #endregion
  }
}
