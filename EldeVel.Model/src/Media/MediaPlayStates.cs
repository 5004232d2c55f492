namespace EldeVel.Model.Media
{
	/// <summary>
	/// Media play states
	/// </summary>
	public enum MediaPlayStates
	{
		/// <summary> Undefined enumerator </summary>
		Undefined = 0,
		
		/// <summary> Stopped playing enumerator </summary>
		Stopped = 1,

		/// <summary> Media playing is paused</summary>
		Paused = 2,

		/// <summary>Playing media enumerator </summary>
		Playing = 3,
	}
}
