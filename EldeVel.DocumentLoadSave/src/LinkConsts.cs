/*
 * Keys for link data: the linked object, the link type and a double-click flag.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class LinkConsts
	{
		public const string LinkObject = "LinkObject";
		public const string LinkType = "LinkType";
		public const string IsDoubleClickAllowed = "IsDoubleClickAllowed";
	}
}
