namespace EldeVel.Utility
{
	/// <summary>
	/// Text style events that name several EventType bits at once.
	/// </summary>
	public static class UIEvents
	{
		public const EventType TEXT_ALL = EventType.ALL;
	}
}
