/*
 * Tracks the state of one gesture action. It stores the latest gesture info from each begin,
 * process and finish call, plus an interrupted flag that blocks further processing and finishing
 * until Reset. Each method casts its parameters to GestureActionParameters.
 */
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.Multitouch.Manipulation;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;

namespace EldeVel.Controller.Actions.ActionState
{
    /// <summary>
    /// Class reflecting whole state in which an action could be.
    /// </summary>
    internal class GestureActionState : BasePointerActionState
    {
        #region Overrides of PointerActionState

        public override bool CanBeginAction(Model.Interface.Parameters.PointerActionParameters pParameters, IPerson pPerson)
        {
            var gestureParam = (Model.Interface.Parameters.GestureActionParameters)pParameters;
            // A gesture begins only when none is running, it has a non-empty candidate id and the
            // person may start new actions.
            return !IsActionStarted && gestureParam.GestureInfo.GestureCandidateId != System.Guid.Empty && pPerson.IsNewActionsAllowed;
        }

        public override void BeginAction(Model.Interface.Parameters.PointerActionParameters pParameters)
        {
            base.BeginAction(pParameters);
            var gestureParam = (Model.Interface.Parameters.GestureActionParameters) pParameters;
            GestureInfo = gestureParam.GestureInfo;
        }

        public override void InterruptAction(IAction pAction)
        {
            // Only an interrupted manipulation while the pointer is down is reported. The listener
            // gets a gesture info for the current point with zero translation and the cumulative
            // scale and rotation so far; other gesture types are ignored.
            if(PointerDown)
            switch( GestureInfo.TypeId )
            {
                case GestureTypeId.G_LOCAL_MANIPULATION:
                    var manipulation = (ManipulationGestureInfo)GestureInfo;
                    var manipCompleted = new ManipulationCompletedEventArgs(CurrentPoint.X, CurrentPoint.Y, 0, 0, manipulation.ManipulationInfo.CumulativeScale, 0, manipulation.ManipulationInfo.CumulativeRotation);
                    var cancellationInfo = new ManipulationGestureInfo(GestureTypeId.G_LOCAL_MANIPULATION, ((GestureInfoBase)manipulation).GestureCandidateId, true, false, manipCompleted);
                    ((IGestureListener)pAction).OnPerformingGesture(cancellationInfo);
                    break;
            }
        }

        public override bool CanProcessAction(Model.Interface.Parameters.PointerActionParameters pParameters)
        {
            // A repeated update at the same pointer location is skipped.
            return IsActionStarted
                   && GestureInfo != null
                   && GestureInfo.GestureCandidateId != System.Guid.Empty
                   && pParameters.PointerLocation != CurrentPoint
                   && !IsInterrupted;
        }

        public override void ProcessAction(Model.Interface.Parameters.PointerActionParameters pParameters)
        {
            base.ProcessAction(pParameters);
            var gestureParam = (Model.Interface.Parameters.GestureActionParameters) pParameters;
            GestureInfo = gestureParam.GestureInfo;
        }

        public override bool CanFinishAction(Model.Interface.Parameters.PointerActionParameters pParameters)
        {
            var gestureInfo = ((Model.Interface.Parameters.GestureActionParameters) pParameters).GestureInfo;

            // The condition groups as (started and pointer down) or tap or soft hold, then
            // requires not interrupted, so a tap or soft hold can finish without a begun action.
            return (IsActionStarted && PointerDown 
                || gestureInfo.TypeId == GestureTypeId.G_TAP || gestureInfo.TypeId == GestureTypeId.G_PRESS_AND_HOLD) 
                && !IsInterrupted;
        }

        public override void FinishAction(Model.Interface.Parameters.PointerActionParameters pParameters)
        {
            base.FinishAction(pParameters);
            var gestureParam = (Model.Interface.Parameters.GestureActionParameters)pParameters;
            GestureInfo = gestureParam.GestureInfo;
        }

        public override void Reset()
        {
            base.Reset();
            GestureInfo = null;
            // Clearing the flag lets the next gesture begin uninterrupted.
            IsInterrupted = false;
        }

        #endregion

        #region Properties

        public GestureInfoBase GestureInfo { get; private set; }
        /// <summary>
        /// Set by the gesture mode when capturing the target or the selection fails.
        /// </summary>
        public bool IsInterrupted { get; set; }

        #endregion
    }
}
