/*
 * A parallelogram autoshape spanning 300 by 200 around the origin, with a square 180 by 180 text
 * area in its middle.
 */
using System.Drawing;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;


namespace EldeVel.Model.Autoshapes
{
	/// <summary>
	/// Specialized parallelogram
	/// </summary>
	public sealed class Parallelogram : FilledObject
	{
		/// <summary>
		/// Initialize a new instance of the Parallelogram class
		/// </summary>
		public Parallelogram()
		{
            // The frame and text area are set here, so a new instance has a size even before
            // CreateObject adds its edges.
            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(300, 200));
			TextRectangle = new AbstractRectangle(
				new PointF(-90, -90),
				new PointF(90, 90)
				);
		}
		
		/// <summary>
		/// Create parallelogram
		/// </summary>
		public override void CreateObject()
		{
			// Four edges in order. The edge at Y 100 runs from -150 to 100 and the edge at Y -100
			// runs from 150 to -100. Each is 250 long and offset from the other by 50, which
			// produces the slanted sides that fill the 300-wide frame.
			AddLine(new AbstractLine(new PointF(-150, 100), new PointF(100, 100)));
			AddLine(new AbstractLine(new PointF(100, 100), new PointF(150, -100)));
			AddLine(new AbstractLine(new PointF(150, -100), new PointF(-100, -100)));
			AddLine(new AbstractLine(new PointF(-100, -100), new PointF(-150, 100)));

            Position = new PointF(0, 0);
            Frame = new AbstractRectangle(new PointF(0, 0), new PointF(300, 200));
			TextRectangle = new AbstractRectangle(
				new PointF(-90, -90),
				new PointF(90, 90)
				);

			base.CreateObject();
		}

        /// <summary>
        /// The new instance takes its frame from the constructor. Its edges come from CopyTo, which
        /// clones this object's parts and path, and CreateObject is not called.
        /// </summary>
        protected override object CloneInternal()
        {
            Parallelogram result = new Parallelogram();
            CopyTo(result);
            return result;
        }

        public Parallelogram Clone()
        {
            return (Parallelogram)CloneInternal();
        }

        /// <summary>
        /// <see cref="ObjectWithProperties.VisitObject(IVisitor)"/> for details
        /// </summary>
        /// <param name="pVisitor"></param>
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitParallelogram(this);
        }
	}
}
