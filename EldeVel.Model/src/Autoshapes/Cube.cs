namespace EldeVel.Model.Autoshapes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Visitors;

    /// <summary>
    /// Describes Cube autoshape model
    /// </summary>
    public sealed class Cube : FilledObject
    {
        #region Properties (1)

        /// <summary>
        /// Gets list of edges on object its boundary
        /// </summary>
        public override List<FilledObjectPart> BoundaryParts
        {
            get
            {
                // Parts 0 and 1 are inner edges and are not on the boundary. Parts 2 to 7 trace
                // the outer hexagon; part 8, the inner diagonal, is excluded as well.
                return new List<FilledObjectPart>
                           {
                               this.Parts[2],
                               this.Parts[3],
                               this.Parts[4],
                               this.Parts[5],
                               this.Parts[6],
                               this.Parts[7]
                           };
            }
        }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="Cube" /> class.
        /// </summary>
        public Cube()
        {
            // CloseFigure runs before any segments are added here, so it only affects segments
            // already in Path.
            this.Path.CloseFigure();
            this.Position = new PointF(0.0f, 0.0f);
            this.Frame = new AbstractRectangle(
                 new PointF(0.0f, 0.0f),
                 new PointF(200.0f, 200.0f));
            this.TextRectangle = new AbstractRectangle(
                 new PointF(-90.0f, -40.0f),
                 new PointF(40.0f, 88.0f));
        }

        #endregion Constructors

        #region Methods (4)

        /// <summary>
        /// Introduces the object to Cube autoshape.
        /// </summary>
        public override void CreateObject()
        {
            // The first two edges and the last diagonal use AddObject rather than AddLine; they
            // are the inner edges at the front corner.
            this.AddObject(new AbstractLine(
                 new PointF(50.0f, 100.0f),
                 new PointF(50.0f, -50.0f)));

            this.AddObject(new AbstractLine(
                 new PointF(50.0f, -50.0f),
                 new PointF(-100.0f, -50.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(-100.0f, -50.0f),
                 new PointF(-100.0f, 100.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(-100.0f, 100.0f),
                 new PointF(50.0f, 100.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(50.0f, 100.0f),
                 new PointF(100.0f, 50.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(100.0f, 50.0f),
                 new PointF(100.0f, -100.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(100.0f, -100.0f),
                 new PointF(-50.0f, -100.0f)));

            this.AddLine(new AbstractLine(
                 new PointF(-50.0f, -100.0f),
                 new PointF(-100.0f, -50.0f)));

            this.AddObject(new AbstractLine(
                 new PointF(50.0f, -50.0f),
                 new PointF(100.0f, -100.0f)));

            // The figure is closed after all nine edges, so the outer outline forms one closed
            // shape.
            this.Path.CloseFigure();
            this.Position = new PointF(0.0f, 0.0f);
            // The 200 x 200 frame matches the ±100 extent of the points.
            this.Frame = new AbstractRectangle(
                 new PointF(0.0f, 0.0f),
                 new PointF(200.0f, 200.0f));
            this.TextRectangle = new AbstractRectangle(
                 new PointF(-90.0f, -40.0f),
                 new PointF(40.0f, 88.0f));

            base.CreateObject();
        }

        /// <summary>
        /// Clones this instance of object via Copy-Ctor.
        /// </summary>
        /// <returns>
        /// Returns copy of this instance of object
        /// </returns>
        protected override object CloneInternal()
        {
            Cube cube = new Cube();
            this.CopyTo(cube);
            return cube;
        }

        /// <summary>
        /// Clones this instance of object.
        /// </summary>
        /// <returns>
        /// Returns copy of this instance of object.
        /// </returns>
        public Cube Clone()
        {
            return (Cube)this.CloneInternal();
        }

        /// <summary>
        /// Visits this instance of object wiht a visitor
        /// then calls IVisitor.VisitObject() method.
        /// </summary>
        /// <param name="pVisitor">
        /// Visitor object.
        /// </param>
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitCube(this);
        }

        #endregion Methods
    }
}
