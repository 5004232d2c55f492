/*
 * Handles a press-and-hold gesture by making the pressed object the only selected object, unless
 * its ID already equals the selection's ID, and then opening the person's context menu at the
 * press location. Only EndGesture does any work. The begin and process steps are empty, so nothing
 * changes while the press is still held.
 */
using System.Drawing;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    class PressAndHoldGesturePerformer : IGesturePerformer
    {
        private readonly Selection m_curSelection;
        private readonly IPerson m_person;

        public PressAndHoldGesturePerformer(Selection curSelection, IPerson person)
        {
            m_curSelection = curSelection;
            m_person = person;
        }


        public void BeginGesture(GestureActionState actionState)
        {
            //do nothing
        }

        public void EndGesture(GestureActionState actionState)
        {
            var candidateId = actionState.GestureInfo.GestureCandidateId;
            var view        = ServiceManager.GetController().ActiveView;
            // The candidate is looked up on the active page by ID, and if it is not found the
            // selection is left empty. BeginUpdate and EndUpdate bracket the clear and the add as
            // one change.
            if (candidateId != m_curSelection.ID)
            {
                m_curSelection.BeginUpdate();
                m_curSelection.Clear();
                var candidate = view.Page.GetObjectById(actionState.GestureInfo.GestureCandidateId);
                if (candidate != null)
                {
                    m_curSelection.Add(candidate);
                }
                m_curSelection.EndUpdate();
            }

            PointF point = actionState.GestureInfo.Location;

            // The menu is shown whether or not the selection changed.
            view.ShowContextMenu(m_person, point);
        }

        public void ProcessGesture(GestureActionState actionState)
        {
            //do nothing
        }
    }
}
