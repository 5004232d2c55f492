/*
 * Keeps one undo/redo stack per page, matched by object identity, and creates each stack on first
 * request. GetStack finds or registers a stack, HasStack only checks, and InitNewDocument
 * registers stacks for a document's pages up front.
 */
using System.Collections.Generic;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
    /// <summary>
    /// Gere et attribue les piles Undo/Redo pour chaque page
    /// </summary>
    public sealed class UndoRedoStackService : IUndoRedoStackService
    {
        readonly List<Page> m_pages;
        readonly List<IUndoRedoStack> m_stacks;

        public UndoRedoStackService()
        {
            m_stacks = new List<IUndoRedoStack>();
            m_pages = new List<Page>();
        }

        #region IUndoRedoStackService Membres

        public IUndoRedoStack GetStack(Page page)
        {
            for ( int i = 0; i < m_pages.Count; i++ )
            {
                // Reference comparison, so a distinct page object that compares equal still gets
                // its own stack.
                if ( object.ReferenceEquals(m_pages[i], page) )
                    return m_stacks[i];
            }

            IUndoRedoStack stack = new UndoRedoStack(page);
            // Both lists grow together so that index i of the stack list always belongs to page i.
            m_pages.Add(page);
            m_stacks.Add(stack);

            return stack;
        }

        public bool HasStack(Page page)
        {
            for ( int i = 0; i < m_pages.Count; i++ )
            {
                if ( object.ReferenceEquals(m_pages[i], page) )
                    return true;
            }

            return false;
        }

        public void InitNewDocument( Document document) {
            foreach ( Page page in document.Pages ) {
                // The result is discarded; pages that already have a stack keep it.
                this.GetStack(page);
            }
        }

       
        #endregion
    }
}
