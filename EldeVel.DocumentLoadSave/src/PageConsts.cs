/*
 * Key strings for page data.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class PageConsts
	{
		public const string Caption = "Caption";
		public const string PreviewPath = "m_pPreviewPath";
		/// <summary>
		/// BackgroundImage and OldBackgroundImage hold different strings, so each names a separate
		/// entry.
		/// </summary>
		public const string BackgroundImage = "BackgroundImage_v4_3";
		public const string OldBackgroundImage = "BackgroundImage";
	}
}
