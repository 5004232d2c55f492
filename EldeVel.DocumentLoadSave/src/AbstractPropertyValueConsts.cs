/*
 * Two string keys; Type repeats the value found in AbstractPropertyConsts.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractPropertyValueConsts
	{
		public const string OnlyOnce = "OnlyOnce";
		public const string Type = "Type";
	}
}
