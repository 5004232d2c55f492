/*
 * The key string for the decoration entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontDecorationPropertyValueConsts
	{
		public const string Decoration = "Decoration";
	}
}
