/*
 * A recognized trapezoid described by hot points. Setting HotPoints caches the point count, the
 * minimum and maximum X and Y of the first four points, and the index of the leftmost point.
 * AngleFromHotPoints finds the first two corners IsAcuteAngle accepts and stores the average
 * centre point. It takes the edge between those corners as the base: its slope gives Angle and its
 * length gives width. The perpendicular distance of an adjacent third point gives height.
 */
using System;
using System.Drawing;

using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
    public class RecognizedTrapezoid : RecognizedObject
    {
        public RecognizedTrapezoid(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
        {
            Name = name;
            Centroid = centroid;
            Angle = angle;
            HotPoints = hotPoints;
            BoundingBox = boundingBox;
        }

        public Point[] HotPoints
        {
            get { return m_hotPoints; }
            set
            {
                m_hotPoints = value;
                // The extremes below read indices 0 to 3, so the array must hold at least four
                // points.
                hotPointCount = m_hotPoints.GetLength(0);

                int leftMinX = Math.Min(m_hotPoints[0].X, m_hotPoints[1].X);
                int rightMinX = Math.Min(m_hotPoints[2].X, m_hotPoints[3].X);
                minHotX = Math.Min(leftMinX, rightMinX);

                int topMinY = Math.Min(m_hotPoints[0].Y, m_hotPoints[1].Y);
                int bottomMinY = Math.Min(m_hotPoints[2].Y, m_hotPoints[3].Y);
                minHotY = Math.Min(topMinY, bottomMinY);

                int leftMaxX = Math.Max(m_hotPoints[0].X, m_hotPoints[1].X);
                int rightMaxX = Math.Max(m_hotPoints[2].X, m_hotPoints[3].X);
                maxHotX = Math.Max(leftMaxX, rightMaxX);

                int topMaxY = Math.Max(m_hotPoints[0].Y, m_hotPoints[1].Y);
                int bottomMaxY = Math.Max(m_hotPoints[2].Y, m_hotPoints[3].Y);
                maxHotY = Math.Max(topMaxY, bottomMaxY);

                // The first index whose X equals the minimum wins, so with ties the lowest index
                // is kept.
                for(int i = 0; i < hotPointCount; i++)
                {
                    if (minHotX == m_hotPoints[i].X)
                    {
                        leftHotPoint = i;
                        break;
                    }
                }
            }
        }

        public override float AngleFromHotPoints()
        {            
            int[] indexes = new int[2];
            int indexCount = 0;
            Point centralPoint = new Point(0, 0);

            int i;
            for (i = 0; i < hotPointCount; i++)
            {
                // Only the first two accepted corners are recorded, while every point still adds
                // to the centre sum.
                if (indexCount < 2 && IsAcuteAngle(i))
                {
                    indexes[indexCount] = i;
                    indexCount++;
                }

                centralPoint.X += m_hotPoints[i].X;
                centralPoint.Y += m_hotPoints[i].Y;
            }

            // Integer division truncates: X values summing to 10 over 4 points give 2.
            centralPoint.X /= hotPointCount;
            centralPoint.Y /= hotPointCount;
            m_centerPoint = centralPoint;

            //Points are't cornered at correct order. Return empty value
            if (indexCount < 2) return 0;

            // After the swap indexes[0] is the left corner, so dx below is never negative.
            if (m_hotPoints[indexes[1]].X < m_hotPoints[indexes[0]].X)
            {
                int x;
                x = indexes[0];
                indexes[0] = indexes[1];
                indexes[1] = x;
            }

            // The third point is the left corner's next neighbour, wrapping past the end. If that
            // neighbour is the other base corner, the previous neighbour is used instead. Example:
            // with 4 points, left corner 3 and right corner 0, 3+1 wraps to 0, so index 2 is used.
            int thirdIndex = indexes[0] + 1;
            if(thirdIndex >= hotPointCount)
            {
                thirdIndex -= hotPointCount;
            }

            if (thirdIndex == indexes[1])
            {
                thirdIndex = indexes[0] - 1;
                if(thirdIndex < 0)
                {
                    thirdIndex += hotPointCount;
                }
            }

            Point[] points = new Point[3];
            points[0] = m_hotPoints[indexes[0]];
            points[1] = m_hotPoints[indexes[1]];
            points[2] = m_hotPoints[thirdIndex];

            float dx = points[1].X - points[0].X;
            float dy = points[1].Y - points[0].Y;

            // With dx of at least 0, asin of dy over the edge length gives the base direction in
            // -90..90 degrees. Example: dx=3, dy=4 gives sin 0.8, about 53.13 degrees.
            double angleSin = dy / Math.Sqrt(dx * dx + dy * dy);
            Angle = MathHelper.RadiansToDegrees((float)Math.Asin(angleSin));

            width = Distance(points[0], points[1]);

            //translate points relative to the first one
            points[1].X -= points[0].X;
            points[2].X -= points[0].X;
            points[1].Y -= points[0].Y;
            points[2].Y -= points[0].Y;            

            // The cross product of the base vector and the third point's vector, divided by the
            // base length, is the signed distance from the base line. Example: base (0,0)-(4,0)
            // and third point (1,3) give 12/4 = 3.
            height =  (points[1].X * points[2].Y - points[2].X * points[1].Y) / width;            
            // A negative distance is made positive and keeps the angle. A positive one keeps the
            // value and turns the angle by -180, so the sign of the side is folded into Angle.
            if (height < 0)
            {
                height *= -1;
            }
            else
            {
                Angle -= 180;
            }
            
            return Angle;
        }
    }
}
