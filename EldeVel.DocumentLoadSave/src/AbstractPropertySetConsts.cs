/*
 * A single string key; ObjectWithPropertiesConsts holds the same Properties string.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractPropertySetConsts
	{
		public const string Properties = "Properties";
	}
}
