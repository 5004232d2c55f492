/*
 * The totals of one manipulation: where it is, and how far it has been translated, scaled,
 * expanded and rotated (radians) since it began.
 */
using System;
using System.Drawing;

namespace GesturesAnalyser.Multitouch.Manipulation
{
    public class ManipulationCompletedEventArgs : EventArgs
    {
        public ManipulationCompletedEventArgs(float locationX, float locationY, float cumulativeTranslationX, float cumulativeTranslationY,
            float cumulativeScale, float cumulativeExpansion, float cumulativeRotation)
        {
            Location = new PointF(locationX, locationY);
            CumulativeTranslation = new SizeF(cumulativeTranslationX, cumulativeTranslationY);
            CumulativeScale = cumulativeScale;
            CumulativeExpansion = cumulativeExpansion;
            CumulativeRotation = cumulativeRotation;
        }

        public PointF Location { get; private set; }
        public SizeF CumulativeTranslation { get; private set; }
        public float CumulativeScale { get; private set; }
        public float CumulativeExpansion { get; private set; }
        public float CumulativeRotation { get; private set; }
    }
}
