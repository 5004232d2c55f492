using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Draws a pen stroke: the pointer's points are gathered while it moves, and on release the
    /// marker is put on the page with an undo point.
    /// </summary>
    public class CreatePenCommand : BaseCreateObjectCommand
    {
        /// <summary>
        /// Points closer than DISTANCE to the last kept point are dropped.
        /// </summary>
        private const float DISTANCE = 2.0f;
        private readonly List<PointF> m_FinalPoints = new List<PointF>();

        public CreatePenCommand(Page pParent, CreationFactory pFactory)
            : base(CommandName.CreatePenCommand, pParent, pFactory)
        {
            if (!(CreatedObject is BaseMarker))
                throw new ArgumentException("pFactory must create a marker", "pFactory");
        }

        protected List<PointF> FinalPoints
        {
            get { return m_FinalPoints; }
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);

            // A plain click gives a stroke of two points one unit apart, so it stays visible.
            if (m_FinalPoints.Count == 0)
            {
                m_FinalPoints.Add(pPoint1);
                m_FinalPoints.Add(new PointF(pPoint1.X + 1, pPoint1.Y));
            }
            AddObjectToPage(pPoint1, pPoint2);
        }

        /// <summary>
        /// Puts the finished marker on the page and records the undo point.
        /// </summary>
        protected virtual void AddObjectToPage(PointF pPoint1, PointF pPoint2)
        {
            ChangeMarker((BaseMarker)CreatedObject, m_FinalPoints);
            Parent.Add(CreatedObject);
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            if (m_FinalPoints.Count == 0)
                m_FinalPoints.Add(pPoint1);
            PointF last = m_FinalPoints[m_FinalPoints.Count - 1];
            float dx = pPoint2.X - last.X, dy = pPoint2.Y - last.Y;
            if (m_FinalPoints.Count > 1 && Math.Sqrt(dx * dx + dy * dy) < DISTANCE)
                return;
            m_FinalPoints.Add(pPoint2);
            ChangeMarker((BaseMarker)CreatedObject, m_FinalPoints);

            // Only the new segment, padded by the stroke weight, is drawn again.
            var segment = new AbstractRectangle(last, pPoint2);
            float weight = CreatedObject.TypeLineWeight;
            segment.Inflate(weight * 2, weight * 2);
            pEngine.InvalidateRegion(pView, Parent, segment);
        }

        /// <summary>
        /// Stores the points relative to their bounding-box centre and puts that centre in Position,
        /// so the frame starts at (0,0) and has the stroke's size.
        /// </summary>
        protected static void ChangeMarker(BaseMarker pMarker, List<PointF> pPoints)
        {
            AbstractRectangle bounds = AbstractRectangle.FindAABB(pPoints.ToArray());
            float centerX = bounds.Point1.X + bounds.Width / 2;
            float centerY = bounds.Point1.Y + bounds.Height / 2;

            pMarker.Points.Clear();
            foreach (PointF point in pPoints)
                pMarker.Points.Add(new PointF(point.X - centerX, point.Y - centerY));

            pMarker.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(bounds.Width, bounds.Height));
            pMarker.Position = new PointF(centerX, centerY);
        }
    }
}
