/*
 * Two control-point keys, plus the same Point1 and Point2 strings that the line key classes use.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class BezierSpline2DConsts
	{
		public const string Control1 = "Control1";
		public const string Control2 = "Control2";
		public const string Point1 = "Point1";
		public const string Point2 = "Point2";

	}
}
