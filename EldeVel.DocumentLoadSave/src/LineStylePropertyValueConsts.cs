/*
 * The key string for the style entry of a line property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class LineStylePropertyValueConsts
	{
		public const string Style = "Style";
	}
}
