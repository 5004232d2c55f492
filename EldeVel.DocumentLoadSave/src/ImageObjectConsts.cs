/*
 * Image keys with an m_ prefix; M2 declares a class with the same name that holds other strings.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class ImageObjectConsts
	{
		public const string FileName = "m_FileName";
		public const string FileNameTemporary = "m_FileNameTemporary";
		public const string ImageStream = "m_ImageStream";
	}
}
