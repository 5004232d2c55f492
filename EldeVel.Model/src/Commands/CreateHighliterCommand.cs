/*
 * Builds a freehand highlighter stroke from mouse positions in world coordinates.
 * ProcessNewObjectOutline runs on each drag step: it skips points closer than DISTANCE, appends
 * nearby ones, and smooths large jumps by replacing recent points with a flattened Bézier curve.
 * It then rewrites the marker from the whole point list and invalidates the area around the newest
 * segment, padded by the stroke weight. Execute commits the stroke, adds it to Parent, disposes
 * the smoothing path and records an undo point, so it must come after all outline steps. The
 * constructor requires the factory's object to be a Highliter and reads its line weight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Property;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Highlight page object
    /// </summary>    
    sealed class CreateHighliterCommand : BaseCreateObjectCommand
    {
        /// <summary>
        /// Spacing threshold in world units: moves under DISTANCE are dropped, moves up to
        /// 2*DISTANCE are appended, longer ones are smoothed.
        /// </summary>
        private const float DISTANCE = 2.0f;
        /// <summary>
        /// The stroke's accumulated points in world coordinates, in drawing order; ChangeMarker
        /// copies them into the marker on each accepted move.
        /// </summary>
        private readonly List<PointF> m_FinalPoints;
        /// <summary>
        /// Reset before each smoothing step and disposed in Execute.
        /// </summary>
        private readonly GraphicsPath m_SmoothingPath;
        /// <summary>
        /// Stays 0 when the object has no Weight property, which leaves the invalidation rectangle
        /// unpadded.
        /// </summary>
        private readonly float m_Weight;
        /// <summary>
        /// False until the first outline step seeds m_FinalPoints with both drag points.
        /// </summary>
        private bool m_CanUseLastPoint;

        //-----------------------------------------------------
        public CreateHighliterCommand(Page pParent, CreationFactory pFactory)
            : base(CommandName.DrawHighliter, pParent, pFactory)
        {
            // CreatedObject is already set by the base constructor, so a factory that makes
            // anything other than a Highliter is rejected with ArgumentException.
            if (!(CreatedObject is Highliter))
            {
                throw new ArgumentException("pFactory must create Highlighter", "pFactory");
            }
            m_CanUseLastPoint = false;
            m_FinalPoints = new List<PointF>();
            m_SmoothingPath = new GraphicsPath();

            AbstractPropertyValue res;
            // The cast assumes the Weight entry holds a LineWeightPropertyValue.
            if (CreatedObject.Properties.TryGetValue(PropertyTypes.Weight, out res))
            {
                m_Weight = (float)((LineWeightPropertyValue)res).Weight;
            }
        }

        /// <summary>
        /// Euclidean distance, e.g. (0,0) to (3,4) gives 5.
        /// </summary>
        private static float GetDistance(PointF pPoint1, PointF pPoint2)
        {
            float dx = pPoint2.X - pPoint1.X;
            float dy = pPoint2.Y - pPoint1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        //-----------------------------------------------------

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            // A click with no outline steps leaves the list empty; two points one unit apart are
            // added so the marker still gets a non-empty width.
            if (m_FinalPoints.Count == 0)
            {
                m_FinalPoints.Add(pPoint1);
                m_FinalPoints.Add(new PointF(pPoint1.X + 1, pPoint1.Y));
            }

            // else add pPoint2 is not nesesary, because mousemove event was fired before mousedown

            ChangeMarker((BaseMarker)CreatedObject, m_FinalPoints);
            Parent.Add(CreatedObject);
            // The smoothing path is released here, so no outline step may follow Execute on this
            // command.
            m_SmoothingPath.Dispose();
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        //-----------------------------------------------------
        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine,
            PointF pPoint1, PointF pPoint2)
        {
            PointF p1, p2;
            if (m_CanUseLastPoint)
            {
                float distance = GetDistance(m_FinalPoints[m_FinalPoints.Count - 1], pPoint2);
                // Between DISTANCE and 2*DISTANCE the point is kept as-is and only the segment
                // from the previous point is redrawn.
                if (distance >= DISTANCE  && distance <= 2*DISTANCE)
                {
                    m_FinalPoints.Add(pPoint2);
                    p1 = m_FinalPoints[m_FinalPoints.Count - 2];
                    p2 = pPoint2;
                }
                else if (distance > 2*DISTANCE)
                {
                    // Up to the last six points are replaced by a Bézier from the sixth-from-last
                    // point to pPoint2, with both control points at the current last point; e.g.
                    // with 10 points, indices 4..9 are removed and the flattened curve is
                    // appended. With fewer than six points the curve starts at the first one.
                    int pointsforsmoothing = 6;
                    if (m_FinalPoints.Count < pointsforsmoothing)
                    {
                        pointsforsmoothing = m_FinalPoints.Count;
                    }
                    m_SmoothingPath.Reset();
                    PointF[] bezier = new PointF[]{
                        m_FinalPoints[m_FinalPoints.Count - pointsforsmoothing], m_FinalPoints[m_FinalPoints.Count - 1],
                        m_FinalPoints[m_FinalPoints.Count - 1], pPoint2};
                    m_SmoothingPath.AddBeziers(bezier);
                    m_SmoothingPath.Flatten();
                    PointF[] indexedPointsForSmoothingPath = m_SmoothingPath.PathPoints;

                    m_FinalPoints.RemoveRange(m_FinalPoints.Count - pointsforsmoothing, pointsforsmoothing);
                    m_FinalPoints.AddRange(indexedPointsForSmoothingPath);

                    // p1 is the point just before the new curve, or the first point when the curve
                    // replaced the whole list; p2 is the new end.
                    p1 = (m_FinalPoints.Count == indexedPointsForSmoothingPath.Length) ? m_FinalPoints[0] : m_FinalPoints[m_FinalPoints.Count - indexedPointsForSmoothingPath.Length-1];
                    p2 = m_FinalPoints[m_FinalPoints.Count - 1];
                }
                else
                {
                    // Moves shorter than DISTANCE change nothing and trigger no redraw.
                    return;
                }
            }
            else
            {
                m_FinalPoints.Add(pPoint1);
                m_FinalPoints.Add(pPoint2);
                p1 = pPoint1;
                p2 = pPoint2;
                m_CanUseLastPoint = true;
            }
            // Both points go into view space and are nudged by 0.001 there; the box built from
            // them is converted back to world space below.
            p1 = pView.WorldPointToViewPoint(p1);
            p1.X += 0.001f;
            p1.Y += 0.001f;

            p2 = pView.WorldPointToViewPoint(p2);
            p2.X += 0.001f;
            p2.Y += 0.001f;

            // The marker is rebuilt from the full list on every accepted move, not just from the
            // new segment.
            ChangeMarker((BaseMarker)CreatedObject, m_FinalPoints);
            if (m_FinalPoints.Count > 1)
            {
                float left = p2.X;
                if (left > p1.X)
                {
                    left = p1.X;
                }
                float top = p2.Y;
                if (top > p1.Y)
                {
                    top = p1.Y;
                }
                float right = p2.X;
                if (right < p1.X)
                {
                    right = p1.X;
                }
                float bottom = p2.Y;
                if (bottom < p1.Y)
                {
                    bottom = p1.Y;
                }
                PointF p1s = pView.ViewPointToWorldPoint(new PointF(left, top));
                PointF p2s = pView.ViewPointToWorldPoint(new PointF(right, bottom));
                // Half the weight scaled by zoom, rounded, pads each side of the box, e.g. weight
                // 10 at zoom 1.5 gives 7.5, rounded to 8.
                int strokeSize = (int)Math.Round(m_Weight * pView.Zoom / 2.0f);
                RectangleF rect = new RectangleF(p1s.X - strokeSize, p1s.Y - strokeSize,
                    p2s.X - p1s.X + strokeSize * 2, p2s.Y - p1s.Y + strokeSize * 2);
                AbstractRectangle res = new AbstractRectangle(new PointF(rect.X, rect.Y),
                    new PointF(rect.Right, rect.Bottom));
                pEngine.InvalidateRegion(pView, Parent, res);
            }
            else
            {
                // Without a two-point segment the whole selection bounds are invalidated instead.
                pEngine.InvalidateRegion(pView, Parent, CreatedObject.GetSelectionBounds());
            }
        }

        //-----------------------------------------------------
        private static void ChangeMarker(BaseMarker pMarker, List<PointF> pPoints)
        {
            // Takes the bounding box of the points, stores each point relative to its centre, sets
            // a Frame from the origin with the box size and moves Position to the centre; e.g.
            // (2,2) and (6,4) become (-2,-1) and (2,1), frame 4x2, position (4,3).
            PointF[] points = pPoints.ToArray();
            // this works only for line path
            float minX = Single.MaxValue;
            float minY = Single.MaxValue;
            float maxX = Single.MinValue;
            float maxY = Single.MinValue;
            for (int i = 0; i < points.Length; ++i)
            {
                PointF point = points[i];
                float zoomedX = point.X;
                float zoomedY = point.Y;
                if (minX > zoomedX)
                {
                    minX = zoomedX;
                }
                if (minY > zoomedY)
                {
                    minY = zoomedY;
                }
                if (maxX < zoomedX)
                {
                    maxX = zoomedX;
                }
                if (maxY < zoomedY)
                {
                    maxY = zoomedY;
                }
            }
            float width = maxX - minX;
            float height = maxY - minY;
            float centr_x = minX + width / 2;
            float centr_y = minY + height / 2;

            pMarker.Points.Clear();
            for (int i = 0; i < points.Length; ++i)
            {
                PointF point = points[i];
                pMarker.Points.Add(new PointF(point.X - centr_x, point.Y - centr_y));
            }

            pMarker.Frame = new AbstractRectangle(new PointF(0.0f, 0.0f), new PointF(width, height));
            pMarker.Position = new PointF(centr_x, centr_y);
        }

        //-----------------------------------------------------
    }
}
