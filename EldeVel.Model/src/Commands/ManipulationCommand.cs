/*
 * Drag command that moves, scales or rotates either the whole current selection or one page
 * object, identified by m_ManipulationTargetId. While dragging, temporary visible copies are shown
 * and the originals are hidden. Media copies are locked, and video not shaded as first-frame is
 * replaced by images. Execute applies the accumulated changes to the real objects, creates undo
 * points and shows the originals again. If the drop lands in another view, the objects are first
 * cloned into that view's page with new IDs and restored playback. UpdateRegion gathers the old
 * and new bounds for redrawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.commands
{
    public sealed class ManipulationCommand : BaseDragDropCommand
    {
        
        public bool IsManipulateSelection
        {
            get
            {
                // True when the target ID is the current selection's own ID rather than a single
                // object's.
                return m_ManipulationTargetId == CurrentSelection.ID;
            }
        }
        #region Methods

        /// <summary>
        /// Create local copy of selection if m_ManipulationTargetId == pSelection.ID and
        /// of caption if it so.
        /// </summary>
        /// <param name="pSelection"></param>
        protected override void InitializeTemporaryObjects(Selection pSelection)
        {
            // Selection target: every selected object gets a visible copy, and the copies are
            // gathered into a TemporarySelection. Single target: the object is looked up by ID on
            // the view's page, and if it is not found nothing is added.
            if (m_ManipulationTargetId == pSelection.ID)
            {
                m_Selection = new Selection(pSelection);

                TemporarySelection selection = new TemporarySelection();
                foreach (ObjectWithProperties realObject in m_Selection)
                {
                    ObjectWithProperties visibleObj = GenerateVisibleObject(realObject);
                    m_VisibleObjects.Add(visibleObj);
                    selection.Add(visibleObj);

                }


                m_pageTemporaryObject = selection;
            }
            else
            {

                m_Selection = new Selection();
                ObjectWithProperties realObject = m_CurrentView.Page.GetObjectById(m_ManipulationTargetId);

                if (realObject != null)
                {
                    m_Selection.Add(realObject);
                    m_VisibleObjects.Add(GenerateVisibleObject(realObject));
                    m_pageTemporaryObject = m_VisibleObjects[0];
                }
            }
        }
        /// <summary>
        /// Cumulative scale 1, angle 0 and offset 0 start the drag from the identity transform. The
        /// body relies on m_Selection and m_pageTemporaryObject already being set when it runs.
        /// </summary>
        public ManipulationCommand(Page pPage, Selection pSelection, IView pView, IEngine pEngine, Guid manipulationTargetId)
            : base(pPage, pSelection, pView, pEngine, manipulationTargetId, CommandName.Manipulation)
        {
            base.m_scaleChangeCumulative = new PointF(1, 1);
            base.m_angleChangeCumulative = 0;
            base.m_offsetChangeCumulative = new PointF(0, 0);
            m_isSelectionCleared = false;
            if (m_pageTemporaryObject == null) return;
            // The temporary object takes the target's ID, so lookups by that ID reach it.
            m_pageTemporaryObject.ID = m_ManipulationTargetId;



            AbstractRectangle selectionBound = ObjectWithProperties.GetSelectionBoundFor(m_Selection);

            // The initial bounds become UpdateRegion's first entry. Execute adds the final bounds
            // as the second.
            UpdateRegion.Add((RectangleF)selectionBound);
            foreach (var visibleObject in m_VisibleObjects)
            {
                // Groups not shaded as first-frame have their video swapped for an image for the
                // length of the drag.
                if (visibleObject is Group && visibleObject.Shade.ShadeType != ShadeType.FirstFrame)
                {
                    Utility.ReplaceVideoByImage((Group)visibleObject, 0f, false, false);
                }
                visibleObject.RenewMediaRegion();
            }
            
        }

        private ObjectWithProperties GenerateVisibleObject(ObjectWithProperties realObject)
        {
            ObjectWithProperties tempObj = null;

            // Media not shaded as first-frame is copied as an image and other media is cloned.
            // Either way the copy is fully locked. A failed image copy is reported and then ends
            // in the NullReferenceException below.
            if (realObject is BaseMediaObject)
            {
                if (realObject.Shade.ShadeType != ShadeType.FirstFrame)
                {
                    try
                    {
                        tempObj = ((BaseMediaObject)realObject).CloneImage();
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                        MessageBox.ShowOKError(ex + ex.StackTrace);
                    }
                }
                else
                {
                    tempObj = realObject.Clone();
                }

                if (tempObj == null) throw new NullReferenceException("Visible object isn't created");

                tempObj.LockMode = LockMode.AllLock;
            }
            else
            {
                tempObj = realObject.Clone();
            }
            return tempObj;
        }

        protected override void InitializeNewObjectOutline()
        {
            //Draw BBox of object. Hide src object
            base.InitializeNewObjectOutline();
            // The base outline is drawn first, and then the temporary object is shown in place of
            // the hidden originals.
            ShowTempObjHideSelection(this.m_pageTemporaryObject);
        }

        protected override void UninitializeNewObjectOutline()
        {
            // The temporary object leaves the page before the base teardown runs.
            m_CurPage.RemoveTemporaryObjects(m_pageTemporaryObject);
            base.UninitializeNewObjectOutline();
        }


        protected override void ShowSelection(bool pShow)
        {

            // For a selection target every selected object is toggled. Otherwise only page objects
            // whose ID matches the target are toggled.
            if (m_ManipulationTargetId == CurrentSelection.ID)
            {
                foreach (ObjectWithProperties cur in CurrentSelection)
                {
                    cur.Visible = pShow;
                }
            }
            else
            {
                foreach (ObjectWithProperties cur in m_CurrentView.Page)
                {
                    if (cur.ID == m_ManipulationTargetId)
                    {
                        cur.Visible = pShow;
                    }
                }
            }

            m_CurrentView.UpdateView(pShow);
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // A drop with neither the cursor nor the action pointer on the current page cancels
            // the whole manipulation.
            if (!IsCursorOnCurrentPage() && !IsActionPointerOnCurrentPage())
            {
                Cancel();
                return;
            }

            if (m_viewChanged) // if we move object on other view revert video to last frame
            {
                for (int i = 0; i < m_Selection.Count; i++)
                {
                    ObjectWithProperties oldObject = m_Selection[i];
                    ObjectWithProperties newObject;
                    if (oldObject is BaseMediaObject)
                    {
                        // Media objects are cloned together with their control. Every clone then
                        // gets new GUIDs, and when the clone replaces the target, the target ID
                        // follows it.
                        newObject = ((BaseMediaObject)oldObject).CloneWithControl();
                    }
                    else
                    {
                        newObject = oldObject.Clone();
                    }

                    this.RestorePlaybackState(newObject, oldObject);
                    
                    if (this.m_ManipulationTargetId == oldObject.ID)
                    {
                        this.GenerateNewGuids(ref newObject);
                        this.m_ManipulationTargetId = newObject.ID;
                    }
                    else
                    {
                        this.GenerateNewGuids(ref newObject);
                    }

                    // Each object moves from the initial view's page to the current one, and its
                    // slot in m_Selection is replaced by the clone.
                    m_InitialView.Page.Remove(oldObject);
                    m_CurrentView.Page.Add(newObject);

                    m_Selection[i] = newObject;
                }
                foreach (ObjectWithProperties newObject in m_Selection)
                {
                    if (newObject is Group)
                    {
                        // Groups get their video back in place of the image used while dragging.
                        Utility.ReplaceVideoByVideo((Group)newObject);
                    }
                }
				List<ObjectWithProperties> newObjectsList = new List<ObjectWithProperties>();
                // The moved objects are flattened out of their groups so that auto-start is turned
                // off on every media object.
                Utility.GetUngroupedObjects(m_Selection, newObjectsList, true);
                foreach (ObjectWithProperties obj in newObjectsList)
                {
                    if (obj is BaseMediaObject)
                        ((BaseMediaObject)obj).MediaControl.AutoStart = false;
                }
            } // End if p_viewChanged

            // Changes go to the real objects before the base Execute and before the selection is
            // shown again.
            ApplyChangesToRealObjects();
            base.Execute(pPoint1, pPoint2);
            FinalizeExecute(null);

            AbstractRectangle selectionBound = ObjectWithProperties.GetSelectionBoundFor(m_Selection);
            UpdateRegion.Add((RectangleF)selectionBound);
            // Reads indices 0 and 1, the initial and final bounds. When they overlap they are
            // merged into one rectangle.
            if (UpdateRegion[0].IntersectsWith(UpdateRegion[1])) UnionUpdateRectangles();

            // When the view changed, an undo point is recorded on both pages. The source view's
            // selection is cleared and refreshed, and the controller is told about the drop.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
            if (m_viewChanged)
            {
                m_InitialView.GetSelection().Clear();
                m_InitialView.Page.UndoRedoStack.CreateUndoPoint(this, true);
                m_InitialView.UpdateView(false);
                m_InitialView.Page.ShowSavedPreview = false;
                SingletonRepository.ServiceManager.GetController().DropFromOtherPresenter(m_InitialView.Page);
            }

            // Dropping the temporary objects ends this command's drag state.
            this.m_VisibleObjects.Clear();
            this.m_pageTemporaryObject = null;
            
            //update view after drop object from other presenter
            this.GetViewParent(m_CurrentView).Focus();
            GC.Collect();
        }

        /// <summary>
        /// Walks group children by index, so obj must have the same group structure as source. An
        /// audio-linked object whose source was "playing" takes the source's device, is flagged for
        /// playback restore and is registered with the controller's audio check.
        /// </summary>
        private void RestorePlaybackState(ObjectWithProperties obj, ObjectWithProperties source)
        {
            if (source is Group)
            {
                Group sourceGroup = (Group)source;
                Group objGroup = (Group)obj;
                for (int i = 0; i < sourceGroup.Count; i++)
                {
                    this.RestorePlaybackState(objGroup[i], sourceGroup[i]);
                }
            }

            if (obj.Link.LinkType == LinkType.Audio && source.AudioDeviceStatus == "playing")
            {
                obj.Link.LinkType = LinkType.AudioRestorePlayback;
                obj.AudioDeviceName = source.AudioDeviceName;

                SingletonRepository.ServiceManager.GetController().AddObjectToCheckAudioTimer(obj);
            }
        }

        /// <summary>
        /// Puts the objects back into the current selection only when it had been cleared.
        /// BeginUpdate and EndUpdate(false) batch the additions. The originals are always shown
        /// again at the end.
        /// </summary>
        public void FinalizeExecute(IView pView)
        {
            if (this.m_isSelectionCleared)
            {
                CurrentSelection.BeginUpdate();
                for (int i = 0; i < m_Selection.Count; i++)
                {
                    // This condition does not depend on i, so either every object is added or none
                    // is.
                    if (m_ManipulationTargetId == m_CurrentView.GetSelection().ID)
                    {
                        CurrentSelection.Add(m_Selection[i]);
                    }
                }
                CurrentSelection.EndUpdate(false);
                m_isSelectionCleared = false;
            }
            ShowSelection(true);
        }

        /// <summary>
        /// Replaces all update rectangles with the single rectangle enclosing them. For example,
        /// (0,0,10,10) and (5,5,10,10) become (0,0,15,15).
        /// </summary>
        private void UnionUpdateRectangles()
        {
            if (UpdateRegion.Count == 0) return;
            RectangleF result = UpdateRegion[0];
            for (int i = 1; i < UpdateRegion.Count; i++)
                result = RectangleF.Union(result, UpdateRegion[i]);
            UpdateRegion.Clear();
            UpdateRegion.Add(result);
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // Adds to the base checks a requirement that the view, engine, selection and page are
            // all present.
            return base.CanExecute(pPoint1, pPoint2)
                && (
                    m_CurrentView != null
                    && m_CurrentEngine != null
                    && m_Selection != null
                    && m_CurPage != null
                );
        }
        #endregion
    }
}
