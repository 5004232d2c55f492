namespace EldeVel.Model.Commands
{
	using System.Collections.Generic;
	using System.Drawing;

	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Drawn;
	using EldeVel.Utility;


	/// <summary>
	/// Command for flip object vertical.
	/// </summary>
	internal sealed class FlipVerticalCommand : BasePageCommand
	{
		/// <summary>
		/// The _new scale x.
		/// </summary>
		private readonly float[] _newScaleX;

		/// <summary>
		/// The _new scale y.
		/// </summary>
		private readonly float[] _newScaleY;

		/// <summary>
		/// The _objects.
		/// </summary>
		private readonly List<ObjectWithProperties> _objects;

		/// <summary>
		/// The _old scale x.
		/// </summary>
		private readonly float[] _oldScaleX;

		/// <summary>
		/// The _old scale y.
		/// </summary>
		private readonly float[] _oldScaleY;

		/// <summary>
		/// Initializes a new instance of the <see cref="FlipVerticalCommand"/> class.
		/// </summary>
		/// <param name="pPage">
		/// The parent.
		/// </param>
		/// <param name="pSelection">
		/// The selection.
		/// </param>
		public FlipVerticalCommand(Page pPage, Selection pSelection)
			: base(CommandName.FlipVertical, pPage)
		{
			_objects = new List<ObjectWithProperties>();
			foreach (ObjectWithProperties obj in pSelection)
			{
				// Media objects are left out, so they are never flipped.
				if (obj is BaseMediaObject)
				{
					continue;
				}

				_objects.Add(obj);
			}

			_oldScaleX = new float[_objects.Count];
			_oldScaleY = new float[_objects.Count];
			_newScaleX = new float[_objects.Count];
			_newScaleY = new float[_objects.Count];

			for (int i = 0; i < _objects.Count; i++)
			{
				ObjectWithProperties obj = _objects[i];
				if (obj != null)
				{
					_oldScaleX[i] = obj.Scale.X;
					_oldScaleY[i] = obj.Scale.Y;
					_newScaleX[i] = obj.Scale.X;
					// A vertical flip negates only the Y scale; the X scale is kept.
					_newScaleY[i] = -obj.Scale.Y;
				}
			}

			var boundingBox = ObjectWithProperties.GetSelectionBoundFor(_objects);
			UpdateRegion.Add(boundingBox);
			// The undo point is created here with the old scales captured, before Execute changes
			// anything.
			m_CurPage.UndoRedoStack.CreateUndoPoint(this);
		}

		/// <summary>
		/// The can execute.
		/// </summary>
		/// <param name="pPoint1">
		/// The point 1.
		/// </param>
		/// <param name="pPoint2">
		/// The point 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public override bool CanExecute(PointF pPoint1, PointF pPoint2)
		{
			// The command cannot run when every selected object was a media object and the list is
			// empty.
			return base.CanExecute(pPoint1, pPoint2) && m_CurPage != null && _objects.Count > 0;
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
			for (int i = 0; i < _objects.Count; i++)
			{
				ObjectWithProperties obj = _objects[i];
				// Lines are flipped by swapping the Y values of their end points, not by scaling.
				// The stored scale arrays are not used for them.
				if (obj is Line)
				{
					AbstractLine aline = ((Line)obj).AbstractLine;

					if (aline != null)
					{
						float coord2Y;

						coord2Y = aline.Point1.Y;
						aline.Point1 = new PointF(aline.Point1.X, aline.Point2.Y);
						aline.Point2 = new PointF(aline.Point2.X, coord2Y);
					}
				}
				else
				{
					obj.FlippedV = !obj.FlippedV;
					// The scale is set from the precomputed value rather than negated again, so
					// running this twice gives the same scale.
					obj.Scale = new PointF(_newScaleX[i], _newScaleY[i]);

					// update all direction keys for child objects
					if (obj is Group)
					{
						((Group)obj).RotateChildren();
					}
				}
			}

			m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
		}
	}
}
