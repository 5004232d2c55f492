/*
 * Describes a hexagon found by shape recognition and derives its width, height and rotation from
 * six hot points. The HotPoints setter caches the point count, the X and Y extremes over the first
 * six points, and the first leftmost index. AngleFromHotPoints picks the diagonal most evenly
 * split by its neighbours and measures width along it. It gets height from a triangle area and
 * takes the angle from the edge that follows the diagonal.
 */
using System;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
  public class RecognizedHexagon : RecognizedObject
  {
    public RecognizedHexagon(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
    {
      Name = name;
      Centroid = centroid;
      Angle = angle;
      HotPoints = hotPoints;
      BoundingBox = boundingBox;
    }

    public Point[] HotPoints
    {
      get
      {
        return m_hotPoints;
      }
      set
      {
        // At least six points are required, since indices 0 to 5 are read; fewer throw
        // IndexOutOfRangeException.
        m_hotPoints = value;

        hotPointCount = m_hotPoints.GetLength(0);

        int minHot1X = Math.Min(m_hotPoints[0].X, m_hotPoints[1].X);
        int minHot2X = Math.Min(m_hotPoints[2].X, m_hotPoints[3].X);
        int minHot3X = Math.Min(m_hotPoints[4].X, m_hotPoints[5].X);
        minHotX = Math.Min(minHot1X, minHot2X);
        minHotX = Math.Min(minHotX, minHot3X);

        int minHot1Y = Math.Min(m_hotPoints[0].Y, m_hotPoints[1].Y);
        int minHot2Y = Math.Min(m_hotPoints[2].Y, m_hotPoints[3].Y);
        int minHot3Y = Math.Min(m_hotPoints[4].Y, m_hotPoints[5].Y);
        minHotY = Math.Min(minHot1Y, minHot2Y);
        minHotY = Math.Min(minHotY, minHot3Y);

        int maxHot1X = Math.Max(m_hotPoints[0].X, m_hotPoints[1].X);
        int maxHot2X = Math.Max(m_hotPoints[2].X, m_hotPoints[3].X);
        int maxHot3X = Math.Max(m_hotPoints[4].X, m_hotPoints[5].X);
        maxHotX = Math.Max(maxHot1X, maxHot2X);
        maxHotX = Math.Max(maxHotX, maxHot3X);

        int maxHot1Y = Math.Max(m_hotPoints[0].Y, m_hotPoints[1].Y);
        int maxHot2Y = Math.Max(m_hotPoints[2].Y, m_hotPoints[3].Y);
        int maxHot3Y = Math.Max(m_hotPoints[4].Y, m_hotPoints[5].Y);
        maxHotY = Math.Max(maxHot1Y, maxHot2Y);
        maxHotY = Math.Max(maxHotY, maxHot3Y);

        for (int i = 0; i < hotPointCount; i++)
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
      int middlDownPoint = 0;
      // Starts above any difference of two Acos results, which lie in [0, π], so the first
      // diagonal is always accepted unless its angles are NaN.
      double diffLittle = 180;
      for (int i = 0; i < 3; i++)
      {
        int lP, rP;
        GeneratePoints(i, out lP, out rP);
        // Only the three diagonals from i to i + 3 are checked, so middlDownPoint ends in 0 to 2.
        int oP = i + 3;

        // These are the two angles at point i on each side of the diagonal to point i + 3, each
        // from DotProduct over the product of two distances. The diagonal with the closest pair is
        // kept.
        var widerA1 = Math.Acos(DotProduct(m_hotPoints[i], m_hotPoints[lP], m_hotPoints[oP]) /
        (Distance(m_hotPoints[i], m_hotPoints[lP]) * Distance(m_hotPoints[i], m_hotPoints[oP])));
        var widerA2 = Math.Acos(DotProduct(m_hotPoints[i], m_hotPoints[oP], m_hotPoints[rP]) /
        (Distance(m_hotPoints[i], m_hotPoints[oP]) * Distance(m_hotPoints[i], m_hotPoints[rP])));

        var diff = Math.Abs(widerA1 - widerA2);
        if (diff < diffLittle)
        {
          diffLittle = diff;
          middlDownPoint = i;
        }
      }

      double width1 = 0;
      width1 = Distance(m_hotPoints[middlDownPoint], m_hotPoints[middlDownPoint + 3]);
      Point[] triPoints = new Point[3];

      // The diagonal's ends are ordered left to right by X. The third triangle point is the hot
      // point after middlDownPoint.
      if (m_hotPoints[middlDownPoint].X < m_hotPoints[middlDownPoint + 3].X)
      {
        triPoints[0] = m_hotPoints[middlDownPoint];    // anchar point
        triPoints[1] = m_hotPoints[middlDownPoint + 3];// anchar R
      }
      else
      {
        triPoints[0] = m_hotPoints[middlDownPoint + 3];// anchar
        triPoints[1] = m_hotPoints[middlDownPoint];    // anchar R
      }
      int tmp = middlDownPoint + 1;
      if (tmp >= hotPointCount)
        tmp -= hotPointCount;
      triPoints[2] = m_hotPoints[tmp];


      width = (float)width1;
      // Using the first end as origin makes the cross product below equal twice the triangle's
      // area. Height is twice that area over width, which is twice the next point's distance from
      // the diagonal. For example, with diagonal (0,0)-(10,0) and point (7,4), the cross product
      // is 10*4 - 7*0 = 40, so height is 2*40/10 = 8.
      triPoints[1].X -= triPoints[0].X;
      triPoints[2].X -= triPoints[0].X;
      triPoints[1].Y -= triPoints[0].Y;
      triPoints[2].Y -= triPoints[0].Y;

      // area
      height = 2 * Math.Abs((triPoints[1].X * triPoints[2].Y) - (triPoints[2].X * triPoints[1].Y)) / width;

      int h1 = middlDownPoint + 1;
      if (h1 >= hotPointCount)
        h1 -= hotPointCount;
      int h2 = middlDownPoint + 2;
      if (h2 >= hotPointCount)
        h2 -= hotPointCount;

      // The angle comes from the edge between the first and second points after middlDownPoint.
      // They are ordered left to right, so the angle lies in [-90, 90].
      if (m_hotPoints[h1].X < m_hotPoints[h2].X)
      {
        triPoints[0] = m_hotPoints[h1];
        triPoints[1] = m_hotPoints[h2];
      }
      else
      {
        triPoints[0] = m_hotPoints[h2];
        triPoints[1] = m_hotPoints[h1];
      }

      float projX = triPoints[1].X - triPoints[0].X;
      float projY = triPoints[1].Y - triPoints[0].Y;

      double sinus = projY / Math.Sqrt(projX * projX + projY * projY);
      Angle = MathHelper.RadiansToDegrees((float)Math.Asin(sinus));
      return Angle;
    }
  }
}
