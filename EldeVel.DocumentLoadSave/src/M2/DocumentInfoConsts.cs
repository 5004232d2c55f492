/*
 * Version keys for M2; M3's class of the same name uses different strings.
 */
namespace EldeVel.DocumentLoadSave.M2
{
	internal static class DocumentInfoConsts
	{
		public const string ApplicationVersion = "m_nPEBApplicationVersion";
		public const string DocumentVersion = "m_nPEBDocumentVersion";
	}
}
