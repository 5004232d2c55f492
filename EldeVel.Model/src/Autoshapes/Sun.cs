/*
 * Defines a filled sun shape: a closed outline of 16 rays around the origin, made of 32 line
 * segments. The outer tips lie about 100 units from the centre and the notches between them about
 * 72 units from it. The constructor and CreateObject assign the same position, frame and text
 * rectangle. CreateObject also adds the outline and then passes control to the base class. Clone
 * creates a fresh Sun through CloneInternal and CopyTo. Visitors reach the shape through VisitSun.
 */
using System;
using System.Drawing;

namespace EldeVel.Model.Autoshapes
{
	/// <summary>
	/// Used to store information about AbstractSun.
	/// </summary>
	public sealed class Sun : EldeVel.Model.Abstractions.FilledObject
	{
		#region Constructors

		/// <summary>
		/// Gives a new instance its placement before any outline exists. The text rectangle is a
		/// 110 by 110 square centred on the origin, while the outline added later spans -100 to 100
		/// on both axes.
		/// </summary>
		public Sun() : base ()
		{
			Position = new PointF( 0, 0 );
			Frame = new EldeVel.Model.Abstractions.AbstractRectangle( new PointF( 0, 0 ), new PointF( 200, 200 ) );
			TextRectangle = new EldeVel.Model.Abstractions.AbstractRectangle( new PointF( -55, -55 ), new PointF( 55, 55 ) );
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each segment starts where the previous one ended, and the last one ends back at
		/// (0,-100), so the 32 segments form one closed loop. Outer tips such as (0,-100) and
		/// (-38,-90) alternate with inner notches such as (-14,-72) and (-40,-60). Mirroring any
		/// point across either axis gives another point on the outline.
		/// </summary>
		public override void CreateObject()
		{
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 0, -100 ), new PointF( -14, -72 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -14, -72 ), new PointF( -38, -90 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -38, -90 ), new PointF( -40, -60 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -40, -60 ), new PointF( -69 , -69 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -69 , -69 ), new PointF( -60 , -40 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -60 , -40 ), new PointF( -90, -38 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -90, -38 ), new PointF( -70, -14 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -70, -14 ), new PointF( -100, 0 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -100, 0 ), new PointF( -70, 14 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -70, 14 ), new PointF( -90, 38 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -90, 38 ), new PointF( -60, 40 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -60, 40 ), new PointF( -69 , 69 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -69 , 69 ), new PointF( -40, 60 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -40, 60 ), new PointF( -38, 90 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -38, 90 ), new PointF( -14, 72 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( -14, 72 ), new PointF( 0, 100 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 0, 100 ), new PointF( 14, 72 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 14, 72 ), new PointF( 38, 90 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 38, 90 ), new PointF( 40, 60 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 40, 60 ), new PointF( 69 , 69 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 69 , 69 ), new PointF( 60 , 40 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 60 , 40 ), new PointF( 90, 38 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 90, 38 ), new PointF( 70, 14 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 70, 14 ), new PointF( 100, 0 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 100, 0 ), new PointF( 70, -14 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 70, -14 ), new PointF( 90, -38 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 90, -38 ), new PointF( 60, -40 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 60, -40 ), new PointF( 69 , -69 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 69 , -69 ), new PointF( 40, -60 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 40, -60 ), new PointF( 38, -90 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 38, -90 ), new PointF( 14, -72 ) ) );
			AddLine( new EldeVel.Model.Abstractions.AbstractLine( new PointF( 14, -72 ), new PointF( 0, -100 ) ) );
			// The constructor's values are assigned again after the lines are added, so
			// base.CreateObject runs with exactly this geometry, whatever was set since
			// construction.
			Position = new PointF( 0, 0 );
			Frame = new EldeVel.Model.Abstractions.AbstractRectangle( new PointF( 0, 0 ), new PointF( 200, 200 ) );
			TextRectangle = new EldeVel.Model.Abstractions.AbstractRectangle( new PointF( -55, -55 ), new PointF( 55, 55 ) );
			base.CreateObject();
		}

		/// <summary>
		/// The constructor supplies the defaults, and CopyTo is then given the new instance to fill
		/// from this one.
		/// </summary>
		protected override Object CloneInternal()
		{
			Sun newObject = new Sun();
			this.CopyTo(newObject);
			return newObject;
		}

		/// <summary>
		/// Hides the base Clone so callers get a Sun. The cast cannot fail because the class is
		/// sealed and its CloneInternal builds a Sun.
		/// </summary>
		public new Sun Clone()
		{
			return (Sun)CloneInternal();
		}

		#endregion

		#region IVisibleObject Members

		/// <summary>
		/// Hands the shape to the visitor's Sun-specific method, so each visitor chooses what to do
		/// with a sun.
		/// </summary>
		public override void VisitObject(EldeVel.Model.Visitors.IVisitor pVisitor)
		{
			pVisitor.VisitSun(this);
		}

		#endregion
	}
}
