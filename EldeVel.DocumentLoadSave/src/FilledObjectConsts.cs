/*
 * Keys for path data and a text rectangle; two of the values carry a p prefix.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FilledObjectConsts
	{
		public const string PathPoints = "pPathPoints";
		public const string PathTypes = "pPathTypes";
		public const string TextRectangle = "TextRectangle";
	}
}
