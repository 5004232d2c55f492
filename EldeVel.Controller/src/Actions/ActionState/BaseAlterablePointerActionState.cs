/*
 * Adds an alternate (right) button to the pointer state. A right press sets IsAltButtonPressed
 * before the base BeginAction runs, which makes HasContact true, so the base skips its left-button
 * check and PointerDown stays false. The guards then branch on that flag: zooming and
 * auto-grouping are turned off, commands take the alternative path, a right release can finish the
 * action and interruption also sends a right-button up. GetTouchEventFlags turns each touch report
 * into a down, move or up flag from the current contact state, and Reset clears the flag before
 * the base reset.
 */
using System.Windows.Forms;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility.Logger;
using Win32Interop;
using static Win32Interop.Win32Constants;

namespace EldeVel.Controller.Actions.ActionState
{
    abstract class BaseAlterablePointerActionState : BasePointerActionState
    {
        /// <summary>
        /// Set only by BeginAction on an exact Right press and cleared only by Reset.
        /// </summary>
        protected bool IsAltButtonPressed { get; private set; }

        public override bool CanAddToAutoGroup
        {
            get { return base.CanAddToAutoGroup && !IsAltButtonPressed; }
        }

        public override bool CanZoom
        {
            get { return base.CanZoom && !IsAltButtonPressed; }
        }

        public override bool CanProcessCommandAlternatively
        {
            get { return IsAltButtonPressed; }
        }

        public override bool HasContact
        {
            get { return base.HasContact || IsAltButtonPressed; }
        }

        public override void BeginAction(PointerActionParameters pParameters)
        {
            if (pParameters.PressedButtons == MouseButtons.Right)
                IsAltButtonPressed = true;

            base.BeginAction(pParameters);
        }

        public override bool CanFinishAction(PointerActionParameters pParameters)
        {
            // A right release finishes only an action that was started with the right button and
            // is still in progress.
            return base.CanFinishAction(pParameters) ||
                   (IsActionStarted && IsAltButtonPressed && pParameters.PressedButtons == MouseButtons.Right);
        }

        /// <summary>
        /// Sealed so every derived state shares one mapping. Example: pointer down and report
        /// pushed gives Move; down and not pushed gives Up; nothing down and pushed gives Down;
        /// nothing down and not pushed gives None.
        /// </summary>
        public sealed override TouchEventFlags GetTouchEventFlags(MultipointHIDMessageTouch pTouch)
        {
            EldeVelLogManager.Logger.LogInfo("BaseAlterablePointerActionState.GetTouchEventFlags begin.");
            EldeVelLogManager.Logger.LogInfo(string.Format("ActionState: PointerDown is {0}", PointerDown));
  
            var eventFlags = TouchEventFlags.None;
            if (PointerDown)
            {
                EldeVelLogManager.Logger.LogInfo("Pointer is currently down.");
                if (pTouch.IsPushed)
                {
                    EldeVelLogManager.Logger.LogInfo("Performing move event.");
                    eventFlags |= TouchEventFlags.Move; //Value 1
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("Performing up event.");
                    eventFlags |= TouchEventFlags.Up; //Value 4
                }
            }
            else if (IsAltButtonPressed)
            {
                // Contact through the alternate button maps exactly like a left press, so a right
                // drag still produces move and up flags.
                EldeVelLogManager.Logger.LogInfo("Pointer is currently down with alternate button.");
                if (pTouch.IsPushed)
                {
                    EldeVelLogManager.Logger.LogInfo("Performing move event.");
                    eventFlags |= TouchEventFlags.Move; //Value 1
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("Performing up event.");
                    eventFlags |= TouchEventFlags.Up; //Value 4
                }
            }
            else
            {
                // With no contact only a pushed report starts a Down; an unpushed one leaves the
                // flags at None.
                EldeVelLogManager.Logger.LogInfo("Pointer is currently up.");
                if (pTouch.IsPushed)
                {
                    EldeVelLogManager.Logger.LogInfo("Performing down event.");
                    eventFlags |= TouchEventFlags.Down;     //Value = 2
                }
                else
                    EldeVelLogManager.Logger.LogInfo("Don't know what to do!!!");
            }

            EldeVelLogManager.Logger.LogInfo("BaseAlterablePointerActionState.GetTouchEventFlags end.");
            return eventFlags;
        }

        public override void InterruptAction(IAction pAction)
        {
            // The base first sends a left up if the left pointer is down; a right-button action
            // then also gets a right up at the last known point.
            base.InterruptAction(pAction);
            if (IsAltButtonPressed)
            {
                var pointerParameters = new PointerActionParameters(CurrentPoint, MouseButtons.Right, Keys.None);
                ((IPointerActionListener)pAction).OnPointerUp(pointerParameters);
            }
        }

        public override bool IsCommandIncorrect( EldeVel.Model.Commands.ICommand pCommand)
        {
            // For a right-button action the command is asked whether it can execute at the begin
            // point with (1,1); otherwise the base outline check runs, which throws when no left
            // press was recorded.
            if (IsAltButtonPressed)
                return !pCommand.CanExecute(BeginPoint, new System.Drawing.PointF(1, 1));
          
            return base.IsCommandIncorrect(pCommand);
        }

        public override void Reset()
        {
            // Clears the alternate flag as well; the base then clears both points, the movement
            // latch and PointerDown.
            IsAltButtonPressed = false;
            base.Reset();
        }

        public override bool TryHandleAlternativeClick(IPerson pPerson)
        {
            // A right press that never moved NOISE_MOVE from its start counts as an alternative
            // click; otherwise the base answers false.
            if (IsAltButtonPressed && IsMoveTreatedAsClick())
                return true;
            return base.TryHandleAlternativeClick(pPerson);
        }

        protected override Selection GetSelection()
        {
            var selection = base.GetSelection();
            // Right-button actions start from an empty selection; all others copy the active
            // view's current selection into the new one.
            if (!IsAltButtonPressed)
                selection.AddRange(Selection);
            return selection;
        }

    }
}
