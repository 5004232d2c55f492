/*
 * Text key for M2; code inside namespace M2 resolves this name here rather than to the root or M3
 * class.
 */
namespace EldeVel.DocumentLoadSave.M2
{
	internal static class AbstractTextualObjectConsts
	{
		public const string Text = "m_pStr";
	}
}
