/*
 * Creates a line on a page from two points. The constructor gives the created Line an empty
 * AbstractLine. ProcessNewObjectOutline sets that line's endpoints from the current points and
 * invalidates its bounds in a view. Execute adjusts very short or zero-length input, sets the
 * final endpoints, adds the line on top of the page and records an undo point. In rubberband style
 * both methods snap the direction to a multiple of 15 degrees and keep the distance between the
 * points.
 */
namespace EldeVel.Model.Commands
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Drawn;
	using EldeVel.Model.Factory;
	using EldeVel.Model.Interface;
	using EldeVel.Utility;


	/// <summary>
	/// Command for create line.
	/// </summary>
	internal sealed class CreateLineCommand : BaseCreateObjectCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CreateLineCommand"/> class.
		/// </summary>
		/// <param name="pParent">
		/// The parent.
		/// </param>
		/// <param name="pFactory">
		/// The factory.
		/// </param>
		/// <param name="pStyle">
		/// The style.
		/// </param>
		public CreateLineCommand(Page pParent, CreationFactory pFactory, CommandStyle pStyle)
			: base(CommandName.CreateLine, pParent, pFactory, pStyle)
		{
			((Line)CreatedObject).AbstractLine = new AbstractLine();
		}

		/// <summary>
		/// The execute.
		/// </summary>
		/// <param name="pPoint1">
		/// The point 1.
		/// </param>
		/// <param name="pPoint2">
		/// The point 2.
		/// </param>
		public override void Execute(PointF pPoint1, PointF pPoint2)
		{
			base.Execute(pPoint1, pPoint2);
			var point1X = pPoint1.X;
			var point1Y = pPoint1.Y;
			var point2X = pPoint2.X;
			var point2Y = pPoint2.Y;
			// A drag shorter than 10 on both axes, but not zero, moves the end 10 to the right of
			// the start and keeps its Y, so (0,0) to (3,4) becomes (0,0) to (10,4).
			if ((Math.Abs(point2X - point1X) > 0 && Math.Abs(point2X - point1X) < 10 &&
				  Math.Abs(point2Y - point1Y) < 10) ||
				 (Math.Abs(point2Y - point1Y) > 0 && Math.Abs(point2Y - point1Y) < 10 &&
				  Math.Abs(point2X - point1X) < 10))
			{
				point2X = point1X + 10;
			}

			// A click without movement becomes a 200-wide horizontal line, running from 100 left
			// to 100 right of the click.
			if (Math.Abs(point2X - point1X) == 0 && Math.Abs(point2Y - point1Y) == 0)
			{
				point1X -= 100;
				point2X += 100;
			}

			if (Parent != null && CreatedObject != null)
			{
				if (point1X == point2X && point1Y == point2Y)
				{
					((Line)CreatedObject).AbstractLine.Point1 = new PointF(point1X - 100, point1Y);
					((Line)CreatedObject).AbstractLine.Point2 = new PointF(point1X + 100, point1Y);
					Parent.Add(CreatedObject); // add at top of z order
				}
				else
				{
					((Line)CreatedObject).AbstractLine.Point1 = new PointF(point1X, point1Y);
					if (Style == CommandStyle.Rubberband)
					{
						float rpoint2X = point2X;
						float rpoint2Y = point2Y;
						// Y is taken as start minus end so that upward drags give positive angles.
						// Atan only covers -90 to 90, and the checks below move the other
						// quadrants into 0 to 360; for example, a drag 3 left and 4 up gives
						// -53.13, which becomes 126.87.
						var ang = (float)Math.Atan((point1Y - rpoint2Y) / (rpoint2X - point1X));
						ang = MathHelper.RadiansToDegrees(ang);

						if ((rpoint2X - point1X) < 0 && (point1Y - rpoint2Y) >= 0)
						{
							ang = 180 - Math.Abs(ang);
						}

						if ((rpoint2X - point1X) < 0 && (point1Y - rpoint2Y) < 0)
						{
							ang = 180 + Math.Abs(ang);
						}

						if ((rpoint2X - point1X) > 0 && (point1Y - rpoint2Y) < 0)
						{
							ang = 360 - Math.Abs(ang);
						}

						// Rounds to the nearest 15 degrees, with a remainder of exactly 7.5
						// rounding down: 126.87 has remainder 6.87 and becomes 120, while 130 has
						// remainder 10 and becomes 135.
						if (ang % 15 <= 7.5)
						{
							ang = (int)(ang / 15) * 15;
						}
						else
						{
							ang = (int)(ang / 15f + 0.5f) * 15;
						}

						// Places a point straight to the right of the start at the drag's length,
						// which is 5 for a drag 3 left and 4 up.
						var pts =
							new[]
								{
									new PointF(
										point1X + (float)Math.Sqrt(((point1Y - rpoint2Y) * (point1Y - rpoint2Y)) + ((point1X - rpoint2X) * (point1X - rpoint2X))),
										point1Y)
								};
						var matrix = new Matrix();
						// Rotating by the negated angle around the start turns that point to the
						// snapped direction on the y-down page: at 120 degrees and length 5 it
						// lands about 2.5 left of and 4.33 above the start.
						matrix.RotateAt(-ang, new PointF(point1X, point1Y), MatrixOrder.Append);
						matrix.TransformPoints(pts);
						matrix.Dispose();
						((Line)CreatedObject).AbstractLine.Point2 = new PointF(pts[0].X, pts[0].Y);
					}
					else
					{
						((Line)CreatedObject).AbstractLine.Point2 = new PointF(point2X, point2Y);
					}

					Parent.Add(CreatedObject); // add at top of z order
				}
			}

			m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
		}

		/// <summary>
		/// The process new object outline.
		/// </summary>
		/// <param name="pView">
		/// The view.
		/// </param>
		/// <param name="pEngine">
		/// The engine.
		/// </param>
		/// <param name="pPoint1">
		/// The point 1.
		/// </param>
		/// <param name="pPoint2">
		/// The point 2.
		/// </param>
		protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
		{
			if (CreatedObject != null)
			{
				((Line)CreatedObject).AbstractLine.Point1 = new PointF(pPoint1.X, pPoint1.Y);
				// The preview uses the same 15-degree snapping as Execute but not its
				// minimum-length adjustments, so the preview can be shorter than the committed
				// line.
				if (Style == CommandStyle.Rubberband)
				{
					float rpoint2X = pPoint2.X;
					float rpoint2Y = pPoint2.Y;
					var ang = (float)Math.Atan((pPoint1.Y - rpoint2Y) / (rpoint2X - pPoint1.X));
					ang = MathHelper.RadiansToDegrees(ang);

					if ((rpoint2X - pPoint1.X) < 0 && (pPoint1.Y - rpoint2Y) >= 0)
					{
						ang = 180 - Math.Abs(ang);
					}

					if ((rpoint2X - pPoint1.X) < 0 && (pPoint1.Y - rpoint2Y) < 0)
					{
						ang = 180 + Math.Abs(ang);
					}

					if ((rpoint2X - pPoint1.X) > 0 && (pPoint1.Y - rpoint2Y) < 0)
					{
						ang = 360 - Math.Abs(ang);
					}

					if (ang % 15 <= 7.5)
					{
						ang = (int)(ang / 15) * 15;
					}
					else
					{
						ang = (int)(ang / 15f + 0.5f) * 15;
					}

					var pts =
						new[]
							{
								new PointF(pPoint1.X + (float)Math.Sqrt(((pPoint1.Y - rpoint2Y) * (pPoint1.Y - rpoint2Y)) + ((pPoint1.X - rpoint2X) * (pPoint1.X - rpoint2X))), pPoint1.Y)
							};
					var matrix = new Matrix();
					matrix.RotateAt(-ang, new PointF(pPoint1.X, pPoint1.Y), MatrixOrder.Append);
					matrix.TransformPoints(pts);
					matrix.Dispose();
					((Line)CreatedObject).AbstractLine.Point2 = new PointF(pts[0].X, pts[0].Y);
				}
				else
				{
					((Line)CreatedObject).AbstractLine.Point2 = new PointF(pPoint2.X, pPoint2.Y);
				}

				// Invalidates the line's new selection bounds so the view redraws the preview.
				pEngine.InvalidateRegion(pView, Parent, CreatedObject.GetSelectionBounds());
			}
		}
	}
}
