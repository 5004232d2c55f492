/*
 * Image keys for M2; m_Rotateable and Rotateable are two distinct strings.
 */
namespace EldeVel.DocumentLoadSave.M2
{
	internal static class ImageObjectConsts
	{
		public const string m_Rotateable = "m_Rotateable";
		public const string QualityAlways = "m_bQualityAlways";
		public const string Rotateable = "Rotateable";
	}
}
