/*
 * A single key string for a stored control size.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class FlashConsts
	{
		public const string FlashControlSize = "m_pFlashControlSize";
	}
}
