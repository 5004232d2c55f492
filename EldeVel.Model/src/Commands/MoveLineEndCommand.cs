namespace EldeVel.Model.Commands
{
	using System.Drawing;

	using EldeVel.Model.Drawn;
	using EldeVel.Utility;


	/// <summary>
	/// Command for change end line's position.
	/// </summary>
	internal sealed class MoveLineEndCommand : BaseMoveLinePartCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MoveLineEndCommand"/> class.
		/// </summary>
		/// <param name="pParent">
		/// The parent.
		/// </param>
		/// <param name="pLine">
		/// The line.
		/// </param>
		/// <param name="pStyle">
		/// The style.
		/// </param>
		public MoveLineEndCommand(Page pParent, Line pLine, CommandStyle pStyle)
			: base(CommandName.MoveLineEnd, pParent, pLine, pStyle)
		{
			// Old and new points both start at the current end point, so an unmoved drag leaves
			// the line as it was.
			OldPoint = Aline.Point2;
			NewPoint = Aline.Point2;
		}

		/// <summary>
		/// The assign point for line.
		/// </summary>
		/// <param name="pNewPoint">
		/// The new point.
		/// </param>
		protected override void AssignPointForLine(PointF pNewPoint)
		{
			// Only the end point moves; the start point stays put and serves as the fixed anchor.
			Aline.Point2 = pNewPoint;
		}

		/// <summary>
		/// The assign point for temporary line.
		/// </summary>
		/// <param name="pNewPoint">
		/// The new point.
		/// </param>
		protected override void AssignPointForTempLine(PointF pNewPoint)
		{
			TempLine.Point2 = pNewPoint;
		}

		/// <summary>
		/// The get static point.
		/// </summary>
		/// <returns>
		/// The <see cref="PointF"/>.
		/// </returns>
		protected override PointF GetStaticPoint()
		{
			// The start point is the static one while the end point is dragged.
			return Aline.Point1;
		}
	}
}
