using System.Drawing;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Represents edge of a polygon, its beginning and end points.
    /// </summary>
    public struct EdgeF
    {
        public readonly PntF StartPnt;
        public readonly PntF EndPnt;

        public EdgeF(PntF p1, PntF p2)
        {
            // Edges are normalised so StartPnt has the smaller Y, with ties broken toward the
            // larger X. Swapped input points therefore build the same edge.
            if (p1.Y > p2.Y || (p1.Y == p2.Y && p1.X < p2.X))
            {
                StartPnt = p2;
                EndPnt = p1;
            }
            else
            {
                StartPnt = p1;
                EndPnt = p2;
            }
        }

        public EdgeF(PointF p1, PointF p2)
            : this(new PntF(p1.X, p1.Y), new PntF(p2.X, p2.Y))
        { }
    }

    /// <summary>
    /// Represents single line in PointF.
    /// </summary>
    public struct PairF
    {
        public readonly PointF P1;
        public readonly PointF P2;

        /// <summary>
        /// Creates PairF given points in PointF type.
        /// </summary>
        public PairF(PointF p1, PointF p2)
        {
            P1 = p1;
            P2 = p2;
        }

        /// <summary>
        /// Creates PairF given points in PntF type.
        /// </summary>
        public PairF(PntF p1, PntF p2)
        {
            P1 = new PointF(p1.X, p1.Y);
            P2 = new PointF(p2.X, p2.Y);
        }

        public PairF(float x1, float y1, float x2, float y2)
        {
            P1 = new PointF(x1, y1);
            P2 = new PointF(x2, y2);
        }
    }
}
