/*
 * Parameters shared by the gesture-type analysers: how far a touch may wander and still count as
 * standing (pixels), and the hold times (milliseconds of the touch time stamps).
 */
namespace GesturesAnalyser.GestureTypeAnalysers
{
    internal static class AnalysersParams
    {
        public static double DistanceError { get; private set; }
        public static long MinHoldTime { get; private set; }
        public static long MaxHoldTime { get; private set; }

        public static void InitParamValues()
        {
            DistanceError = GesturesAnalyserConstants.TRANSLATION_THRESHOLD;
            MinHoldTime = 500;
            MaxHoldTime = 5000;
        }
    }
}
