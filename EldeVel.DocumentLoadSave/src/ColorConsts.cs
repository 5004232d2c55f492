/*
 * Single-letter channel keys, identical in value to those in M3.ColorPropertyValueConsts.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class ColorConsts
	{
		public const string A = "A";
		public const string B = "B";
		public const string G = "G";
		public const string R = "R";
	}
}
