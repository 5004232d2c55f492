/*
 * The key string for the italic entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontItalicPropertyValueConsts
	{
		public const string Italic = "Italic";
	}
}
