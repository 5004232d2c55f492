/*
 * Builds a fixed outline of two mirrored curly brackets, one opening to each side, from Bezier
 * splines and straight lines in a 200 by 200 local frame centred on the origin. The constructor
 * sets the frame and text box, and CreateObject adds twelve segments after the base setup has run.
 * Cloning builds a fresh instance and copies state onto it, and visitors reach the shape through
 * VisitBraces.
 */
using System.Drawing;
using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    ///  ласс, представл€ющий объект "ќкружающие скобочки"
    /// </summary>
    public class Braces : FilledObject
    {
        /// <summary>
        /// онструктор объекта
        /// </summary>
        public Braces()
        {
            // The segments run from -100 to 100 on both axes, so a 200-unit frame fits them
            // exactly. The text box (-70..70, -90..90) sits between the inner edges of the
            // brackets at x = 80 and x = -80.
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-70, -90), new PointF(70, 90));
        }
        /// <summary>
        /// Returns false, so the shape reports that it cannot take a background fill.
        /// </summary>
        public override bool CanHaveBackground { get { return false; } }
        public override void CreateObject()
        {
            base.CreateObject();
            // Right bracket, top to bottom: a curve from (60,-100) to (80,-80), then a straight
            // run down to (80,-20). Two curves then meet at the tip (100,0), and the lower half
            // mirrors the upper. Each piece starts where the previous one ends.
            AddObject(new BezierSpline2D(new PointF(60, -100),  //сплайны
                                 new PointF(70, -100),
                                 new PointF(80, -90),
                                 new PointF(80, -80)));
            AddObject(new AbstractLine(new PointF(80, -80), new PointF(80, -20)));
            AddObject(new BezierSpline2D(new PointF(80, -20),
                                 new PointF(80, -10),
                                 new PointF(90, 0),
                                 new PointF(100, 0)));
            AddObject(new BezierSpline2D(new PointF(100, 0),
                                 new PointF(90, 0),
                                 new PointF(80, 10),
                                 new PointF(80, 20)));
            AddObject(new AbstractLine(new PointF(80, 20), new PointF(80, 80)));
            AddObject(new BezierSpline2D(new PointF(80, 80),
                                 new PointF(80, 90),
                                 new PointF(70, 100),
                                 new PointF(60, 100)));
            // Left bracket, bottom to top, is the right bracket mirrored in x, with its tip at
            // (-100,0) and each segment again starting at the previous end point.
            AddObject(new BezierSpline2D(new PointF(-60, 100), //сплайны
                                 new PointF(-70, 100),
                                 new PointF(-80, 90),
                                 new PointF(-80, 80)));
            AddObject(new AbstractLine(new PointF(-80, 80), new PointF(-80, 20)));
            AddObject(new BezierSpline2D(new PointF(-80, 20),
                                 new PointF(-80, 10),
                                 new PointF(-90, 0),
                                 new PointF(-100, 0)));
            AddObject(new BezierSpline2D(new PointF(-100, 0),
                                 new PointF(-90, 0),
                                 new PointF(-80, -10),
                                 new PointF(-80, -20)));
            AddObject(new AbstractLine(new PointF(-80, -20), new PointF(-80, -80)));
            AddObject(new BezierSpline2D(new PointF(-80, -80),
                                 new PointF(-80, -90),
                                 new PointF(-70, -100),
                                 new PointF(-60, -100)));
        }
        /// <summary>
        /// Builds a new instance with the constructor defaults, then CopyTo overwrites it with this
        /// object's state.
        /// </summary>
        protected override object CloneInternal()
        {
            Braces result = new Braces();
            CopyTo(result);
            return result;
        }
        public Braces Clone()
        {
            return (Braces)CloneInternal();
        }
        public override void VisitObject(IVisitor pVisitor) { pVisitor.VisitBraces(this); }
    }
}
