using System;

namespace EldeVel.Utility
{
	/// <summary>
	/// Each member is a single bit, so values can be combined; bits below 0x8 are unused here.
	/// </summary>
	[Flags]
	public enum EventType
	{
		FontSize = 0x8,
		FontName = 0x10,
		Color = 0x20,
		Alignment = 0x40,
		FontStyle = 0x80
	}
}
