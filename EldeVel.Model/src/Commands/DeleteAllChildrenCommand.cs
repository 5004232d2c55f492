/*
 * Clears a page of its unlocked objects as one undoable step and handles the memory of the objects
 * held in m_children. Execute calls AddAllObjectsToRemoveList on the active view's animation
 * timer, has the eraser controller erase the page's unlocked objects, and records a committed undo
 * point. FreeMemory and RestoreMemory do nothing until Execute has run, and they use m_packed so
 * that images are packed or unpacked only once between calls. Dispose flattens each held child and
 * disposes every part.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.EraserController;
using EldeVel.Model.Interface;
using EldeVel.Utility; 



namespace EldeVel.Model.Commands
{
	/// <summary> </summary>
	public sealed class DeleteAllChildrenCommand : BasePageCommand
	{
		private readonly IController		m_controller;
		private readonly List<ObjectWithProperties> m_children;

		// If command was executed
		private bool m_executed;

		// Undo redo flags
		private bool m_packed;


		/// <summary> </summary>
		public DeleteAllChildrenCommand (IController controller, Page pParent)
			: base (CommandName.DeleteChild, pParent)
		{
			m_controller = controller;
			m_children = new List<ObjectWithProperties>();
		}


		/// <summary> </summary>
		public override bool CanExecute (PointF pPoint1, PointF pPoint2)
		{
			// True only when the base check passes, a page is set, and that page holds plain
			// objects or animated objects; an empty page gives false.
			return (base.CanExecute(pPoint1, pPoint2) && 
					(m_CurPage != null) && 
					((m_CurPage.Count > 0) || (m_CurPage.AnimatedObjectsCount > 0))
				   );
		}



		/// <summary> </summary>
		public override void Dispose ()
		{
			foreach (var child in m_children)
			{
				// Each child is wrapped in its own one-item list so GetUngroupedObjects flattens
				// its groups into the parts that are disposed one by one.
				var list =  new List<ObjectWithProperties>{child}; 
				var ungrouped = new List<ObjectWithProperties>();
				Utility.GetUngroupedObjects(list, ungrouped, true, true);

				foreach (var obj in ungrouped)
				{
					// Video parts release their control through DisposeControl before the general
					// Dispose call.
					if (obj is Video)
					{
						(obj as Video).DisposeControl();
					}
					obj.Dispose();
				}
			}
		}



		/// <summary> </summary>
		public override void Execute (PointF pPoint1, PointF pPoint2)
		{
			// The animation timer is told before the eraser runs, so both happen before the undo
			// point is created.
			m_controller.ActiveView.AnimationTimer.AddAllObjectsToRemoveList();

			var eraser = EraserController.EraserController.GetController;
			eraser.EraseAllUnlockedObjects(m_CurPage);

			// FreeMemory and RestoreMemory check this flag and do nothing before Execute.
			m_executed = true;

			// register cpmmand in undo/redo stack
			m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
		}



		/// <summary> </summary>
		public override void FreeMemory()
		{
			if (m_executed == true)
			{
				if (m_packed == false)
				{
					// Set when at least one image was packed. A full collection is forced only in
					// that case.
					bool removeFlag = false;

					// Find image object and remove its pixels to free memory.
					var ungroupedObjects = new List<ObjectWithProperties>();
					Utility.GetUngroupedObjects(m_children, ungroupedObjects, true);
					foreach (var v in ungroupedObjects)
					{
						var pImage = v as ImageObject;

						if (pImage != null) 
						{
							pImage.Pack(); 
							removeFlag = true;
						}
					}

					// Set even when no image was found, so a second FreeMemory call skips the scan
					// until RestoreMemory clears the flag.
					m_packed = true;


					if (removeFlag == true)
						System.GC.Collect();
				} 
			}
		}


		/// <summary> </summary>
		public override void RestoreMemory()
		{
			if (m_executed == true)
			{
				if (m_packed == true)
				{
					// Find image object and reload pixels.
					var ungroupedObjects = new List<ObjectWithProperties>();
					Utility.GetUngroupedObjects(m_children, ungroupedObjects, true);
					foreach (var v in ungroupedObjects)
					{
						var pImage = v as ImageObject;

						if (pImage != null) 
							pImage.Unpack(); 
					}

					// Cleared after unpacking, so the next FreeMemory call packs the images again.
					m_packed = false;
				} 
			}
		}

	}
}
