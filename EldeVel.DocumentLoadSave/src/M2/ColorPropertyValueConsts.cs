/*
 * Named-channel keys for M2; M3's class of the same name uses single letters and adds A.
 */
namespace EldeVel.DocumentLoadSave.M2
{
	internal static class ColorPropertyValueConsts
	{
		public const string Blue = "Blue";
		public const string Color = "Color";
		public const string Green = "Green";
		public const string Red = "Red";
	}
}
