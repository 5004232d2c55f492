/*
 * Static 2-D geometry helpers: midpoints, polygon centroids, point and line distances, signed
 * triangle area, line angles in degrees and projection of a point onto a line. Calculations run in
 * double, and results are converted back to float only when a PointF is returned. Zero-length
 * segments are handled by early returns in the distance and angle methods.
 */
using System;
using System.Drawing;
using System.Linq;

using EldeVel.Model;

namespace EldeVel.Model.utility
{
    public static class CoordinateMath
    {
        #region "Math functions"

        /// <summary>
        /// Calculate points center
        /// </summary>
        public static PointF CenterPoint(PointF Point1, PointF Point2)
        {
            return new PointF(
                (Point1.X + Point2.X) / 2f,
                (Point1.Y + Point2.Y) / 2f);
        }

        /// <summary>
        /// Calculate polygon centroid point
        /// </summary>
        /// <remarks>from http://en.wikipedia.org/wiki/Centroid</remarks>
        public static PointF CentroidPoint(Point[] Points)
        {
            //at least 3 points needed
            if (Points.Length < 3)
            {
                throw new ArgumentException();
            }

            double LineCrossProductSum = 0;
            double XProductSum = 0;
            double YProductSum = 0;

            for (int i = 0; i < Points.Length; i++)
            {
                Point Point1 = Points[i];
                Point Point2 = Points[(i + 1) % Points.Length];

                // Casting to double before multiplying avoids int overflow on large coordinates;
                // the term is twice the signed area of the triangle formed with the origin.
                double LineCrossProduct = (double)Point1.X * Point2.Y - (double)Point2.X * Point1.Y;

                LineCrossProductSum += LineCrossProduct;
                XProductSum += LineCrossProduct * (Point1.X + Point2.X);
                YProductSum += LineCrossProduct * (Point1.Y + Point2.Y);
            }

            // Example: the square (0,0),(2,0),(2,2),(0,2) gives a cross sum of 8 and X and Y sums
            // of 24, so 24/(8*3) yields the centroid (1,1). Reversing the vertex order flips every
            // sign, and the signs cancel.
            XProductSum = XProductSum / (LineCrossProductSum * 3);
            YProductSum = YProductSum / (LineCrossProductSum * 3);

            return new PointF((float)XProductSum, (float)YProductSum);
        }

        /// <summary>
        /// Calculate distance between two points
        /// </summary>
        public static double PointDistance(PointF Point1, PointF Point2)
        {
            double dx = Point2.X - Point1.X;
            double dy = Point2.Y - Point1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Calculate distance between Point and infinite line
        /// </summary>
        public static double PointDistanceToLine(PointF LinePoint1, PointF LinePoint2, PointF Point)
        {
            double res;
            double lineDistance = PointDistance(LinePoint1, LinePoint2);
            if (0 == lineDistance)
            {
                return PointDistance(LinePoint1, Point);
            }
            // Cross product over line length gives a signed distance whose sign shows the side of
            // the line; e.g. line (0,0)-(1,0) and point (0,2) give -2.
            res = (Point.X - LinePoint1.X) * (LinePoint2.Y - LinePoint1.Y)
                - (LinePoint2.X - LinePoint1.X) * (Point.Y - LinePoint1.Y);
            return (res / lineDistance);
        }

        /// <summary>
        /// Calculate triangle area by 3 points
        /// </summary>
        public static double TriangleArea(PointF Point1, PointF Point2, PointF Point3)
        {
            // Half the cross product, so the sign follows vertex winding: (0,0),(2,0),(0,2) gives
            // (0 - 4)/2 = -2.
            return ((Point3.X - Point1.X) * (Point2.Y - Point1.Y)
                - (Point2.X - Point1.X) * (Point3.Y - Point1.Y)) / 2;
        }

        /// <summary>
        /// Calculate angle between infinite line and OX axe line
        /// </summary>
        /// <remarks>
        /// Line: (startPoint, endPoint)
        /// OX: (0, 0) - (1, 0)
        /// </remarks>
        public static double LineAngleDeg(PointF startPoint, PointF endPoint)
        {
            double dx = endPoint.X - startPoint.X;
            double dy = endPoint.Y - startPoint.Y;

            // avoid NaN
            if (dx == 0 && dy == 0)
                return 0;

            // Rounding can push the cosine just outside [-1,1], where Acos returns NaN, so it is
            // clamped. Acos only yields 0 to 180, so the sign of dy picks the half plane: a step
            // of (1,1) gives 45 degrees, negated to -45.
            var tmp = dx / Math.Sqrt(dx * dx + dy * dy);
            // cos(alpha) == 1 || cos(alpha) == -1 
            if (tmp > 1.0)
                tmp = 1.0;

            if (tmp < -1.0)
                tmp = -1.0;

            double res = Math.Acos(tmp) * 180.0 / Math.PI;

            // For Y axe, the angle is reversed
            if (dy > 0)
            {
                res = -res;
            }
            return res;
        }

        /// <summary>
        /// Calculate angle between two infinite lines
        /// </summary>
        /// <remarks>
        /// Lines:
        ///  (Line1Point - JoinPoint)
        ///  (JoinPoint - Line2Point)
        /// </remarks>
        public static double TwoLinesAngleDeg(PointF Line1Point, PointF JoinPoint, PointF Line2Point)
        {
            double dx = JoinPoint.X - Line1Point.X;
            double dy = JoinPoint.Y - Line1Point.Y;
            double dx1 = Line2Point.X - JoinPoint.X;
            double dy1 = Line2Point.Y - JoinPoint.Y;

            // avoid NaN
            if (dx == 0 && dy == 0)
                return 0;
            if (dx1 == 0 && dy1 == 0)
                return 0;

            // Normalized dot product of the directions Line1Point to JoinPoint and JoinPoint to
            // Line2Point, so a straight continuation gives 0 and a full reversal 180, with no
            // sign.
            double tmp = (dx * dx1 + dy * dy1)
                / (Math.Sqrt(dx * dx + dy * dy) * Math.Sqrt(dx1 * dx1 + dy1 * dy1));

            // (length * length1 == 0) ||  cos(alpha) == 1 || cos(alpha) == -1 
            if (tmp > 1.0)
                tmp = 1.0;

            if (tmp < -1.0)
                tmp = -1.0;

            return Math.Acos(tmp) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Calculate projected point of infinite line to Point
        /// </summary>
        public static PointF LineRayPoint(PointF LinePoint1, PointF LinePoint2, PointF Point)
        {
            double dx = LinePoint2.X - LinePoint1.X;
            double dy = LinePoint2.Y - LinePoint1.Y;

            // t is the perpendicular offset measured in units of the direction length, and the
            // point moves along (-dy, dx) by it; e.g. line (0,0)-(1,0) and point (3,2) give t = -2
            // and the result (3,0).
            double t = (LinePoint1.Y - Point.Y) * dx - (LinePoint1.X - Point.X) * dy;
            t /= dx * dx + dy * dy;

            return new PointF(
                (float)(Point.X - t * dy),
                (float)(Point.Y + t * dx));
        }

        #endregion
    }
}
