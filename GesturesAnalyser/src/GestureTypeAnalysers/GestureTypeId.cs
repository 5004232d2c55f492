/*
 * Kinds of gesture reported. Pans and multi-finger manipulations share G_LOCAL_MANIPULATION.
 */
using GesturesAnalyser.GestureCandidate;

namespace GesturesAnalyser.GestureTypeAnalysers
{
    public enum GestureTypeId
    {
        G_TAP,
        G_PRESS_AND_HOLD,
        G_LOCAL_MANIPULATION,
        G_NONE
    }
}
