/*
 * Contract for handlers that run one gesture in three calls: begin, process and end, each given
 * the gesture's action state.
 */
using EldeVel.Controller.Actions.ActionState;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    internal interface IGesturePerformer
    {
        void BeginGesture(GestureActionState actionState);
        void ProcessGesture(GestureActionState actionState);
        void EndGesture(GestureActionState actionState);
    }
}
