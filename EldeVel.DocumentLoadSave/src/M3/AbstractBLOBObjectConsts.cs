/*
 * One hash key string in the M3 namespace.
 */
namespace EldeVel.DocumentLoadSave.M3
{
	internal static class AbstractBLOBObjectConsts
	{
		public const string BlobObjectHash = "szBlobObjectHash";
	}
}
