/*
 * Defines a 200-by-200 square autoshape centred on the origin with rounded corners. CreateObject
 * builds it as one closed outline before the base class finishes the shape.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    public sealed class RoundedSquare : FilledObject
    {
        public RoundedSquare()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-80, -80), new PointF(80, 80));
        }

        public override void CreateObject()
        {
            // Segments run in order around the outline, each starting where the previous one
            // ended. A straight edge runs from x = -70 to 70 along y = 100, then a corner curve
            // goes to (100, 70), and so on until the last curve returns to (-70, 100). Straight
            // edges stop 30 units short of each corner, and each curve's two control points sit 15
            // units along the adjoining edges.
            AddLine(new AbstractLine(new PointF(-70, 100), new PointF(70, 100)));
            AddBezierSpline2D(new PointF(70, 100), new PointF(85, 100), new PointF(100, 85), new PointF(100, 70));
            AddLine(new AbstractLine(new PointF(100, 70), new PointF(100, -70)));
            AddBezierSpline2D(new PointF(100, -70), new PointF(100, -85), new PointF(85, -100), new PointF(70, -100));
            AddLine(new AbstractLine(new PointF(70, -100), new PointF(-70, -100)));
            AddBezierSpline2D(new PointF(-70, -100), new PointF(-85, -100), new PointF(-100, -85), new PointF(-100, -70));
            AddLine(new AbstractLine(new PointF(-100, -70), new PointF(-100, 70)));
            AddBezierSpline2D(new PointF(-100, 70), new PointF(-100, 85), new PointF(-85, 100), new PointF(-70, 100));
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-80, -80), new PointF(80, 80));
            base.CreateObject();
        }

        protected override object CloneInternal()
        {
            RoundedSquare rSquare = new RoundedSquare();
            CopyTo(rSquare);
            return rSquare;
        }

        public new RoundedSquare Clone()
        {
            return (RoundedSquare) CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitRoundedSquare(this);
        }
    }
}
