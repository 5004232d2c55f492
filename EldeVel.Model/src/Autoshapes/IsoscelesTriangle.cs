/*
 * Defines a filled autoshape shaped as an isosceles triangle with apex (0, 100) and base from
 * (100, -100) to (-100, -100). CreateObject builds it from three closed segments before the base
 * CreateObject runs, while cloning copies state into a fresh instance and visiting dispatches to
 * the visitor's triangle method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Autoshapes
{
    public sealed class IsoscelesTriangle : FilledObject
    {
        public IsoscelesTriangle()
            : base()
        {
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            // The text area spans y = -95 to -3, inside the wide lower half: at y = -3 the sides
            // lie at x = (100 - y) / 2 = 51.5 and its mirror -51.5, so corners at x = -46 and 45
            // stay within the outline.
            this.TextRectangle = new AbstractRectangle(new PointF(-46f, -95f),
                new PointF(45, -3));
        }

        
        public override void CreateObject()
        {
            this.AddLine(new AbstractLine(new PointF(0, 100), new PointF(100,-100)));
            this.AddLine(new AbstractLine(new PointF(100, -100), new PointF(-100, -100)));
            this.AddLine(new AbstractLine(new PointF(-100, -100), new PointF(0, 100)));
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-46f, -95f),
                new PointF(45, -3));
            base.CreateObject();
        }

        protected override object CloneInternal()
        {
            IsoscelesTriangle triangle = new IsoscelesTriangle();
            this.CopyTo(triangle);
            return triangle;
        }

        public IsoscelesTriangle Clone()
        {
            return (IsoscelesTriangle)this.CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitIsoscelesTriangle(this);
        }
    }
}
