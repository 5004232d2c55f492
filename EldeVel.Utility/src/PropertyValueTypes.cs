/*
 * Enumerates kinds of property value; the explicit numbers keep TypeLineStyle through Italic at 3
 * to 20, so no two distinct members collide.
 */
namespace EldeVel.Utility
{
	/// <summary>
	/// Explicit values: TypeLinePointsDistance is 21, past Italic, and TypeLineStyle resets to 3,
	/// so TypeConstProp is 13.
	/// </summary>
	public enum PropertyValueTypes
	{
		TypeColor,
		TypeLineWeight,
		TypeLineEnd,
        TypeLinePointsDistance = 21,
		TypeLineStyle = 3,
		TypeUnknown,
		TypeTransparency,
		TypeFontSize,
		TypeFontDecoration,
		TypeFontFamily,
		TypeFontAlignment,
		TypeEraser,
		TypeTool,
		TypeBackGroundImage,
		TypeConstProp,
		TypeFixedAngle,
		TypeLanguageId,
        TypeIsFaderPen,
		BoldText,
		ComparableComboBox,
		FontUnderline,
		Italic,
		/// <summary>
		/// Every member below is an alias of a Type member, so a switch can list only one name of
		/// each pair, while TypeUnknown, TypeFontDecoration, TypeTool and TypeBackGroundImage have
		/// no alias.
		/// </summary>
		Color = TypeColor,
		ConstrainProportion = TypeConstProp,
		EraserTypeAttr = TypeEraser,
		Fixed_Angle = TypeFixedAngle,
		FontFamilyPropertyValue = TypeFontFamily,
		FontSize = TypeFontSize,
		IsFaderPen = TypeIsFaderPen,
		LanguageId = TypeLanguageId,
		LineEnd = TypeLineEnd,
		LinePointsDistance = TypeLinePointsDistance,
		LineStyle = TypeLineStyle,
		LineWeight = TypeLineWeight,
		TextAlign = TypeFontAlignment,
		Transparency = TypeTransparency,
	}
}
