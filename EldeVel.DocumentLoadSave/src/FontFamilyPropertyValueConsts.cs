/*
 * The key string for the family entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontFamilyPropertyValueConsts
	{
		public const string Family = "Family";
	}
}
