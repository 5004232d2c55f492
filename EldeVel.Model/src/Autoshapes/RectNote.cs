using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// Rectangular note callout: a 200 by 100 box above y 30 with a tail down to (-80, 70), in a 200 by 140 frame.
    /// </summary>
    [Serializable]
    public sealed class RectNote : FilledObject
    {
        public RectNote()
        {
            SetLayout();
        }

        public override void CreateObject()
        {
            AddLine(new AbstractLine(new PointF(-100, -70), new PointF(100, -70)));
            AddLine(new AbstractLine(new PointF(100, -70), new PointF(100, 30)));
            AddLine(new AbstractLine(new PointF(100, 30), new PointF(0, 30)));
            AddLine(new AbstractLine(new PointF(0, 30), new PointF(-80, 70)));
            AddLine(new AbstractLine(new PointF(-80, 70), new PointF(-50, 30)));
            AddLine(new AbstractLine(new PointF(-50, 30), new PointF(-100, 30)));
            AddLine(new AbstractLine(new PointF(-100, 30), new PointF(-100, -70)));
            SetLayout();
            base.CreateObject();
        }

        private void SetLayout()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 140));
            TextRectangle = new AbstractRectangle(new PointF(-90, -60), new PointF(90, 20));
        }

        protected override object CloneInternal()
        {
            RectNote copy = new RectNote();
            CopyTo(copy);
            return copy;
        }

        public new RectNote Clone()
        {
            return (RectNote)CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitRectNote(this);
        }
    }
}
