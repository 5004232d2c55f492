/*
 * Defines a circle autoshape of diameter 200 centred on the origin. CreateObject adds the ellipse
 * both as a child object and to the drawing path, then hands over to the base class.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    public class Circle : FilledObject
    {
        public Circle()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            // The text box spans ±70 so its corners stay inside the circle: (70, 70) lies about 99
            // units from the centre, under the radius of 100.
            TextRectangle = new AbstractRectangle(new PointF(-70, -70), new PointF(70, 70));
        }

        public override void CreateObject()
        {
            AddObject(new AbstractEllipse(new PointF(-100, -100), new PointF(100, 100)));
            Path.AddEllipse(-100, -100, 200, 200);
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-70, -70), new PointF(70, 70));
            base.CreateObject();
        }

        protected override object CloneInternal()
        {
            Circle circle = new Circle();
            CopyTo(circle);
            return circle;
        }

        public new Circle Clone()
        {
            return (Circle)CloneInternal();
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitCircle(this);
        }
    }
}
