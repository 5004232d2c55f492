// Stand-in for the Tablet PC ink analysis library (Microsoft.Ink.Analysis), which does not exist
// here. Strokes marked as drawing become one drawing node each, whose shape is worked out from the
// stroke's points: a closed stroke with straight sides is a triangle, quadrilateral, pentagon or
// hexagon by its corners; a closed round one is an ellipse; anything else is "Other". Handwriting
// is not analysed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.Ink
{
    public enum StrokeType
    {
        Unspecified,
        Writing,
        Drawing
    }

    public static class ContextNodeType
    {
        public static readonly Guid InkDrawing = new Guid("6f1c1b2e-54a8-4d4c-9a3e-2f6c7d0b9e11");
        public static readonly Guid UnclassifiedInk = new Guid("0b7d4e3a-91c2-4f5e-8d6a-3c2b1a0f9e22");
    }

    public class ContextNode
    {
        private readonly Guid m_Type;
        private readonly Strokes m_Strokes;

        internal ContextNode(Guid type, Strokes strokes)
        {
            m_Type = type;
            m_Strokes = strokes;
        }

        public Guid Type
        {
            get { return m_Type; }
        }

        public Strokes Strokes
        {
            get { return m_Strokes; }
        }
    }

    public class ContextNodeCollection
    {
        private readonly List<ContextNode> m_Nodes;

        internal ContextNodeCollection(List<ContextNode> nodes)
        {
            m_Nodes = nodes;
        }

        public int Count
        {
            get { return m_Nodes.Count; }
        }

        public ContextNode this[int index]
        {
            get { return m_Nodes[index]; }
        }
    }

    public class InkAnalyzer : IDisposable
    {
        private readonly List<Stroke> m_Strokes = new List<Stroke>();
        private readonly Dictionary<Stroke, StrokeType> m_Types = new Dictionary<Stroke, StrokeType>();
        private readonly List<ContextNode> m_Nodes = new List<ContextNode>();

        public InkAnalyzer(Ink ink, ISynchronizeInvoke synchronizingObject)
        {
        }

        public ContextNode AddStrokes(Strokes strokes)
        {
            for (int i = 0; i < strokes.Count; i++)
                m_Strokes.Add(strokes[i]);
            return new ContextNode(ContextNodeType.UnclassifiedInk, strokes);
        }

        public void SetStrokesType(Strokes strokes, StrokeType type)
        {
            for (int i = 0; i < strokes.Count; i++)
                m_Types[strokes[i]] = type;
        }

        public void Analyze()
        {
            m_Nodes.Clear();
            foreach (Stroke stroke in m_Strokes)
            {
                StrokeType type;
                if (m_Types.TryGetValue(stroke, out type) && type == StrokeType.Drawing)
                    m_Nodes.Add(new InkDrawingNode(stroke));
            }
        }

        public ContextNodeCollection FindNodesOfType(Guid type)
        {
            return new ContextNodeCollection(m_Nodes.FindAll(node => node.Type == type));
        }

        public void Dispose()
        {
            m_Nodes.Clear();
        }
    }

    /// <summary>
    /// A drawn shape: its name, its corners (hot points), its centre and the box around it,
    /// turned along the shape.
    /// </summary>
    public class InkDrawingNode : ContextNode
    {
        /// <summary>Mean distance from the fitted ellipse, as a share of its radius, that is still round.</summary>
        private const double RoundLimit = 0.05;
        /// <summary>Mean distance from the corner polygon, as a share of the size, that is still straight.</summary>
        private const double StraightLimit = 0.012;
        private string m_Name = "Other";
        private Point m_Centroid;
        private Point[] m_HotPoints;
        private Point[] m_Box;

        internal InkDrawingNode(Stroke stroke)
            : base(ContextNodeType.InkDrawing, StrokesOf(stroke))
        {
            Analyze(stroke.GetPoints());
        }

        public Point Centroid
        {
            get { return m_Centroid; }
        }

        public Point[] HotPoints
        {
            get { return m_HotPoints; }
        }

        public Point[] GetRotatedBoundingBox()
        {
            return m_Box;
        }

        public string GetShapeName()
        {
            return m_Name;
        }

        private static Strokes StrokesOf(Stroke stroke)
        {
            var strokes = new Strokes();
            strokes.Add(stroke);
            return strokes;
        }

        private void Analyze(Point[] points)
        {
            m_HotPoints = points.Length > 0 ? new[] { points[0], points[points.Length - 1] } : new Point[0];
            m_Box = BoxAlong(points, 0);
            if (points.Length < 3)
                return;
            RectangleF bounds = Bounds(points);
            double size = Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
            PointF[] loop = Resample(points, 64);
            PointF centre = Mean(loop);
            m_Centroid = Point.Round(centre);
            if (size == 0 || Distance(points[0], points[points.Length - 1]) > size / 5)
                return;

            // The ellipse of the same spread: axes along the points' principal directions.
            double sxx = 0, syy = 0, sxy = 0;
            foreach (PointF p in loop)
            {
                sxx += (p.X - centre.X) * (p.X - centre.X);
                syy += (p.Y - centre.Y) * (p.Y - centre.Y);
                sxy += (p.X - centre.X) * (p.Y - centre.Y);
            }
            double angle = 0.5 * Math.Atan2(2 * sxy, sxx - syy);
            double cos = Math.Cos(angle), sin = Math.Sin(angle), a2 = 0, b2 = 0;
            foreach (PointF p in loop)
            {
                double u = (p.X - centre.X) * cos + (p.Y - centre.Y) * sin, v = -(p.X - centre.X) * sin + (p.Y - centre.Y) * cos;
                a2 += u * u;
                b2 += v * v;
            }
            double a = Math.Sqrt(2 * a2 / loop.Length), b = Math.Sqrt(2 * b2 / loop.Length), roundness = 0;
            foreach (PointF p in loop)
            {
                double u = (p.X - centre.X) * cos + (p.Y - centre.Y) * sin, v = -(p.X - centre.X) * sin + (p.Y - centre.Y) * cos;
                roundness += Math.Abs(Math.Sqrt(u * u / (a * a) + v * v / (b * b)) - 1);
            }
            roundness /= loop.Length;

            List<PointF> corners = Corners(loop, size);
            double straightness = 0;
            foreach (PointF p in loop)
            {
                double nearest = double.MaxValue;
                for (int i = 0; i < corners.Count; i++)
                    nearest = Math.Min(nearest, ToSegment(p, corners[i], corners[(i + 1) % corners.Count]));
                straightness += nearest;
            }
            straightness /= loop.Length * size;

            int n = corners.Count;
            if (n >= 3 && n <= 6 && (straightness < StraightLimit || (roundness >= RoundLimit && n <= 4)))
            {
                m_HotPoints = corners.ConvertAll(Point.Round).ToArray();
                m_Name = PolygonName(corners);
                m_Box = SmallestBox(corners);
            }
            else if (roundness < RoundLimit)
            {
                m_Name = "Ellipse";
                // The axes' ends are the middles of the box's sides: 0 and 2 on one axis, 1 and 3 on the other.
                m_Box = BoxAlong(loop, angle);
                m_HotPoints = new Point[4];
                for (int i = 0; i < 4; i++)
                    m_HotPoints[i] = new Point((m_Box[(i + 1) % 4].X + m_Box[(i + 2) % 4].X) / 2, (m_Box[(i + 1) % 4].Y + m_Box[(i + 2) % 4].Y) / 2);
            }
        }

        private static string PolygonName(List<PointF> c)
        {
            int n = c.Count;
            if (n == 5)
                return "Pentagon";
            if (n == 6)
                return "Hexagon";
            var sides = new double[n];
            var angles = new double[n];
            for (int i = 0; i < n; i++)
            {
                sides[i] = Distance(c[i], c[(i + 1) % n]);
                angles[i] = 180 - Turn(c[(i + n - 1) % n], c[i], c[(i + 1) % n]);
            }
            if (n == 3)
            {
                bool ab = Same(sides[0], sides[1]), bc = Same(sides[1], sides[2]), ca = Same(sides[2], sides[0]);
                foreach (double corner in angles)
                    if (Math.Abs(corner - 90) < 12)
                        return "RightTriangle";
                if (ab && bc)
                    return "EquilateralTriangle";
                return ab || bc || ca ? "IsoscelesTriangle" : "Triangle";
            }
            bool firstPair = Parallel(c[0], c[1], c[3], c[2]), secondPair = Parallel(c[1], c[2], c[0], c[3]);
            if (firstPair && secondPair)
            {
                foreach (double corner in angles)
                    if (Math.Abs(corner - 90) >= 12)
                        return "Parallelogram";
                return Same(sides[0], sides[1]) ? "Square" : "Rectangle";
            }
            return firstPair || secondPair ? "Trapezoid" : "Quadrilateral";
        }

        private static bool Same(double x, double y)
        {
            return Math.Abs(x - y) <= 0.12 * Math.Max(x, y);
        }

        private static bool Parallel(PointF a1, PointF a2, PointF b1, PointF b2)
        {
            double da = Math.Atan2(a2.Y - a1.Y, a2.X - a1.X), db = Math.Atan2(b2.Y - b1.Y, b2.X - b1.X);
            double d = Math.Abs(da - db) * 180 / Math.PI % 180;
            return Math.Min(d, 180 - d) < 10;
        }

        /// <summary>
        /// The corners of a closed loop: split where it strays farthest from a straight line,
        /// then drop corners where the way hardly turns.
        /// </summary>
        private static List<PointF> Corners(PointF[] loop, double size)
        {
            int far = 0;
            for (int i = 1; i < loop.Length; i++)
                if (Distance(loop[0], loop[i]) > Distance(loop[0], loop[far]))
                    far = i;
            var kept = new List<int> { 0 };
            Split(loop, 0, far, size * 0.04, kept);
            kept.Add(far);
            Split(loop, far, loop.Length, size * 0.04, kept);
            List<PointF> corners = kept.ConvertAll(i => loop[i]);
            for (int i = 0; i < corners.Count && corners.Count > 2; i++)
            {
                int n = corners.Count;
                if (Turn(corners[(i + n - 1) % n], corners[i], corners[(i + 1) % n]) < 25
                    || Distance(corners[i], corners[(i + 1) % n]) < size * 0.08)
                {
                    corners.RemoveAt(i);
                    i = -1;
                }
            }
            return corners;
        }

        private static void Split(PointF[] loop, int from, int to, double tolerance, List<int> kept)
        {
            PointF end = loop[to % loop.Length];
            int worst = -1;
            double most = tolerance;
            for (int i = from + 1; i < to; i++)
            {
                double d = ToSegment(loop[i], loop[from], end);
                if (d > most)
                {
                    most = d;
                    worst = i;
                }
            }
            if (worst < 0)
                return;
            Split(loop, from, worst, tolerance, kept);
            kept.Add(worst);
            Split(loop, worst, to, tolerance, kept);
        }

        /// <summary>The loop through the points, closed, as count points evenly spaced along it.</summary>
        private static PointF[] Resample(Point[] points, int count)
        {
            var closed = new List<PointF>(Array.ConvertAll(points, p => (PointF)p)) { points[0] };
            double length = 0;
            for (int i = 1; i < closed.Count; i++)
                length += Distance(closed[i - 1], closed[i]);
            var result = new PointF[count];
            double step = length / count, walked = 0;
            int segment = 1;
            for (int k = 0; k < count; k++)
            {
                double at = k * step;
                while (segment < closed.Count - 1 && walked + Distance(closed[segment - 1], closed[segment]) < at)
                    walked += Distance(closed[segment - 1], closed[segment++]);
                double piece = Distance(closed[segment - 1], closed[segment]);
                double t = piece == 0 ? 0 : Math.Min(1, (at - walked) / piece);
                result[k] = new PointF((float)(closed[segment - 1].X + (closed[segment].X - closed[segment - 1].X) * t),
                                       (float)(closed[segment - 1].Y + (closed[segment].Y - closed[segment - 1].Y) * t));
            }
            return result;
        }

        /// <summary>The smallest box around the corners with one side along one of the polygon's sides.</summary>
        private static Point[] SmallestBox(List<PointF> corners)
        {
            PointF[] points = corners.ToArray();
            Point[] best = null;
            double bestArea = double.MaxValue;
            for (int i = 0; i < points.Length; i++)
            {
                PointF a = points[i], b = points[(i + 1) % points.Length];
                Point[] box = BoxAlong(points, Math.Atan2(b.Y - a.Y, b.X - a.X));
                double area = Distance(box[0], box[1]) * Distance(box[1], box[2]);
                if (area < bestArea)
                {
                    bestArea = area;
                    best = box;
                }
            }
            return best;
        }

        private static Point[] BoxAlong(Point[] points, double angle)
        {
            return BoxAlong(Array.ConvertAll(points, p => (PointF)p), angle);
        }

        /// <summary>The box around the points with its sides along angle (radians), corner by corner.</summary>
        private static Point[] BoxAlong(PointF[] points, double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double minU = double.MaxValue, minV = double.MaxValue, maxU = double.MinValue, maxV = double.MinValue;
            foreach (PointF p in points)
            {
                double u = p.X * cos + p.Y * sin, v = -p.X * sin + p.Y * cos;
                minU = Math.Min(minU, u); maxU = Math.Max(maxU, u);
                minV = Math.Min(minV, v); maxV = Math.Max(maxV, v);
            }
            if (points.Length == 0)
                minU = minV = maxU = maxV = 0;
            Func<double, double, Point> back = (u, v) => Point.Round(new PointF((float)(u * cos - v * sin), (float)(u * sin + v * cos)));
            return new[] { back(minU, minV), back(maxU, minV), back(maxU, maxV), back(minU, maxV) };
        }

        private static RectangleF Bounds(Point[] points)
        {
            int minX = points[0].X, minY = points[0].Y, maxX = minX, maxY = minY;
            foreach (Point p in points)
            {
                minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y);
            }
            return RectangleF.FromLTRB(minX, minY, maxX, maxY);
        }

        private static PointF Mean(PointF[] points)
        {
            float x = 0, y = 0;
            foreach (PointF p in points)
            {
                x += p.X;
                y += p.Y;
            }
            return new PointF(x / points.Length, y / points.Length);
        }

        private static double Distance(PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static double ToSegment(PointF p, PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
            return Distance(p, new PointF((float)(a.X + t * dx), (float)(a.Y + t * dy)));
        }

        /// <summary>How far, in degrees, the way from a through b to c turns at b (0 straight on).</summary>
        private static double Turn(PointF a, PointF b, PointF c)
        {
            double x1 = b.X - a.X, y1 = b.Y - a.Y, x2 = c.X - b.X, y2 = c.Y - b.Y;
            double lengths = Math.Sqrt(x1 * x1 + y1 * y1) * Math.Sqrt(x2 * x2 + y2 * y2);
            if (lengths == 0)
                return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, (x1 * x2 + y1 * y2) / lengths))) * 180 / Math.PI;
        }
    }
}
