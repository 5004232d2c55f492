namespace EldeVel.Utility
{
	/// <summary>
	/// NOSHADE is zero, so a default value means no shade, as distinct from OFF.
	/// </summary>
	public enum ShadeType
	{
		NOSHADE,
		ON,
		OFF 
	}
}
