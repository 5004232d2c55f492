/*
 * Declares what a visitor class must provide to handle each model type from the Abstractions,
 * Autoshapes and Drawn namespaces. Each method is named after the type it takes instead of
 * overloading one Visit name. The method called is therefore fixed by name at the call site, not
 * by overload resolution on an argument's static type. An implementer must give a body for every
 * member, even for types it ignores.
 */
using EldeVel.Model.Abstractions;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;


namespace EldeVel.Model.Visitors
{
	/// <summary>
	/// Double-dispatch visitor over drawn objects, autoshapes, pages and the document. There is one
	/// method per concrete or abstract model type.
	/// </summary>
	public interface IVisitor
	{
		/// <summary>
		/// Takes the interface type itself, so it can receive an object known only as
		/// IVisitorObject.
		/// </summary>
		void VisitIVisitorObject( IVisitorObject pObject );

		/// <summary>
		/// Abstract base types such as this one have their own entries beside their concrete
		/// subtypes, so one object may match several methods.
		/// </summary>
		void VisitAbstractObject( AbstractObject pObject );

		void VisitAbstractEllipse( AbstractEllipse pObject );

		void VisitAbstractLine( AbstractLine pObject );

		void VisitLink( Link pObject );

		void VisitAbstractRectangle( AbstractRectangle pObject );

		void VisitAbstractTextualObject( AbstractTextualObject pObject );

		void VisitShade( Shade pObject );

		void VisitBezierSpline2D( BezierSpline2D pObject );

		/// <summary>
		/// Document is handled by the same visitor as the drawn shapes, so one implementation can
		/// cover both.
		/// </summary>
		void VisitDocument( Document pObject );

		void VisitObjectWithProperties( ObjectWithProperties pObject );

		void VisitAbstractBLOBObject( AbstractBLOBObject pObject );

		void VisitAttachment( Attachment pObject );

		void VisitFlash( Flash pObject );

		void VisitImageObject( ImageObject pObject );

		void VisitVideo( Video pObject );

		void VisitEraser( Eraser pObject );

		void VisitFilledObject( FilledObject pObject );

		void VisitBraces( Braces pObject );

		void VisitBracketsWithRoundedCorners( BracketsWithRoundedCorners pObject );

		void VisitCircle( Circle pObject );

		void VisitCube( Cube pObject );

		void VisitCuttedSquare( CuttedSquare pObject );

		void VisitCylinder( Cylinder pObject );

		void VisitDoubleArrow( DoubleArrow pObject );

		void VisitHexagon( Hexagon pObject );

		void VisitIsoscelesTriangle( IsoscelesTriangle pObject );

		void VisitParallelogram( Parallelogram pObject );

		void VisitRectNote( RectNote pObject );

		void VisitRhomb( Rhomb pObject );

		void VisitRightTriangle( RightTriangle pObject );

		void VisitRoundBrackets( RoundBrackets pObject );

		void VisitRoundedSquare( RoundedSquare pObject );

		void VisitRoundNote( RoundNote pObject );

		void VisitSingleArrow( SingleArrow pObject );

		void VisitSquare( Square pObject );

		void VisitStar( Star pObject );

		void VisitSun( Sun pObject );

		void VisitTrapezium( Trapezium pObject );

		void VisitGroup( Group pObject );

		void VisitHighliter( Highliter pObject );

		void VisitLine( Line pObject );

		void VisitPage( Page pObject );

		void VisitPen( Pen pObject );

		void VisitBaseMarker( BaseMarker pObject );

		void VisitText( Text pObject );

		void VisitBaseObjectWithText( BaseObjectWithText pObject );

		void VisitBaseMediaObject( BaseMediaObject pObject );

		void VisitAbstractShade( AbstractShade pObject );

		void VisitAbstractLink( AbstractLink pObject );

		/// <summary>
		/// Adding a model type means adding a method here and a body in every implementing class,
		/// since the interface gives no default bodies.
		/// </summary>
		void VisitAbstractImage( AbstractImage pObject );
	}
}
