/*
 * A single key for a video control size, with an m_p prefix like FlashConsts.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class VideoConsts
	{
		public const string VideoControlSize = "m_pVideoControlSize";
	}
}
