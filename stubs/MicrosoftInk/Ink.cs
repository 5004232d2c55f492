// Stand-in for the Tablet PC ink library (Microsoft.Ink), which does not exist here. It keeps the
// strokes that the model builds from a pen's points and works out their geometry itself: cusps
// (sharp turns), self-intersections and intersections with other strokes, as fractional point
// indices. Handwriting recognition is not rebuilt: Recognizers lists no recognizer.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    public class Ink : IDisposable
    {
        public Strokes CreateStrokes()
        {
            return new Strokes();
        }

        public Stroke CreateStroke(Point[] points)
        {
            return new Stroke(points);
        }

        public void Dispose()
        {
        }
    }

    public class Strokes
    {
        private readonly List<Stroke> m_Strokes = new List<Stroke>();

        public int Count
        {
            get { return m_Strokes.Count; }
        }

        public Stroke this[int index]
        {
            get { return m_Strokes[index]; }
        }

        public int Add(Stroke stroke)
        {
            m_Strokes.Add(stroke);
            return m_Strokes.Count - 1;
        }
    }

    public class Stroke
    {
        /// <summary>A turn sharper than this, seen over a twentieth of the stroke's size, is a cusp.</summary>
        private const double CuspAngle = 45;
        private readonly Point[] m_Points;

        internal Stroke(Point[] points)
        {
            m_Points = (Point[])points.Clone();
        }

        public Point[] GetPoints()
        {
            return (Point[])m_Points.Clone();
        }

        /// <summary>
        /// Indices of the first point, of the sharpest point of each sharp turn and of the last point.
        /// </summary>
        public int[] PolylineCusps
        {
            get
            {
                var cusps = new List<int> { 0 };
                int n = m_Points.Length;
                Rectangle box = Bounds(m_Points);
                double reach = Math.Max(1, Math.Sqrt((double)box.Width * box.Width + (double)box.Height * box.Height) / 20);
                int best = -1;
                double bestTurn = 0;
                for (int i = 1; i < n - 1; i++)
                {
                    int j = i - 1, k = i + 1;
                    while (j > 0 && Distance(m_Points[j], m_Points[i]) < reach) j--;
                    while (k < n - 1 && Distance(m_Points[k], m_Points[i]) < reach) k++;
                    double turn = Turn(m_Points[j], m_Points[i], m_Points[k]);
                    if (turn > CuspAngle && turn > bestTurn)
                    {
                        best = i;
                        bestTurn = turn;
                    }
                    else if (turn <= CuspAngle && best >= 0)
                    {
                        cusps.Add(best);
                        best = -1;
                        bestTurn = 0;
                    }
                }
                if (best >= 0)
                    cusps.Add(best);
                if (n > 1)
                    cusps.Add(n - 1);
                return cusps.ToArray();
            }
        }

        /// <summary>
        /// Where the stroke crosses itself, as fractional indices; each crossing is given twice,
        /// once for each pass through it, in ascending order.
        /// </summary>
        public float[] SelfIntersections
        {
            get
            {
                var found = new List<float>();
                for (int i = 0; i < m_Points.Length - 1; i++)
                    for (int j = i + 2; j < m_Points.Length - 1; j++)
                    {
                        float ti, tj;
                        if (Cross(m_Points[i], m_Points[i + 1], m_Points[j], m_Points[j + 1], out ti, out tj))
                        {
                            found.Add(i + ti);
                            found.Add(j + tj);
                        }
                    }
                found.Sort();
                return found.ToArray();
            }
        }

        /// <summary>
        /// Where this stroke crosses the given strokes, as fractional indices on this stroke.
        /// </summary>
        public float[] FindIntersections(Strokes strokes)
        {
            var found = new List<float>();
            for (int s = 0; s < strokes.Count; s++)
            {
                Point[] other = strokes[s].m_Points;
                for (int i = 0; i < m_Points.Length - 1; i++)
                    for (int j = 0; j < other.Length - 1; j++)
                    {
                        float ti, tj;
                        if (Cross(m_Points[i], m_Points[i + 1], other[j], other[j + 1], out ti, out tj))
                            found.Add(i + ti);
                    }
            }
            found.Sort();
            return found.ToArray();
        }

        private static Rectangle Bounds(Point[] points)
        {
            if (points.Length == 0)
                return Rectangle.Empty;
            int minX = points[0].X, minY = points[0].Y, maxX = minX, maxY = minY;
            foreach (Point p in points)
            {
                minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y);
            }
            return Rectangle.FromLTRB(minX, minY, maxX, maxY);
        }

        private static double Distance(Point a, Point b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>How far, in degrees, the way from a through b to c turns at b (0 straight on).</summary>
        private static double Turn(Point a, Point b, Point c)
        {
            double x1 = b.X - a.X, y1 = b.Y - a.Y, x2 = c.X - b.X, y2 = c.Y - b.Y;
            double lengths = Math.Sqrt(x1 * x1 + y1 * y1) * Math.Sqrt(x2 * x2 + y2 * y2);
            if (lengths == 0)
                return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, (x1 * x2 + y1 * y2) / lengths))) * 180 / Math.PI;
        }

        /// <summary>Whether segments a1-a2 and b1-b2 cross; ta and tb say where, from 0 to 1 on each.</summary>
        private static bool Cross(Point a1, Point a2, Point b1, Point b2, out float ta, out float tb)
        {
            double rx = a2.X - a1.X, ry = a2.Y - a1.Y, sx = b2.X - b1.X, sy = b2.Y - b1.Y;
            double d = rx * sy - ry * sx;
            ta = tb = 0;
            if (d == 0)
                return false;
            double qx = b1.X - a1.X, qy = b1.Y - a1.Y;
            double t = (qx * sy - qy * sx) / d, u = (qx * ry - qy * rx) / d;
            if (t < 0 || t >= 1 || u < 0 || u >= 1)
                return false;
            ta = (float)t;
            tb = (float)u;
            return true;
        }
    }

    /// <summary>The handwriting recognizers installed: none here.</summary>
    public class Recognizers
    {
        public int Count
        {
            get { return 0; }
        }
    }
}
