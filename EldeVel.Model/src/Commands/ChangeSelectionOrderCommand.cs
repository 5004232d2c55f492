/*
 * Reorders the selected objects within the page's drawing list. The constructor takes copies of
 * the selection and of the page list. Execute sorts the selected objects by their page position
 * and builds a new order for one of four moves. FinalizeExecute then removes the old list from the
 * page and re-adds the new one. Only after that is an undo point recorded.
 */
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Command for moving objects along different layers
    /// </summary>    
    internal sealed class ChangeSelectionOrderCommand : BasePageCommand
    {
        //-----------------------------------------------------
        public ChangeSelectionOrderCommand(Page pPage, Selection pSelection,
            CommandType pCommandType) : base(CommandName.ChangeSelectionOrderCommand, pPage)
        {
            m_OrderType = pCommandType;
            // m_Objects is a copy of the selection, so the sort in Execute does not reorder the
            // caller's Selection.
            m_Objects = new List<ObjectWithProperties>(pSelection);
            // Two copies of the page list: m_OldObjects is what gets removed and m_NewObjects the
            // reordered list that is re-added.
            m_OldObjects = new List<ObjectWithProperties>(m_CurPage);
            m_NewObjects = new List<ObjectWithProperties>(m_CurPage);
            // The repaint area covers the selection bounds taken when the command is built.
            var updateRegion = ObjectWithProperties.GetSelectionBoundFor(m_Objects);
            UpdateRegion.Add((RectangleF)updateRegion);
        }

        #region ICommand overriden methods

        //-----------------------------------------------------
        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // An empty selection disables the command, on top of the base class check.
            return base.CanExecute(pPoint1, pPoint2) && m_Objects.Count > 0;
        }

        //-----------------------------------------------------
        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // Ensures order of changing layering for selected objects
            for (var i = 0; i < m_Objects.Count - 1; ++i)
            {
                // A bubble sort puts m_Objects into page order, back to front; e.g. selection
                // [C,A] on page [A,B,C] becomes [A,C].
                for (var j = m_Objects.Count - 1; j > i; --j)
                {
                    if (m_NewObjects.IndexOf(m_Objects[j]) < m_NewObjects.IndexOf(m_Objects[j - 1]))
                    {
                        var temp = m_Objects[j];
                        m_Objects[j] = m_Objects[j - 1];
                        m_Objects[j - 1] = temp;
                    }
                }
            }

            switch (m_OrderType)
            {
                // Index 0 is the back (the page is drawn in list order); selected objects go
                // there in their original relative order.
                case CommandType.MoveToBack:
                    foreach (var item in m_Objects)
                    {
                        m_NewObjects.Remove(item);
                    }
                    // Inserting from the last selected object to the first, each at index 0,
                    // leaves them in page order; e.g. [A,C] on [A,B,C] gives [A,C,B].
                    for (var i = m_Objects.Count - 1; i >= 0; --i)
                    {
                        m_NewObjects.Insert(0, m_Objects[i]);
                    }

                    break;
                case CommandType.MoveToFront:
                    foreach (var item in m_Objects)
                    {
                        m_NewObjects.Remove(item);
                    }
                    // Appending in sorted order keeps the selected objects' relative order when
                    // they land on top.
                    foreach (var item in m_Objects)
                    {
                        m_NewObjects.Add(item);
                    }
                    break;
                case CommandType.MoveBackward:
                    // Each object swaps with its neighbour; in page order a block of adjacent
                    // selected objects moves as a whole by one place.
                    foreach (var item in m_Objects)
                    {
                        int index = m_NewObjects.IndexOf(item);
                        // An object already at index 0 is left in place; a found index is always
                        // below Count.
                        if (index > 0 && index < m_NewObjects.Count)
                        {
                            var temp = m_NewObjects[index];
                            m_NewObjects[index] = m_NewObjects[index - 1];
                            m_NewObjects[index - 1] = temp;
                        }
                    }
                    break;
                case CommandType.MoveForward:
                    // Walking the selection from front to back lets a block move up together; e.g.
                    // [X,A,B,C] with A and B selected becomes [X,A,C,B] and then [X,C,A,B].
                    for (var k = m_Objects.Count - 1; k >= 0; --k)
                    {
                        var item = m_Objects[k];
                        int index = m_NewObjects.IndexOf(item);
                        // The frontmost object stays put, and an object missing from the list
                        // (index -1) is skipped.
                        if (index < m_NewObjects.Count - 1 && index >= 0)
                        {
                            var temp = m_NewObjects[index];
                            m_NewObjects[index] = m_NewObjects[index + 1];
                            m_NewObjects[index + 1] = temp;
                        }
                    }
                    break;
            }
            // A null view is passed, which FinalizeExecute does not use.
            FinalizeExecute(null);
            m_CurPage.UndoRedoStack.CreateUndoPoint(this, true);
        }

        //-----------------------------------------------------

        public void FinalizeExecute(IView pView)
        {
            // Every old object is removed first, so re-adding m_NewObjects rebuilds the page in
            // exactly the new order without duplicates.
            foreach (ObjectWithProperties item in m_OldObjects)
            {
                m_CurPage.Remove(item);
            }

            foreach (ObjectWithProperties item in m_NewObjects)
            {
                m_CurPage.Add(item);
            }
        }

        #endregion //ICommand overriden methods

        #region Private fields (x)
        private readonly List<ObjectWithProperties> m_NewObjects;
        private readonly List<ObjectWithProperties> m_Objects;
        private readonly List<ObjectWithProperties> m_OldObjects;
        private readonly CommandType m_OrderType;

        #endregion //Private fields (x)
    }
}
