/*
 * Integer-backed text alignment values, counting up from AlignmentLeft at 0.
 */
namespace EldeVel.Utility
{
    public enum FontAlignmentPropertyValues : int
    {
        AlignmentLeft,
        AlignmentRight,
        AlignmentCenter,
        Justify,
        MiddleCenter,
        MiddleLeft,
        MiddleRight,
        /// <summary>
        /// Aliases only, so FAPV_LEFT and Left both equal AlignmentLeft (0).
        /// </summary>
        Center = AlignmentCenter,
        FAPV_LEFT = AlignmentLeft,
        Left = AlignmentLeft,
        Right = AlignmentRight,
    }
}
