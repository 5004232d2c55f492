namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Matcher class (arguments) which match picked edges for erasing
    /// </summary>
    internal class RayIntersectionMatcher
    {
        private readonly PntF p;

        public RayIntersectionMatcher(PntF rayOriginPoint)
        {
            p = rayOriginPoint;
        }

        /// <summary>
        /// Expects edge.StartPnt.Y &lt;= edge.EndPnt.Y. An edge that lies wholly left of p inside
        /// its Y band counts as matched. An exact endpoint hit also matches.
        /// </summary>
        public bool Match(EdgeF edge)
        {
           // if the erasing line below or higher
            if (p.Y < edge.StartPnt.Y || p.Y > edge.EndPnt.Y)
                return false;

            //  if the erasing line crossing the edge from left side:
            float rangeStart = edge.StartPnt.X < edge.EndPnt.X ? edge.StartPnt.X : edge.EndPnt.X;
            if (rangeStart > p.X)
                return false;

            //  if the erasing line crossing the edge from right side:
            float rangeEnd = edge.StartPnt.X > edge.EndPnt.X ? edge.StartPnt.X : edge.EndPnt.X;
            // The whole edge is left of p, so the ray from p is taken to cross it.
            if (rangeEnd < p.X)
                return true;

            if ((p.X == edge.StartPnt.X && p.Y == edge.StartPnt.Y) ||
                (p.X == edge.EndPnt.X && p.Y == edge.EndPnt.Y))
                return true;

            LineSegment2 line = new LineSegment2(edge.StartPnt, edge.EndPnt);
            // The X of the perpendicular foot decides the case where p's X falls inside the edge's
            // X range.
            System.Drawing.PointF pCrossing = LineSegment2.PointToLineProjection(line, new System.Drawing.PointF(p.X, p.Y) );

            float pX = pCrossing.X;

            if (pX <= p.X && p.X <= rangeEnd)
                return true;

            return false;
        }

    }
}
