/*
 * An internal, disposable undo step tied to an ICommand and applied or reverted on a Page, where
 * MergeWith returns a combined IUndoPoint.
 */
using System;
using EldeVel.Model.Commands;

namespace EldeVel.Model.UndoRedo.Interface
{
	internal interface IUndoPoint : IDisposable
	{
		bool IsEmpty { get; }
		ICommand Command { get; }
		bool IsTemporary { get; set; }
		void Apply( Page pPage );
		IUndoPoint MergeWith( IUndoPoint pNextUndoPoint );
		void Revert( Page pPage );
	}
}
