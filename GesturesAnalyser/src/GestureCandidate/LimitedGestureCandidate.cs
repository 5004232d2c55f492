/*
 * A gesture candidate without a manipulation processor: a move just updates the touch in the
 * current snapshot, where the gesture-type analysers (pan) read it.
 */
using System;
using static Win32Interop.Win32Types;

namespace GesturesAnalyser.GestureCandidate
{
    internal class LimitedGestureCandidate : GestureCandidateBase
    {
        public LimitedGestureCandidate(Guid gestureCandidateId)
            : base(gestureCandidateId)
        {
        }

        public override void MoveTouch(TOUCHINPUT touch)
        {
            int touchIndex = CurStateSnapshot.GetTouchIndex(touch.dwID);
            if (touchIndex != -1)
                CurStateSnapshot.Touches[touchIndex] = touch;
        }
    }
}
