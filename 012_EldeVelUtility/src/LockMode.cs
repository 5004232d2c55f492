namespace EldeVel.Utility
{
	/// <summary>
	/// UnLocked is zero, so a default value means an unlocked item.
	/// </summary>
	public enum LockMode
	{
        UnLocked,
		AllowMoveRotate,
		AllowMove,
		LockedInPlace,
		OnlySelectable
    }
}
