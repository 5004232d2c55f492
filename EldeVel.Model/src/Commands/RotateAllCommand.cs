/*
 * Rotates the current selection around the figure the mouse was pressed on, with a live preview
 * and an undo point. The constructor saves each object's angle and, for lines, both endpoints, and
 * clones the selection into m_VisibleObjects in the same order, so index i lines up with the saved
 * arrays. While the mouse is dragged, ProcessNewObjectOutline rotates the clones from the saved
 * values by the angle swept between the two points. Execute works out the same rotation into the
 * m_New arrays, FinalizeExecute copies them onto the originals, and the clones are then disposed.
 * Cancel and UninitializeNewObjectOutline give the selection back and take the clones off the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;



namespace EldeVel.Model.Commands
{


	/// <summary> </summary>
	internal sealed class RotateAllCommand : BasePageCommand
	{
		/// <summary>
		/// The pressed figure; its Position is the centre from which both drag points are measured
		/// as angles.
		/// </summary>
		private readonly ObjectWithProperties m_MainFigure;
		/// <summary>
		/// All arrays are indexed like m_OldObjects; the point arrays hold data only for lines with
		/// an AbstractLine and stay at (0,0) for other objects.
		/// </summary>
		private readonly float[] m_NewAngles;
		private readonly PointF[] m_NewPoints1;
		private readonly PointF[] m_NewPoints2;
		private readonly float[] m_OldAngles;
		private readonly List<ObjectWithProperties> m_OldObjects;
		private readonly PointF[] m_OldPoints1;
		private readonly PointF[] m_OldPoints2;
		private readonly List<ObjectWithProperties> m_VisibleObjects;



		/// <summary> </summary>
		public RotateAllCommand (Page pPage, Selection pSelection)
			: base (CommandName.RotateAll, pPage)
		{
			CurrentSelection = pSelection;

			// Copies the selection so later changes to the selection do not change the set of
			// objects this command rotates.
			m_OldObjects = new List<ObjectWithProperties>(pSelection);

			m_OldAngles = new float[m_OldObjects.Count];
			m_NewAngles = new float[m_OldObjects.Count];

			m_OldPoints1 = new PointF[m_OldObjects.Count];
			m_OldPoints2 = new PointF[m_OldObjects.Count];

			m_NewPoints1 = new PointF[m_OldObjects.Count];
			m_NewPoints2 = new PointF[m_OldObjects.Count];


			for (int i = 0; i < m_OldObjects.Count; ++ i)
			{
				// New values start as copies of the old ones until Execute overwrites them.
				m_OldAngles[i] = m_OldObjects[i].Angle;
				m_NewAngles[i] = m_OldObjects[i].Angle;

				var line = m_OldObjects[i] as Line;

				if (line != null  &&  line.AbstractLine != null)
				{
					m_OldPoints1[i].X = line.AbstractLine.Point1.X;
					m_OldPoints1[i].Y = line.AbstractLine.Point1.Y;

					m_OldPoints2[i].X = line.AbstractLine.Point2.X;
					m_OldPoints2[i].Y = line.AbstractLine.Point2.Y;

					m_NewPoints1[i].X = line.AbstractLine.Point1.X;
					m_NewPoints1[i].Y = line.AbstractLine.Point1.Y;

					m_NewPoints2[i].X = line.AbstractLine.Point2.X;
					m_NewPoints2[i].Y = line.AbstractLine.Point2.Y;
				}
			}


			// The rotation centre is required; with no pressed figure the constructor throws after
			// the arrays are built.
			m_MainFigure = pSelection.MousePressedFigure;
			if (m_MainFigure == null)
			{
				throw new ArgumentNullException();
			}


			// The clones serve as the on-screen preview, so the originals stay untouched until
			// FinalizeExecute.
			m_VisibleObjects  = new List<ObjectWithProperties>();
			foreach (var o in m_OldObjects) 
				m_VisibleObjects.Add(o.Clone());

			foreach (var v in m_VisibleObjects)
				v.RenewMediaRegion();


			// The bounds before rotation go into UpdateRegion; Execute later adds the bounds after
			// rotation, and UnionUpdateRectangles merges the two.
			var summaryBound = ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
			UpdateRegion.Add((RectangleF)summaryBound);
		}


		/// <summary> </summary>
		protected override void InitializeNewObjectOutline()
		{
			base.InitializeNewObjectOutline();

			var objs = new List<ObjectWithProperties>();
			foreach (ObjectWithProperties obj in m_VisibleObjects)
			{
				// Only non-media clones are shown as temporary objects; the preview also skips
				// media clones when it rotates.
				if ((obj is BaseMediaObject) == false)	// Do not rotate media objects
					objs.Add(obj);
			}

			ShowTempObjHideSelection(objs);
		}


		public override void Cancel()
		{
			// Hands the selection back from the preview clones to the originals before the base
			// class cancels.
			RestoreSelection(m_VisibleObjects, m_OldObjects);
			base.Cancel();
		}


		protected override void UninitializeNewObjectOutline()
		{
			// The clones are taken off the page's temporary objects before the base teardown runs.
			m_CurPage.RemoveTemporaryObjects(m_VisibleObjects);

			base.UninitializeNewObjectOutline();
		}


		public override bool CanExecute (PointF pPoint1, PointF pPoint2)
		{
			// Both lists are assigned in the constructor; after Execute the clone list is empty
			// but not null, so this still passes.
			return (base.CanExecute(pPoint1, pPoint2) && !(m_OldObjects == null) && !(m_VisibleObjects == null) && (m_CurPage != null));
		}


		/// <summary> </summary>
		public override void Execute (PointF pPoint1, PointF pPoint2)
		{
			PointF cPos = m_MainFigure.Position;

			//  calculate angle 1

			float angle1;

			// Angle of pPoint1 around cPos in degrees, with Y flipped so that up on screen counts
			// as positive. Atan only covers -90..90, so the branches below move the angle into the
			// right quadrant. Example with the centre at (0,0): (1,-1) gives atan(1)=45; (-1,-1)
			// gives -45, then 180-45=135; (-1,1) gives 45, then 180+45=225; (1,1) gives -45, then
			// 360-45=315. A point straight above or below divides by zero and gives 90 or -90.
			angle1 = (float)Math.Atan((cPos.Y - pPoint1.Y) / (pPoint1.X - m_MainFigure.Position.X));
			angle1 = MathHelper.RadiansToDegrees(angle1);

			if (pPoint1.X - m_MainFigure.Position.X < 0)  
			{
				if (m_MainFigure.Position.Y - pPoint1.Y > 0)  
				{
					angle1 = 180 - Math.Abs(angle1);
				}
			}

			if (pPoint1.X - m_MainFigure.Position.X < 0) 
			{
				if (m_MainFigure.Position.Y - pPoint1.Y < 0)  
				{
					angle1 = 180 + Math.Abs(angle1);
				}
			}

			if (pPoint1.X - m_MainFigure.Position.X > 0) 
			{
				if (m_MainFigure.Position.Y - pPoint1.Y < 0)  
				{
					angle1 = 360.0F - Math.Abs(angle1);
				}
			}


			//  calculate angle 2

			float angle2;

			// The same quadrant mapping, applied to pPoint2.
			angle2 = (float)Math.Atan((cPos.Y - pPoint2.Y) / (pPoint2.X - m_MainFigure.Position.X));
			angle2 = MathHelper.RadiansToDegrees(angle2);

			if (pPoint2.X - m_MainFigure.Position.X < 0)  
			{
				if (m_MainFigure.Position.Y - pPoint2.Y > 0)  
				{
					angle2 = 180 - Math.Abs(angle2);
				}
			}

			if (pPoint2.X - m_MainFigure.Position.X < 0) 
			{
				if (m_MainFigure.Position.Y - pPoint2.Y < 0)  
				{
					angle2 = 180 + Math.Abs(angle2);
				}
			}

			if (pPoint2.X - m_MainFigure.Position.X > 0) 
			{
				if (m_MainFigure.Position.Y - pPoint2.Y < 0)  
				{
					angle2 = 360.0F - Math.Abs(angle2);
				}
			}


			for (int i = 0; i < m_OldObjects.Count; ++i)
			{
				// The rotation is the start angle minus the end angle. Example: pPoint1 at 45 and
				// pPoint2 at 135 give -90, so an object at 10 degrees gets -80; the result is not
				// wrapped into 0..360.
				m_NewAngles[i] = m_OldAngles[i] + angle1 - angle2;
				var line = m_OldObjects[i] as Line;

				if (line != null  &&  line.AbstractLine != null)
				{
					// Lines turn about their own midpoint, not about m_MainFigure. Example:
					// endpoints (0,0) and (2,0) have midpoint (1,0) and offsets (-1,0) and (1,0);
					// a 90-degree turn maps these to (0,-1) and (0,1), which gives (1,-1) and
					// (1,1).
					var transform = new Matrix();
					transform.Reset();
					transform.Rotate(angle1 - angle2, MatrixOrder.Append);
					var points = new PointF[2];

					float xCenter = (m_OldPoints1[i].X + m_OldPoints2[i].X) / 2.0F;
					float yCenter = (m_OldPoints1[i].Y + m_OldPoints2[i].Y) / 2.0F;

					points[0].X = m_OldPoints1[i].X - xCenter;
					points[0].Y = m_OldPoints1[i].Y - yCenter;
					points[1].X = m_OldPoints2[i].X - xCenter;
					points[1].Y = m_OldPoints2[i].Y - yCenter;

					transform.TransformPoints(points);
					// The Matrix wraps a GDI+ object, so it is disposed as soon as the points are
					// transformed.
					transform.Dispose();

					m_NewPoints1[i] = new PointF(points[0].X + xCenter, points[0].Y + yCenter);
					m_NewPoints2[i] = new PointF(points[1].X + xCenter, points[1].Y + yCenter);
				}
			}

			// The new geometry goes onto the originals before base.Execute and before the bounds
			// are measured again, so the second UpdateRegion entry covers the rotated objects.
			FinalizeExecute(null);

			base.Execute(pPoint1, pPoint2);


			// update rectangle
			var rectSelect = ObjectWithProperties.GetSelectionBoundFor(m_OldObjects);
			UpdateRegion.Add((RectangleF)rectSelect);

			UnionUpdateRectangles();


			var objsTemp = new List<ObjectWithProperties>();
			// The preview clones are flattened and disposed, and the list is emptied, so a later
			// preview pass has nothing to move.
			Utility.GetUngroupedObjects(m_VisibleObjects, objsTemp, true);
			foreach (ObjectWithProperties obj in objsTemp)
				obj.Dispose();

			m_VisibleObjects.Clear();

			// A collection is forced after the clones are disposed; the committed undo point is
			// registered only after all of this.
			GC.Collect();


			// register cpmmand in undo/redo stack
			m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
		}


		/// <summary> </summary>
		protected override void ProcessNewObjectOutline (IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
		{
			// The originals are taken out of the selection while the clones stand in for them on
			// screen.
			ExcludeFromSelection(m_OldObjects);

			float angle1;

			PointF cPos = m_MainFigure.Position;

			//  calculate angle 1

			angle1 = (float)Math.Atan((cPos.Y - pPoint1.Y) / (pPoint1.X - m_MainFigure.Position.X));
			angle1 = MathHelper.RadiansToDegrees(angle1);

			if (pPoint1.X - m_MainFigure.Position.X < 0)  
			{
				if (m_MainFigure.Position.Y - pPoint1.Y > 0)  
				{
					angle1 = 180 - Math.Abs(angle1);
				}
			}

			if (pPoint1.X - m_MainFigure.Position.X < 0) 
			{
				if (m_MainFigure.Position.Y - pPoint1.Y < 0)  
				{
					angle1 = 180 + Math.Abs(angle1);
				}
			}

			if (pPoint1.X - m_MainFigure.Position.X > 0) 
			{
				if (m_MainFigure.Position.Y - pPoint1.Y < 0)  
				{
					angle1 = 360.0F - Math.Abs(angle1);
				}
			}


			//  calculate angle 2

			float angle2;

			angle2 = (float)Math.Atan((cPos.Y - pPoint2.Y) / (pPoint2.X - m_MainFigure.Position.X));
			angle2 = MathHelper.RadiansToDegrees(angle2);

			if (pPoint2.X - m_MainFigure.Position.X < 0)  
			{
				if (m_MainFigure.Position.Y - pPoint2.Y > 0)  
				{
					angle2 = 180 - Math.Abs(angle2);
				}
			}

			if (pPoint2.X - m_MainFigure.Position.X < 0) 
			{
				if (m_MainFigure.Position.Y - pPoint2.Y < 0)  
				{
					angle2 = 180 + Math.Abs(angle2);
				}
			}

			if (pPoint2.X - m_MainFigure.Position.X > 0) 
			{
				if (m_MainFigure.Position.Y - pPoint2.Y < 0)  
				{
					angle2 = 360.0F - Math.Abs(angle2);
				}
			}


			// Each pass starts from the saved values (m_OldAngles and m_OldPoints), not from the
			// clone's current state, so repeated mouse moves do not add up; index i fits both
			// because the clones were made in order.
			for (int i = 0; i < m_VisibleObjects.Count; ++i)
			{
				var objWithProp = m_VisibleObjects[i];

				if ((objWithProp is BaseMediaObject ) == true)	// Do not rotate media objects
					continue;

				var line = objWithProp as Line;

				if (line != null)
				{
					if (line.AbstractLine != null)
					{
						var transform = new Matrix();
						transform.Reset();
						transform.Rotate(angle1 - angle2, MatrixOrder.Append);
						var points = new PointF[2];

						float xCenter = (m_OldPoints1[i].X + m_OldPoints2[i].X) / 2.0F;
						float yCenter = (m_OldPoints1[i].Y + m_OldPoints2[i].Y) / 2.0F;

						points[0].X = m_OldPoints1[i].X - xCenter;
						points[0].Y = m_OldPoints1[i].Y - yCenter;
						points[1].X = m_OldPoints2[i].X - xCenter;
						points[1].Y = m_OldPoints2[i].Y - yCenter;

						transform.TransformPoints(points);
						transform.Dispose();

						line.AbstractLine.Point1 = new PointF(points[0].X + xCenter, points[0].Y + yCenter);
						line.AbstractLine.Point2 = new PointF(points[1].X + xCenter, points[1].Y + yCenter);
					}
				}
				else if ((objWithProp.LockMode == LockMode.Locked) || 
						 (objWithProp.LockMode == LockMode.PicturesLocked))
				{
					// A clone that is not a line gets a new angle only when its LockMode is Locked
					// or PicturesLocked; any other object keeps its angle.
					objWithProp.Angle = m_OldAngles[i] + (angle1 - angle2);
				}
			}

			// Only the rotated clones' combined bounds are redrawn.
			pEngine.InvalidateRegion(pView,
									 m_CurPage, 
									 ObjectWithProperties.GetSelectionBoundFor(m_VisibleObjects));
		}


		public void FinalizeExecute (IView pView)
		{
			// apply rotate to old objects
			for (int i = 0; i < m_OldObjects.Count; ++i)
			{
				var objWithProp = m_OldObjects[i];

				// Here only Video and Flash are skipped, while the preview skips every
				// BaseMediaObject.
				if ((objWithProp is Video) || (objWithProp is Flash) )	// Do not rotate media objects
					continue;

				var line = objWithProp as Line;

				if (line != null)
				{
					if (line.AbstractLine != null)
					{
						line.AbstractLine.Point1 = new PointF(m_NewPoints1[i].X, m_NewPoints1[i].Y);
						line.AbstractLine.Point2 = new PointF(m_NewPoints2[i].X, m_NewPoints2[i].Y);
					}
				}
				else if ((objWithProp.LockMode == LockMode.Locked) || 
						 (objWithProp.LockMode == LockMode.PicturesLocked))
				{
					objWithProp.Angle = m_NewAngles[i];
				}
			}

			// The selection goes back to the originals once their new geometry is set.
			RestoreSelection(m_OldObjects);
		}



		/// <summary>
		/// Collapses UpdateRegion into one bounding rectangle and returns at once when it is empty.
		/// Example: (0,0,10,10) and (5,5,10,10) become (0,0,15,15).
		/// </summary>
		private void UnionUpdateRectangles ()
		{
			if (UpdateRegion.Count == 0)
				return;

			var rect = UpdateRegion[0];

			for (int i = 1; i < UpdateRegion.Count; ++ i)
				rect = RectangleF.Union(rect, UpdateRegion[i]);

			UpdateRegion.Clear();
			UpdateRegion.Add(rect);
		}
	}
}
