/*
 * Document keys for M2, all with an m_ prefix, unlike M3's plain Author, Title and Comments
 * strings.
 */
namespace EldeVel.DocumentLoadSave.M2
{
	internal static class DocumentConsts
	{
		public const string Attachments = "m_Attachments";
		public const string Author = "m_AuthorStr";
		public const string Comments = "m_CommentsStr";
		public const string Filename = "m_FilenameStr";
		public const string Title = "m_TitleStr";
	}
}
