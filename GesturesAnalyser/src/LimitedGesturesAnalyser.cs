/*
 * The analyser used where the system has no touch support: pans come from the pan analyser
 * rather than from a manipulation processor. A big move stops only the static gestures (tap,
 * press-and-hold) of a candidate, so its pan goes on.
 */
using System;
using GesturesAnalyser.GestureCandidate;
using GesturesAnalyser.GestureTypeAnalysers;

namespace GesturesAnalyser
{
    internal sealed class LimitedGesturesAnalyser : GesturesAnalyserBase
    {
        public LimitedGesturesAnalyser()
        {
            m_analysers.Add(new PressAndHoldAnalyser());
            m_analysers.Add(new PanAnalyser());
        }

        protected override void StopAnalysingStaticGesturesForCandidate(GestureCandidateBase gestureCandidate)
        {
            foreach (var analyser in m_analysers)
            {
                if (!(analyser is PanAnalyser))
                    analyser.RemoveGestureCandidate(gestureCandidate);
            }
        }

        protected override GestureCandidateBase CreateGestureCandidate(Guid gestureCandidateId)
        {
            GestureCandidateBase candidate = new LimitedGestureCandidate(gestureCandidateId);
            AttachCandidateToGestureAnalysers(candidate);
            return candidate;
        }
    }
}
