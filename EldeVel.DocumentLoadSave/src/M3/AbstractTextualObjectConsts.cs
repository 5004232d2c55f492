/*
 * Text key for M3; M2's class of the same name uses the string m_pStr instead.
 */
namespace EldeVel.DocumentLoadSave.M3
{
	internal static class AbstractTextualObjectConsts
	{
		public const string Text = "Text";
	}
}
