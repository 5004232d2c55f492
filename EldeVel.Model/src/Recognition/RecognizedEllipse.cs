/*
 * Describes an ellipse found by shape recognition and derives its orientation and extent from
 * either its corner box or its hot points. Setting HotPoints or BoundingBox caches the point
 * count, the min and max X and Y, and the index of the first leftmost point. The angle methods use
 * those cached values to set width, height and Angle. The constructor assigns HotPoints before
 * BoundingBox, so both caches are filled on construction.
 */
using System;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Recognition
{
  public class RecognizedEllipse : RecognizedObject
  {
    public RecognizedEllipse(string name, Point centroid, float angle, Point[] hotPoints, Point[] boundingBox)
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
        m_hotPoints = value;
        // Only the first four points enter the min and max, so at least four are required. Fewer
        // points throw IndexOutOfRangeException, and a null array throws before that.
        hotPointCount = m_hotPoints.GetLength(0);

        int minHot1X = Math.Min(m_hotPoints[0].X, m_hotPoints[1].X);
        int minHot2X = Math.Min(m_hotPoints[2].X, m_hotPoints[3].X);
        minHotX = Math.Min(minHot1X, minHot2X);

        int minHot1Y = Math.Min(m_hotPoints[0].Y, m_hotPoints[1].Y);
        int minHot2Y = Math.Min(m_hotPoints[2].Y, m_hotPoints[3].Y);
        minHotY = Math.Min(minHot1Y, minHot2Y);

        int maxHot1X = Math.Max(m_hotPoints[0].X, m_hotPoints[1].X);
        int maxHot2X = Math.Max(m_hotPoints[2].X, m_hotPoints[3].X);
        maxHotX = Math.Max(maxHot1X, maxHot2X);

        int maxHot1Y = Math.Max(m_hotPoints[0].Y, m_hotPoints[1].Y);
        int maxHot2Y = Math.Max(m_hotPoints[2].Y, m_hotPoints[3].Y);
        maxHotY = Math.Max(maxHot1Y, maxHot2Y);

        // When two points share the smallest X, the first index wins.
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

    public Point[] BoundingBox
    {
      get
      {
        return m_boundingBox;
      }
      set
      {
        m_boundingBox = value;
        // The box is read as four corners in order around the rectangle. AngleFromBox relies on
        // neighbours in the array being adjacent corners.
        pointCount = m_boundingBox.GetLength(0);

        int min1X = Math.Min(m_boundingBox[0].X, m_boundingBox[1].X);
        int min2X = Math.Min(m_boundingBox[2].X, m_boundingBox[3].X);
        minX = Math.Min(min1X, min2X);

        int min1Y = Math.Min(m_boundingBox[0].Y, m_boundingBox[1].Y);
        int min2Y = Math.Min(m_boundingBox[2].Y, m_boundingBox[3].Y);
        minY = Math.Min(min1Y, min2Y);

        int max1X = Math.Max(m_boundingBox[0].X, m_boundingBox[1].X);
        int max2X = Math.Max(m_boundingBox[2].X, m_boundingBox[3].X);
        maxX = Math.Max(max1X, max2X);

        int max1Y = Math.Max(m_boundingBox[0].Y, m_boundingBox[1].Y);
        int max2Y = Math.Max(m_boundingBox[2].Y, m_boundingBox[3].Y);
        maxY = Math.Max(max1Y, max2Y);

        for (int i = 0; i < pointCount; i++)
        {
          if (minX == m_boundingBox[i].X)
          {
            leftPoint = i;
            break;
          }
        }
      }
    }

    public override float AngleFromBox()
    {
      int anchor1;
      int anchor2;

      // These are the two corners next to the leftmost one, wrapping around the array. For
      // example, with four corners and leftPoint 0, anchor1 is 1 and anchor2 is -1 + 4 = 3.
      anchor1 = leftPoint + 1;
      anchor2 = leftPoint - 1;

      if (anchor1 >= pointCount)
        anchor1 -= pointCount;
      else if (anchor1 < 0)
        anchor1 += pointCount;

      if (anchor2 >= pointCount)
        anchor2 -= pointCount;
      else if (anchor2 < 0)
        anchor2 += pointCount;

      float dist1 = Distance(m_boundingBox[leftPoint], m_boundingBox[anchor1]);
      float dist2 = Distance(m_boundingBox[leftPoint], m_boundingBox[anchor2]);


      // The longer side becomes width and the shorter becomes height. For the box
      // (0,0),(4,0),(4,2),(0,2), the sides are 4 and 2, giving width 4, height 2 and an angle of
      // 0.
      width = Math.Max(dist1, dist2);
      height = Math.Min(dist1, dist2);
      Point[] newPoints = new Point[2];

      if (dist1 > dist2)
      {
        newPoints[0] = m_boundingBox[leftPoint];
        newPoints[1] = m_boundingBox[anchor1];
      }
      else
      {
        newPoints[0] = m_boundingBox[leftPoint];
        newPoints[1] = m_boundingBox[anchor2];
      }
      float projX = newPoints[1].X - newPoints[0].X;
      float projY = newPoints[1].Y - newPoints[0].Y;

      // Asin of the longer side's vertical share gives degrees in [-90, 90]. A zero-length side
      // gives NaN.
      float sinus = projY / (float)Math.Sqrt(projX * projX + projY * projY);
      float angle = MathHelper.RadiansToDegrees((float)Math.Asin(sinus));
      Angle = angle;
      return angle;
    }

    public override float AngleFromHotPoints()
    {
      // Points 0 to 2 and 1 to 3 are taken as the two axes through the ellipse; the longer one
      // sets width and the angle.
      float dist1 = Distance(m_hotPoints[0], m_hotPoints[2]);
      float dist2 = Distance(m_hotPoints[1], m_hotPoints[3]);
      width = Math.Max(dist1, dist2);
      height = Math.Min(dist1, dist2);
      Point[] newPoints = new Point[2];
      if (dist1 > dist2)
      {
        newPoints[0] = m_hotPoints[0];
        newPoints[1] = m_hotPoints[2];
      }
      else
      {
        newPoints[0] = m_hotPoints[1];
        newPoints[1] = m_hotPoints[3];
      }
      float projX = newPoints[1].X - newPoints[0].X;
      float projY = newPoints[1].Y - newPoints[0].Y;
      // Flipping a leftward axis to point right gives the same line the same angle whichever end
      // comes first. For example, (4,0) to (0,3) becomes (4,-3), so the sine is -0.6 and the angle
      // is about -36.87 rather than 36.87.
      if (projX < 0)
      {
        projX *= -1;
        projY *= -1;
      }
      float sinus = projY / (float)Math.Sqrt(projX * projX + projY * projY);
      float angle = MathHelper.RadiansToDegrees((float)Math.Asin(sinus));
      Angle = angle;
      return angle;
    }
  }
}
