/*
 * Adapts touches from an external touch manager window to the shared MessagesProcessor pipeline.
 * RegisterAsListener and UnregisterListener find that window by a fixed class name. They post it
 * registration messages that carry this processor's window handle, and RegisterAsListener also
 * sends a mode message built from IsDTMinimized. ProcessByGesturesAnalyzer turns one TouchState
 * into a single raw input moved to world coordinates and sorts it into the touch-down or move
 * collections the gestures analyser expects. ProcessTouchDownAsAction decides which action a new
 * touch joins: touches on an object widget go to the current selection's action, and touches whose
 * action already exists are dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Controller;
using EldeVel.Controller.Multitouch;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using Logger = EldeVel.Utility.Logger;

namespace EldeVel.Controller.Multitouch
{
  /// <summary>
  /// Manages touch messages from DT Touch Manager
  /// If DT Touch Manager window is not opened - 
  /// recycle and try to find before any next touch message processing
  /// </summary>
  public sealed class DTMessagesProcessor : MessagesProcessor
  {
    /// <summary>
    /// Write-only from outside and read only by RegisterAsListener, which sends 0 when this is true
    /// and 1 when it is false. It must be set before registration to have any effect.
    /// </summary>
    public bool IsDTMinimized { private get; set; }

    /// <summary>
    /// hWnd goes to the base and is read back as m_hWnd; while it is IntPtr.Zero, registration
    /// posts nothing.
    /// </summary>
    public DTMessagesProcessor(IntPtr hWnd)
      : base(hWnd)
    {
    }

    //For test purpose only
    public DTMessagesProcessor()
    {
    }

    #region inherited

    /// <summary>
    /// Always returns true, with no condition on the touch or on any state.
    /// </summary>
    protected override bool AllowFingerToolPalette()
    {
      return true;
    }

    public override bool ProcessByGesturesAnalyzer(TouchState touchState)
    {
      IController controller = ServiceManager.GetController();
      // When the controller forbids manipulations, this returns false without calling the
      // analyser.
      if (!controller.IsManipulationsAllowed)
        return false;

      // A null HitTargetID is treated as a caller error, while Guid.Empty is a legal value that
      // selects the ungrouped list below.
      if (touchState.HitTargetID == null)
      {
        throw new NullReferenceException("Hit target id isn't set");
      }

      IView view = ServiceManager.GetController().ActiveView;
      // Only the Value of these nullables is read, so CurrentTouchInput and WorldLocation must be
      // set before this call, or Value throws.
      var rawTouch = touchState.CurrentTouchInput.Value;
      Point transwPoint = touchState.WorldLocation.Value;
      // Works on the result of Clone rather than the stored input, then overwrites x and y with
      // the world location, so the analyser receives world coordinates.
      var dtInput =
        (Win32Interop.Win32Types.TOUCHINPUT)
        rawTouch.Clone();
      dtInput.x = transwPoint.X;
      dtInput.y = transwPoint.Y;

      //Multi touch doesn't working on secondary window (Floating window)

      var ungroupedTouchDowns = new List<Win32Interop.Win32Types.TOUCHINPUT>();
      // Only one of these collections receives the input on each call; the others are passed
      // empty.
      var groupedTouchDowns =
        new Dictionary<Guid, List<Win32Interop.Win32Types.TOUCHINPUT>>();
      var touchMoves = new List<Win32Interop.Win32Types.TOUCHINPUT>();
      int touchUps = 0;

      // if the event is touch down and the point is exactly within the view
      if (dtInput.IsDownEvent && view.Contains(transwPoint))
      {
        // A down inside the view is keyed by its hit target, or goes to the ungrouped list when
        // the id is Guid.Empty. For example, a down on target G gives groupedTouchDowns = {G:
        // [input]}.
        if (touchState.HitTargetID != Guid.Empty)
          groupedTouchDowns.Add((Guid) touchState.HitTargetID, new List<Win32Interop.Win32Types.TOUCHINPUT> {dtInput});
        else
          ungroupedTouchDowns.Add(dtInput);
      }
      else
      {
        // Everything else, including a down outside the view, is reported as a move. An up is also
        // counted in touchUps so the log can subtract it: one up logs moves 0 and ups 1.
        touchMoves.Add(dtInput);
        if (dtInput.IsUpEvent)
        {
          touchUps++;
        }
      }

      Logger.EldeVelLogManager.Logger.LogInfo("Send to GesturesAnalyser: grouped touch downs - " +
                                       groupedTouchDowns.Count + "; ungrouped touch downs - " + ungroupedTouchDowns.Count
                                       + "; touch moves - " + (touchMoves.Count - touchUps) +
                                       "; touch ups - " + touchUps);
      // The input's dwTime is passed as the timestamp for this analysis.
      m_gesturesAnalyser.Analyse(groupedTouchDowns, ungroupedTouchDowns, touchMoves, dtInput.dwTime);
      return true;
    }

    public override bool RegisterAsListener()
    {
      // Looks the window up by class name only, with no title filter.
      IntPtr hDTWnd = Win32Interop.User32.FindWindow("313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA", null);
      // The only path that returns true is the one where the manager window is missing, and only
      // after a one-second sleep; every other path returns false.
      if (hDTWnd == IntPtr.Zero)
      {
        Logger.EldeVelLogManager.Logger.LogInfo("Can't find messages manager window");
        System.Threading.Thread.Sleep(1000);
        return true;
      }
      else
        if (m_hWnd == IntPtr.Zero)
        {
        // Without its own window handle there is nothing to register, so it returns without
        // posting.
        return false;
        }

      // wParam is 1 and lParam carries this processor's handle cast to int.
      Win32Interop.User32.PostMessage((int)hDTWnd, WM_REGLISTENER, (IntPtr)1, (int)m_hWnd);

      // RegisterWindowMessage returns the same id for the same string in every process, so both
      // sides agree on WM_DTMODE.
      uint messageMinMax = Win32Interop.User32.RegisterWindowMessage("WM_DTMODE");
      Win32Interop.User32.PostMessage(hDTWnd, messageMinMax, 0, (uint)(IsDTMinimized ? 0 : 1));

      return false;
    }

    public override void UnregisterListener()
    {
      // Uses the same lookup as registration but never sleeps; with no manager window or no own
      // handle it simply returns.
      var hDTWnd = Win32Interop.User32.FindWindow("313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA", null);
      if (hDTWnd == IntPtr.Zero)
      {
        Logger.EldeVelLogManager.Logger.LogInfo("Can't find messages manager window");
        return;
      }
      else if (m_hWnd == IntPtr.Zero)
      {
        return;
      }
      Win32Interop.User32.PostMessage((int)hDTWnd, WM_UNREGLISTENER, (IntPtr)1, (int)m_hWnd);
    }

    /// <summary>
    /// Checks is touch processed above/on the draw-able area
    /// </summary>
    /// <param name="location"></param>
    /// <returns></returns>
    protected override bool IsOverDrawableArea(Point location)
    {
      // Always true, whatever the location.
      return true;
    }

    protected override void ProcessTouchDownAsAction(TouchState touchState, IPerson person,
                                                     PointerActionParameters parameters)
    {
      var controller = ServiceManager.GetController();
      // With manipulations off, every touch gets an action under its own guid and skips the widget
      // and duplicate checks below.
      if (!controller.IsManipulationsAllowed)
      {
        touchState.TouchAction = person.AddAction(touchState.TouchGuid.Value);
        base.ProcessTouchDownAsAction(touchState, person, parameters);
        return;
      }
      IView currentView = ServiceManager.GetController().ActiveView;
      Logger.EldeVelLogManager.Logger.LogInfo("ProcessTouchDownAsAction: GetActionByID( touchState.TouchGuid.Value )");

      if (currentView.Contains(parameters.PointerLocation))
      {
        // A touch on an object widget inside the view is re-keyed to the current selection's ID,
        // so it joins the selection's action instead of starting its own.
        if (currentView.Engine.IsAboveObjectWidget(currentView, parameters.PointerLocation))
        {
          Guid selectionId = currentView.GetSelection().ID;
          touchState.TouchGuid = selectionId;
          Logger.EldeVelLogManager.Logger.LogInfo("ProcessTouchDownAsAction: GetActionByID( currentView.GetSelection().ID )");

        }
      }


      // Only the first touch for a given guid creates an action and continues to the base. A later
      // touch with the same guid, such as a second finger on the same selection widget, gets no
      // action and a null ProcessTouch.
      if (!person.HasAction(touchState.TouchGuid.Value))
      {
        IAction action = person.AddAction(touchState.TouchGuid.Value);
        touchState.TouchAction = action;
        base.ProcessTouchDownAsAction(touchState, person, parameters);
      }
      else
      {
        touchState.TouchAction = null;
        touchState.ProcessTouch =null; //DO NOT PROCESS THIS TOUCH
      }
    }

    #endregion            
  }
}
