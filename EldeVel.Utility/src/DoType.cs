/*
 * Enumerates edit actions; Align and Back reuse existing members' values.
 */
namespace EldeVel.Utility
{
	public enum DoType
	{
		Typed,
		Selected,
		StyleChange,
		BackSpaced,
		Alignmented,
		CharOffset,
		Font,
		Paste,
		SubSupper,
		Align = Alignmented,
		Back = BackSpaced,
	}
}
