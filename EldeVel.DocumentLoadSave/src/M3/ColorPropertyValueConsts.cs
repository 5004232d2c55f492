/*
 * Channel keys for M3, identical in value to the root ColorConsts.
 */
namespace EldeVel.DocumentLoadSave.M3
{
	internal static class ColorPropertyValueConsts
	{
		public const string A = "A";
		public const string B = "B";
		public const string G = "G";
		public const string R = "R";
	}
}
