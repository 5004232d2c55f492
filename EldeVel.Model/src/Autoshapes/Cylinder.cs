namespace EldeVel.Model.Autoshapes
{
    using System.Collections.Generic;
    using System.Drawing;

    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Visitors;

    /// <summary>
    /// Describes cylinder autoshape model
    /// </summary>
    public sealed class Cylinder : FilledObject
    {
        #region Properties (1)

        /// <summary>
        /// Gets list of edges on object its boundary
        /// </summary>
        public override List<FilledObjectPart> BoundaryParts
        {
            get
            {
                // Index 3, the inner front arc, is left out of the boundary, so Parts must hold at
                // least five entries after CreateObject.
                return new List<FilledObjectPart>
                    {
                        this.Parts[0],
                        this.Parts[1],
                        this.Parts[2],
                        this.Parts[4]
                    };
            }
        }

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="Cylinder" /> class.
        /// </summary>
        public Cylinder()
        {
            // The same frame and text area are set again in CreateObject so that a call to
            // CreateObject leaves them in this state even if they were changed in between.
            this.Position = new PointF(0.0f, 0.0f);
            this.Frame = new AbstractRectangle(
            new PointF(0.0f, 0.0f),
            new PointF(140.0f, 210.0f));
            this.TextRectangle = new AbstractRectangle(
            new PointF(-60.0f, -44.0f),
            new PointF(60.0f, 73.0f));
        }

        #endregion Constructors

        #region Methods (4)

        /// <summary>
        /// Introduces the object to cylinder autoshape.
        /// </summary>
        public override void CreateObject()
        {
            // The outline is built counter-clockwise from the left side: left side, bottom arc,
            // right side, then the front arc of the top ellipse. The back top arc closes the
            // ellipse; the Part indexes used by BoundaryParts follow this order.
            this.AddLine(new AbstractLine(
            new PointF(-70.0f, -75.0f),
            new PointF(-70.0f, 75.0f)));

            this.AddBezierSpline2D(
            new PointF(-70.0f, 75.0f),
            new PointF(-45.0f, 110.0f),
            new PointF(45.0f, 110.0f),
            new PointF(70.0f, 75.0f));

            this.AddLine(new AbstractLine(
            new PointF(70.0f, 75.0f),
            new PointF(70.0f, -75.0f)));

            this.AddBezierSpline2D(
            new PointF(70.0f, -75.0f),
            new PointF(45.0f, -40.0f),
            new PointF(-45.0f, -40.0f),
            new PointF(-70.0f, -75.0f));

            this.AddBezierSpline2D(
            new PointF(-70.0f, -75.0f),
            new PointF(-45.0f, -110.0f),
            new PointF(45.0f, -110.0f),
            new PointF(70.0f, -75.0f));

            // The front top arc is also added straight to Path without becoming a Part, so it is
            // drawn but is not one of the selectable edges.
            this.Path.AddBezier(
            new PointF(70.0f, -75.0f),
            new PointF(45.0f, -40.0f),
            new PointF(-45.0f, -40.0f),
            new PointF(-70.0f, -75.0f));

            this.Position = new PointF(0.0f, 0.0f);
            // Frame is 140 x 210 around the origin, which matches the ±70 x span and the ±105
            // extent given by the arcs.
            this.Frame = new AbstractRectangle(
            new PointF(0.0f, 0.0f),
            new PointF(140.0f, 210.0f));
            this.TextRectangle = new AbstractRectangle(
            new PointF(-60.0f, -44.0f),
            new PointF(60.0f, 73.0f));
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
            Cylinder cylinder = new Cylinder();
            this.CopyTo(cylinder);
            return cylinder;
        }

        /// <summary>
        /// Clones this instance of object.
        /// </summary>
        /// <returns>
        /// Returns copy of this instance of object.
        /// </returns>
        public Cylinder Clone()
        {
            return (Cylinder)this.CloneInternal();
        }

        /// <summary>
        /// Visits this instance of object wiht a visitor
        /// then calls IVisitor.VisitObject() method.
        /// </summary>
        /// <param name="pVisitor">Visitor object.</param>
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitCylinder(this);
        }

        #endregion Methods
    }
}
