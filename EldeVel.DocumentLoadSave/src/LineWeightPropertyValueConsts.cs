/*
 * The key string for the weight entry of a line property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class LineWeightPropertyValueConsts
	{
		public const string Weight = "Weight";
	}
}
