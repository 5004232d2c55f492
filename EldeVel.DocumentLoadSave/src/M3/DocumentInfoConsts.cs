/*
 * Version keys for M3 with an m_n prefix, plus an m_p path key that M2 lacks.
 */
namespace EldeVel.DocumentLoadSave.M3
{
	internal static class DocumentInfoConsts
	{
		public const string ApplicationVersion = "m_nApplicationVersion";
		public const string DocumentVersion = "m_nDocumentVersion";
		public const string OriginalPath = "m_pOriginalPath";
	}
}
