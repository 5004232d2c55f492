/*
 * The key string for the end entry of a line property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class LineEndPropertyValueConsts
	{
		public const string End = "End";
	}
}
