/*
 * Integer-backed text decorations; None aliases DecorationNone, so the default value 0 means no
 * decoration.
 */
namespace EldeVel.Utility
{
    public enum FontDecorationPropertyValues : int
    {
        DecorationNone,
        DecorationBold,
        DecorationItalic,
        DecorationUnderline,
        Light,
        Rotate,
        Strikeout,
        None = DecorationNone,
    }
}
