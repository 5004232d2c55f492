/*
 * The key string for the bold entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontBoldPropertyValueConsts
	{
		public const string Bold = "Bold";
	}
}
