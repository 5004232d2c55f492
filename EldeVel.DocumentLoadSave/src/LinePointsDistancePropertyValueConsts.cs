/*
 * The key string for the distance entry of a line property value.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class LinePointsDistancePropertyValueConsts
	{
		public const string Distance = "Distance";
	}
}
