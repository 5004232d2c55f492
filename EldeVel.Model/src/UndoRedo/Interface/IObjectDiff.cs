/*
 * A disposable diff that is applied to or reverted from an AbstractObject, with IsEmpty as a
 * status flag.
 */
using System;
using EldeVel.Model.Abstractions;

namespace EldeVel.Model.UndoRedo.Interface
{
	public interface IObjectDiff : IDisposable
	{
		bool IsEmpty { get; }
		void Apply( AbstractObject pTo );
		void Revert( AbstractObject pFrom );
	}
}
