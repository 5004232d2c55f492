/*
 * Tracks one pointer's press, moves and release for the action machinery. BeginAction records the
 * start point and modifier keys and marks a left press as down; ProcessAction and FinishAction
 * keep updating the current point and modifiers; Reset clears everything for the next press. The
 * nullable begin and current points let IsActionStarted tell an idle state from a started one,
 * while the public getters give PointF.Empty when unset. Guards such as CanBeginAction,
 * CanFinishAction and CanProcessAction, and the IsClick and IsMoveTreatedAsClick tests, all read
 * this shared state. Derived states override the virtual guards to accept other buttons.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using EldeVel.Controller.ToolPalette;
using EldeVel.InteractionControls;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using Win32Interop;
using static Win32Interop.Win32Constants;
using Point=System.Drawing.Point;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionState
{
    abstract class BasePointerActionState : IPointerActionState
    {
        // if mouse moved less then 20 pixels or mouse button pressed, will be threated as action and not move
        const int NOISE_MOVE = 20;

        #region  fields 

        /// <summary>
        /// Null until BeginAction runs and again after Reset; together with m_CurrentPoint it
        /// decides IsActionStarted.
        /// </summary>
        private PointF? m_BeginPoint;
        private PointF? m_CurrentPoint;

        /// <summary>
        /// Last modifier keys seen on begin, process or finish; only the Control bit is ever read,
        /// by ShouldCloneObject.
        /// </summary>
        private Keys m_ModifierKeys;

        /// <summary>
        /// Latches to true once the pointer has strayed NOISE_MOVE or more on either axis from the
        /// begin point, so coming back near the start still counts as a drag; cleared by
        /// BeginAction and Reset.
        /// </summary>
        private bool m_isMovingStarted;

        #endregion

        #region  properties 

        /// <summary>
        /// Set only by BeginAction for a left press and cleared only by Reset; several guards below
        /// answer from it or throw when it is false.
        /// </summary>
        protected bool PointerDown { get; private set; }

        public virtual bool CanAddToAutoGroup
        {
            get { return PointerDown; }
        }

        public virtual bool CanZoom
        {
            get { return PointerDown; }
        }

        public bool CanProcessCommandAsUsual
        {
            get { return PointerDown; }
        }

        public virtual bool CanProcessCommandAlternatively
        {
            get { return false; }
        }

        public PointF BeginPoint
        {
            get
            {
                // Returns (0,0) rather than failing when unset, so callers that must tell an unset
                // point from a real origin should check IsActionStarted first.
                if (!m_BeginPoint.HasValue)
                    return PointF.Empty;
                return m_BeginPoint.Value;
            }
            private set { m_BeginPoint = value; }
        }

        public PointF CurrentPoint
        {
            get
            {
                if (!m_CurrentPoint.HasValue)
                    return PointF.Empty;
                return m_CurrentPoint.Value;
            }
            private set { m_CurrentPoint = value; }
        }

        public bool IsActionStarted
        {
            // Both points are set together in BeginAction and cleared together in Reset, so this
            // is true from begin until reset.
            get { return m_BeginPoint.HasValue && m_CurrentPoint.HasValue; }
        }

        public bool ShouldCloneObject
        {
            // Keys is a flag set, so any combination containing Control counts: Control|Shift &
            // Control is non-zero and requests a clone.
            get { return (m_ModifierKeys & Keys.Control) != 0; }
        }

        public virtual bool HasContact
        {
            get { return PointerDown; }
        }

        protected Selection Selection
        {
            // Fetched afresh on every read, so it always reflects whichever view is active at that
            // moment.
            get { return SingletonRepository.ServiceManager.GetController().ActiveView.GetSelection(); }
        }

        #endregion

        #region  methods 

        public virtual void BeginAction(PointerActionParameters pParameters)
        {
            EldeVelLogManager.Logger.LogInfo("BasePointerActionState BeginAction"); // DEBUG
            // Cleared so the click-versus-drag latch starts fresh for each press.
            m_isMovingStarted = false;
            BeginPoint = pParameters.PointerLocation;
            CurrentPoint = pParameters.PointerLocation;
            m_ModifierKeys = pParameters.ModifierKeys;

 
                // HasContact is virtual; when a derived state already reports contact, for example
                // for an alternate button, the left-button check is skipped and PointerDown is
                // left as it was.
                if (!HasContact) // in case if Left and Right pressed on two fingers or two pointerss
                {
                    EldeVelLogManager.Logger.LogInfo("BasePointerActionState BeginAction !HasContact"); // DEBUG

                    // Only the exact Left value, with no other button bit, marks the pointer down;
                    // any other value with no contact throws.
                    if (pParameters.PressedButtons == MouseButtons.Left)
                    {
                        EldeVelLogManager.Logger.LogInfo("BasePointerActionState BeginAction PointerDown = true"); // DEBUG
                        PointerDown = true;
                    }
                    else
                        throw new InvalidOperationException("Non of the buttons were pressed.");
                }

           
       
        }

        /// <summary>
        /// <para>Determines if we can begin a new action.</para>
        /// </summary>
         public virtual bool CanBeginAction(PointerActionParameters pParameters, IPerson pPerson)
        {

             bool result;

             // A state already holding both points refuses a second begin until Reset, so a new
             // press cannot restart an action in progress.
             if (IsActionStarted)
             {
                 result =  false;
             }
             else
             {
                 if (pPerson.IsNewActionsAllowed == true)
                 {

                     // The world point is converted to view coordinates, rounded to whole pixels
                     // and offered to the tool palettes as a PenDown; if a palette consumes it, no
                     // action starts.
                     var isEventHandled = SingletonRepository.ServiceManager.GetToolPalettesForm().HandleInputEvent(pPerson, InteractionEventType.PenDown, ToolPaletteHelper.ConvertDrawingPointToWPFPoint(Point.Round(SingletonRepository.ServiceManager.GetController().ActiveView.WorldPointToViewPoint(pParameters.PointerLocation))));

                     if (isEventHandled)
                     {
                         result =  false;
                     }

                     else
                         result = true;
                 }

                 else
                     result = false;
             } 
             
            return result;
        }



        public virtual bool CanBeginSelection(IPerson Person)
        {
            EldeVelLogManager.Logger.LogInfo("BasePointerActionState CanBeginSelection "); // DEBUG

            IController controller = SingletonRepository.ServiceManager.GetController();
            if (controller != null)
            {
                // Disabled manipulations block selection only while the mouse person's Ink command
                // is unchecked; with Ink checked, selection may still begin.
                bool isTouchEnabled = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager.IsCommandChecked(GuiCommandType.Ink);
                // if the manipulations are disabled we mustn't be able to start selection as well. And if  person can't mannage using touch, we alse mustn't select.
                if (!controller.IsManipulationsAllowed && !isTouchEnabled)
                {
                    return false;
                }
            }

            // Selection needs a left press already recorded by BeginAction.
            if (!PointerDown)
                throw new InvalidOperationException("Non of the mouse buttons were pressed.");

            // With Control held the press is a clone drag, so plain selection is refused.
            return !ShouldCloneObject;

        }

        public bool CanCloneObject(ObjectWithProperties pObject)
        {
            // Only these three lock modes allow cloning; every other mode returns false.
            return pObject.LockMode == LockMode.FullManipulationsGroup || pObject.LockMode == LockMode.hideGroupPicturesOnly ||  pObject.LockMode == LockMode.lockGroupPicturesOnly;
        }

        public virtual bool CanFinishAction(PointerActionParameters pParameters)
        {
            // Requires the exact Left value, so a release reported with another button does not
            // finish the action here; derived states widen this.
            return IsActionStarted && PointerDown && pParameters.PressedButtons == MouseButtons.Left;
        }

        /// <summary>
        /// A report with no buttons always passes once started; otherwise the pointer must have
        /// moved from the last point, so exact repeats are dropped.
        /// </summary>
        public virtual bool CanProcessAction(PointerActionParameters pParameters)
        {
            // When we have an object and we need to add another finger, the first one might not move enough to be in the range
            // specified by the NOISE_MOVE field, but the second one might move enough - in this case we still need to let the 
            // manipulations work and move, resize, rotate, etc.. the selection)
            return IsActionStarted && (pParameters.PressedButtons == MouseButtons.None || pParameters.PointerLocation != CurrentPoint);
        }

        public virtual bool CanShowPalette()
        {
            // With a pointer down the base state returns false; with none down it throws, and
            // derived states override this to allow the palette.
            if (PointerDown) return false;
            throw new InvalidOperationException("Non of the mouse buttons were pressed.");
        }

        public virtual void FinishAction(PointerActionParameters pParameters)
        {
            CurrentPoint = pParameters.PointerLocation;
            m_ModifierKeys = pParameters.ModifierKeys;
        }

        public virtual TouchEventFlags GetTouchEventFlags(MultipointHIDMessageTouch pTouch)
        {
            // Only derived states that supply a touch mapping can answer; the base always throws.
            throw new InvalidOperationException("This operation can only be performed for pen pointers.");
        }

        public virtual void InterruptAction(IAction pAction)
        {
            // While the pointer is still down and the action is not already finishing, a synthetic
            // left-button up at the last known point ends it; the action must implement
            // IPointerActionListener or the cast throws.
            if (PointerDown && !pAction.IsActionFinishing)
            {
                var pointerParameters = new PointerActionParameters(CurrentPoint, MouseButtons.Left, Keys.None);
                ((IPointerActionListener)pAction).OnPointerUp(pointerParameters);
            }
        }

        public bool IsClick()
        {
            // Compares after rounding to whole pixels: begin (10.4, 20.6) and current (10.2, 21.4)
            // both round to (10, 21), so this counts as a click.
            return Point.Round(BeginPoint) == Point.Round(CurrentPoint);
        }

        public virtual bool IsCommandIncorrect(ICommand pCommand)
        {
            // Throws when no left press was recorded.
            if (!PointerDown)
                throw new InvalidOperationException("No buttons were pressed.");

            // Only an outline command can be reported incorrect, when CommandManager refuses it at
            // the begin point; every other command passes.
            return (pCommand.CommandName == CommandName.OutlineCommand
                    &&
                    !CommandManager.Instance.OutlineCommand(pCommand, SingletonRepository.ServiceManager.GetController().ActiveView, BeginPoint, BeginPoint));
        }

        public bool IsMoveTreatedAsClick()
        {
            // Example: begin (100,100) and current (119,105) is still a click; current (120,105)
            // has a horizontal distance of 20, reaches NOISE_MOVE and latches moving, so later
            // calls return false even back at (100,100).
            if (!m_isMovingStarted && (Math.Abs(CurrentPoint.X - BeginPoint.X) >= NOISE_MOVE || Math.Abs(CurrentPoint.Y - BeginPoint.Y) >= NOISE_MOVE))
                m_isMovingStarted = true;
            return !m_isMovingStarted;
        }

        public virtual bool IsPointOnLinkOrShade()
        {
            string pointedObjectHandle = "";
            // True when the active view's engine finds an icon object at the current point on the
            // active page.
            var obj = SingletonRepository.ServiceManager.GetController().ActiveView.Engine.IsPointOnIcon(SingletonRepository.ServiceManager.GetController().ActiveView.Page, CurrentPoint, ref pointedObjectHandle);
            return obj != null;
        }

        /// <summary>
        /// Hook for derived states to give feedback while nothing touches; the base does nothing.
        /// </summary>
        public virtual void MakeFeedbackForNotContactedState(PointF pPointerLocation)
        {
            // do nothing
        }

        public virtual void ProcessAction(PointerActionParameters pParameters)
        {
            EldeVelLogManager.Logger.LogInfo("m_MouseLButtonDown " + (PointerDown ? "1" : "0"));
            // BeginPoint is never updated here, so distances for click tests keep measuring from
            // the original press.
            CurrentPoint = pParameters.PointerLocation;
            m_ModifierKeys = pParameters.ModifierKeys;
        }

        /// <summary>
        /// Clears both points, the movement latch and the pointer-down flag; m_ModifierKeys keeps
        /// its value until the next begin overwrites it.
        /// </summary>
        public virtual void Reset()
        {
            m_BeginPoint = null;
            m_CurrentPoint = null;
            m_isMovingStarted = false;
            PointerDown = false;
        }

        public void ShowPalette(IPerson pPerson)
        {
            var view = SingletonRepository.ServiceManager.GetController().ActiveView;
            // The current world point goes to view coordinates, is rounded and then mapped to
            // screen coordinates, so the palette opens under the pointer.
            var point = view.WorldPointToViewPoint(CurrentPoint);
            Point screenPoint = view.PointToScreen(Point.Round(point));
            
            pPerson.ShowPalette(screenPoint);
        }

        public virtual bool TryHandleAlternativeClick(IPerson pPerson)
        {
            return false;
        }

        protected virtual Selection GetSelection()
        {
            // The base starts from a new empty selection; derived states may fill it.
            return new Selection();
        }

        #endregion
    }
}
