/*
 * A manipulation step of one gesture candidate, marked as the last one when the manipulation has
 * completed.
 */
using GesturesAnalyser.GestureCandidate;

namespace GesturesAnalyser.Multitouch.Manipulation
{
    internal class ManipulationGestureEventArgs : ManipulationDeltaEventArgs
    {
        public ManipulationGestureEventArgs(MultitouchGestureCandidate gestureCandidate, ManipulationDeltaEventArgs e, bool isManipulationCompleted)
            : base(e.Location.X, e.Location.Y, e.TranslationDelta.Width, e.TranslationDelta.Height, e.ScaleDelta, e.ExpansionDelta, e.RotationDelta,
                e.CumulativeTranslation.Width, e.CumulativeTranslation.Height, e.CumulativeScale, e.CumulativeExpansion, e.CumulativeRotation)
        {
            GestureCandidate = gestureCandidate;
            IsManipulationCompleted = isManipulationCompleted;
        }

        public MultitouchGestureCandidate GestureCandidate { get; private set; }
        public bool IsManipulationCompleted { get; private set; }
    }
}
