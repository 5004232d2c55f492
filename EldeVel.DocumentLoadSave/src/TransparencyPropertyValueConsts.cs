/*
 * One key string for a transparency property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class TransparencyPropertyValueConsts
	{
		public const string Transparency = "Transparency";
	}
}
