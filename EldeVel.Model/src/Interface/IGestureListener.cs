/*
 * Receives gesture information from the GesturesAnalyser library as a gesture is performed.
 */
using GesturesAnalyser.GestureInfoClasses;

namespace EldeVel.Model.Interface
{
    public interface IGestureListener
    {
        void OnPerformingGesture(GestureInfoBase gesture);
    }
}
