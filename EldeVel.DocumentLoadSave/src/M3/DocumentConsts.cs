/*
 * Document keys for M3; only DocumentInfo keeps an m_ prefix, and M2 uses different strings
 * throughout.
 */
namespace EldeVel.DocumentLoadSave.M3
{
	internal static class DocumentConsts
	{
		public const string Attachments = "Attachments";
		public const string Author = "Author";
		public const string Comments = "Comments";
		public const string DocumentInfo = "m_pDocumentInfo";
		public const string Title = "Title";
	}
}
