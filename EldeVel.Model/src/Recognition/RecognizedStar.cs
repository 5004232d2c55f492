/*
 * Fits a five-pointed star template (Star.Points) to a drawn shape's ten hot points. The code
 * treats even indices as tips and odd ones as inner corners. The public constructor tries each of
 * the five drawn tips as the star's top and builds a candidate with GuestStar. It scores each
 * candidate by summing tip-to-tip distances, then copies center, bounding box, size and angle from
 * the lowest-scoring one. GuestStar estimates an axis, two scales and a rotation with linear
 * regressions. The protected constructor turns those values into hot points and a box by
 * transforming the template.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.utility;
using Point = System.Drawing.Point;

namespace EldeVel.Model.Recognition
{
    public class RecognizedStar : RecognizedObject
    {
        public RecognizedStar(string name, Point centroid, float angle, Point[] hotPoints,Point[] boundingBox)
            : base("Star", centroid, angle, hotPoints,boundingBox)
        {
            RecognizedStar[] starCandidates = new RecognizedStar[5];
            double[] distances = new double[5];
            int index = 0;

            bool hotPointsOrder = false;
            // True when the triangle of points 0, 1 and 9 has opposite signed area in the drawing
            // and in the template, so the sign product is negative and the template is walked
            // backwards. If either area is zero the product is 0, and forward order is used.
            hotPointsOrder = 0 > System.Math.Sign(CoordinateMath.TriangleArea(
                hotPoints[0], hotPoints[1], hotPoints[9]))
                             * System.Math.Sign(CoordinateMath.TriangleArea(Star.Points[0], Star.Points[1], Star.Points[9]));

            for (int i = 0; i < 5; i++)
            {
                starCandidates[i] = GuestStar(i);
                Point[] tmpHotPoints = starCandidates[i].HotPoints;
                distances[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    if (hotPointsOrder)
                    {
                        // Reverse walk: template tip (10 - 2j) mod 10 is matched against drawn tip
                        // (2i + 2j) mod 10, e.g. i = 1, j = 2 pairs template point 6 with drawn point 6.
                        distances[i] += CoordinateMath.PointDistance(tmpHotPoints[(10 - j * 2) % 10],
                                                                     hotPoints[(i * 2 + j * 2) % 10]);
                    }
                    else
                    {
                        // Forward walk: template tip 2j is matched with drawn point (2i + 2j) mod
                        // 10. For example, i = 3 and j = 4 pair template point 8 with drawn point
                        // 4.
                        distances[i] += CoordinateMath.PointDistance(tmpHotPoints[j * 2],
                                                                     hotPoints[(i * 2 + j * 2) % 10]);
                    }
                }

                // Only a strictly smaller sum replaces the current best, so on a tie the earlier
                // candidate wins.
                if (distances[index] > distances[i])
                {
                    index = i;
                }
            }

            // m_hotPoints is not taken from the winning candidate. Only its center, box, size and
            // angle are copied.
            m_centerPoint = starCandidates[index].m_centerPoint;
            m_boundingBox = starCandidates[index].m_boundingBox;
            width = starCandidates[index].width;
            height = starCandidates[index].height;
            m_angle = starCandidates[index].m_angle;
        }

        /// <summary>
        /// Measures the template's axis-aligned extent, then maps the template points and the box
        /// corners through scale, rotation and translation to centerPoint. Width and height are the
        /// extents times the scales, so an extent of 2 with scaleX 50 gives width 100. All results
        /// are rounded to whole pixels.
        /// </summary>
        protected RecognizedStar(PointF centerPoint, float angle, float scaleX, float scaleY)
        {
            // The array is cloned because TransformPoints writes in place and would otherwise
            // alter the shared template.
            var points = (PointF[])Star.Points.Clone();

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;

            for (int i = 0; i < points.Length; i++)
            {
                if (minX > points[i].X)
                {
                    minX = points[i].X;
                }
                if (maxX < points[i].X)
                {
                    maxX = points[i].X;
                }
                if (minY > points[i].Y)
                {
                    minY = points[i].Y;
                }
                if (maxY < points[i].Y)
                {
                    maxY = points[i].Y;
                }
            }

            var boundingBoxPoints = new[] {
                new PointF(minX, minY),new PointF(maxX, minY),
                    new PointF(maxX, maxY),new PointF(minX, maxY)
                };

            Matrix matrix = new Matrix();
            matrix.Reset();
            // With Append, the scale is applied first, then the rotation about the origin, then
            // the move to centerPoint.
            matrix.Scale(scaleX, scaleY);
            matrix.Rotate(angle, MatrixOrder.Append);
            matrix.Translate(centerPoint.X, centerPoint.Y, MatrixOrder.Append);

            matrix.TransformPoints(points);
            matrix.TransformPoints(boundingBoxPoints);

            matrix.Dispose();

            m_angle = angle;
            width = (maxX - minX) * scaleX;
            height = (maxY - minY) * scaleY;
            m_centerPoint = Point.Round(centerPoint);

            m_hotPoints = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                m_hotPoints[i] = Point.Round(points[i]);
            }

            m_boundingBox = new Point[4];
            for (int i = 0; i < boundingBoxPoints.Length; i++)
            {
                m_boundingBox[i] = Point.Round(boundingBoxPoints[i]);
            }
        }

        public override float AngleFromBox()
        {
            return m_angle;
        }

        public override float AngleFromHotPoints()
        {
            width = Distance(m_boundingBox[0], m_boundingBox[1]);
            height = Distance(m_boundingBox[1], m_boundingBox[2]);
            return m_angle;
        }

        private RecognizedStar GuestStar(int index)
        {
            // Maps candidates 0 to 4 onto drawn tip indices 0, 2, 4, 6 and 8; for example, 3
            // becomes 6.
            index = (index % 5) * 2;

            var pointsRaw = new PointF[Star.Points.Length + 1];
            var outlineMid = new PointF[7];

            // oPoint is the centroid of the five odd-indexed drawn points.
            PointF oPoint = CoordinateMath.CentroidPoint(
                new[] { m_hotPoints[1], m_hotPoints[3],
                        m_hotPoints[5], m_hotPoints[7],m_hotPoints[9]});

            // Samples points along the axis through the chosen tip: the tip, midpoints of mirrored
            // pairs (index ± 1, ± 2, ± 3, ± 4 mod 10), the opposite point index + 5, and the inner
            // centroid. For index 2, the pairs are (3,1), (4,0), (5,9) and (6,8), and the opposite
            // point is 7.
            outlineMid[0] = m_hotPoints[index];
            outlineMid[1] = CoordinateMath.CenterPoint(m_hotPoints[(index + 1) % 10], m_hotPoints[(index + 9) % 10]);
            outlineMid[2] = CoordinateMath.CenterPoint(m_hotPoints[(index + 2) % 10], m_hotPoints[(index + 8) % 10]);
            outlineMid[3] = CoordinateMath.CenterPoint(m_hotPoints[(index + 3) % 10], m_hotPoints[(index + 7) % 10]);
            outlineMid[4] = m_hotPoints[(index + 5) % 10];

            outlineMid[5] = CoordinateMath.CenterPoint(m_hotPoints[(index + 4) % 10], m_hotPoints[(index + 6) % 10]);
            outlineMid[6] = oPoint;

            LinearRegression linear = new LinearRegression(outlineMid);
            // The regression line left after RemoveMaxDeviation supplies the two points taken as
            // the star's axis.
            linear.RemoveMaxDeviation();

            PointF[] refinedMidPoint = linear.LinePoints;

            // Each drawn point, counted from the chosen tip, is placed on the axis by
            // LineRayPoint. Slot 10 holds the inner centroid's position on the axis.
            PointF[] lengthPoints = new PointF[11];
            for (int i = 0; i < 10; i++)
            {
                lengthPoints[i] = CoordinateMath.LineRayPoint(refinedMidPoint[0], refinedMidPoint[1],
                                                              m_hotPoints[(index + i) % 10]);
            }

            lengthPoints[10] = CoordinateMath.LineRayPoint(refinedMidPoint[0], refinedMidPoint[1], oPoint);


            // pointsRaw is the template with one extra slot. Slot 10 becomes the centroid of the
            // template's rounded inner corners, matching lengthPoints[10].
            Array.Copy(Star.Points, pointsRaw, Star.Points.Length);

            Point[] innerPoints = new Point[5];
            for (int i = 0; i < 5; i++)
            {
                innerPoints[i] = Point.Round(pointsRaw[i * 2 + 1]);
            }
            pointsRaw[10] = CoordinateMath.CentroidPoint(innerPoints);

            // Pairs each drawn distance along the axis from the tip with the template's vertical
            // distance from its point 0. The fitted slope is X difference over Y difference, which
            // is drawn length per template unit. So a drawn span of 200 against a template span of
            // 2 gives scaleY 100.
            PointF[] lengthRatios = new PointF[11];
            for (int i = 0; i < 11; i++)
            {
                lengthRatios[i] = new PointF(
                    (float)CoordinateMath.PointDistance(lengthPoints[0], lengthPoints[i]),
                    (float)System.Math.Abs(pointsRaw[0].Y - pointsRaw[i].Y));
            }

            linear = new LinearRegression(lengthRatios);
            linear.RemoveMaxDeviation();

            float a1 = linear.LinePoints[1].X - linear.LinePoints[0].X;
            float b1 = linear.LinePoints[1].Y - linear.LinePoints[0].Y;

            float scaleY = a1 / b1;

            // Same fit across the axis: each drawn point's distance from the axis against the
            // template's absolute X. The added point (0,0) ties a zero offset to zero template
            // width, and the slope gives scaleX.
            lengthRatios = new PointF[10];
            for (int i = 0; i < 10; i++)
            {
                lengthRatios[i] = new PointF(
                    (float)System.Math.Abs(CoordinateMath.PointDistanceToLine(refinedMidPoint[0], refinedMidPoint[1],
                                                            m_hotPoints[(index + i) % 10])),
                    (float)System.Math.Abs(pointsRaw[i].X));
            }

            linear = new LinearRegression(lengthRatios);
            linear.AddPoint(0, 0);
            linear.RemoveMaxDeviation();

            a1 = linear.LinePoints[1].X - linear.LinePoints[0].X;
            b1 = linear.LinePoints[1].Y - linear.LinePoints[0].Y;

            float scaleX = a1 / b1;

            // The rotation comes from the axis direction between the projection of drawn point
            // index + 6 and the tip's projection, taken from 90 degrees.
            float angle = 90 - (float)CoordinateMath.LineAngleDeg(lengthPoints[6], lengthPoints[0]);

            // The negated template inner centroid goes through the same scale and rotation and is
            // moved to the drawn inner centroid's projection. That gives where the template origin
            // lands in the drawing, which becomes the new star's center.
            oPoint.X = -pointsRaw[10].X;
            oPoint.Y = -pointsRaw[10].Y;

            PointF[] points = { oPoint };

            Matrix matrix = new Matrix();
            matrix.Scale(scaleX, scaleY);
            matrix.Rotate(angle, MatrixOrder.Append);
            matrix.Translate(lengthPoints[10].X, lengthPoints[10].Y, MatrixOrder.Append);

            matrix.TransformPoints(points);

            matrix.Dispose();

            return new RecognizedStar(points[0], angle, scaleX, scaleY);
        }
    }
}
