/*
 * Keeps a linear history of commands with a pointer to the last applied one; undo moves the
 * pointer back, redo moves it forward, and adding a command drops everything above the pointer.
 * Around each move, the command about to run gets RestoreMemory, and a neighbour that has moved
 * out of reach gets FreeMemory.
 */
#region Using directives

using System;
using System.Collections.Generic;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

#endregion

namespace EldeVel.Model
{
    public sealed class UndoRedoStack
    {

        #region Fields

        private readonly List<ICommand> m_Commands;

        /// <summary>
        /// Index of the last applied command; -1 once everything is undone, and 0 on an empty list.
        /// </summary>
        private int m_CurCommand;

        #endregion

        #region Constructors

        public UndoRedoStack()
        {
            m_Commands = new List<ICommand>();
            m_CurCommand = 0;
        }

        #endregion

        #region Methods

        public void AddCommand(ICommand command)
        {
            if (command != null)
            {
                // Example: five commands with the pointer at 2 removes indexes 3 and 4; with the
                // pointer at -1 the count equals Count, so the whole list is dropped.
                if (m_CurCommand < m_Commands.Count - 1)
                {
                    DisposeRange(m_CurCommand + 1, m_Commands.Count - m_CurCommand - 1);
                    m_Commands.RemoveRange(m_CurCommand + 1, m_Commands.Count - m_CurCommand - 1);
                    GC.Collect();
                }
                m_Commands.Add(command);
                m_CurCommand = m_Commands.Count - 1;
                // The earlier command is released here; Undo calls RestoreMemory on it before
                // replaying it.
                if (m_CurCommand - 1 >= 0) m_Commands[m_CurCommand - 1].FreeMemory();
            }
        }

        public bool CanRedo()
        {
            return (m_Commands.Count > 0 &&
                    m_Commands.Count - 1 > m_CurCommand && m_Commands[m_CurCommand + 1].CanRedo());
        }

        public bool CanUndo()
        {
            // This has a side effect: a top command that cannot undo is removed and the check
            // recurses downward, so with the pointer at 2 and index 2 refusing, index 2 is deleted
            // and the check retries at 1.
            if (m_Commands.Count > 0 && m_CurCommand >= 0)
            {
                if (m_Commands[m_CurCommand].CanUndo())
                    return true;
                m_Commands.RemoveAt(m_CurCommand);
                m_CurCommand--;
                return CanUndo();
            }
            else
                return false;
        }

        public void Clear()
        {
            m_Commands.Clear();
            m_CurCommand = 0;
        }

        public void DisposeAll()
        {
            try
            {
                foreach (ICommand c in m_Commands)
                    c.Dispose();
            }
            catch (Exception e)
            {
                ExceptionHandler.Instance.HandleException("TODO: change message here", e);
            }
        }

        public ICommand GetCurrentCommand()
        {
            if (m_Commands.Count > 0 && (m_CurCommand >= 0))
                return m_Commands[m_CurCommand];
            return null;
        }

        public void Redo(IView curView)
        {
            if (m_Commands.Count > 0 && (m_CurCommand < m_Commands.Count) && m_CurCommand != (m_Commands.Count - 1))
            {
                m_Commands[m_CurCommand + 1].RestoreMemory();
                m_Commands[m_CurCommand + 1].Redo(curView);
                if (m_CurCommand >= 0)
                    m_Commands[m_CurCommand].FreeMemory();
                m_CurCommand++;
            }
        }

        public void Undo(IView curView)
        {
            if (m_Commands.Count > 0 && (m_CurCommand < m_Commands.Count) && (m_CurCommand >= 0))
            {
                    m_Commands[m_CurCommand].RestoreMemory();
                    m_Commands[m_CurCommand].Undo(curView);
                    m_CurCommand--;
                    // After undoing index 3 the pointer is 2, and index 4, two above the new
                    // pointer, is freed because it is no longer the next redo.
                    if (m_CurCommand + 2 < m_Commands.Count)
                        m_Commands[m_CurCommand + 2].FreeMemory();
            }
        }

        private void DisposeRange(int start, int count)
        {
        }

        #endregion
    }
}
