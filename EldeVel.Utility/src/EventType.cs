/*
 * Bit flags for text-formatting changes, combinable with bitwise OR; many later members are
 * aliases sharing the same bits.
 */
using System;

namespace EldeVel.Utility
{
	[Flags]
	public enum EventType
	{
		FontSize = 0x8,
		FontName = 0x10,
		Color = 0x20,
		Alignment = 0x40,
		FontStyle = 0x80,
		/// <summary>
		/// Direction may be used here before its declaration; ALL sums 0x8 through 0x100 to 0x1F8,
		/// leaving out the Property bits and TEXT_APPLY_SETTINGS.
		/// </summary>
		ALL = FontSize | FontName | Color | Alignment | FontStyle | Direction,
		Direction = 0x100,
		PropertyContent = 0x200,
		PropertyLocked = 0x400,
		PropertyStyle = 0x800,
		TEXT_APPLY_SETTINGS = 0x1000,
		Font = FontName,
		FontColor = Color,
		FontFamily = FontName,
		NewParagrafAlignment = Alignment,
		NewTextColor = Color,
		NewTextFamily = FontName,
		NewTextSize = FontSize,
		NewTextStyle = FontStyle,
		Size = FontSize,
		Style = FontStyle,
		TextAlignment = Alignment,
		TextColor = Color,
		TextFont = FontName,
		TextSize = FontSize,
		TextStyle = FontStyle,
	}
}
