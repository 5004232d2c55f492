/*
 * Axis key strings for point values, each matching its field name exactly.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class PointFConsts
	{
		public const string X = "X";
		public const string Y = "Y";
	}
}
