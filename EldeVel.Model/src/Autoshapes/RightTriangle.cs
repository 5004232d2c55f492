/*
 * Defines a right triangle as three closed line edges in a 200 by 200 local frame, with the right
 * angle at (-100,100) and the hypotenuse along y = x. CreateObject adds the edges and reapplies
 * the constructor's position, frame and text box, then runs the base setup last. Cloning copies
 * state onto a fresh instance.
 */
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// Класс, представляющий объект "Прямоугольный треугольник"
    /// </summary>
    public sealed class RightTriangle : FilledObject
    {
        /// <summary>
        /// Конструктор объекта
        /// </summary>
        public RightTriangle()
        {
            this.Position = new PointF(0, 0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            // The text box (-95..-1, 4..95) lies fully inside the triangle. Every point in it has
            // y >= 4 > -1 >= x, which puts it on the right-angle side of the hypotenuse y = x.
            this.TextRectangle = new AbstractRectangle(new PointF(-95, 4), new PointF(-1, 95));
        }
        #region ControlObject Member
        /// <summary>
        /// заполняет коллекцию линий
        /// </summary>
        public override void CreateObject()
        {
            // The edges go (-100,100) to (100,100) to (-100,-100) and back to (-100,100), so each
            // edge starts at the previous end and the outline closes.
            AddLine(new AbstractLine(new PointF(-100, 100), new PointF(100, 100)));
            AddLine(new AbstractLine(new PointF(100, 100), new PointF(-100, -100)));
            AddLine(new AbstractLine(new PointF(-100, -100), new PointF(-100, 100)));
            this.Position = new PointF(0,0);
            this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            this.TextRectangle = new AbstractRectangle(new PointF(-95, 4), new PointF(-1, 95));
            base.CreateObject();
        }
        protected override object CloneInternal()
        {
            RightTriangle result = new RightTriangle();
            CopyTo(result);
            return result;
        }
        public RightTriangle Clone()
        {
            return (RightTriangle)CloneInternal();
        }
        public override void VisitObject(IVisitor pVisitor) 
        { 
            pVisitor.VisitRightTriangle(this); 
        }
        #endregion
    }
}
