/*
 * Base for page commands that drag one endpoint of a line; subclasses choose the endpoint through
 * GetStaticPoint and the two Assign methods. The constructor builds a preview line on a temporary
 * AbstractLine seeded from the real line's points, or cancels itself when the line has no
 * geometry. While dragging, ProcessNewObjectOutline moves the preview. Execute applies the drag to
 * the real line through FinalizeExecute, merges the old and new bounds into one update region and
 * records an undo point. With CommandStyle.FixedAngle the new point is snapped to 15-degree steps
 * around the static point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
	internal abstract class BaseMoveLinePartCommand : BasePageCommand
	{
		/// <summary>
		/// Aline is the real line's geometry and is changed on Execute; TempLine is only the
		/// preview shown through m_VisibleLine.
		/// </summary>
		protected readonly AbstractLine Aline;
		readonly Line m_Line;
		readonly CommandStyle m_Style;
		readonly Line m_VisibleLine;
		protected readonly AbstractLine TempLine;
		protected PointF NewPoint;
		protected PointF OldPoint;
		protected abstract void AssignPointForLine(PointF pNewPoint);

		protected abstract void AssignPointForTempLine(PointF pNewPoint);

		protected abstract PointF GetStaticPoint();

		protected BaseMoveLinePartCommand(CommandName pCommandName, Page pParent, Line pLine, CommandStyle pStyle)
			: base(pCommandName, pParent)
		{
			m_Line = pLine;
			m_VisibleLine = new Line();
			// The preview gets a cloned property set, so it looks like the original without
			// sharing its property object.
			m_VisibleLine.Properties = m_Line.Properties.Clone();
			TempLine = new AbstractLine(PointF.Empty, PointF.Empty);
			m_VisibleLine.AbstractLine = TempLine;
			Aline = m_Line.AbstractLine;
			if (Aline != null)
			{
				TempLine.Point1 = Aline.Point1;
				TempLine.Point2 = Aline.Point2;
			}
			else
			{
				// With no geometry the command cancels, and CanExecute also returns false because
				// Aline is null.
				Cancel();
			}
			m_Style = pStyle;
			// Bounds before the move are queued so the old position gets repainted.
			AbstractRectangle rect = m_Line.GetSelectionBounds();
			UpdateRegion.Add(rect);
		}

		protected override void InitializeNewObjectOutline()
		{
			m_CurPage.AddTemporaryObjects(m_VisibleLine);
			base.InitializeNewObjectOutline();
		}

		protected override void UninitializeNewObjectOutline()
		{
			m_CurPage.RemoveTemporaryObjects(m_VisibleLine);
			base.UninitializeNewObjectOutline();
		}

		#region ICommand Members

		public override bool CanExecute(PointF pPoint1, PointF pPoint2)
		{
			return base.CanExecute(pPoint1, pPoint2) && m_CurPage != null && m_Line != null && Aline != null;
		}

		public override void Execute(PointF pPoint1, PointF pPoint2)
		{
			GetStaticPoint();
			// The preview is taken off the page before the real line is changed.
			m_CurPage.RemoveTemporaryObjects(m_VisibleLine);
			// NewPoint is OldPoint shifted by the drag; OldPoint (10,10) dragged from (0,0) to
			// (5,-3) gives (15,7).
			NewPoint = new PointF(pPoint2.X - pPoint1.X + OldPoint.X, pPoint2.Y - pPoint1.Y + OldPoint.Y);
			if (m_Style == CommandStyle.FixedAngle)
			{
				NewPoint = CorrectByFixedAngle(NewPoint);
			}
			FinalizeExecute(null);
			// Bounds after the move are added, then merged with the earlier ones into a single
			// rectangle.
			AbstractRectangle rect = m_Line.GetSelectionBounds();
			UpdateRegion.Add(rect);
			UnionUpdateRectangles();

			// The undo point is created only after the line has changed.
			m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
		}

		PointF CorrectByFixedAngle(PointF newPoint)
		{
			PointF staticPoint = GetStaticPoint();

			// The reference direction is horizontal, from the static point toward OldPoint's X.
			PointF deltaOld = new PointF(OldPoint.X - staticPoint.X, 0);

			PointF deltaNew = new PointF(newPoint.X - staticPoint.X, newPoint.Y - staticPoint.Y);

			const float CHECK_VALUE = 15;

			float deltaAngle = MathHelper.CalculateAngleDeg(deltaOld, deltaNew);

			int newAngleCount;
			// The angle is rounded to the nearest multiple of 15. For example, 37° leaves
			// remainder 7 ≤ 7.5, giving 30° and a correction of 7; 38° leaves 8, giving 45° and a
			// correction of -7.
			if (deltaAngle % CHECK_VALUE <= CHECK_VALUE / 2)
			{
				newAngleCount = (int)(deltaAngle / CHECK_VALUE);
			}
			else
			{
				newAngleCount = (int)(deltaAngle / CHECK_VALUE) + 1;
			}

			float newAngle = CHECK_VALUE * newAngleCount;
			float angle = deltaAngle - newAngle;
			// The correction's sign flips for a point below the static point and again when the
			// reference points right; this sets the direction of rotation.
			if (deltaNew.Y < 0)
			{
				angle *= -1;
			}
			if (deltaOld.X > 0)
			{
				angle *= -1;
			}

			PointF[] points = new[] { newPoint };
			using (var matr = new Matrix())
			{
				// Rotating about the static point keeps the segment length and changes only its
				// direction.
				matr.RotateAt(angle, staticPoint, MatrixOrder.Append);
				matr.TransformPoints(points);
			}
			return points[0];
		}

		#endregion

		protected override void ProcessNewObjectOutline(EldeVel.Model.Interface.IView pView, EldeVel.Model.Interface.IEngine pEngine, PointF pPoint1, PointF pPoint2)
		{
			PointF newPoint = new PointF(pPoint2.X - pPoint1.X + OldPoint.X, pPoint2.Y - pPoint1.Y + OldPoint.Y);
			if (m_Style == CommandStyle.FixedAngle)
			{
				newPoint = CorrectByFixedAngle(newPoint);
			}
			AssignPointForTempLine(newPoint);
			// Only the preview's bounds are invalidated during the drag.
			pEngine.InvalidateRegion(pView, m_CurPage, m_VisibleLine.GetSelectionBounds());
		}

		public void FinalizeExecute(IView pView)
		{
			if (Aline != null)
			{
				AssignPointForLine(NewPoint);
			}
		}

		void UnionUpdateRectangles()
		{
			// With nothing queued there is nothing to merge. Otherwise all rectangles fold into
			// one bounding box, e.g. (0,0,10,10) and (20,0,5,5) become (0,0,25,10).
			if (UpdateRegion.Count == 0) return;
			RectangleF unionRect = UpdateRegion[0];
			for (int i = 1; i < UpdateRegion.Count; i++)
			{
				unionRect = RectangleF.Union(unionRect, UpdateRegion[i]);
			}
			UpdateRegion.Clear();
			UpdateRegion.Add(unionRect);
		}
	}
}
