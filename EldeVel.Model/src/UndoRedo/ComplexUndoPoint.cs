/*
 * Forms one undo step for a page from two diffs, one for the page's child objects and one for its
 * properties, plus later undo points merged onto it. Apply replays the properties diff, then the
 * children diff, then each merged point in merge order. Revert undoes the merged points first and
 * then the two diffs. MergeWith never changes the receiver: it returns a clone with the next point
 * appended. Clones share the same diff instances but each keeps its own list.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Commands;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
    internal sealed class ComplexUndoPoint : IUndoPoint, IDisposable, ICloneable
    {
        /// <summary>
        /// Empty for a point made by the constructor; only MergeWith adds to it, and only on a
        /// clone.
        /// </summary>
        private List<IUndoPoint> m_MergedUndoPoints;
        private IObjectDiff m_PageChildsDiff;
        private IObjectDiff m_PagePropertiesDiff;

        public bool IsEmpty
        {
            get
            {
                bool flag = m_PageChildsDiff.IsEmpty && m_PagePropertiesDiff.IsEmpty;
                // The loop body is empty. The update step reads the next merged point, and the
                // loop stops at the first one that is not empty. For example, [empty, non-empty,
                // empty] ends false after two checks.
                for (int i = 0; i < m_MergedUndoPoints.Count && flag; flag = m_MergedUndoPoints[i].IsEmpty, i++)
                {
                }
                return flag;
            }
        }

        public ICommand Command { get; private set; }

        public bool IsTemporary { get; set; }

        public ComplexUndoPoint(ICommand pCommand, Page pPagePrevState, Page pPageCurrentState)
        {
            Command = pCommand;
            // IMPORTANT! Add here new diff's creation along with corresponding objects too!
            if (!object.Equals(pPagePrevState, pPageCurrentState))
            {
                // ContainerObjectsDiff throws if the two pages differ in type or ID.
                m_PageChildsDiff = new ContainerObjectsDiff(pPagePrevState, pPageCurrentState);
                m_PagePropertiesDiff = new PagePropertiesDiff(pPagePrevState, pPageCurrentState);
            }
            else
            {
                // Equal states, including two null pages, share EmptyObjectDiff.Instance instead
                // of computing diffs.
                m_PageChildsDiff = EmptyObjectDiff.Instance;
                m_PagePropertiesDiff = EmptyObjectDiff.Instance;
            }
            m_MergedUndoPoints = new List<IUndoPoint>(0);
            // New points start as temporary; the public setter lets other code clear the flag.
            IsTemporary = true;
        }
        /// <summary>
        /// Used only by Clone, which sets every field itself.
        /// </summary>
        private ComplexUndoPoint() { }

        // IMPORTANT! Add here new diff objects too!
        public void Apply(Page pPage)
        {
            if (!IsEmpty)
            {
                if (!m_PagePropertiesDiff.IsEmpty)
                {
                    m_PagePropertiesDiff.Apply(pPage);
                }
                if (!m_PageChildsDiff.IsEmpty)
                {
                    m_PageChildsDiff.Apply(pPage);
                }
                foreach (IUndoPoint m_MergedUndoPoint in m_MergedUndoPoints)
                {
                    m_MergedUndoPoint.Apply(pPage);
                }
            }
        }

        public ComplexUndoPoint Clone()
        {
            ComplexUndoPoint complexUndoPoint = new ComplexUndoPoint();
            // IMPORTANT! Add here new diff objects too!
            complexUndoPoint.m_PageChildsDiff = m_PageChildsDiff;
            // The list is copied so MergeWith can append to the clone without touching this point.
            // The diffs, command and merged points themselves are the same instances.
            complexUndoPoint.m_MergedUndoPoints = new List<IUndoPoint>(m_MergedUndoPoints);
            complexUndoPoint.m_PagePropertiesDiff = m_PagePropertiesDiff;
            complexUndoPoint.Command = Command;
            complexUndoPoint.IsTemporary = IsTemporary;
            return complexUndoPoint;
        }

        public IUndoPoint MergeWith(IUndoPoint pNextUndoPoint)
        {
            ComplexUndoPoint complexUndoPoint = Clone();
            complexUndoPoint.m_MergedUndoPoints.Add(pNextUndoPoint);
            return complexUndoPoint;
        }

        // IMPORTANT! Add here new diff objects too!
        public void Revert(Page pPage)
        {
            // Merged points are reverted in reverse of the order they were merged, before this point's own diffs.
            for (int i = m_MergedUndoPoints.Count - 1; i >= 0; i--)
            {
                m_MergedUndoPoints[i].Revert(pPage);
            }
            // Properties are reverted before children, which is the same order Apply uses rather
            // than its reverse.
            m_PagePropertiesDiff.Revert(pPage);
            m_PageChildsDiff.Revert(pPage);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public void Dispose()
        {
            // IMPORTANT! Dispose here new diff objects too!
            if (m_PagePropertiesDiff != null)
            {
                m_PagePropertiesDiff.Dispose();
            }
            if (m_PageChildsDiff != null)
            {
                m_PageChildsDiff.Dispose();
            }
            if (m_MergedUndoPoints != null)
            {
                // Merged points are disposed along with this one.
                foreach (IUndoPoint mergedUndoPoint in m_MergedUndoPoints)
                {
                    mergedUndoPoint.Dispose();
                }
            }
        }
    }
}
