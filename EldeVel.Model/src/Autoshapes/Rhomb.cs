/*
 * Builds a rhomb autoshape from four lines that join (0,100), (100,0), (0,-100) and (-100,0) in
 * turn and close back at the top vertex. The constructor and CreateObject set the same position,
 * frame and text area. CreateObject adds the lines before it calls the base CreateObject.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Autoshapes
{
	[Serializable]
	public sealed class Rhomb : FilledObject
	{	
		#region Implementation of IObjectBuilder

		public Rhomb()
		{
			Position = new System.Drawing.PointF(0, 0);
			Frame = new AbstractRectangle( new System.Drawing.PointF(0, 0), new System.Drawing.PointF(200, 200));
			TextRectangle = new AbstractRectangle(new System.Drawing.PointF( -50, 50), new System.Drawing.PointF( 50, -50));
		}
		public override void CreateObject()
		{
			// Step 1. Create all abstract objects.
			// Top right.
            AddLine(new AbstractLine(new System.Drawing.PointF(0, 100), new System.Drawing.PointF(100, 0)));
			// Bottom right.
            AddLine(new AbstractLine(new System.Drawing.PointF(100, 0), new System.Drawing.PointF(0, -100)));
			// Bottom left.
            AddLine(new AbstractLine(new System.Drawing.PointF(0, -100), new System.Drawing.PointF(-100, 0)));
			// Top left.
            AddLine(new AbstractLine(new System.Drawing.PointF(-100, 0), new System.Drawing.PointF(0, 100)));


			// Step 2. Setup.
			Position = new System.Drawing.PointF(0, 0);
			Frame = new AbstractRectangle( new System.Drawing.PointF(0, 0), new System.Drawing.PointF(200, 200));
			// The corner (50,50) satisfies x + y = 100, so the square from (-50,50) to (50,-50) is
			// inscribed in the rhomb with its corners on the edges.
			TextRectangle = new AbstractRectangle(new System.Drawing.PointF( -50, 50), new System.Drawing.PointF( 50, -50));

			base.CreateObject();
		}
		
		#endregion

		#region Override methods
		protected override object CloneInternal()
		{
			var copy = new Rhomb();
			CopyTo(copy);
			return copy;
		}

		public Rhomb Clone()
		{
			return (Rhomb)CloneInternal();
		}
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitRhomb(this);
		}

		#endregion
	}
}
