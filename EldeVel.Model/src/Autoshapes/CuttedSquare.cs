/*
 * Builds an octagonal autoshape: a 200-by-200 square centred on the origin whose four corners are
 * cut off by diagonals 50 units long on each axis. The constructor sets position, frame and text
 * rectangle, so a new instance has that geometry even before CreateObject runs. CreateObject adds
 * the eight outline segments, sets the same values again and calls the base method last. Cloning
 * builds a fresh instance and copies state onto it, and visiting dispatches to the visitor's
 * square-specific method.
 */
using System.Drawing;

namespace EldeVel.Model.Autoshapes
{
    /// <summary>
    /// Automatic quadrangle with cut corners.
    /// </summary>
    public sealed class CuttedSquare : Abstractions.FilledObject
    {
         public CuttedSquare()
            : base()
        {           
            Position = new PointF(0, 0);
            Frame = new Abstractions.AbstractRectangle(new PointF(0, 0), new PointF(200, 200));
            TextRectangle = new Abstractions.AbstractRectangle(new PointF(-70, -70), new PointF(70, 70));
        }

         /// <summary>
         /// The eight segments join end to end, from (-50,100) around to (-100,50) and back to
         /// (-50,100), so the outline is closed; each straight side spans 100 units and each cut
         /// runs from 50 to 100 on both axes.
         /// </summary>
         public override void CreateObject()
         {
             //top-right corner
             AddLine(new Abstractions.AbstractLine(new PointF(-50, 100), new PointF(50, 100)));
             AddLine(new Abstractions.AbstractLine(new PointF(50, 100), new PointF(100, 50)));
             //right-down corner
             AddLine(new Abstractions.AbstractLine(new PointF(100, 50), new PointF(100, -50)));
             AddLine(new Abstractions.AbstractLine(new PointF(100, -50), new PointF(50, -100)));
             //down-left corner
             AddLine(new Abstractions.AbstractLine(new PointF(50, -100), new PointF(-50, -100)));
             AddLine(new Abstractions.AbstractLine(new PointF(-50, -100), new PointF(-100, -50)));
             //left-top corner
             AddLine(new Abstractions.AbstractLine(new PointF(-100, -50), new PointF(-100, 50)));
             AddLine(new Abstractions.AbstractLine(new PointF(-100, 50), new PointF(-50, 100)));

             Position = new PointF(0, 0);
             Frame = new Abstractions.AbstractRectangle(new PointF(0, 0), new PointF(200,200));
             TextRectangle = new Abstractions.AbstractRectangle(new PointF(-70, -70), new PointF(70, 70));
             // Called after the lines and frame are set, so the base step runs with the outline
             // already in place.
             base.CreateObject();
         }

        protected override object CloneInternal()
        {
            // The constructor supplies default geometry, and CopyTo then copies this object's
            // state onto the new instance.
            CuttedSquare newSquare = new CuttedSquare();
            CopyTo(newSquare);
            return newSquare;
        }

        /// <summary>
        /// Hides the base Clone to return the concrete type; the cast cannot fail because
        /// CloneInternal always builds a CuttedSquare.
        /// </summary>
        public new CuttedSquare Clone()
        {
            return (CuttedSquare)this.CloneInternal();
        }

        public override void VisitObject(Visitors.IVisitor pVisitor)
        {
            pVisitor.VisitCuttedSquare(this);
        }
    }
}
