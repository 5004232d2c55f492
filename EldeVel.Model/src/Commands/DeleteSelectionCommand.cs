/*
 * Deletes a selection from a page as an undoable command. The constructor records the selection
 * and a snapshot of the page's objects. Execute removes the selection, records the page again and
 * then creates an undo point. FreeMemory and RestoreMemory pack and unpack the images held by the
 * deleted objects, and Dispose releases the deleted objects themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
	/// <summary>
	/// Deletes objects in format of a selection from a page.
	/// </summary>
	[Serializable]
	internal sealed class DeleteSelectionCommand : BasePageCommand
	{
		/// <summary>
		/// The before-snapshot and the update region are taken here, so they reflect the page at
		/// construction rather than at Execute.
		/// </summary>
		public DeleteSelectionCommand( Page pPage, Selection pSelection )
            : base(CommandName.DeleteSelection, pPage)
		{
            m_Objects = new List<ObjectWithProperties>(pSelection);
            m_OldObjects = new List<ObjectWithProperties>();
			foreach( ObjectWithProperties obj in pPage )
			{
				m_OldObjects.Add( obj );
			}
			var rect = ObjectWithProperties.GetSelectionBoundFor( m_Objects );
			UpdateRegion.Add( (RectangleF)rect );
		}
		public override bool CanExecute( PointF pPoint1, PointF pPoint2 )
		{
			return base.CanExecute(pPoint1,pPoint2) && m_Objects.Count > 0 && m_CurPage != null;
		}
		/// <summary>
		/// Disposes the deleted objects, including children of groups, and video
		/// controls before their objects.
		/// </summary>
		public override void Dispose()
		{
			foreach( ObjectWithProperties obj in m_Objects )
			{
				var topLevelObjects = new List<ObjectWithProperties>();
				var lowLevelObjects = new List<ObjectWithProperties>();

                topLevelObjects.Add(obj);
				// A fresh pair of lists for each deleted object keeps one object's expansion apart
				// from the next.
				Utility.GetUngroupedObjects( topLevelObjects, lowLevelObjects, true, true );

				foreach(ObjectWithProperties o in lowLevelObjects)
				{
				    if (o is Video)
				        ((Video)o).DisposeControl();

					o.Dispose();
				}
			}
		}
		public override void Execute( PointF pPoint1, PointF pPoint2 )
		{
			// Remove objects.
			foreach( var obj in m_Objects)
            {
				// The audio device is closed before the object leaves the page.
				obj.CloseAudioDevice(true); 
                m_CurPage.Remove(obj);
            }

			// Save state of a bgSource.
            m_NewObjects = new List<ObjectWithProperties>();
			foreach( var obj in m_CurPage )
			{
				m_NewObjects.Add( obj );
			}

			m_Executed = true;

			// Called after m_Executed and the after-snapshot are set, so the undo point is made
			// with the command in its executed state.
			m_CurPage.UndoRedoStack.CreateUndoPoint( this, true );
		}

		public override void FreeMemory()
		{
			// Acts only until m_Packed is set, and m_Packed is set even when no image was found. A
			// forced collection happens only if at least one image was packed.
			if( m_Executed && !m_Packed)
			{
				bool packWasExecuted = false;
				var objectsToPack = new List<ObjectWithProperties>();
				Utility.GetUngroupedObjects( m_Objects, objectsToPack, true );

				// Pack image objects.
				foreach( var obj in objectsToPack)
				{
                   var imageObj = obj as ImageObject;
					if( imageObj != null)
					{
						imageObj.Pack();
						packWasExecuted = true;
					}
				}

				m_Packed = true;

				if( packWasExecuted )
				{
					GC.Collect();
				}
			}
		}

		public override void RestoreMemory()
		{
			// Mirrors FreeMemory and acts only after a pack, so repeated calls do nothing until
			// FreeMemory runs again.
			if( m_Executed && m_Packed )
			{
				var objectsToPack = new List<ObjectWithProperties>();
				Utility.GetUngroupedObjects( m_Objects, objectsToPack, true );

                // Unpack image objects.
                foreach( var obj in objectsToPack)
                {
                    var imageObj = obj as ImageObject;
                    if( imageObj != null)
                    {
                        imageObj.Unpack();
                    }
                }

				m_Packed = false;
			}
		}

		#region Data
		private readonly List<ObjectWithProperties> m_Objects;
		
        private readonly List<ObjectWithProperties> m_OldObjects;
		private bool m_Executed = false;
		/// <summary>
		/// Page contents after removal, null until Execute runs.
		/// </summary>
		private List<ObjectWithProperties> m_NewObjects;
		private bool m_Packed;
		#endregion
	}
}
