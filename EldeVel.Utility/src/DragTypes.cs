/*
 * Enumerates drag directions and modes; Drag and Proportional are aliases.
 */
namespace EldeVel.Utility
{
	public enum DragTypes
	{
		West,
		East,
		South,
		North,
		Propotional,
		Move,
		Drag = Move,
		Proportional = Propotional,
	}
}
