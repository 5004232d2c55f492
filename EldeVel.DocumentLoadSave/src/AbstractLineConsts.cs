/*
 * These are the same Point1 and Point2 strings as in the ellipse and rectangle key classes.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractLineConsts
	{
		public const string Point1 = "Point1";
		public const string Point2 = "Point2";
	}
}
