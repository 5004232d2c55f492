/*
 * Builds an autoshape of two facing brackets with open top and bottom. Each side is a straight
 * vertical edge at x = ±100, with Bezier corners that turn it inward toward y = ±100. The
 * constructor sets the position, frame and text area. CreateObject adds the six parts, sets the
 * same values again and then calls the base CreateObject.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
	[Serializable]
	public class BracketsWithRoundedCorners : FilledObject
	{
		#region Implementation of IObjectBuilder
		public BracketsWithRoundedCorners()
		{
			Position = new System.Drawing.PointF(0, 0);
			Frame = new AbstractRectangle( new System.Drawing.PointF(0, 0), new System.Drawing.PointF(200, 200));
			TextRectangle = new AbstractRectangle(new System.Drawing.PointF(-85, -85), new System.Drawing.PointF(85, 85));
		}
		/// <summary>
		/// Fixed at false for every instance.
		/// </summary>
		public override bool CanHaveBackground
		{
			get
			{
			    return false;
			}
		}
        /// <summary>
        /// Each corner curve spans 30 units on both axes, for example from (70,-100) to (100,-70),
        /// with controls placed 20 units along the tangents, and it meets the straight edge at y =
        /// ±70. The right bracket is added top to bottom and the left one bottom to top, so each
        /// bracket is a chain of parts that share end points.
        /// </summary>
        public override void CreateObject()
        {
            // Top Right BZ. 
            AddObject(new BezierSpline2D(new System.Drawing.PointF(70, -100), new System.Drawing.PointF(90, -100), new System.Drawing.PointF(100, -90), new System.Drawing.PointF(100, -70)));
            // Right.
            AddObject(new AbstractLine(new System.Drawing.PointF(100, -70), new System.Drawing.PointF(100, 70)));

                    // Bottom Right BZ.
            AddObject(new BezierSpline2D(new System.Drawing.PointF(100, 70), new System.Drawing.PointF(100, 90), new System.Drawing.PointF(90, 100), new System.Drawing.PointF(70, 100)));
                    // Bottom Left BZ.
            AddObject(new BezierSpline2D(new System.Drawing.PointF(-70, 100), new System.Drawing.PointF(-90, 100), new System.Drawing.PointF(-100, 90), new System.Drawing.PointF(-100, 70)));
            // Left.
            AddObject(new AbstractLine(new System.Drawing.PointF(-100, 70), new System.Drawing.PointF(-100, -70)));
                  // Top Left BZ.
            AddObject(new BezierSpline2D(new System.Drawing.PointF(-100, -70), new System.Drawing.PointF(-100, -90), new System.Drawing.PointF(-90, -100), new System.Drawing.PointF(-70, -100)));



			// Step 2. Setup.
			Position = new System.Drawing.PointF(0, 0);
			// The parts span -100 to 100 on each axis, and the text area is inset to -85..85.
			Frame = new AbstractRectangle( new System.Drawing.PointF(0, 0), new System.Drawing.PointF(200, 200));
			TextRectangle = new AbstractRectangle(new System.Drawing.PointF( -85, -85), new System.Drawing.PointF( 85, 85));

			base.CreateObject();
        }
    
		#endregion

		#region Override methods
		/// <summary>
		/// The copy starts from the constructor defaults and takes its remaining state from the
		/// inherited CopyTo.
		/// </summary>
		protected override object CloneInternal()
		{
			var copy = new BracketsWithRoundedCorners();
			CopyTo(copy);
			return copy;
		}

		public BracketsWithRoundedCorners Clone()
		{
			return (BracketsWithRoundedCorners)CloneInternal();
		}
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitBracketsWithRoundedCorners(this);
		}

		#endregion
	}
}
