/*
 * Drives one gesture through a performer chosen by gesture type and target. On begin, a
 * manipulation on a page object or on the selection starts local manipulation after capturing it,
 * and any other manipulation starts selection. Each later input portion is forwarded to that
 * performer. On end, a tap or soft hold with no performer yet gets one, the performer finishes and
 * captured items are released; drag handlers report a move effect only while a performer is
 * active.
 */
using System;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.GestureTypeAnalysers;
using EldeVel.Controller.Actions.ActionMode.GesturePerformers;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Controller.Actions.ActionMode
{
    /// <summary>
    /// Class representing class that should handle gestures.
    /// </summary>
    class GestureActionMode:BaseActionMode
    {
        #region Fields

        /// <summary>
        /// Null when no gesture is being performed; set on begin or, for tap and soft hold, on end,
        /// and cleared after every end.
        /// </summary>
        private IGesturePerformer m_gesturePerformer;
        /// <summary>
        /// Comes from the constructor, not from the gesture info, and is what the local
        /// manipulation performer receives.
        /// </summary>
        private Guid m_gestureTargetId;

        #endregion

        #region Constructor

        public GestureActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState, Guid gestureTargetId)
            : base(pPerson, action, pPointerActionState)
        {
            m_gestureTargetId = gestureTargetId;
        }

        #endregion

        #region Private functions

        private bool CanTap(GestureInfoBase gestureInfo)
        {
            // Because of the short-circuit, capture is attempted only for a tap; the capture is
            // released in InnerEndAction.
            return gestureInfo.TypeId==GestureTypeId.G_TAP && TryCaptureObjectAndSelection(gestureInfo.GestureCandidateId);
        }

        private bool CanPressAndHold(GestureInfoBase gestureInfo)
        {
            return gestureInfo.TypeId==GestureTypeId.G_PRESS_AND_HOLD && TryCaptureObjectAndSelection(gestureInfo.GestureCandidateId);
        }

        #endregion

        #region Implementation of BaseActionMode

        /// <summary>
        /// Begins manipulation action.
        /// </summary>
        public override void InnerBeginAction()
        {
            var actionState = (GestureActionState) m_PointerActionState;
            

            // Only ManipAndCodeIdent starts a performer here; taps and soft holds are handled when
            // the action ends.
            switch (actionState.GestureInfo.TypeId)
            {
                case GestureTypeId.G_LOCAL_MANIPULATION:
                    {
                        var objectId = actionState.GestureInfo.GestureCandidateId;
                        IController lController = ServiceManager.GetController();
                        ObjectWithProperties TargetObj = lController.GetCurrentPage().GetObjectById(objectId);
                        // An id that is neither a current-page object nor the selection's own id
                        // falls through to selection.
                        if (TargetObj != null || objectId==lController.ActiveView.GetSelection().ID)
                        {
                            TryBeginLocalManipulation(actionState);
                        }
                        else
                        {
                            TryBeginSelection(actionState);
                        }
                    }
                    break;
            }

            // in all other cases break to do nothing.
        }

        /// <summary>
        /// Ends mode action for given pointer action state.
        /// </summary>        
        public override void InnerEndAction()
        {
            var gestureActionState = (GestureActionState)m_PointerActionState;
            if (m_gesturePerformer == null)
            {
                if (CanTap(gestureActionState.GestureInfo))
                {
                    m_gesturePerformer = new GesturePerformers.TapGesturePerformer();
                }
                else if (CanPressAndHold(gestureActionState.GestureInfo))
                {
                    m_gesturePerformer = new GesturePerformers.PressAndHoldGesturePerformer(ServiceManager.GetController().ActiveView.GetSelection(), m_Person);
                }
            }

            if (m_gesturePerformer != null)
            {
                m_gesturePerformer.EndGesture(gestureActionState);
            }

            // Clearing the performer and releasing captures on every end keeps the next gesture
            // from reusing this one's state.
            m_gesturePerformer = null;

            ReleaseCapturedItems();
        }

        /// <summary>
        /// This function should be called on processing each portion of input data.
        /// </summary>
        public override void ProcessAction()
        {
            if (m_gesturePerformer != null)
            {
                var actionState = (GestureActionState)m_PointerActionState;
                m_gesturePerformer.ProcessGesture(actionState);
            }
        }


        /// <summary>
        /// Needs PointedObj set by TryBeginLocalManipulation. The selection's own id gives its
        /// common lock mode, otherwise the pointed object's mode is used, and with neither the
        /// method throws.
        /// </summary>
        private LockMode GetLockModeByObjectId(Guid objectId)
        {
            LockMode lockMode;
            var lSelection = ServiceManager.GetController().ActiveView.GetSelection();
            if (lSelection.ID == objectId)
            {
                lockMode = lSelection.CommonLockMode;
            }
            else if (PointedObj != null)
            {
                lockMode = PointedObj.LockMode;
            }
            else
            {
                throw new Exception("G_LOCAL_MANIPULATION has come for non-existing object");
            }
            return lockMode;
        }

        /// <summary>
        /// Tries begin local manipulation.
        /// </summary>
        /// <param name="actionState">State of an action.</param>
        private void TryBeginLocalManipulation(GestureActionState actionState)
        {
            IController lController = ServiceManager.GetController();
            var activeView = lController.ActiveView;
            var objectId = actionState.GestureInfo.GestureCandidateId;
            PointedObj = lController.GetCurrentPage().GetObjectById(objectId);

            bool objectCaptured;
            var curSelection = activeView.GetSelection();
            // When the gesture targets the selection or an object inside it, the whole selection
            // is captured; a lone object is captured alone.
            if (objectId == curSelection.ID || curSelection.Contains(PointedObj))
            {
                objectCaptured = TryCaptureSelection();
            }
            else
            {
                objectCaptured = TryCaptureObject(PointedObj);
            }

            if (!objectCaptured)
            {
                // Marking the state interrupted makes it refuse further processing and finishing
                // for this gesture.
                actionState.IsInterrupted = true;
                return;
            }

            var lockMode = GetLockModeByObjectId(objectId);
            // Only lock modes ordered at or below FullLocked get a performer; otherwise none is
            // created and the gesture has no further effect.
            if (lockMode <= LockMode.FullLocked)
            {
                m_gesturePerformer = new GesturePerformers.LocalManipulationGesturePerformer(m_action, m_gestureTargetId, lockMode);
                m_gesturePerformer.BeginGesture(actionState);
            }
        }

        private void TryBeginSelection(GestureActionState actionState)
        {
            // Selection needs both the state's permission and a captured selection; if either
            // fails, the gesture is interrupted.
            if (!actionState.CanBeginSelection(m_Person) || !TryCaptureSelection())
            {
                actionState.IsInterrupted = true;
                return;
            }
            m_gesturePerformer = new GesturePerformers.SelectionGesturePerformer(ServiceManager.GetController().ActiveView);
            m_gesturePerformer.BeginGesture(actionState);
        }

        #endregion

        #region Implementation of IDroppable

        public override void HandleDragEnter(System.Windows.Forms.DragEventArgs e, IView view)
        {
            // The view being dragged over becomes the active view before the data is inspected.
            if (!ReferenceEquals(ServiceManager.GetController().ActiveView, view))
            {
                ServiceManager.GetController().ActiveView = view;
            }

            // Only dragged Selection data is considered, and the effect is set to Move only while
            // a performer is active; otherwise the effect stays as it was.
            var lDragSelection = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
            if (lDragSelection == null)
            {
                return;
            }
            if (m_gesturePerformer != null)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Move;
            }
        }

        public override void HandleDragOver(System.Windows.Forms.DragEventArgs e, IView view)
        {
            // Same rule as on drag enter: Move only for Selection data with an active performer.
            if (e.Data != null)
            {
                var lDragSelection = e.Data.GetData(typeof (Selection).ToString(), false) as Selection;
                if (lDragSelection != null && m_gesturePerformer != null)
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.Move;
                }
            }
        }

        public override void HandleDragLeave(EventArgs e, IView view)
        {
        }

        #endregion
    }
}
