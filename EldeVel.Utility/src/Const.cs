namespace EldeVel.Utility
{
	public static class Const
	{
		/// <summary>
		/// Window class of the Rotator, to which the colour picker's ready message is relayed.
		/// </summary>
		public const string PBRotatorProcessName = "Rotator";
	}

	/// <summary>
	/// The connected device as the tools' settings store it (ConnectDeviceType accepts 1 and 2,
	/// with 1 the default).
	/// </summary>
	public enum DeviceType
	{
		DEVICE_WB = 1
	}

	public static class DevType
	{
		/// <summary>
		/// The other device type the settings accept; it has its own help file.
		/// </summary>
		public const int TT_AVC = 2;
	}
}
