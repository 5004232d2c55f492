/*
 * One step of a manipulation: the change since the previous step, beside the totals.
 */
using System.Drawing;

namespace GesturesAnalyser.Multitouch.Manipulation
{
    public class ManipulationDeltaEventArgs : ManipulationCompletedEventArgs
    {
        public ManipulationDeltaEventArgs(float locationX, float locationY, float translationDeltaX, float translationDeltaY,
            float scaleDelta, float expansionDelta, float rotationDelta,
            float cumulativeTranslationX, float cumulativeTranslationY, float cumulativeScale, float cumulativeExpansion, float cumulativeRotation)
            : base(locationX, locationY, cumulativeTranslationX, cumulativeTranslationY, cumulativeScale, cumulativeExpansion, cumulativeRotation)
        {
            TranslationDelta = new SizeF(translationDeltaX, translationDeltaY);
            ScaleDelta = scaleDelta;
            ExpansionDelta = expansionDelta;
            RotationDelta = rotationDelta;
        }

        public SizeF TranslationDelta { get; private set; }
        public float ScaleDelta { get; private set; }
        public float ExpansionDelta { get; private set; }
        public float RotationDelta { get; private set; }
    }
}
