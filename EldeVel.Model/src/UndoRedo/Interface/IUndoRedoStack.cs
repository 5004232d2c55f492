/*
 * Undo and redo contract driven by ICommand values, with CanUndo and CanRedo checks, a PageUpdated
 * event for listeners and disposal.
 */
using System;
using EldeVel.Model.Commands;

namespace EldeVel.Model.UndoRedo.Interface
{
	public interface IUndoRedoStack : IDisposable
	{
		event EventHandler PageUpdated;

		bool CanRedo();

		bool CanUndo();

		void Clear();

		void Commit( ICommand pCommand );

		void CreateUndoPoint( ICommand pCommand );

		void CreateUndoPoint( ICommand pCommand, bool pCommit );

		void Redo();

		void Revert( ICommand pCommand );

		void Undo();
	}
}
