/*
 * String constant naming the XML child element that holds a shade's type.
 */
namespace EldeVel.DocumentLoadSave
{
    internal static class AbstractShadeConsts
    {
        public const string ShadeType = "ShadeType";
    }
}
