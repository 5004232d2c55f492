using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EldeVel.Model
{
    /// <summary>
    /// Angle conversions, clamping and matrix decomposition for the model and the views.
    /// </summary>
    public static class MathHelper
    {
        public static float RadiansToDegrees(float pRadians)
        {
            return (float)(pRadians * 180.0 / Math.PI);
        }

        /// <summary>
        /// Angle in degrees, 0 to 360, by which pFrom is turned to point along pTo.
        /// </summary>
        public static float CalculateAngleDeg(PointF pFrom, PointF pTo)
        {
            double angle = Math.Atan2(pTo.Y, pTo.X) - Math.Atan2(pFrom.Y, pFrom.X);
            float degrees = RadiansToDegrees((float)angle);
            return degrees < 0 ? degrees + 360 : degrees;
        }

        /// <summary>
        /// pValue held between the two bounds, which may come in either order.
        /// </summary>
        public static T InRange<T>(T pBound1, T pBound2, T pValue) where T : IComparable<T>
        {
            T min = pBound1.CompareTo(pBound2) <= 0 ? pBound1 : pBound2;
            T max = pBound1.CompareTo(pBound2) <= 0 ? pBound2 : pBound1;
            if (pValue.CompareTo(min) < 0) return min;
            if (pValue.CompareTo(max) > 0) return max;
            return pValue;
        }

        /// <summary>
        /// Splits a matrix built as scale, then rotation, then translation into those three parts;
        /// a mirrored matrix gives a negative Y scale.
        /// </summary>
        public static void DecomposeMatrix(Matrix pMatrix, out PointF pTranslate, out PointF pScale, out float pRotate)
        {
            float[] e = pMatrix.Elements;
            pTranslate = new PointF(e[4], e[5]);
            float scaleX = (float)Math.Sqrt(e[0] * e[0] + e[1] * e[1]);
            float determinant = e[0] * e[3] - e[1] * e[2];
            float scaleY = scaleX == 0 ? 0 : determinant / scaleX;
            pScale = new PointF(scaleX, scaleY);
            pRotate = RadiansToDegrees((float)Math.Atan2(e[1], e[0]));
        }
    }
}
