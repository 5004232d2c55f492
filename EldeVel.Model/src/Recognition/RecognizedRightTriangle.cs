/*
 * Holds a recognised 30-60-90 triangle with its name, centroid, angle, hot points and bounding
 * box. The HotPoints setter caches the point count, the min and max X and Y of the first three
 * points, and the index of the leftmost point. AngleFromHotPoints picks the vertex with the
 * smallest absolute dot product as the corner and places the centre midway between the other two
 * points. It then measures both edge angles from the corner and uses the sign of a cross product
 * to decide which edge is width and which is height, and which angle becomes Angle.
 */
using System;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
    /// <summary>
    /// Class that represents recognition result for right (60-30-90) triangle
    /// </summary>
    public class RecognizedRightTriangle : RecognizedObject
    {
        public RecognizedRightTriangle(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
        {
            Name = name;
            Centroid = centroid;
            Angle = angle;
            HotPoints = hotPoints;
            BoundingBox = boundingBox;
        }

        /// <summary>
        /// Initializes HotPoints for given triangle object
        /// </summary>
        public Point[] HotPoints
        {
            get { return m_hotPoints; }
            set
            {
                m_hotPoints = value;
                hotPointCount = m_hotPoints.GetLength(0);
                // Indices 0, 1 and 2 are read directly, so at least three points are required, and
                // any points beyond the third are ignored for the extents.
                int tempMinHotX = Math.Min(m_hotPoints[0].X, m_hotPoints[1].X);
                minHotX = Math.Min(tempMinHotX, m_hotPoints[2].X);
                int tempMinHotY = Math.Min(m_hotPoints[0].Y, m_hotPoints[1].Y);
                minHotY = Math.Min(tempMinHotY, m_hotPoints[2].Y);
                int tempMaxHotX = Math.Max(m_hotPoints[0].X, m_hotPoints[1].X);
                maxHotX = Math.Max(tempMaxHotX, m_hotPoints[2].X);
                int tempMaxHotY = Math.Max(m_hotPoints[0].Y, m_hotPoints[1].Y);
                maxHotY = Math.Max(tempMaxHotY, m_hotPoints[2].Y);
                // The first index whose X equals the minimum becomes leftHotPoint, so ties go to
                // the lowest index; the return exits the setter.
                for (int i = 0; i < hotPointCount; i++)
                {
                    if (minHotX == m_hotPoints[i].X)
                    {
                        leftHotPoint = i;
                        return;
                    }
                }
            }
        }

        #region Overrided methods of RecognizedObject

        public override float AngleFromHotPoints()
        {
            int index = 0;
            int index1, index2;
            // The seed is vertex 0's value and the loop compares with a strict less-than, so on
            // ties the earliest vertex is kept and index 0 is the default.
            double smallest = Math.Abs(DotProduct(m_hotPoints[0], m_hotPoints[1], m_hotPoints[2]));
            for (int i = 0; i < 3; i++)
            {
                GeneratePoints(i, out index1, out index2);
                double val = Math.Abs(DotProduct(m_hotPoints[i], m_hotPoints[index1], m_hotPoints[index2]));
                if (val < smallest)
                {
                    smallest = val;
                    index = i;
                }
            }

            GeneratePoints(index, out index1, out index2);

            var cornerPoints = new Point[3];
            cornerPoints[0] = m_hotPoints[index];
            cornerPoints[1] = m_hotPoints[index1];
            cornerPoints[2] = m_hotPoints[index2];

            // Midpoint of the two non-corner points using integer division, so it truncates, e.g.
            // X 3 and 4 give 3.
            m_centerPoint.X = (cornerPoints[1].X + cornerPoints[2].X) / 2;
            m_centerPoint.Y = (cornerPoints[1].Y + cornerPoints[2].Y) / 2;

            // Calc Angle of edge from second and third hotpoint of triangle (i,j,k)->(x,y)  Calcule l'angle du segment en faisant le rapport y/r = sin Angle
            float xij = cornerPoints[1].X - cornerPoints[0].X;
            float yij = cornerPoints[1].Y - cornerPoints[0].Y;
            // Asin of y/r only covers -90..90 degrees, so the branches below move left-pointing
            // edges into the other half-plane, e.g. (-1,1) gives 45, corrected to 135, and (-1,-1)
            // gives -45, corrected to -135.
            var angleij = (double)(yij / Math.Sqrt(xij * xij + yij * yij));
            var angle1 = MathHelper.RadiansToDegrees((float)Math.Asin(angleij));

            if (xij < 0 && yij < 0)
                angle1 = -180 - angle1;
            else if (xij < 0 && yij >= 0)
                angle1 = 180 - angle1;

            // Calc Angle of edge from third hotpoint and first hotpoint of triangle (i,j,k)->(x,y)
            float xik = cornerPoints[2].X - cornerPoints[0].X;
            float yik = cornerPoints[2].Y - cornerPoints[0].Y;
            var angleik = (double)(yik / Math.Sqrt(xik * xik + yik * yik));
            var angle2 = MathHelper.RadiansToDegrees((float)Math.Asin(angleik));

            if (xik < 0 && yik < 0)
                angle2 = -180 - angle2;
            else if (xik < 0 && yik >= 0)
                angle2 = 180 - angle2;

            // The edge lengths are taken before the corners are shifted below, so they use the
            // original coordinates.
            float widthij = Distance(cornerPoints[0], cornerPoints[1]);
            float heightik = Distance(cornerPoints[0], cornerPoints[2]);

            // Determine Orientation of axis, whether heights and widths are switched
            cornerPoints[1].X = cornerPoints[1].X - cornerPoints[0].X;
            cornerPoints[2].X = cornerPoints[2].X - cornerPoints[0].X;

            cornerPoints[1].Y = cornerPoints[1].Y - cornerPoints[0].Y;
            cornerPoints[2].Y = cornerPoints[2].Y - cornerPoints[0].Y;

            // After shifting both points so the corner is the origin, this is the z component of
            // their cross product, e.g. (1,0) and (0,1) give 1.
            double crossProductz = ((cornerPoints[1].X * cornerPoints[2].Y) - (cornerPoints[2].X * cornerPoints[1].Y));

            // There are two orientations that the triangle can be recognized in: 60 degree angle on left side or right side.  
            if (crossProductz > 0.0)
            {
                // A positive cross product swaps the roles: the corner-to-third-point edge becomes
                // the width and its angle becomes Angle; otherwise the corner-to-second-point edge
                // is used.
                width = heightik;
                height = widthij;
                Angle = (float)angle2;
            }
            else
            {
                width = widthij;
                height = heightik;
                Angle = (float)angle1;
            }
            return Angle;
        }

        #endregion
    }
}
