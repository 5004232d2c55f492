using System.Collections.Generic;

using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureInfoClasses;

namespace GesturesAnalyser.GestureTypeAnalysers
{
  /// <summary>
  /// Base class for analysers of a certain gesture type
  /// </summary>
  abstract class GestureTypeAnalyserBase
  {
    #region declarations

    /// <summary>
    /// Tracked gesture candidates and the analyser's information about them
    /// </summary>
    protected Dictionary<GestureCandidateBase, GestureCandidateInfo> m_gestureCandidatesInfo = new Dictionary<GestureCandidateBase, GestureCandidateInfo>();

    /// <summary>
    /// Gesture candidates that should not be analysed any more
    /// </summary>
    protected List<GestureCandidateBase> m_deactivatedGestureCandidates = new List<GestureCandidateBase>();

    #endregion declarations

    #region ctors

    protected GestureTypeAnalyserBase()
    {
    }

    #endregion ctors

    #region properties

    /// <summary>
    /// Type of gesture this analyser detects
    /// </summary>
    public GestureTypeId GestureType { get; protected set; }

    #endregion properties

    #region methods

    /// <summary>
    /// Starts tracking a gesture candidate
    /// </summary>
    /// <param name="gestureCandidateBase"></param>
    public void AddGestureCandidate(GestureCandidateBase gestureCandidateBase)
    {
      // Adding a candidate twice is a no-op and keeps the existing info.
      if (!m_gestureCandidatesInfo.ContainsKey(gestureCandidateBase))
      {
        m_gestureCandidatesInfo.Add(gestureCandidateBase, new GestureCandidateInfo(gestureCandidateBase.Id));
      }
    }

    /// <summary>
    /// Stops tracking a gesture candidate
    /// </summary>
    /// <param name="gestureCandidateBase"></param>
    public void RemoveGestureCandidate(GestureCandidateBase gestureCandidateBase)
    {
      if (m_gestureCandidatesInfo.ContainsKey(gestureCandidateBase))
      {
        m_gestureCandidatesInfo.Remove(gestureCandidateBase);
      }
    }

    /// <summary>
    /// Clears the state
    /// </summary>
    public void Reset()
    {
      m_gestureCandidatesInfo.Clear();
      m_deactivatedGestureCandidates.Clear();
    }

    /// <summary>
    /// Analyses all tracked gesture candidates and returns the gestures found
    /// </summary>
    /// <returns></returns>
    public List<GestureInfoBase> Analyse()
    {
      List<GestureInfoBase> gestures = new List<GestureInfoBase>();
      GestureInfoBase gestureInfo;
      foreach (GestureCandidateBase gestureCandidate in m_gestureCandidatesInfo.Keys)
      {
        gestureInfo = AnalyseOneGestureCandidate(gestureCandidate);
        if (gestureInfo != null)
        {
          gestures.Add(gestureInfo);
        }
      }

      // Removal is deferred until after the loop, because removing keys during enumeration of
      // m_gestureCandidatesInfo would throw.
      RemoveDeactivatedGestureCandidates();
      return gestures;
    }

    /// <summary>
    /// Stops tracking the gesture candidates marked as deactivated
    /// </summary>
    protected void RemoveDeactivatedGestureCandidates()
    {
      if (m_deactivatedGestureCandidates == null || m_deactivatedGestureCandidates.Count == 0)
        return;

      foreach (GestureCandidateBase gestureCandidate in m_deactivatedGestureCandidates)
      {
        m_gestureCandidatesInfo.Remove(gestureCandidate);
      }

      m_deactivatedGestureCandidates.Clear();
    }

    /// <summary>
    /// Creates the gesture information from the candidate information
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    protected abstract GestureInfoBase PrepareGestureInfo(GestureCandidateInfo info);

    /// <summary>
    /// Analyses one gesture candidate. Returns null if no gesture occured
    /// </summary>
    /// <param name="gestureCandidateBase"></param>
    /// <returns></returns>
    protected abstract GestureInfoBase AnalyseOneGestureCandidate(GestureCandidateBase gestureCandidateBase);

    #endregion methods
  }
}
