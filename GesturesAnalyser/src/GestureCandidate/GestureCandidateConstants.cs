/*
 * Holds the AREA_SIZE constant used by gesture-candidate code.
 */
namespace GesturesAnalyser.GestureCandidate
{
    static class GestureCandidateConstants
    {
        public const int AREA_SIZE = 50;
    }
}
