/*
 * Dimension key strings for size values, each equal to its field name.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class SizeConsts
	{
		public const string Height = "Height";
		public const string Width = "Width";
	}
}
