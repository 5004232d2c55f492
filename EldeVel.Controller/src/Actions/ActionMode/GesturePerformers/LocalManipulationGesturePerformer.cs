/*
 * Turns a multitouch manipulation on an object or on the selection into one manipulate command,
 * restricted by the target's lock mode. BeginGesture must run first: it asks the command manager
 * for the command and ties it to the owning action. Each ProcessGesture call outlines the command
 * as a live preview, using the cumulative rotation, damped scale and translation. EndGesture
 * executes it with the same values unless the action state forbids usual processing, then drops
 * the command. Rotation and scale travel packed in one PointF, with rotation in X and scale in Y.
 */
using System;
using System.Drawing;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using GesturesAnalyser.GestureInfoClasses;
using GesturesAnalyser.GestureTypeAnalysers;
using GesturesAnalyser.Multitouch.Manipulation;

namespace EldeVel.Controller.Actions.ActionMode.GesturePerformers
{
    /// <summary>
    /// Class performing all gestures performed on local manipulation
    /// </summary>
    internal class LocalManipulationGesturePerformer : IGesturePerformer
    {
        /// <summary>
        /// Id of target object for current action
        /// If there are no objects under gesture or selection mask owner's id is null.
        /// </summary>
        private Guid m_gestureTargetId;
        /// <summary>
        /// Set by BeginGesture and cleared by EndGesture, so ProcessGesture and EndGesture depend
        /// on BeginGesture having run for this gesture.
        /// </summary>
        private ICommand m_manipCommand;
        private LockMode m_targetObjectLockMode;
        private readonly IAction m_action;

        public LocalManipulationGesturePerformer(IAction action, Guid gestureTargetId, LockMode targetObjectLockMode)
        {
            m_gestureTargetId = gestureTargetId;
            m_targetObjectLockMode = targetObjectLockMode;
            m_action = action;
        }

        public void BeginGesture(GestureActionState actionState)
        {
            IController lController = ServiceManager.GetController();

            var lCommandParams = new GetCommandParams(
                CommandType.Manipulate, CommandStyle.Default, lController.ActiveView.GetSelection(), m_gestureTargetId, lController);
            m_manipCommand = CommandManager.Instance.GetCommand(lCommandParams);
            m_manipCommand.OwnerAction = m_action;
        }

        public void EndGesture(GestureActionState actionState)
        {
            // When the state says the command can't be processed as usual, nothing is executed,
            // but the command is still dropped below.
            if (actionState.CanProcessCommandAsUsual)
            {
                var lManipCompletedArgs = ((ManipulationGestureInfo)actionState.GestureInfo).ManipulationInfo;
                ManipulationCompletedEventArgs lCompletedGestureParameters = CorrectGestureParamsAccordingToLockMode(lManipCompletedArgs);
                float scale = SlowDownZoomSpeed(lCompletedGestureParameters.CumulativeScale);
                CommandManager.Instance.ExecuteCommand(m_manipCommand, ServiceManager.GetController(), new PointF(lCompletedGestureParameters.CumulativeRotation, scale), lCompletedGestureParameters.CumulativeTranslation.ToPointF());
            }

            m_manipCommand = null;
        }

        public void ProcessGesture(GestureActionState actionState)
        {
            var lManipCompletedArgs = ((ManipulationGestureInfo)actionState.GestureInfo).ManipulationInfo;
            ManipulationCompletedEventArgs lCompletedGestureParameters = CorrectGestureParamsAccordingToLockMode(lManipCompletedArgs);
            var scale = SlowDownZoomSpeed(lCompletedGestureParameters.CumulativeScale);
            CommandManager.Instance.OutlineCommand(m_manipCommand, ServiceManager.GetController().ActiveView, new PointF(lCompletedGestureParameters.CumulativeRotation, scale), lCompletedGestureParameters.CumulativeTranslation.ToPointF());
        }

        /// <summary>
        /// Corrects gesture params to satisfy target object's lock mode
        /// </summary>
        /// <param name="oldGestureParams"></param>
        /// <returns>New object of ManipulationCompletedEventArgs if correction is needed
        /// or original OldGestureParams if not</returns>
        private ManipulationCompletedEventArgs CorrectGestureParamsAccordingToLockMode(ManipulationCompletedEventArgs oldGestureParams)
        {
            float lScaleMatrixFactor = oldGestureParams.CumulativeScale;
            float lRotateFactor = oldGestureParams.CumulativeRotation;
            // The goto fall-through stacks the resets: FullLocked forces scale 1 and rotation 0,
            // ScaleRotateLocked forces scale 1 and rotation 0, and both end in the Unlocked case, which
            // builds the result. Translation and location are copied in every case, any other lock
            // mode throws, and a new args object is always returned.
            switch (m_targetObjectLockMode)
            {
                case LockMode.FullLocked:
                    {
                        lScaleMatrixFactor = 1f;
                        lRotateFactor = 0f;
                    }
                    goto case LockMode.ScaleRotateLocked;

                case LockMode.ScaleRotateLocked:
                    {
                        lScaleMatrixFactor = 1f;
                        lRotateFactor = 0f;
                    }
                    goto case LockMode.Unlocked;

                default:
                    throw new Exception("Object is locked but manipulation gesture performer was created");
                case LockMode.Unlocked:
                    {
                        var point = oldGestureParams.Location;
                        return new ManipulationCompletedEventArgs(point.X, oldGestureParams.Location.Y, oldGestureParams.CumulativeTranslation.Width, oldGestureParams.CumulativeTranslation.Height, lScaleMatrixFactor, 0, lRotateFactor);

                    }
            }
        }

        /// <summary>
        /// Damps the cumulative scale to a quarter of its distance from 1, measured on the
        /// reciprocal when shrinking so that shrinking is damped the same way as growing. Example:
        /// 2.0 becomes 1 + 1 × 0.25 = 1.25, while 0.5 has reciprocal 2, which gives 1.25 and so
        /// 0.8. A scale of exactly 1 takes the else branch and stays 1; a scale of 0 yields an
        /// infinite reciprocal and a result of 0.
        /// </summary>
        private float SlowDownZoomSpeed(float originalZoom)
        {
            var zoomResult = originalZoom;
            var originalZoomBasedOne = zoomResult - 1;
            if (originalZoomBasedOne > 0)
            {
                zoomResult = 1 + originalZoomBasedOne * 0.25f;
            }
            else
            {
                var tmpZoom = ((1 / zoomResult) - 1) * 0.25f + 1;
                zoomResult = 1 / tmpZoom;
            }
            return zoomResult;
        }
    }
}
