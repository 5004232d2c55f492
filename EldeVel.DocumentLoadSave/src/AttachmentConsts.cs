/*
 * String keys for attachment entries. Path, PathForXML and PathForXMLTemporary are three distinct
 * strings, so each path variant is named by its own key.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AttachmentConsts
	{
		public const string AttachmentType = "AttachmentType";
		public const string DisplayName = "DisplayName";
		public const string Name = "Name";
		public const string Path = "Path";
		public const string PathForXML = "PathForXML";
		public const string PathForXMLTemporary = "PathForXMLTemporary";
		public const string FullFileName = "FullFileName";
	}
}
