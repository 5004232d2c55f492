/*
 * Defines a trapezium autoshape as a filled outline. The constructor sets a default position,
 * frame and text rectangle. CreateObject adds the four edges, sets the same layout values again
 * and then hands over to the base. Clones are built by construction plus CopyTo, and visitors go
 * to VisitTrapezium.
 */
using System.Xml.Serialization;
using System.Drawing;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// represent Trapezium
    /// </summary>
    public sealed class Trapezium : FilledObject
    {
        #region constructor

        public Trapezium()
        {
            Position = new PointF(0f, 0f);
            Frame = new AbstractRectangle(new PointF(0f, 0f), new PointF(200f, 200f));
            TextRectangle = new AbstractRectangle(new PointF(-45f, -90f), new PointF(45f, 90f));
        }
        
        #endregion
        #region public methods

        public override void CreateObject()
        {
            // Four edges forming a closed loop centred on the origin: a 200-wide side at y = 100
            // and a 100-wide side at y = -100, each edge starting where the previous one ends, so
            // the outline is 200 by 200 overall.
            AddLine(new AbstractLine(new PointF(-100f, 100f), new PointF(100f, 100f)));
            AddLine(new AbstractLine(new PointF(100f, 100f), new PointF(50f, -100f)));
            AddLine(new AbstractLine(new PointF(50f, -100f), new PointF(-50f, -100f)));
            AddLine(new AbstractLine(new PointF(-50f, -100f), new PointF(-100f, 100f)));

            Position = new PointF(0f, 0f);
            Frame = new AbstractRectangle(new PointF(0f, 0f), new PointF(200f, 200f));
            // The 90 by 180 text area stays inside the slanted sides: at y = -90 the shape is 105
            // wide, more than the text area's 90.
            TextRectangle = new AbstractRectangle(new PointF(-45f, -90f), new PointF(45f, 90f));

            // base.CreateObject runs last, after the edges and the layout are in place.
            base.CreateObject();
        }
        protected override object CloneInternal()
        {
            Trapezium trapezium = new Trapezium();
            CopyTo(trapezium);
            return trapezium;
        }

        public Trapezium Clone()
        {
            return (Trapezium)CloneInternal();
        }
        
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitTrapezium(this);
        }
        #endregion
    }

}
