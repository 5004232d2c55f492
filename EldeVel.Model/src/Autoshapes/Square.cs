using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// Square autoshape: four edges round a 200 by 200 frame centred on the origin.
    /// </summary>
    [Serializable]
    public sealed class Square : FilledObject
    {
        public Square()
        {
            SetLayout();
        }

        public override void CreateObject()
        {
            AddLine(new AbstractLine(new PointF(-100, -100), new PointF(100, -100)));
            AddLine(new AbstractLine(new PointF(100, -100), new PointF(100, 100)));
            AddLine(new AbstractLine(new PointF(100, 100), new PointF(-100, 100)));
            AddLine(new AbstractLine(new PointF(-100, 100), new PointF(-100, -100)));
            SetLayout();
            base.CreateObject();
        }

        private void SetLayout()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-90, -90), new PointF(90, 90));
        }

        protected override object CloneInternal()
        {
            Square copy = new Square();
            CopyTo(copy);
            return copy;
        }

        public new Square Clone()
        {
            return (Square)CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitSquare(this);
        }
    }
}
