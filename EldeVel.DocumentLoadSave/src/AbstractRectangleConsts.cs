/*
 * Point1 and Point2 keys, identical in value to the ellipse and line key classes.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractRectangleConsts
	{
		public const string Point1 = "Point1";
		public const string Point2 = "Point2";
	}
}
