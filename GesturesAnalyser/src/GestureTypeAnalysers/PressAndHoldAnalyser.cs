using System.Drawing;

using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureInfoClasses;

namespace GesturesAnalyser.GestureTypeAnalysers
{
  /// <summary>
  /// Analyses Press and Hold gesture candidates
  /// </summary>
  class PressAndHoldAnalyser : GestureTypeAnalyserBase
  {
    #region declarations

    //Non-Elan touch controllers produces drag gestures for about 240 ms, static gestures show after about 200 to drag end
    //Therefore their minimum time can be about 300. Set here 500 which does not influence on user response
    //because animation can be not shown on system settings
    private const int PressAndHoldGetstureAnimationTime = 500;

    #endregion declarations

    #region ctors

    public PressAndHoldAnalyser()
    {
      GestureType = GestureTypeId.G_PRESS_AND_HOLD;
    }

    #endregion ctors
    
    protected override GestureInfoBase AnalyseOneGestureCandidate(GestureCandidateBase gestureCandidateBase)
    {
      GestureCandidateSnapshot curState = gestureCandidateBase.CurStateSnapshot;
      GestureCandidateInfo pressAndHoldCandidateInfo = m_gestureCandidatesInfo[gestureCandidateBase];

      // TouchTime is only set once the press starts, so in any other state this difference is not
      // meaningful.
      long timeElapsed = curState.TimeStamp - pressAndHoldCandidateInfo.TouchTime;
      switch (curState.Touches.Count)
      {
        case 0:
          // When the last touch lifts, the candidate is always deactivated, whether or not a
          // gesture is reported.
          m_deactivatedGestureCandidates.Add(gestureCandidateBase);
          pressAndHoldCandidateInfo.IsGestureStarted = false;
          //check time
          if (timeElapsed > AnalysersParams.MinHoldTime + PressAndHoldGetstureAnimationTime &&
            timeElapsed < AnalysersParams.MaxHoldTime + PressAndHoldGetstureAnimationTime)
          {
            return PrepareGestureInfo(pressAndHoldCandidateInfo);
          }

          return null;

        case 1:
          if (!pressAndHoldCandidateInfo.IsGestureStarted)
          {
            // Only the first pass with a single touch records the start; later passes keep the
            // original time and position.
            pressAndHoldCandidateInfo.InitialTouchState = curState.Touches[0];
            pressAndHoldCandidateInfo.TouchTime = curState.TimeStamp;
            pressAndHoldCandidateInfo.IsGestureStarted = true;
          }
          else
          {
            // Check max hold time. If touch is hold for too long, stop analysing that gesture candidate
            if (timeElapsed >= AnalysersParams.MaxHoldTime + PressAndHoldGetstureAnimationTime)
            {
              m_deactivatedGestureCandidates.Add(gestureCandidateBase);
            }
          }
          break;

        default:
          // More than one touch, stop analysing press and hold
          m_deactivatedGestureCandidates.Add(gestureCandidateBase);
          break;
      }

      return null;
    }

    protected override GestureInfoBase PrepareGestureInfo(GestureCandidateInfo info)
    {
      // No gesture is built if a press never started.
      if (info.InitialTouchState == null)
        return null;

      return new StaticalGestureInfo(
        GestureType,
        info.Id,
        true,
        new Point(info.InitialTouchState.Value.x, info.InitialTouchState.Value.y));
    }
  }
}
