namespace EldeVel.Utility
{
	/// <summary>
	/// NOSHADE is zero, so a default value means no shade (the Off item). IN covers the object
	/// (drawn around its rectangle); OUT shows a shaded object again.
	/// </summary>
	public enum ShadeType
	{
		NOSHADE,
		AddWhite,
		Black,
		Face,
		FirstFrame,
		Group,
		IN,
		OUT,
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
		OFF = NOSHADE,
		Off = OFF,
		ON = IN,
		On = ON,
		On_Shaded = IN,
		AroundRectangle = IN,
		On_Unshaded = OUT,
		Gray = OUT,
	}
}
