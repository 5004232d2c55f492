/*
 * Defines a filled autoshape whose outline is a double-headed arrow. It is drawn as ten connected
 * segments with tips at (0, 100) and (0, -100), a shaft between x = -40 and 40, and heads reaching
 * x = -100 and 100. The constructor sets position, frame and text rectangle. CreateObject adds the
 * outline, sets those same three values again and then calls the base CreateObject. Cloning builds
 * a fresh instance and copies state into it, and visiting dispatches to the visitor's double-arrow
 * method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Autoshapes
{
    public sealed class DoubleArrow : FilledObject
    {
        public DoubleArrow()
            : base()
        {
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-35f, -73f),
                new PointF(35, 73));
        }


        public override void CreateObject()
        {
            // Each segment starts where the previous one ends, so the tenth returns to (0, 100)
            // and the outline is closed; the points span -100 to 100 on both axes.
            this.AddLine(new AbstractLine(new PointF(0, 100), new PointF(100, 40)));
            this.AddLine(new AbstractLine(new PointF(100, 40), new PointF(40, 40)));
            this.AddLine(new AbstractLine(new PointF(40, 40), new PointF(40, -40)));
            this.AddLine(new AbstractLine(new PointF(40, -40), new PointF(100, -40)));
            this.AddLine(new AbstractLine(new PointF(100, -40), new PointF(0, -100)));
            this.AddLine(new AbstractLine(new PointF(0, -100), new PointF(-100, -40)));
            this.AddLine(new AbstractLine(new PointF(-100, -40), new PointF(-40, -40)));
            this.AddLine(new AbstractLine(new PointF(-40, -40), new PointF(-40, 40)));
            this.AddLine(new AbstractLine(new PointF(-40, 40), new PointF(-100, 40)));
            this.AddLine(new AbstractLine(new PointF(-100, 40), new PointF(0, 100)));
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-35f, -73f),
                new PointF(35, 73));
            base.CreateObject();
        }

        /// <summary>
        /// Builds a new DoubleArrow through the constructor and lets CopyTo fill in this object's
        /// state, so the cast in Clone always succeeds.
        /// </summary>
        protected override object CloneInternal()
        {
            DoubleArrow arrow = new DoubleArrow();
            this.CopyTo(arrow);
            return arrow;
        }

        public DoubleArrow Clone()
        {
            return (DoubleArrow)this.CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitDoubleArrow(this);
        }
    }
}
