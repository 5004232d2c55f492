using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.GestureTypeAnalysers;
using EldeVel.Utility.Logger;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser
{
  /// <summary>
  /// Base class for gestures analyser
  /// </summary>
  abstract class GesturesAnalyserBase: IGesturesAnalyser
  {
    #region declarations

    public delegate void GesturesEventHandler(object sender, GesturesEventArgs e);

    /// <summary>
    /// Occures when the new gestures has been identified
    /// </summary>
    public event EventHandler<GesturesEventArgs> Gestures;

    /// <summary>
    /// List of different analysers for different gestures types
    /// </summary>
    protected List<GestureTypeAnalyserBase> m_analysers = new List<GestureTypeAnalyserBase>();

    /// <summary>
    /// Holds active gesture candidates and ids of it's touches
    /// </summary>
    protected Dictionary<Int32, Guid> m_touches = new Dictionary<Int32, Guid>();
    
    /// <summary>
    /// Keeps active gesture candidates. Key is candidates ID
    /// </summary>
    protected Dictionary<Guid, GestureCandidateBase> m_gestureCandidates;

    /// <summary>
    /// Id used for touches that do not specify group id
    /// </summary>
    protected Guid m_idForUngroupedTouches;

    /// <summary>
    /// Stored gestures that occured by the moment
    /// </summary>
    protected List<GestureInfoBase> m_occuredGestures = new List<GestureInfoBase>();

    /// <summary>
    /// Shows whether the analysing is finished
    /// </summary>
    protected bool m_isAnalysingFinished = true;

    #endregion declarations

    #region properties

    /// <summary>
    /// Max number of touches for a candidate
    /// </summary>
    public int GestureCandidateMaxTouchNumber { get; set; }

    #endregion properties

    #region ctors

    /// <summary>
    /// Ctor
    /// </summary>
    protected GesturesAnalyserBase()
    {
      // The shared analyser parameters are set before any analyser is created.
      AnalysersParams.InitParamValues();

      m_idForUngroupedTouches = Guid.NewGuid();
      // By default a candidate accepts at most two touches; further touch downs in a group are
      // ignored by the loop in ProcessOneTouchDownsGroup.
      GestureCandidateMaxTouchNumber = 2;

      m_gestureCandidates = new Dictionary<Guid, GestureCandidateBase>();

      // Only the tap analyser is registered here; subclasses add the others.
      m_analysers.Add(new TapAnalyser());
    }

    #endregion ctors

    #region methods

    /// <summary>
    /// Analyses a gesture and propagates information through the bus:
    /// 0. Init loop
    /// 1. Process grouped touches down: TouchID - Gesture candidate
    /// ==> Add new touches to the current gesture candidate
    /// 2. Process ungrpuped touches: TouchID - Gesture candidate
    /// ==> Try to guess the gesture candidate and set it as the touch owner
    /// 3. Process touches up and move: TouchID - Gesture candidate
    /// ==> Remove the touch from the gesture candidate touches list
    /// 4. Process new time
    /// 5. Analyse by analysers to process new state. Each analyser fires the gesture event with certain gesture
    /// 6. Commit the changes for all gesture candidates. Old state is saved
    /// </summary>
    /// <param name="groupedTouchDowns">A set of TOUCHINPUT lists. Each list is associated with key - groupId, which is id of a gesture candidate.
    /// The same key can occur for several lists in according with a gesture candidate specification</param>
    /// <param name="ungroupedTouchDowns">A set of TOUCHINPUT for touches that do not has an id of a gesture candidate</param>
    /// <param name="touchUpMoves">A set of TOUCHINPUT for touches that are up or moved</param>
    /// <param name="timeStamp">Time</param>
    public void Analyse(
      Dictionary<Guid, List<TOUCHINPUT>> groupedTouchDowns,
      List<TOUCHINPUT> ungroupedTouchDowns,
      List<TOUCHINPUT> touchUpMoves,
      long timeStamp)
    {
      // The flag stays false from here until all candidates are committed, so callers can tell
      // that a pass is in progress.
      m_isAnalysingFinished = false;

      // Downs are handled before up/moves, so a touch that goes down and moves in the same batch
      // already has an owning candidate.
      ProcessTouchDowns(groupedTouchDowns, ungroupedTouchDowns);
      ProcessTouchUpAndMoves(touchUpMoves);
      ProcessNewTimeStamp(timeStamp);

      AnalyseByAnalysers();

      // Commit happens after the analysers ran, so during analysis they still see the previous
      // state next to the new one.
      SaveGestureCandidateChanges();

      m_isAnalysingFinished = true;

      // Listeners get a copy of the list, so clearing it afterwards does not empty the list they
      // received.
      InvokeGesturesEvent();
      m_occuredGestures.Clear();
    }

    /// <summary>
    /// Processes touch downs (grouped and ungrouped) accordingly
    /// </summary>
    /// <param name="groupedTouchDowns"></param>
    /// <param name="ungroupedTouchDowns"></param>
    private void ProcessTouchDowns(Dictionary<Guid, List<TOUCHINPUT>> groupedTouchDowns, List<TOUCHINPUT> ungroupedTouchDowns)
    {
      // Ungrouped touches are handled first and go into a single candidate under
      // m_idForUngroupedTouches.
      ProcessUngroupedTouchDowns(ungroupedTouchDowns);
      ProcessGroupedTouchDowns(groupedTouchDowns);
    }

    /// <summary>
    /// Processes grouped touch downs accordings to supplementry info of gesture candidateses
    /// </summary>
    /// <param name="groupedTouchDowns"></param>
    private void ProcessGroupedTouchDowns(Dictionary<Guid, List<TOUCHINPUT>> groupedTouchDowns)
    {
      if (groupedTouchDowns == null || groupedTouchDowns.Count == 0)
        return;

      foreach (var touchDownsGroup in groupedTouchDowns)
      {
        ProcessOneTouchDownsGroup(touchDownsGroup);
      }
    }

    /// <summary>
    /// Processes ungrouped touches accordingto the algorithm of finding appropriate gesture candidate
    /// </summary>
    /// <param name="ungroupedTouchDowns"></param>
    private void ProcessUngroupedTouchDowns(List<TOUCHINPUT> ungroupedTouchDowns)
    {
      if (ungroupedTouchDowns == null || ungroupedTouchDowns.Count == 0)
        return;

      ProcessOneTouchDownsGroup(new KeyValuePair<Guid, List<TOUCHINPUT>>(m_idForUngroupedTouches, ungroupedTouchDowns));
    }
    
    /// <summary>
    /// Processes TouchDowns accordings some supplementry information in the grouped bus. 
    /// </summary>
    /// <param name="groupedTouchDowns"></param>
    private void ProcessOneTouchDownsGroup(KeyValuePair<Guid, List<TOUCHINPUT>> groupedTouchDowns)
    {
      if (groupedTouchDowns.Value == null || groupedTouchDowns.Value.Count == 0)
        return;

      // Only the first touch id of the group is logged.
      EldeVelLogManager.Logger.LogInfo("GesturesAnalyser: grouped touch down " + groupedTouchDowns.Value[0].dwID + " id");

      GestureCandidateBase gestureCandidate;
      if (!m_gestureCandidates.TryGetValue(groupedTouchDowns.Key, out gestureCandidate))
      {
        // CreateGestureCandidate is only called for a group id not seen yet; a later group with
        // the same id reuses the existing candidate.
        gestureCandidate = this.CreateGestureCandidate(groupedTouchDowns.Key);
        m_gestureCandidates.Add(groupedTouchDowns.Key, gestureCandidate);
      }

      // Touches beyond GestureCandidateMaxTouchNumber are never put into m_touches, so their later
      // ups and moves are ignored. A touch id already present in m_touches makes Add throw.
      for (int i = 0; i < groupedTouchDowns.Value.Count && gestureCandidate.CurStateSnapshot.Touches.Count < GestureCandidateMaxTouchNumber; i++)
      {
        TOUCHINPUT touch = groupedTouchDowns.Value[i];
        m_touches.Add(touch.dwID, gestureCandidate.Id);
        gestureCandidate.AddNewTouch(touch);
      }
    }

    /// <summary>
    /// Processes touch up/moves notifications
    /// </summary>
    /// <param name="touchUpMoves"></param>
    private void ProcessTouchUpAndMoves(List<TOUCHINPUT> touchUpMoves)
    {
      if (touchUpMoves == null || touchUpMoves.Count == 0)
        return;

      Guid candidateId;
      foreach (TOUCHINPUT touch in touchUpMoves)
      {
        if (touch.IsMoveEvent)
          EldeVelLogManager.Logger.LogInfo("GesturesAnalyser: touch move " + touch.dwID + " id, x: " + touch.x.ToString() + ", y: " + touch.y.ToString());
        else
          EldeVelLogManager.Logger.LogInfo("GesturesAnalyser: touch up " + touch.dwID + " id, x: " + touch.x.ToString() + ", y: " + touch.y.ToString());
          
        // Touches with no owning candidate, such as those dropped by the touch limit, are skipped
        // without error.
        if (m_touches.TryGetValue(touch.dwID, out candidateId))
        {
          if (touch.IsMoveEvent)
          {
            ProcessOneTouchMove(touch, candidateId);
          }
          else
          {
            // Events that are neither move nor up are ignored.
            if (touch.IsUpEvent)
            {
              ProcessOneTouchUp(touch, candidateId);
            }
          }
        }
      }
    }

    /// <summary>
    /// Any actions on touch up are processed in here
    /// </summary>
    /// <param name="touch"></param>
    private void ProcessOneTouchUp(TOUCHINPUT touch, Guid candidateId)
    {
      GestureCandidateBase gestureCandidate;
      if (m_gestureCandidates.TryGetValue(candidateId, out gestureCandidate))
      {
        // The big-move check runs before removal, because IsBigMove needs the touch-down point
        // that RemoveTouch deletes.
        CheckCandidateForBigMove(touch, gestureCandidate);
        gestureCandidate.RemoveTouch(touch);
      }

      // The mapping is removed even when the candidate has already gone, so a stale id cannot
      // block a later touch down with the same id.
      m_touches.Remove(touch.dwID);
    }

    /// <summary>
    /// Processes touch move actions
    /// </summary>
    /// <param name="touch"></param>
    private void ProcessOneTouchMove(TOUCHINPUT touch, Guid candidateId)
    {
      GestureCandidateBase gestureCandidate;
      if (m_gestureCandidates.TryGetValue(candidateId, out gestureCandidate))
      {
        // Moving far enough disables static gestures before the candidate's own move handling
        // runs.
        CheckCandidateForBigMove(touch, gestureCandidate);
        gestureCandidate.MoveTouch(touch);
      }
    }

    /// <summary>
    /// Sets new time for a gesture candidate state
    /// </summary>
    /// <param name="timeStamp"></param>
    private void ProcessNewTimeStamp(long timeStamp)
    {
      foreach (var gestureCandidate in m_gestureCandidates.Values)
      {
        // All live candidates share the batch time, including those that got no touch events in
        // this batch.
        gestureCandidate.CurStateSnapshot.TimeStamp = timeStamp;
      }
    }

    /// <summary>
    /// Analyse a candidate according to the analysers
    /// </summary>
    private void AnalyseByAnalysers()
    {
      List<GestureInfoBase> gesturesList;
      foreach (var analyser in m_analysers)
      {
        gesturesList = analyser.Analyse();
        if (gesturesList.Count != 0)
        {
          // Gestures are collected in analyser registration order.
          m_occuredGestures.AddRange(gesturesList);
        }
      }
    }

    /// <summary>
    /// Invoke gestures event, so all listeners get notified
    /// </summary>
    /// <param name="occuredGestures"></param>
    protected void InvokeGesturesEvent(List<GestureInfoBase> occuredGestures)
    {
      // A null check is needed because raising an event with no subscribers would throw.
      if (Gestures != null)
        Gestures(this, new GesturesEventArgs(occuredGestures));
    }

    /// <summary>
    /// List with stored gestures will be sent to the event args and the list will be cleared
    /// </summary>
    protected void InvokeGesturesEvent()
    {
      List<GestureInfoBase> occuredGestures = new List<GestureInfoBase>();
      occuredGestures.AddRange(m_occuredGestures);
      InvokeGesturesEvent(occuredGestures);
    }

    /// <summary>
    /// Commits changes for gesture candidates. Stores current state in a previous one.
    /// Ids Candidate is "zero-touched", then removes it from the list
    /// </summary>
    private void SaveGestureCandidateChanges()
    {
      EldeVelLogManager.Logger.LogDebug("###-NEW-### Gestures analyser.SaveGestureCandidateChanges");
      List<Guid> zeroTouchesCandidates = new List<Guid>();
      // Ids are gathered first and removed afterwards, because the dictionary cannot be changed
      // while it is being enumerated.
      foreach (var gc in m_gestureCandidates)
      {
        // Zero-touch candidates are not committed, and they are dropped only from this dictionary,
        // not from the analysers.
        if (gc.Value.IsZeroTouches)
        {
          zeroTouchesCandidates.Add(gc.Key);
        }
        else
        {
          gc.Value.CommitChanges();
        }
      }

      foreach (Guid gcId in zeroTouchesCandidates)
      {
        m_gestureCandidates.Remove(gcId);
      }
    }
    
    /// <summary>
    /// Subscribes a candidate to all analysers by adding it into the one of analysers tracking list
    /// </summary>
    /// <param name="gestureCandidate"></param>
    protected void AttachCandidateToGestureAnalysers(GestureCandidateBase gestureCandidate)
    {
      foreach (GestureTypeAnalyserBase analyser in m_analysers)
      {
        analyser.AddGestureCandidate(gestureCandidate);
      }
    }

    /// <summary>
    /// Creates a new gesture candidate. Specific for gesture objects created in subclasses
    /// </summary>
    /// <returns></returns>
    protected abstract GestureCandidateBase CreateGestureCandidate(Guid gestureCandidateId);

    /// <summary>
    /// Resets state. May be fired through the public interface
    /// </summary>
    public void ForceReset()
    {
      Reset();
    }

    /// <summary>
    /// Clears the state
    /// </summary>
    protected virtual void Reset()
    {
      ResetAnalysers();
      // Candidates in m_gestureCandidates are cleared here, along with the analysers and the touch
      // map.
      m_gestureCandidates.Clear();
      m_touches.Clear();
    }

    /// <summary>
    /// Clears state of the gestures analysers
    /// </summary>
    protected void ResetAnalysers()
    {
      foreach (var analyser in m_analysers)
      {
        analyser.Reset();
      }
    }

    /// <summary>
    /// Removes the gesture candidate from the tracked ones
    /// </summary>
    /// <param name="gestureCandidateId"></param>
    public void StopAnalysingCandidate(Guid gestureCandidateId)
    {
      GestureCandidateBase gestureCandidate;
      if (!m_gestureCandidates.TryGetValue(gestureCandidateId, out gestureCandidate))
        return;
    
      foreach (GestureTypeAnalyserBase analyser in m_analysers)
      {
        analyser.RemoveGestureCandidate(gestureCandidate);
      }
      // The candidate is removed from the analysers first; its touch ids stay in m_touches, and
      // their events are then ignored.
      m_gestureCandidates.Remove(gestureCandidateId);
    }

    /// <summary>
    /// Analyses touch and if it is a big move then the candidate is marked as "static gesture analysing disabled"
    /// </summary>
    /// <param name="touch"></param>
    /// <param name="candidate"></param>
    private void CheckCandidateForBigMove(TOUCHINPUT touch, GestureCandidateBase candidate)
    {
      // Once a candidate is disabled it is never tested again, so
      // StopAnalysingStaticGesturesForCandidate runs at most once per candidate.
      if (candidate.IsStaticGesturesDisabled)
        return;

      if (candidate.IsBigMove(touch))
      {
        StopAnalysingStaticGesturesForCandidate(candidate);
        candidate.IsStaticGesturesDisabled = true;
      }
    }

    #endregion methods

    #region helper methods

    /// <summary>
    /// Calls abstract method in the subclass to stop analysing static gestures for certain candidate
    /// </summary>
    /// <param name="gestureCandidate"></param>
    protected abstract void StopAnalysingStaticGesturesForCandidate(GestureCandidateBase gestureCandidate);

    #endregion helper methods
  }
}
