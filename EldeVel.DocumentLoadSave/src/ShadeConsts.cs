/*
 * Keys for a shade's kind and colour.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class ShadeConsts
	{
		public const string ShadeType = "ShadeType";
		public const string ShadeColor = "ShadeColor";
	}
}
