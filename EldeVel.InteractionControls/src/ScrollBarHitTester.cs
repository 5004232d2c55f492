/*
 * Finds which part of a scroll bar lies under a point: the track, the line-decrease repeat button
 * or the line-increase repeat button. The filter callback stops the whole hit test at the first
 * such part, so at most one output is non-null, and all three are null on a miss.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace EldeVel.InteractionControls
{
  class ScrollBarHitTester
  {
    private Track m_Track;
    private RepeatButton m_decreaseRepeatButton;
    private RepeatButton m_increaseRepeatButton;
    
    /// <summary>
    /// pPoint must be relative to pScrollBar.
    /// </summary>
    public static void HitTest(ScrollBar pScrollBar, Point pPoint,
                               out Track pTrack,
                               out RepeatButton pDecreaseRepeatButton, 
                               out RepeatButton pIncreaseRepeatButton)
    {
      ScrollBarHitTester hitTester = new ScrollBarHitTester();
      VisualTreeHelper.HitTest(pScrollBar, new HitTestFilterCallback(hitTester.HitTestFilterCallBack)
        , new HitTestResultCallback(HitTestResultCallback), new PointHitTestParameters(pPoint));

      pTrack = hitTester.m_Track;
      pDecreaseRepeatButton = hitTester.m_decreaseRepeatButton;
      pIncreaseRepeatButton = hitTester.m_increaseRepeatButton;
    }

    private HitTestFilterBehavior HitTestFilterCallBack(DependencyObject pTarget)
    {
      if (pTarget is Track)
      {
        m_Track = pTarget as Track;
        return HitTestFilterBehavior.Stop;
      }
      else if (pTarget is RepeatButton)
      {
        RepeatButton repeatButton = pTarget as RepeatButton;
        RoutedCommand routedCommand = repeatButton.Command as RoutedCommand;

        if (routedCommand != null)
        {
          // Repeat buttons are told apart by the name of their routed command, which covers both
          // vertical and horizontal bars; buttons with any other command are walked past.
          if ((routedCommand.Name == ScrollBar.LineUpCommand.Name) 
            || (routedCommand.Name == ScrollBar.LineLeftCommand.Name))
          {
            m_decreaseRepeatButton = pTarget as RepeatButton;
            return HitTestFilterBehavior.Stop;
          }
          else if ((routedCommand.Name == ScrollBar.LineDownCommand.Name) 
            || (routedCommand.Name == ScrollBar.LineRightCommand.Name))
          {
            m_increaseRepeatButton = pTarget as RepeatButton;
            return HitTestFilterBehavior.Stop;
          }
        }
      }

      return HitTestFilterBehavior.Continue;
    }

    /// <summary>
    /// Results are ignored; only the filter records parts.
    /// </summary>
    private static HitTestResultBehavior HitTestResultCallback(HitTestResult result)
    {
      return HitTestResultBehavior.Continue;
    }
  }
}
