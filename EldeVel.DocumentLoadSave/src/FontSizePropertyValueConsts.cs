/*
 * The key string for the size entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontSizePropertyValueConsts
	{
		public const string Size = "Size";
	}
}
