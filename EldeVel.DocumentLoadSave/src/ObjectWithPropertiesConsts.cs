/*
 * Key strings for objects that carry properties, position, transforms and child objects.
 */
namespace EldeVel.DocumentLoadSave
{
	internal static class ObjectWithPropertiesConsts
	{
		public const string Angle = "Angle";
		/// <summary>
		/// These flip keys differ from the m_bHFlipped strings in AbstractTextualObjectConsts, so
		/// the two sets cannot be swapped for each other.
		/// </summary>
		public const string FlippedH = "m_flippedH";
		public const string FlippedV = "m_flippedV";
		public const string Frame = "Frame";
		public const string ID = "ID";
		public const string IDClip = "IDClip";
		public const string Link = "Link";
		public const string LockMode = "LockMode";
		public const string MatrEl = "pMatrEl";
		public const string Objects = "Objects";
		public const string Position = "Position";
		public const string Properties = "Properties";
		public const string Scale = "Scale";
		public const string Shade = "Shade";
	}
}
