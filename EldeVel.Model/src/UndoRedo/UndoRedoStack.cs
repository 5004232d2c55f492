using System;
using System.Collections.Generic;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.UndoRedo.Interface;

namespace EldeVel.Model.UndoRedo
{
  /// <summary>
  /// The undo stack. This class is responsible for managing the stack and the
  /// shift of the stack looking to apply the differences to undo and redo the
  /// undo manager target.
  /// </summary>
  sealed class UndoRedoStack : IUndoRedoStack, IDisposable
  {
    #region Private Members

    /// <summary>
    /// Stack of the undo manager.
    /// </summary>
    private readonly List<IUndoPoint> m_Stack;

    /// <summary>
    /// Target of the undo.
    /// </summary>
    private readonly Page m_TargetPage;

    /// <summary>
    /// State of the target in the top of stack.
    /// </summary>
    private Page m_TargetPagePrevState;

    /// <summary>
    /// The current position of the stack.
    /// </summary>
    private int m_CurrentPosition;
    #endregion Private Members

    #region Constructors

    /// <summary>
    /// Do not instantiate an undo stack until you have an active page view:
    /// this class tracks an active page view. When the active view changes and
    /// the view's page is different to the page you are tracking, an exception
    /// is thrown.
    /// </summary>
    public UndoRedoStack(Page pTargetPage)
    {
      this.m_TargetPage = pTargetPage;
      this.m_Stack = new List<IUndoPoint>();
      // Starts with one permanent base point holding the page's initial state; position 0 is that
      // base, so CanUndo is false until a real point is added.
      Clear(false);
    }

    #endregion Constructors

    #region Private Events

    /// <summary>
    /// Private to PageUpdated event ensures that only objects of this class
    /// can fire it.
    /// </summary>
    private event EventHandler m_PageUpdated;
    #endregion Private Events


    #region IUndoRedoStack Members

    /// <summary>
    /// Fires whenever the undo undoes or redoes the page.
    /// </summary>
    public event EventHandler PageUpdated
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        m_PageUpdated += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        m_PageUpdated -= value;
      }
    }

    public bool CanRedo()
    {
      // Redo is possible while entries exist above the current position.
      return (m_Stack.Count - 1 > m_CurrentPosition);
    }

    /// <summary>
    /// Returns true if something can be undone, false otherwise.
    /// </summary>
    public bool CanUndo()
    {
      // Position 0 is the base point and can never be undone.
      return (m_CurrentPosition > 0);
    }

    /// <summary>
    /// Clears all undo history.
    /// </summary>
    public void Clear()
    {
      Clear(true);
    }

    /// <summary>
    /// Commits the last ICommand. Usefull to create a undo point when an
    /// action is finished. For example, a draw command will create the
    /// undopoints while the mouse moves, but it will only commit the
    /// command when the mouse stops moving.
    /// </summary>
    public void Commit(ICommand pCommand)
    {
      // Every point of the command is committed, since one command may have created several
      // temporary points.
      foreach (IUndoPoint undoPoint in m_Stack)
      {
        if (ReferenceEquals(undoPoint.Command, pCommand))
        {
          undoPoint.IsTemporary = false;
        }
      }
    }

    /// <summary>
    /// Creates an undo point by comparing a page with its previous state and
    /// putting in the stack the differences.
    /// </summary>
    /// <param name="pCommand"></param>
    /// <exception cref="InvalidOperationException">
    /// Thrown in something weird happens. Should not.
    /// </exception>
    public void CreateUndoPoint(ICommand pCommand)
    {
      CreateUndoPoint(pCommand, false);
    }

    /// <summary>
    /// Creates an undo point by comparing a page with its previous state and
    /// putting in the stack the differences.
    /// </summary>
    /// <param name="pCommand"></param>
    /// <exception cref="InvalidOperationException">
    /// Thrown in something weird happens. Should not.
    /// </exception>
    /// <param name="pCommit">If true, the undo point will be commited right
    /// after being created.</param>
    public void CreateUndoPoint(ICommand pCommand, bool pCommit)
    {
      CheckIntegrity();

      IUndoPoint undoPoint = InnerCreateUndoPoint(pCommand);

      // An empty difference adds nothing, so redo history is kept when nothing changed.
      if (!undoPoint.IsEmpty)
      {
        // A new point drops every entry above the current position; redo history is lost after a
        // new change.
        TruncateStack();

        m_Stack.Add(undoPoint);
        // The stored previous state is brought forward so the next difference is taken against
        // this point.
        UpdatePrevSateApply(undoPoint);

        m_CurrentPosition = m_Stack.Count - 1;
      }

      if (pCommit)
      {
        Commit(pCommand);
      }
    }

    /// <summary>
    /// Redoes an undo operation by applying the difference in the element.
    /// </summary>
    public void Redo()
    {
      CheckIntegrity();

      if (!CanRedo())
      {
        throw(
          new InvalidOperationException(
            "Already at the top of the stack."
          )
        );
      }

      // Applies the total difference in the target
      m_CurrentPosition++;
      IUndoPoint diff = m_Stack[m_CurrentPosition];
      // Applied to the live page and to the stored previous state together, keeping the two equal.
      diff.Apply(m_TargetPage);
      UpdatePrevSateApply(diff);

      // Fires the event
      InvokePageUpdated(EventArgs.Empty);
    }

    /// <summary>
    /// Reverts a command totally. The commands is the command used to create
    /// the last undo point.
    /// </summary>
    /// <param name="pCommand"></param>
    public void Revert(ICommand pCommand)
    {
      List<IUndoPoint> pointsToRemove = new List<IUndoPoint>();

      for (int i = 0; i < m_Stack.Count; i++)
      {
        // Only temporary points of this command are removed; committed ones stay.
        if (ReferenceEquals(m_Stack[i].Command, pCommand) && m_Stack[i].IsTemporary)
        {
          if (i + 1 < m_Stack.Count)
          {
            // The removed change is merged into the next point so later points still apply on top
            // of the correct state; if the current position was on the removed point it moves up
            // to the merged one.
            m_Stack[i + 1] = m_Stack[i].MergeWith(m_Stack[i + 1]);
            if (m_CurrentPosition == i)
            {
              m_CurrentPosition++;
            }
          }
          pointsToRemove.Add(m_Stack[i]);
        }
      }

      if (pointsToRemove.Count != 0)
      {
        foreach (IUndoPoint curPoint in pointsToRemove)
        {
          m_Stack.Remove(curPoint);
          curPoint.Dispose();
        }

        // Keeps the position inside the shortened stack.
        if (m_Stack.Count <= m_CurrentPosition)
        {
          m_CurrentPosition = m_Stack.Count - 1;
        }

        // The page is rebuilt from the base by reapplying every point up to the current position,
        // because removing points changes the history the page was built from.
        RebuildPage();
      }
    }
    /// <summary>
    /// Undoes an undo operation by applying the difference in the current
    /// element and going down a step in the stack.
    /// </summary>
    public void Undo()
    {
      CheckIntegrity();

      if (!CanUndo())
      {
        throw(
          new InvalidOperationException(
            "Already at the bottom of the stack."
          )
        );
      }

      // Applies the difference in the page
      IUndoPoint diff = m_Stack[m_CurrentPosition];
      diff.Revert(m_TargetPage);
      UpdatePrevSateRevert(diff);

      // Moves the stack down
      m_CurrentPosition--;

      // Fires the event
      InvokePageUpdated(EventArgs.Empty);
    }

    #endregion

    private void CheckIntegrity()
    {
      // With a single entry the position must be exactly 0; otherwise it must be below the count.
      if (m_Stack.Count == 1)
      {
        if (m_CurrentPosition != 0)
        {
          throw(
            new InvalidOperationException(
              "Current position in stack is out of range."
            )
          );
        }
      }
      else
      {
        if (m_Stack.Count <= m_CurrentPosition)
        {
          throw(
            new InvalidOperationException(
              "Current position in stack is out of range."
            )
          );
        }
      }
    }

    private void Clear(bool pNeedPageRebuild)
    {
      // The previous state is reset to an empty page with the same ID, so the base point records
      // the whole current page as its difference.
      m_TargetPagePrevState = new Page { ID = this.m_TargetPage.ID };
      foreach (IUndoPoint undoPoint in m_Stack)
      {
        undoPoint.Dispose();
      }
      m_Stack.Clear();
      IUndoPoint newUndoPoint = InnerCreateUndoPoint(null);
      // The base point is committed so Revert can never remove it.
      newUndoPoint.IsTemporary = false;
      m_Stack.Add(newUndoPoint);
      m_CurrentPosition = 0;

      UpdatePrevSateApply(newUndoPoint);
      if (pNeedPageRebuild)
      {
        RebuildPage();
      }
    }

    private IUndoPoint InnerCreateUndoPoint(ICommand pCommand)
    {
      return new ComplexUndoPoint(pCommand, m_TargetPagePrevState, m_TargetPage);
    }

    private void InvokePageUpdated(EventArgs pEventArgs)
    {
      EventHandler del = m_PageUpdated;

      if (del != null)
      {
        del(this, pEventArgs);
      }
    }

    private void RebuildPage()
    {
      m_TargetPage.Reset();
      for (int i = 0; i <= m_CurrentPosition; i++)
      {
        m_Stack[i].Apply(m_TargetPage);
      }

      // The previous state is taken as a fresh copy of the rebuilt page instead of being updated
      // by differences.
      m_TargetPagePrevState = m_TargetPage.Clone(false);

      InvokePageUpdated(EventArgs.Empty);
    }

    private void TruncateStack()
    {
      if (CanRedo())
      {
        for (int j = m_CurrentPosition + 1; j < m_Stack.Count; j++)
        {
          m_Stack[j].Dispose();
        }
        m_Stack.RemoveRange(m_CurrentPosition + 1, m_Stack.Count - m_CurrentPosition - 1);
      }
    }

    private void UpdatePrevSateApply(IUndoPoint diff)
    {
      if (m_TargetPagePrevState != null)
      {
        diff.Apply(m_TargetPagePrevState);
      }
      else
      {
        m_TargetPagePrevState = m_TargetPage.Clone(false);
      }
    }

    private void UpdatePrevSateRevert(IUndoPoint diff)
    {
      if (m_TargetPagePrevState != null)
      {
        diff.Revert(m_TargetPagePrevState);

      }
      else
      {
        m_TargetPagePrevState = m_TargetPage.Clone(false);
      }
    }

    public void Dispose()
    {
      if (m_TargetPagePrevState != null)
      {
        m_TargetPagePrevState.Dispose();
      }

      if (m_Stack != null)
      {
        foreach (IUndoPoint undoPoint in m_Stack)
        {
          undoPoint.Dispose();
        }
      }
    }
  }
}
