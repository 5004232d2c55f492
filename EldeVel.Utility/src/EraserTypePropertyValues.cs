/*
 * Eraser shapes; Rectangular and Square both equal Rectangle (1).
 */
namespace EldeVel.Utility
{
    public enum EraserTypePropertyValues : int
    {
        Round,
        Rectangle,
        EraserNone,
        Point,
        Rectangular = Rectangle,
        Square = Rectangle,
    }
}
