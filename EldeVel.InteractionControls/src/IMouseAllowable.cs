/*
 * An element that decides for itself whether mouse input reaches it as mouse input.
 */
namespace EldeVel.InteractionControls
{
    public interface IMouseAllowable
    {
        /// <summary>
        /// True lets the mouse through, false forwards it as person input, null leaves it to the
        /// controller.
        /// </summary>
        bool? AllowMouse { get; }
    }
}
