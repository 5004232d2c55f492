/*
 * Gives page-bound commands an undo point when the outline starts, a revert on cancel, and helpers
 * that swap the real selection for temporary preview objects and back again. ExcludeFromSelection
 * takes real objects out of the current selection and records this in m_isSelectionCleared.
 * ShowTempObjHideSelection puts previews on the page and turns off selection display.
 * RestoreSelection removes those previews and adds the real objects back, but only when the flag
 * says they were taken out, so exclude and show calls are expected to be followed by a restore.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;

namespace EldeVel.Model.Commands
{
    public class BasePageCommand : BaseCommand
    {
        /// <summary>
        /// Page that owns the undo/redo stack and the temporary object list used by every helper
        /// below; the constructor guarantees it is not null.
        /// </summary>
        protected Page m_CurPage;
        /// <summary>
        /// Set only when ExcludeFromSelection ran against a non-empty selection. RestoreSelection
        /// checks it so objects are re-added only if they were actually removed, and never added to
        /// a selection that was empty to begin with.
        /// </summary>
        protected bool m_isSelectionCleared;

        protected BasePageCommand( CommandName pCommandName, Page pParent )
            : base( pCommandName )
        {
            if ( pParent == null )
            {
                throw new ArgumentNullException( "pParent" );
            }
            m_CurPage = pParent;
        }

        /// <summary>
        /// The undo point is taken before the base starts the outline, so that Cancel can revert to
        /// the state before any change.
        /// </summary>
        protected override void InitializeNewObjectOutline()
        {
            m_CurPage.UndoRedoStack.CreateUndoPoint(this);
            base.InitializeNewObjectOutline();
        }

        public override void Cancel()
        {
            base.Cancel();
            // Runs after the base cancel and rolls the page back to the undo point made in
            // InitializeNewObjectOutline.
            m_CurPage.UndoRedoStack.Revert(this);
        }

        protected void ShowTempObjHideSelection(ObjectWithProperties tempObject)
        {
            m_CurPage.AddTemporaryObjects( new ObjectWithProperties[]{tempObject} );
            ShowSelection(false);
        }

        protected void ShowTempObjHideSelection( IEnumerable<ObjectWithProperties> tempObjects)
        {
            m_CurPage.AddTemporaryObjects( tempObjects );
            ShowSelection(false);
        }

        protected void RestoreSelection( ObjectWithProperties realObject )
        {
            // The flag is cleared only when the object was re-added; on a null selection it stays
            // set.
            if ( CurrentSelection!=null && m_isSelectionCleared )
            {
                this.CurrentSelection.Add( realObject );
                m_isSelectionCleared = false;
            }
            ShowSelection(true); 
        }

        protected void RestoreSelection( ObjectWithProperties tempObject, ObjectWithProperties realObject )
        {
            m_CurPage.RemoveTemporaryObjects( new ObjectWithProperties[]{tempObject} );
            RestoreSelection( realObject );
        }

        protected void RestoreSelection( IList<ObjectWithProperties> realObjects )
        {
            if ( m_isSelectionCleared && CurrentSelection!=null )
            {
                // Adds are wrapped in one BeginUpdate/EndUpdate pair so the selection can batch
                // its change handling.
                CurrentSelection.BeginUpdate();
                for ( int i = 0 ; i < realObjects.Count; i++ )
                {
                    CurrentSelection.Add( realObjects[i] );
                }
                CurrentSelection.EndUpdate();
            }
            // Unlike the single-object overload, the flag is reset even when nothing was added.
            m_isSelectionCleared = false;
            ShowSelection( true );
        }

        protected void RestoreSelection( IList<ObjectWithProperties> tempObjects, IList<ObjectWithProperties> realObjects )
        {
            m_CurPage.RemoveTemporaryObjects(tempObjects);
            RestoreSelection( realObjects );
        }

        protected void ExcludeFromSelection( ObjectWithProperties realObject )
        {
            // On a null or empty selection nothing is removed and the flag keeps its value.
            if ( CurrentSelection!=null && CurrentSelection.Count > 0 )
            {
                this.CurrentSelection.RemoveWithoutUncapturing( realObject );
                m_isSelectionCleared = true;
            }
        }

        protected void ExcludeFromSelection( IList<ObjectWithProperties> realObjects )
        {
            if ( CurrentSelection!=null ) CurrentSelection.BeginUpdate();
            if ( CurrentSelection!=null && CurrentSelection.Count > 0 )
            {
                CurrentSelection.BeginUpdate();
                for ( int i = realObjects.Count-1 ; i >= 0; i-- )
                {
                    this.CurrentSelection.RemoveWithoutUncapturing( realObjects[i] );
                }
                CurrentSelection.EndUpdate();
                m_isSelectionCleared = true;
            }
            if ( CurrentSelection!=null ) CurrentSelection.EndUpdate();
        }

    }
}
