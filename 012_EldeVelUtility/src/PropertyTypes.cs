namespace EldeVel.Utility
{
	/// <summary>
	/// Explicit values leave gaps: TypeUnderlineFont is 15, then TypeConstProp jumps to 18, so 16
	/// and 17 are unused. Members after it continue from 19.
	/// </summary>
	public enum PropertyTypes
	{
		TypeOutliningColor,
		TypeBackgroundColor,
		TypeLineWeight,
		TypeLineEnd,
		TypeLineStart,
		TypeLineStyle,
		TypeUnknown,
		TypeTransparency,
		TypeFontSize,
		TypeFontDecoration,
		TypeFontFamily,
		TypeFontAlignment,
		TypeEraser,
		TypeBoldFont,
		TypeItalicFont,
		TypeUnderlineFont,
		TypeConstProp = 18,
		TypeFixedAngle,
        TypeLanguageId,
		ToolPaletteGeneral,
		ToolPaletteSmall,
        TypeIsFaderPen,
        TypeIsHasDifferentColors,
	}
}
