using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Recognition;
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

        /// <summary>
        /// With shape recognition on, a pen stroke that the ink analyzer recognises is put on the
        /// page as that shape instead.
        /// </summary>
        public bool ShapeRecognition { get; set; }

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
            if (ShapeRecognition && CreatedObject is EldeVel.Model.Drawn.Pen)
                RecognizeShape((EldeVel.Model.Drawn.Pen)CreatedObject);
            Parent.Add(CreatedObject);
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        /// <summary>
        /// Replaces the pen by the shape it is recognised as, in the box the shape was drawn in,
        /// with the pen's properties. The analyzer's points are the pen's points less its bounds'
        /// corner, times LateBindInkAnalizer.scale.
        /// </summary>
        private void RecognizeShape(EldeVel.Model.Drawn.Pen pPen)
        {
            RecognizedObject recognized = new LateBindInkAnalizer().RecognizePen(pPen);
            FilledObject shape = null;
            if (recognized is RecognizedEllipse)
                shape = new Circle();
            else if (recognized is RecognizedQuadrilateral)
                shape = new Square();
            else if (recognized is RecognizedRightTriangle)
                shape = new RightTriangle();
            else if (recognized is RecognizedTriangle)
                shape = new IsoscelesTriangle();
            else if (recognized is RecognizedTrapezoid)
                shape = new Trapezium();
            else if (recognized is RecognizedParallelogram)
                shape = new Parallelogram();
            else if (recognized is RecognizedHexagon)
                shape = new Hexagon();
            else if (recognized is RecognizedStar)
                shape = new Star();
            if (shape == null)
                return;
            Point[] outline = recognized.BoundingBox ?? recognized.HotPoints;
            var corners = new PointF[outline.Length];
            PointF origin = pPen.GetBounds().Point1;
            for (int i = 0; i < outline.Length; i++)
                corners[i] = new PointF(outline[i].X / LateBindInkAnalizer.scale + origin.X + pPen.Position.X,
                                        outline[i].Y / LateBindInkAnalizer.scale + origin.Y + pPen.Position.Y);
            AbstractRectangle box = AbstractRectangle.FindAABB(corners);
            if (box.Width <= 0 || box.Height <= 0)
                return;
            shape.CreateObject();
            shape.Position = new PointF(box.Point1.X + box.Width / 2, box.Point1.Y + box.Height / 2);
            shape.Scale = new PointF(box.Width / shape.Frame.Point2.X, box.Height / shape.Frame.Point2.Y);
            shape.Properties = pPen.Properties;
            CreatedObjects[0] = shape;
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
