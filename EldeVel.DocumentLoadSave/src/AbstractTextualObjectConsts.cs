/*
 * Flip keys with an m_b prefix, which differ from the m_flippedH and m_flippedV strings in
 * ObjectWithPropertiesConsts.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class AbstractTextualObjectConsts
	{
		public const string HFlipped = "m_bHFlipped";
		public const string VFlipped = "m_bVFlipped";
	}
}
