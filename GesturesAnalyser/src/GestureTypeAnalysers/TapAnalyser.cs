/*
 * Reports a tap when a single touch lifts before the press-and-hold time. A second touch, or a big
 * move (the analyser then detaches the candidate), ends the analysis of the candidate.
 */
using System.Drawing;
using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureInfoClasses;

namespace GesturesAnalyser.GestureTypeAnalysers
{
    internal class TapAnalyser : GestureTypeAnalyserBase
    {
        public TapAnalyser()
        {
            GestureType = GestureTypeId.G_TAP;
        }

        protected override GestureInfoBase AnalyseOneGestureCandidate(GestureCandidateBase gestureCandidateBase)
        {
            GestureCandidateSnapshot curState = gestureCandidateBase.CurStateSnapshot;
            GestureCandidateInfo info = m_gestureCandidatesInfo[gestureCandidateBase];
            switch (curState.Touches.Count)
            {
                case 0:
                    m_deactivatedGestureCandidates.Add(gestureCandidateBase);
                    if (info.IsGestureStarted && curState.TimeStamp - info.TouchTime <= AnalysersParams.MinHoldTime)
                        return PrepareGestureInfo(info);
                    return null;
                case 1:
                    if (!info.IsGestureStarted)
                    {
                        info.InitialTouchState = curState.Touches[0];
                        info.TouchTime = curState.TimeStamp;
                        info.IsGestureStarted = true;
                    }
                    return null;
                default:
                    m_deactivatedGestureCandidates.Add(gestureCandidateBase);
                    return null;
            }
        }

        protected override GestureInfoBase PrepareGestureInfo(GestureCandidateInfo info)
        {
            return new StaticalGestureInfo(GestureType, info.Id, true,
                new Point(info.InitialTouchState.Value.x, info.InitialTouchState.Value.y));
        }
    }
}
