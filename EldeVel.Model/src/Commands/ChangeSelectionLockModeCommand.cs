/*
 * Records each selected object's lock mode, then on execution gives every one of them a new lock
 * mode and pushes an undo point onto the page's stack. The constructor takes a snapshot of the
 * selection and the old modes, and marks the selection's bounds for redraw.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// This Command sets lock mode of pSelection
    /// </summary>
    internal sealed class ChangeSelectionLockModeCommand : BasePageCommand
    {
        private readonly LockMode m_NewLockMode;//new lock mode

        private readonly List<ObjectWithProperties> m_Objects;
        private readonly List<LockMode> m_OldLockModes;

        /// <summary>
        /// Instantiates new instance of ChangeSelectionLockModeCommand
        /// </summary>
        /// <param name="pSelection"> Selection whose lock mode we should change</param>
        /// <param name="pLockMode">new lock mode</param>
        /// <param name="pParent"></param>
        public ChangeSelectionLockModeCommand(Selection pSelection, LockMode pLockMode, Page pParent)
            : base(CommandName.LockSelection, pParent)
        {
            // The selection is copied into a list, so later changes to the selection don't change
            // which objects this command acts on.
            m_Objects = new List<ObjectWithProperties>(pSelection);
            m_NewLockMode = pLockMode;

            // m_OldLockModes[i] holds the mode m_Objects[i] had at construction, so the two lists
            // stay index-aligned.
            m_OldLockModes = new List<LockMode>();
            foreach (ObjectWithProperties obj in m_Objects)
            {
                m_OldLockModes.Add(obj.LockMode);
            }

            // The combined bound of all selected objects goes into UpdateRegion so that whole area
            // is repainted.
            AbstractRectangle bounds = ObjectWithProperties.GetSelectionBoundFor(m_Objects);
            UpdateRegion.Add(bounds);
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && 
                    m_Objects != null;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            base.Execute(pPoint1, pPoint2);
            
            foreach (ObjectWithProperties obj in m_Objects)
            {
                // Media objects are never set to Regular. A request for Regular gives them
                // Protected, and any other requested mode applies unchanged.
                if (obj is BaseMediaObject && m_NewLockMode == LockMode.Regular)
                {
                    obj.LockMode = LockMode.Protected;
                }
                else
                {
                    obj.LockMode = m_NewLockMode;
                }
            }

            // The undo point comes after the loop, once every object carries its new mode.
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }
    }
}
