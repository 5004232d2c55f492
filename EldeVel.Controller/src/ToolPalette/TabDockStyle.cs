/*
 * Lists the three regions where a tab of the SmartTabControl can dock; by declaration order Left
 * is 0, Right 1 and Bottom 2.
 */
namespace EldeVel.Controller.ToolPalette
{
    public enum TabDockStyle
    {
        /// <summary>
        /// The left region of the <see cref="SmartTabControl"/>.
        /// </summary>
        Left,
        /// <summary>
        /// The right region of the <see cref="SmartTabControl"/>.
        /// </summary>
        Right,

        /// <summary>
        /// The bottom region of the <see cref="SmartTabControl"/>.
        /// </summary>
        Bottom
    };
}
