/*
 * An object that an animation timer can advance, and that may support pausing.
 */
namespace EldeVel.Model.Interface
{
    public interface IAnimated
    {
        bool CanBePaused { get; }
        bool IsAnimated { get; }
        bool Animate(IAnimationTimer animationTimer);
    }
}
