/*
 * Page command that collects the page's ungrouped objects once, at construction, and on execution
 * clears the lock mode of each one that is locked, then records an undo point. It is executable
 * only while the base allows it and at least one object was found.
 */
using System.Collections.Generic;

using EldeVel.Utility;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using System.Drawing;

namespace EldeVel.Model.commands
{
    class UnlockAll : BasePageCommand
    {
        readonly List<ObjectWithProperties> m_objects;

        public UnlockAll(Page parentPage)
            : base(CommandName.UnLockAllObjects, parentPage)
        {
            m_objects = new List<ObjectWithProperties>();

            // search graph objects
            Utility.GetUngroupedObjects(parentPage, m_objects, true, true);
        }

        #region ICommand Members

        public override bool CanExecute(PointF p1, PointF p2)
        {
            // The list is not refreshed, so objects added to the page after construction are not
            // covered.
            return base.CanExecute(p1, p2) && m_objects.Count > 0;
        }

        public override void Execute(PointF p1, PointF p2)
        {
            base.Execute(p1, p2);

            foreach (var obj in m_objects)
            {
                if (obj.LockMode != LockMode.None)
                {
                    obj.LockMode = LockMode.None;
                }
            }

            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        #endregion
    }
}
