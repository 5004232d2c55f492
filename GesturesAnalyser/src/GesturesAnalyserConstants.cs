/*
 * Thresholds that cumulative translation, scale change and rotation must reach before a
 * manipulation is reported as started.
 */
namespace GesturesAnalyser
{
    internal static class GesturesAnalyserConstants
    {
        public const double TRANSLATION_THRESHOLD = 10;
        public const double SCALE_THRESHOLD = 0.1;
        public const double ROTATION_THRESHOLD = 5;
        public const int MAX_TOUCHES_COUNT = 2;
    }
}
