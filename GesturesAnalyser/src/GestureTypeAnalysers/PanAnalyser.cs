/*
 * Tracks one touch per gesture candidate and turns its movement into pan gestures, reported under
 * the local-manipulation type. The public step takes the first touch in the candidate's snapshot
 * as the tracked touch. On later calls it finds that touch again by ID, and the previous state
 * takes over the old current one. The internal step starts the pan once the touch has moved beyond
 * the distance tolerance and reports each further move. When the touch disappears it marks the
 * candidate deactivated and sends a final report. Per-candidate state is kept in the base class's
 * GestureCandidateInfo map.
 */
using System.Collections.Generic;
using static Win32Interop.Win32Types;
using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.Multitouch.Manipulation;
using System.Drawing;

namespace GesturesAnalyser.GestureTypeAnalysers
{
    internal class PanAnalyser : GestureTypeAnalyserBase
    {
        public PanAnalyser()
        {
            // Pans share the manipulation type ID, so subscribers handle one-finger pans and
            // multi-finger manipulations the same way.
            GestureType = GestureTypeId.G_LOCAL_MANIPULATION;
        }

        protected override GestureInfoBase AnalyseOneGestureCandidate(GestureCandidateBase gestureCandidateBase)
        {
            List<TOUCHINPUT> snapshotTouches = gestureCandidateBase.CurStateSnapshot.Touches;
            GestureCandidateInfo info = m_gestureCandidatesInfo[gestureCandidateBase];
            // An unset initial state means no touch has been captured yet for this candidate.
            if (info.InitialTouchState == null)
            {
                // An empty snapshot leaves the initial state null, so capture is tried again on
                // the next call.
                if (snapshotTouches.Count != 0)
                {
                    info.InitialTouchState = snapshotTouches[0];
                    info.CurrentTouchState = snapshotTouches[0];
                    info.PreviousTouchState = snapshotTouches[0];
                }
            }
            else
            {
                info.PreviousTouchState = info.CurrentTouchState;
                // Current is cleared first, so a tracked touch missing from this snapshot reads as
                // lifted.
                info.CurrentTouchState = null;

                foreach (TOUCHINPUT touch in snapshotTouches)
                {
                    // Only the touch captured at the start is followed. Other touches in the
                    // candidate are ignored.
                    if (touch.dwID == info.InitialTouchState.Value.dwID)
                    {
                        info.CurrentTouchState = touch;
                        break;
                    }
                }
            }
            return AnalyseOneGestureCandidateInternally(gestureCandidateBase);
        }

        private GestureInfoBase AnalyseOneGestureCandidateInternally(GestureCandidateBase gestureCandidateBase)
        {
            GestureCandidateInfo info = m_gestureCandidatesInfo[gestureCandidateBase];
            if (info.CurrentTouchState != null)
            {
                Point curTouchPos = new Point(info.CurrentTouchState.Value.x, info.CurrentTouchState.Value.y);
                if (!info.IsGestureStarted)
                {
                    Point initTouchPos = new Point(info.InitialTouchState.Value.x, info.InitialTouchState.Value.y);
                    // The pan starts only after the touch leaves a radius of DistanceError around
                    // its first position, so small jitter near the start is never reported.
                    if (GesturesAnalyserHelper.GetTouchDistance(curTouchPos, initTouchPos) > AnalysersParams.DistanceError)
                    {
                        info.IsGestureStarted = true;
                        info.IsStart = true;                        
                        return PrepareGestureInfo(info);
                    }
                }
                else
                {
                    Point prevTouchPos = new Point(info.PreviousTouchState.Value.x, info.PreviousTouchState.Value.y);
                    // A touch that has not moved since the last call produces no gesture.
                    if ((curTouchPos.X - prevTouchPos.X == 0) && (curTouchPos.Y - prevTouchPos.Y == 0))
                    {
                        return null;
                    }
                    info.IsStart = false;                    
                    return PrepareGestureInfo(info);
                }
            }
            else
            {
                // A vanished touch always deactivates the candidate, whether or not a pan was
                // started.
                m_deactivatedGestureCandidates.Add(gestureCandidateBase);

                // If the touch lifted inside the tolerance radius, no pan was ever started and
                // nothing is reported.
                if (info.IsGestureStarted)
                {
                    // With IsGestureStarted false, PrepareGestureInfo marks this report as
                    // completed.
                    info.IsGestureStarted = false;
                    info.IsStart = false;                    
                    return PrepareGestureInfo(info);
                }
            }

            return null;
        }

        protected override GestureInfoBase PrepareGestureInfo(GestureCandidateInfo info)
        {
            if (info.PreviousTouchState == null || info.InitialTouchState == null)
            {
                return null;
            }
            // The location is taken from the previous state, which lags one call behind the
            // current one. Translation is the previous position minus the initial one, then 1, 0,
            // 0 are passed for the remaining arguments. For example, initial (100,100) and
            // previous (130,90) give a translation of (30,-10).
            ManipulationCompletedEventArgs translationInfo = new ManipulationCompletedEventArgs(info.PreviousTouchState.Value.x, info.PreviousTouchState.Value.y
                , info.PreviousTouchState.Value.x - info.InitialTouchState.Value.x
                , info.PreviousTouchState.Value.y - info.InitialTouchState.Value.y, 1, 0, 0);

            // Completion is the inverse of IsGestureStarted, so only the report sent after the
            // touch lifts is flagged as completed.
            GestureInfoBase result = new ManipulationGestureInfo(GestureType, info.Id, !info.IsGestureStarted, info.IsStart, translationInfo);
            return result;
        }
    }
}
