/*
 * The key string for the alignment entry of a font property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FontAlignmentPropertyValueConsts
	{
		public const string Align = "Align";
	}
}
