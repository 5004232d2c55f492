using System;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Clones by a drag either the whole selection or the one page object whose ID is the target.
    /// While dragging, copies follow the pointer and the originals stay in place; on release the
    /// copies get new IDs, are put on the page and, where the selection was taken over, become the
    /// selection. The points are those of a drag command: the first carries angle and scale, the
    /// second the offset from the press.
    /// </summary>
    public sealed class CloneCommand : BaseDragDropCommand
    {
        public CloneCommand(Page pPage, Selection pSelection, IView pView, IEngine pEngine, Guid pTargetId)
            : base(pPage, pSelection, pView, pEngine, pTargetId, CommandName.CloneCommand)
        {
        }

        protected override void InitializeTemporaryObjects(Selection pSelection)
        {
            if (m_ManipulationTargetId == pSelection.ID)
            {
                m_Selection = new Selection(pSelection);
            }
            else
            {
                ObjectWithProperties realObject = m_CurrentView.Page.GetObjectById(m_ManipulationTargetId);
                if (realObject != null)
                    m_Selection.Add(realObject);
            }

            TemporarySelection copies = new TemporarySelection();
            foreach (ObjectWithProperties realObject in m_Selection)
            {
                ObjectWithProperties copy = realObject.Clone();
                m_VisibleObjects.Add(copy);
                copies.Add(copy);
            }
            m_pageTemporaryObject = copies;
        }

        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();
            m_CurPage.AddTemporaryObjects(new ObjectWithProperties[] { m_pageTemporaryObject });
        }

        protected override void UninitializeNewObjectOutline()
        {
            m_CurPage.RemoveTemporaryObjects(new ObjectWithProperties[] { m_pageTemporaryObject });
            base.UninitializeNewObjectOutline();
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            return base.CanExecute(pPoint1, pPoint2) && m_VisibleObjects.Count > 0;
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // The offset is a total, so copies already outlined there are not moved again.
            ApplyNewValuesToVisibleObjects(new PointF(0, 1), pPoint2);
            base.Execute(pPoint1, pPoint2);

            if (m_isSelectionCleared)
                CurrentSelection.BeginUpdate();
            foreach (ObjectWithProperties visibleObject in m_VisibleObjects)
            {
                ObjectWithProperties copy = visibleObject;
                GenerateNewGuids(ref copy);
                m_CurPage.Add(copy);
                if (m_isSelectionCleared)
                    CurrentSelection.Add(copy);
            }
            if (m_isSelectionCleared)
            {
                CurrentSelection.EndUpdate();
                m_isSelectionCleared = false;
            }

            UpdateRegion.Add(ObjectWithProperties.GetSelectionBoundFor(m_VisibleObjects));
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }
    }
}
