/*
 * Drives a selection on one view through the calls made over a drag: BeginGesture, ProcessGesture
 * and EndGesture. Every call acts on the view given at construction. The controller's active view
 * is only read for the debug log, so the two names can be compared there. Each call passes the
 * gesture state's current point. Only ProcessGesture also passes the begin point, and only
 * BeginGesture clears the old selection.
 */
namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    using EldeVel.Controller.Actions.ActionState;
    using EldeVel.Model.Interface;
    using EldeVel.Model.SingletonRepository;
    using EldeVel.Utility.Logger;

    /// <summary>
    /// Performs the actual selection action.
    /// </summary>
    internal class SelectionGesturePerformer : IGesturePerformer
    {
        /// <summary>
        /// Fixed at construction, so the performer stays tied to this view even when the
        /// controller's active view changes.
        /// </summary>
        private readonly IView m_View; // Contains selection object manager.

        /// <summary>
        /// Initializes a new instance of the SelectionGesturePerformer class.
        /// </summary>
        /// <param name="pView">View to act on.</param>
        public SelectionGesturePerformer(IView pView)
        {
            this.m_View = pView;
        }

        /// <summary>
        /// this handles the selection begin action.
        /// this clears the current selection and begins
        /// a new one at the point under cursor.
        /// </summary>
        /// <param name="actionState">Action state.</param>
        public void BeginGesture(GestureActionState actionState)
        {
            // Cleared before BeginSelection so the new selection starts empty and does not add to
            // the previous one.
            this.m_View.GetSelection().Clear();
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.BeginGesture. begin");
            // The active view is looked up through the service manager on each call, not stored,
            // so it can differ from m_View.
            EldeVelLogManager.Logger.LogDebug("Name active: " + ServiceManager.GetController().ActiveView.GetControl().Name);
            EldeVelLogManager.Logger.LogDebug("Name: " + this.m_View.GetControl().Name);
            this.m_View.BeginSelection(actionState.CurrentPoint);
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.BeginGesture. end");
        }

        /// <summary>
        /// on end this finishes the selection at the current point.
        /// </summary>
        /// <param name="actionState">Action state.</param>
        public void EndGesture(GestureActionState actionState)
        {
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.EndGesture. begin");
            EldeVelLogManager.Logger.LogDebug("Name active: " + ServiceManager.GetController().ActiveView.GetControl().Name);
            EldeVelLogManager.Logger.LogDebug("Name: " + this.m_View.GetControl().Name);
            // Only the release point is passed; the view is not given the begin point here.
            this.m_View.EndSelection(actionState.CurrentPoint);
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.EndGesture. end");
        }

        /// <summary>
        /// handles all drag events. as the mouse move is gesture tracked,
        /// it holds for the movement task.
        /// </summary>
        /// <param name="actionState">Action state.</param>
        public void ProcessGesture(GestureActionState actionState)
        {
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.ProcessGesture. begin");
            EldeVelLogManager.Logger.LogDebug("Name active: " + ServiceManager.GetController().ActiveView.GetControl().Name);
            EldeVelLogManager.Logger.LogDebug("Name: " + this.m_View.GetControl().Name);
            // The current point comes first and the begin point second, so each move is measured
            // from the fixed drag origin, not from the previous move.
            this.m_View.UpdateSelection(actionState.CurrentPoint, actionState.BeginPoint);
            EldeVelLogManager.Logger.LogDebug("SelectionGesturePerformer.ProcessGesture. end");
        }
    }
}
