/*
 * An immutable 2D segment whose endpoints are ordered by Y and which is classified as vertical,
 * horizontal or general, with slope-intercept values stored in m and b. Static helpers evaluate
 * the line at X or Y and count ray crossings for point-in-polygon tests. Others project a point
 * onto the line and test whether an eraser circle touches the segment.
 */
using System;
using System.Drawing;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Updated LineSegment class 
    /// </summary>
    public sealed class LineSegment2
    {
        public readonly PntF StartPoint;
        public readonly PntF EndPoint;
        public readonly LineType Type;

        /// <summary>
        /// The meaning depends on Type. General uses slope m and intercept b, Vertical keeps the
        /// constant X in m with b NaN, and Horizontal keeps the constant Y in b with m NaN.
        /// </summary>
        public readonly double m;
        public readonly double b;

        public readonly int StartIndx;
        public readonly int EndIndx;

        public LineSegment2(int startIndx, int endIndx, PointF p1, PointF p2)
            : this(p1, p2)
        {
            // The chained constructor has already set both indices to int.MinValue; these
            // overwrite that default.
            StartIndx = startIndx;
            EndIndx = endIndx;
        }

        public LineSegment2(PointF p1, PointF p2)
            : this(new PairF(new PntF(p1.X, p1.Y), new PntF(p2.X, p2.Y)))
        {

        }

        public LineSegment2(PntF p1, PntF p2)
            : this(new PairF(p1, p2))
        {

        }

        public LineSegment2(PairF edge)
        {
            PntF edgeP1 = new PntF(edge.P1.X, edge.P1.Y);
            PntF edgeP2 = new PntF(edge.P2.X, edge.P2.Y);

            // StartPoint gets the smaller Y. On equal Y it gets the larger X, so (0,5),(3,2)
            // becomes Start (3,2), End (0,5), and (1,2),(4,2) becomes Start (4,2).
            if (edgeP1.Y > edgeP2.Y || (edgeP1.Y == edgeP2.Y && edgeP1.X < edgeP2.X))
            {
                StartPoint = edgeP2;
                EndPoint = edgeP1;
            }
            else
            {
                StartPoint = edgeP1;
                EndPoint = edgeP2;
            }
            
            // Vertical is tested first, so a segment shorter than 0.05 in both axes is classed as
            // vertical.
            if (Math.Abs(StartPoint.X - EndPoint.X) < 0.05f)
            {
                m = StartPoint.X;
                b = double.NaN;

                Type = LineType.Vertical;
            }
            else if (Math.Abs(StartPoint.Y - EndPoint.Y) < 0.05f)
            {
                b = StartPoint.Y;
                m = double.NaN;

                Type = LineType.Horizontal;
            }
            else
            {
                // For (0,0)-(2,4) this gives m = 2 and b = 0; X never differs by less than 0.05
                // here, so the division is safe.
                m = (EndPoint.Y - StartPoint.Y) / (EndPoint.X - StartPoint.X);
                b = StartPoint.Y - StartPoint.X * m;

                Type = LineType.General;
            }

            StartIndx = int.MinValue;
            EndIndx = int.MinValue;
        }

        #region "Static Methods"
        /// <summary>
        /// Vertical lines throw because Y is not a function of X; horizontal lines return the
        /// stored constant Y.
        /// </summary>
        public static float Y(float x, LineSegment2 line)
        {
            if (line.Type == LineType.Vertical)
                throw new ArgumentException("The line has 90 deg slope. The Y(x) cannot be evaluated.");

            else if (line.Type == LineType.Horizontal)
                return Convert.ToSingle(line.b);

            return Convert.ToSingle(line.m * x + line.b);
        }

        /// <summary>
        /// Horizontal lines throw; vertical lines return the constant X kept in m.
        /// </summary>
        public static float X(float y, LineSegment2 line)
        {
            if (line.Type == LineType.Horizontal)
                throw new ArgumentException("The line is not defined or has 0 deg slope. The X(y) cannot be evaluated.");

            if (line.Type == LineType.Vertical)
                return Convert.ToSingle(line.m);

            return Convert.ToSingle((y - line.b) / line.m);
        }

        /// <summary>
        /// Counts the edges that pass the tests below for a ray from pointToTest. Each tested edge's
        /// X is interpolated at pointToTest.Y.
        /// </summary>
        public static int RayCrossingNumber(PntF pointToTest, LineSegment2[] lines)
        {
            // Counts crossings of a ray running from the point toward smaller X; for a closed
            // polygon an odd count means inside. For the square (0,0)-(2,2), point (1,1) crosses
            // only the left edge (1, inside), while (3,1) crosses both sides (2, outside).
            int NumberOfCrossing = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                LineSegment2 line = lines[i];
                float p1X = line.StartPoint.X;
                float p2X = line.EndPoint.X;
                float p1Y = line.StartPoint.Y;
                float p2Y = line.EndPoint.Y;

                // The half-open range counts a vertex shared by two edges once. It also skips
                // edges with equal Y, so p2Y - p1Y below is always positive.
                if (p1Y <= pointToTest.Y && pointToTest.Y < p2Y) // check if pointToTest.Y belogs to the Y-segment of the given line
                {
                    // Skips edges lying wholly to the right of the point before doing the
                    // interpolation.
                    if (p2X <= pointToTest.X || p1X <= pointToTest.X) // an end of the edge is on the left of the point or at the same X
                    {
                        float p = p1X + (pointToTest.Y - p1Y) * (p2X - p1X) / (p2Y - p1Y);
                        if (p <= pointToTest.X) // if the edge intersects with the ray
                            NumberOfCrossing++;
                    }
                }
            }
            return NumberOfCrossing;
        }

        internal static PntF PointToLineProjection(LineSegment2 line, PntF p)
        {
            PointF t = PointToLineProjection(line, new PointF(p.X, p.Y));
            return new PntF(t.X, t.Y);
        }

        internal static PointF PointToLineProjection(LineSegment2 line, PointF p)
        {
            if (Double.IsNaN(line.m) && Double.IsNaN(line.b))
                throw new ArgumentException("The line is not defined.");

            PointF projPoint = PointF.Empty;
            if (line.Type == LineType.Horizontal)
            {
                projPoint.X = p.X;
                projPoint.Y = Convert.ToSingle(line.b);
            }
            else if (line.Type == LineType.Vertical)
            {
                projPoint.X = Convert.ToSingle(line.m);
                projPoint.Y = p.Y;
            }
            else
            {
                // Intersects the line with its normal through p. For y = x and p = (2,0), the
                // normal slope is -1 with intercept 2, giving the projection (1,1).
                double tanAlfa = -1f / line.m;

                double normalLineB = p.Y - tanAlfa * p.X;

                projPoint.X = Convert.ToSingle((normalLineB - line.b) / (line.m - tanAlfa));
                projPoint.Y = Convert.ToSingle(line.m * projPoint.X + line.b);
            }

            return projPoint;
        }

        
        internal static bool IsCircleTouchingLine(LineSegment2 line, PointF eraserCenter, PointF q, float radius)
        {
            // SizeF is used as a (min, max) pair: Width holds the minimum coordinate and Height
            // the maximum.
            SizeF seX = new SizeF(
                Math.Min(line.StartPoint.X, line.EndPoint.X),
                Math.Max(line.StartPoint.X, line.EndPoint.X));

            SizeF seY = new SizeF(
                Math.Min(line.StartPoint.Y, line.EndPoint.Y),
                Math.Max(line.StartPoint.Y, line.EndPoint.Y));

            // An endpoint inside the circle counts as touching, whatever q is.
            if (Grid.D(line.StartPoint, eraserCenter) <= radius ||
                Grid.D(line.EndPoint, eraserCenter) <= radius)
            {
                return true;
            }

            // q counts only when it lies inside the segment's bounding box, so a projection beyond
            // either end is rejected.
            if ((seX.Width <= q.X && q.X <= seX.Height) &&
                (seY.Width <= q.Y && q.Y <= seY.Height) &&
                Grid.D(q, eraserCenter) <= radius)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// the LineType enum
        /// </summary>
        public enum LineType : byte
        {
            General = 0,
            Vertical = 1,
            Horizontal = 2,
        }
    }
}
