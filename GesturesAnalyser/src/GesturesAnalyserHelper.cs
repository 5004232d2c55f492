/*
 * Returns the straight-line distance between two points. For example, (0,0) and (3,4) give 5.
 */
using System;

namespace GesturesAnalyser
{
    internal static class GesturesAnalyserHelper
    {        
        public static double GetTouchDistance(System.Drawing.Point touch1, System.Drawing.Point touch2)
        {
            return Math.Sqrt(Math.Pow(touch1.X - touch2.X, 2) + Math.Pow(touch1.Y - touch2.Y, 2));
        }
    }
}
