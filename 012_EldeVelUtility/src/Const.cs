namespace EldeVel.Utility
{
	public static class Const
	{
		/// <summary>
		/// Window class of the Rotator, to which the colour picker's ready message is relayed.
		/// </summary>
		public const string PBRotatorProcessName = "Rotator";
	}

	public enum DeviceType
	{
		DEVICE_WB
	}
}
