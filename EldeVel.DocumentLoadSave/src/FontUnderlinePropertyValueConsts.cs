/*
 * The key string for the underline entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontUnderlinePropertyValueConsts
	{
		public const string Underline = "Underline";
	}
}
