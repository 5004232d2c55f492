/*
 * Holds one shared constant, 0.25, that gesture performers use to scale zoom.
 */
namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    public static class GesturePerformersConstants
    {
        public const float ZoomSlowDownFactor = .25f;
    }
}
