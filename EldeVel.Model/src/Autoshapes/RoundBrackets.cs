/*
 * Defines a pair of round brackets as an autoshape in a 200 by 200 frame centred on the origin.
 * The shape is drawn from two four-point Bézier curves and reports that it cannot take a
 * background fill. CreateObject adds the curves and reapplies the default layout before calling
 * the base. Clone copies state into a fresh instance created by CloneInternal.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// круглые скобки -- фигура.
    /// </summary>
    public class RoundBrackets : FilledObject
    {
        /// <summary>
        /// инициализирует значения, присущие только данной фигуре. Положение, размер: 200x200, местоположение:начало координат
        /// </summary>
        public RoundBrackets()
        {
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            // The text area, 140 by 150, sits between the two brackets.
            TextRectangle = new AbstractRectangle(new PointF(-70, -75), new PointF(70, 75));
        }

        /// <summary>
        /// для данной фигуры заливка невозможна
        /// </summary>
        public override bool CanHaveBackground
        {
            // Always false, so this shape never offers a fill.
            get { return false; }
        }

        /// <summary>
        /// создание объекта
        /// </summary>
        public override void CreateObject()
        {
            // Right bracket: starts at (60,-100) and ends at (60,100). Its control points sit at x
            // = 100, so the curve bulges right but stays inside the frame.
            AddObject(new BezierSpline2D(new PointF(60, -100),
                                         new PointF(100, -60),
                                         new PointF(100, 60),
                                         new PointF(60, 100)));

            // Left bracket mirrors the right one across the Y axis and runs from (-60,100) up to
            // (-60,-100).
            AddObject(new BezierSpline2D(new PointF(-60, 100),
                                         new PointF(-100, 60),
                                         new PointF(-100, -60),
                                         new PointF(-60, -100)));

            // Repeats the constructor's layout so a rebuilt shape always has these defaults.
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new AbstractRectangle(new PointF(-70, -75), new PointF(70, 75));

            base.CreateObject();
        }

        #region Clone, Equals, ToString

        protected override object CloneInternal()
        {
            // CopyTo copies base state onto the freshly constructed brackets.
            var obj = new RoundBrackets();
            CopyTo(obj);
            return obj;
        }

        /// <summary>
        /// Создает клон данной фигуры
        /// </summary>
        public new RoundBrackets Clone()
        {
            return (RoundBrackets)CloneInternal();
        }
        #endregion

        #region Visitor

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitRoundBrackets(this);
        }

        #endregion
    }
}
