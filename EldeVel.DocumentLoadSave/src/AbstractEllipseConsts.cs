/*
 * String keys; the same Point1 and Point2 values recur in the line, rectangle and spline key
 * classes.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractEllipseConsts
	{
		public const string Point1 = "Point1";
		public const string Point2 = "Point2";
	}
}
