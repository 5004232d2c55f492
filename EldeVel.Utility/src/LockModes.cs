/*
 * Object lock states, from Unlock (0, the default) to LockRotate.
 */
namespace EldeVel.Utility
{
	public enum LockModes
	{
		Unlock,
		LockInPlace,
		LockMove,
		LockRotate
	}
}
