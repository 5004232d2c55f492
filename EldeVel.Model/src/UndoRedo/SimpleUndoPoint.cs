/*
 * Snapshots a page for undo by cloning every object at creation. Apply clears the page and adds
 * fresh clones of the snapshot, so the stored list is never handed to the page and the snapshot
 * can be applied repeatedly. A new point is non-empty and temporary. Merging keeps only the later
 * point, and Revert and Dispose do nothing.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
    sealed class SimpleUndoPoint : IUndoPoint, IDisposable
    {
        #region Variables and Properties
        private readonly List<ObjectWithProperties> m_ClonedPageObjects;
        #endregion

        #region Constructor
        public SimpleUndoPoint(Commands.ICommand pCommand, Page pPageCurrentState)
        {
            Command = pCommand;
            m_ClonedPageObjects = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties owp1 in pPageCurrentState)
            {
                m_ClonedPageObjects.Add(owp1.Clone());
            }
            IsEmpty = false;
            IsTemporary = true;
        }
        #endregion  

        #region Interface Implementation
        public Commands.ICommand Command
        {
            get; private set;
        }

        public bool IsTemporary
        {
            get; set;
        }
        public bool IsEmpty
        {
            get; private set;
        }

        public void Apply(Page pPage)
        {
            pPage.Clear();
            foreach (ObjectWithProperties owp1 in m_ClonedPageObjects)
            {
                pPage.Add(owp1.Clone());
            }
        }

        public IUndoPoint MergeWith(IUndoPoint pNextUndoPoint)
        {
            // The later point replaces this one, so only the newest snapshot survives a merge.
            return pNextUndoPoint;
        }

        public void Revert(Page pPage)
        {
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
