using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
namespace EldeVel.Model.Autoshapes
{
	/// <summary>
	/// Round Note autoshape object.
	/// </summary>
	public sealed class RoundNote : FilledObject
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public RoundNote()
		{
			// Position, frame and text area are set in both the constructor and CreateObject, so
			// both sites must be kept in step.
			this.Position = new PointF(0, 0);
			this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 140));
			this.TextRectangle = new AbstractRectangle(new PointF(-72, -46), new PointF(67, 32));
		}
		#endregion

		/// <summary>
		/// Initialization of objects.
		/// </summary>
		public override void CreateObject()
		{
			// Outline runs clockwise from the tail: from (0,45) to the tip (-80,70), back to
			// (-50,45), then three Bézier segments forming the bubble that close at (0,45). Each
			// segment starts where the previous one ends.
			this.AddLine(new AbstractLine(new PointF(0, 45), new PointF(-80, 70)));
			this.AddLine(new AbstractLine(new PointF(-80, 70), new PointF(-50, 45)));
			this.AddBezierSpline2D(new PointF(-50, 45), new PointF(-50, 40), new PointF(-98, 50), new PointF(-100, -10));
			this.AddBezierSpline2D(new PointF(-100, -10), new PointF(-95, -90), new PointF(95, -90), new PointF(100, -10));
			this.AddBezierSpline2D(new PointF(100, -10), new PointF(95, 45), new PointF(35, 45), new PointF(0, 45));
			
			this.Position = new PointF(0, 0);
			this.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(200, 140));
			this.TextRectangle = new AbstractRectangle(new PointF(-72, -46), new PointF(67, 32));
			
			// The base call comes after the geometry and frame are set.
			base.CreateObject();
		}
		
		/// <summary>
		/// Clone object pattern.
		/// </summary>
		protected override Object CloneInternal()
		{
			RoundNote rn = new RoundNote();
			this.CopyTo(rn);
			return rn;
		}

		/// <summary>
		/// Clone the State of the object.
		/// </summary>
		/// <returns>Clone object.</returns>
		public RoundNote Clone()
		{
			return (RoundNote)CloneInternal();
		}

		/// <summary>
		/// Visitor pattern method.
		/// </summary>
		/// <param name="pVisitor">Visitor pattern parameter.</param>
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitRoundNote(this);
		}
	}
}
