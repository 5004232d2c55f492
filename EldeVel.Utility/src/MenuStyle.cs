/*
 * Menu drawing styles; Normal is zero and so the default.
 */
namespace EldeVel.Utility
{
    public enum MenuStyle
    {
        Normal,
        XPStyle
    }
}
