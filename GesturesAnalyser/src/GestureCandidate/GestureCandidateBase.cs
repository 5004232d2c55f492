using System;
using System.Collections.Generic;
using System.Drawing;

using GesturesAnalyser.GestureTypeAnalysers;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser.GestureCandidate
{
  /// <summary>
  /// Base class for a gesture candidates
  /// </summary>
  abstract class GestureCandidateBase
  {
    #region declarations
    #endregion declarations

    #region ctors

    /// <summary>
    /// Ctor
    /// </summary>
    protected GestureCandidateBase(Guid gestureCandidateId)
    {
      // Init runs before Id is assigned, so the snapshots and the touch-down map exist before any
      // touch can be added.
      Init();
      Id = gestureCandidateId;
    }

    #endregion

    #region properties

    /// <summary>
    /// ID
    /// </summary>
    public Guid Id { get; protected set; }

    /// <summary>
    /// State of a candidate at the moment
    /// </summary>
    public GestureCandidateSnapshot CurStateSnapshot { get; protected set; }

    /// <summary>
    /// State on the previous iteration
    /// </summary>
    public GestureCandidateSnapshot PrevStateSnapshot { get; protected set; }

    /// <summary>
    /// Store touch down coordinates
    /// </summary>
    public Dictionary<Int32, Point> TouchDownPoints { get; protected set; }

    /// <summary>
    /// Shows whether the gesture candidate is marked as not analysed for the static gestures
    /// i.e. drag started and changed mode
    /// </summary>
    public bool IsStaticGesturesDisabled { get; set; }

    /// <summary>
    /// Shows whether the gesture candidate has no more touches and should be detached
    /// </summary>
    public bool IsZeroTouches { get; set; }

    #endregion properties

    #region methods
    
    /// <summary>
    /// Some initial actions
    /// </summary>
    private void Init()
    {
      IsZeroTouches = false;
      PrevStateSnapshot = new GestureCandidateSnapshot();
      CurStateSnapshot = new GestureCandidateSnapshot();
      TouchDownPoints = new Dictionary<Int32, Point>();
    }

    /// <summary>
    /// Adds a new touch
    /// </summary>
    /// <param name="touch"></param>
    public virtual void AddNewTouch(TOUCHINPUT touch)
    {
      // Adding a touch id that is already held throws from the dictionary, because TouchDownPoints
      // keeps one entry per touch id.
      CurStateSnapshot.Touches.Add(touch);
      TouchDownPoints.Add(touch.dwID, new Point(touch.x, touch.y));
    }

    /// <summary>
    /// Removes an existing touch
    /// </summary>
    /// <param name="touch"></param>
    public virtual void RemoveTouch(TOUCHINPUT touch)
    {
      // An index of -1 means this candidate never saw the touch down; throwing here keeps the
      // snapshot and TouchDownPoints in step.
      int touchIndex = CurStateSnapshot.GetTouchIndex(touch.dwID);

      if (touchIndex == -1)
        throw new Exception("No touch down for this touch up!");

      CurStateSnapshot.Touches.Remove(CurStateSnapshot.Touches[touchIndex]);
      TouchDownPoints.Remove(touch.dwID);

      // The candidate is not removed here; the flag lets the analyser drop it after this pass is
      // committed.
      if (CurStateSnapshot.Touches.Count == 0)
      {
        IsZeroTouches = true;
      }
    }

    /// <summary>
    /// Moves an existing touch
    /// </summary>
    /// <param name="touch"></param>
    public abstract void MoveTouch(TOUCHINPUT touch);

    /// <summary>
    /// Copies the current touches state to the previous one
    /// </summary>
    public void CommitChanges()
    {
      // A clone is stored so that later edits to the current touches list do not change the
      // previous state.
      PrevStateSnapshot = (GestureCandidateSnapshot)CurStateSnapshot.Clone();
    }

    /// <summary>
    /// Returns true if the touch is ouside the certain area on a screen
    /// </summary>
    /// <param name="touch"></param>
    /// <returns></returns>
    public bool IsBigMove(TOUCHINPUT touch)
    {
      // Only a touch present in the committed state may be tested, so a touch added in this same
      // pass throws here.
      if (!PrevStateSnapshot.ContainsTouch(touch.dwID))
        throw new Exception("InitialTouchState with this id doesn't registered in this candidate");

      // The distance is measured from the touch-down point and not from the previous position, so
      // many small steps still add up to a big move.
      return GesturesAnalyserHelper.GetTouchDistance(TouchDownPoints[touch.dwID], new Point(touch.x, touch.y)) > AnalysersParams.DistanceError;
    }
    #endregion methods
  }
}
