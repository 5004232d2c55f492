/*
 * Page collection key; M2 and M3 each declare their own DocumentConsts with different strings.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class DocumentConsts
	{
		public const string Pages = "Pages";
	}
}
