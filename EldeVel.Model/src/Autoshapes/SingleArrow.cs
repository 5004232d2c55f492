using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// Arrow pointing right: a shaft 80 units high from x -100 to 40 and a head reaching x 100, in a 200 by 200 frame.
    /// </summary>
    [Serializable]
    public sealed class SingleArrow : FilledObject
    {
        public SingleArrow()
        {
            SetLayout();
        }

        public override void CreateObject()
        {
            AddLine(new AbstractLine(new PointF(-100, -40), new PointF(40, -40)));
            AddLine(new AbstractLine(new PointF(40, -40), new PointF(40, -100)));
            AddLine(new AbstractLine(new PointF(40, -100), new PointF(100, 0)));
            AddLine(new AbstractLine(new PointF(100, 0), new PointF(40, 100)));
            AddLine(new AbstractLine(new PointF(40, 100), new PointF(40, 40)));
            AddLine(new AbstractLine(new PointF(40, 40), new PointF(-100, 40)));
            AddLine(new AbstractLine(new PointF(-100, 40), new PointF(-100, -40)));
            SetLayout();
            base.CreateObject();
        }

        private void SetLayout()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-95, -35), new PointF(35, 35));
        }

        protected override object CloneInternal()
        {
            SingleArrow copy = new SingleArrow();
            CopyTo(copy);
            return copy;
        }

        public new SingleArrow Clone()
        {
            return (SingleArrow)CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitSingleArrow(this);
        }
    }
}
