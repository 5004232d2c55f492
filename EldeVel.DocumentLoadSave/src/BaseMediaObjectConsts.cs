/*
 * String keys for media objects. Most values carry an m_ prefix, but DxScreenShotStream does not,
 * so that stored key matches its field name exactly.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class BaseMediaObjectConsts
	{
		public const string BitmapScreenShotStream = "m_pBitmapScreenShotStream";
		public const string DxScreenShotStream = "DxScreenShotStream";
		public const string FileName = "m_pFileName";
		public const string FileNameXML = "m_pFileNameXML";
		public const string FileNameXMLTemporary = "m_pFileNameXMLTemporary";
		public const string Loop = "m_bLoop";
	}
}
