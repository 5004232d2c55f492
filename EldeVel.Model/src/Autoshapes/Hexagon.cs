/*
 * Defines a regular hexagon autoshape centred on the origin, with a 200 by 174 frame and an 80 by
 * 150 text area inside it. CreateObject adds the six edges and reapplies the constructor's layout
 * before handing over to the base. Clone gets a fresh instance from CloneInternal and copies this
 * shape's state into it.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// фигура -  правильный шестиугольник
    /// </summary>
    public sealed class Hexagon : FilledObject
    {
        public Hexagon()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 174));
            TextRectangle = new AbstractRectangle(new PointF(-40, -75), new PointF(40, 75));
        }

        public override void CreateObject()
        {
            // The vertices lie at radius 100, 60 degrees apart. The value 87 rounds 100·sin 60° ≈
            // 86.6, so each edge is about 100 long and the total height is 174.
            AddLine(new AbstractLine(new PointF(-50, 87), new PointF(50, 87)));
            AddLine(new AbstractLine(new PointF(50, 87), new PointF(100, 0)));
            AddLine(new AbstractLine(new PointF(100, 0), new PointF(50, -87)));
            AddLine(new AbstractLine(new PointF(50, -87), new PointF(-50, -87)));
            AddLine(new AbstractLine(new PointF(-50, -87), new PointF(-100, 0)));
            AddLine(new AbstractLine(new PointF(-100, 0), new PointF(-50, 87)));

            // Resets position, frame and text area to the same defaults the constructor uses, so
            // building the shape always leaves this layout.
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 174));
            TextRectangle = new AbstractRectangle(new PointF(-40, -75), new PointF(40, 75));

            base.CreateObject();
        }

        #region Clone

        protected override object CloneInternal()
        {
            // The inherited CopyTo copies base state onto the newly constructed hexagon.
            var obj = new Hexagon();
            CopyTo(obj);
            return obj;
        }

        public new Hexagon Clone()
        {
            return (Hexagon)CloneInternal();
        }

        #endregion

        #region Visitor

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitHexagon(this);
        }

        #endregion
    }
}
