/*
 * Timer side of animation: pausing, resuming, and queuing animated objects for removal.
 */
namespace EldeVel.Model.Interface
{
    public interface IAnimationTimer
    {
        void AddAllObjectsToRemoveList();
        void AddToRemoveList(IAnimated tmpObject);
        void PauseAnimation();
        void ResumeAnimation();
    }
}
