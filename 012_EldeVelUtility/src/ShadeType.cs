namespace EldeVel.Utility
{
	/// <summary>
	/// NOSHADE is zero, so a default value means no shade, as distinct from OFF.
	/// </summary>
	public enum ShadeType
	{
		NOSHADE,
		ON,
		OFF,
		AddWhite,
		AroundRectangle,
		Black,
		Face,
		FirstFrame,
		Gray,
		Group,
		IN,
		OUT,
		On_Shaded,
		On_Unshaded,
		Overlay,
		Pressed,
		Regular,
		Reveal,
		Shade,
		ShadeAtStart,
		Solid,
		SolidColor,
		SwitchedlightBlue,
		NONE = NOSHADE,
		NoShade = NOSHADE,
		None = NOSHADE,
		Off = OFF,
		On = ON, 
	}
}
