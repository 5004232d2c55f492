/*
 * Routes all input of one person (pointer, drag-and-drop and gesture) to two collaborators. The
 * pointer state tracks device contact and decides whether a step may begin, continue or finish;
 * the action mode, chosen from the person's mode, does the editing. A pointer down begins an
 * action, a move with a button held processes it, and a pointer up finishes it and resets the
 * state. Each step asks the state first and only then calls the mode. The mode is rebuilt whenever
 * the person's mode changes, and the first gesture event swaps both collaborators for gesture
 * versions.
 */
using System;
using System.Windows.Forms;
using EldeVel.Controller.Actions.ActionMode;
using EldeVel.Controller.Actions.ActionState;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using GesturesAnalyser.GestureInfoClasses;
using EldeVel.Configuration;
using EldeVel.Utility.Logger;

namespace EldeVel.Controller.Actions
{
    public sealed class Action : IAction, IPointerActionListener, IDragDropListener, IGestureListener
    {
        #region Private fields

        private readonly IPerson m_Person;
        private readonly Guid m_ActionID;
        /// <summary>
        /// Set when a pointer up finishes an action and cleared when a pointer down begins one, so
        /// it stays true between actions.
        /// </summary>
        private bool m_isFinishing;

        #endregion Private fields

		#region IAction Members

		/// <summary>
		/// Gets Action finishing flag. Action begins finishing process. 
		/// It does not end before current process of user acction work is finished.
		/// </summary>
		/// <value>Finishing flag</value>
		public bool IsActionFinishing
		{
			get { return m_isFinishing; }
		}

		
		#endregion

        #region CTOR:

        /// <summary>
        /// Initializes a new class instance.
        /// </summary>
        /// <param name="pPerson">Person object instance.</param>
        /// <param name="pActionId">ID of action. It's unique for the action within one person.</param>
        public Action(IPerson pPerson, Guid pActionId)
        {
            m_Person = pPerson;
            m_ActionID = pActionId;
            // Keeps the action mode in step with the person's mode through Person_ModeChanged.
            m_Person.ModeChanged += Person_ModeChanged;

            // The state must exist before the mode, because every mode is constructed with the
            // current PointerActionState.
            PointerActionState = CreatePointerActionState(m_Person.PersonID);
            ActionMode = CreateActionMode(m_Person.Mode);
        }

        #endregion CTOR:

        #region Properties

        /// <summary>
        /// Gets the state of the pointer device that drives the action.
        /// </summary>
        public IPointerActionState PointerActionState { get; private set; }

        /// <summary>
        /// Gets or sets the mode that handles the action for the current person mode.
        /// </summary>
        private IActionMode ActionMode { get; set; }

        #endregion Properties

        #region IDragDropListener implementation

        /// <summary>
        /// Occurs when an object is dropped on the view.
        /// </summary>
        public void DragDrop_list(IView view, object sender, DragEventArgs e)
        {
            // Drag-and-drop events go straight to the current mode with no pointer-state check.
            ActionMode.HandleDragDrop(e, view);
        }

        /// <summary>
        /// Occurs when an object is dragged into the view.
        /// </summary>
        public void DragEnter_list(IView view, object sender, DragEventArgs e)
        {
            ActionMode.HandleDragEnter(e, view);
        }

        /// <summary>
        /// Occurs when an object is dragged out of the view.
        /// </summary>
        public void DragLeave_list(IView view, object sender, EventArgs e)
        {
            ActionMode.HandleDragLeave(e, view);
            // The view is invalidated after the mode handles the leave, so it repaints.
            view.Invalidate();
        }

        /// <summary>
        /// Occurs when an object is dragged over the view.
        /// </summary>
        public void DragOver_list(IView view, object sender, DragEventArgs e)
        {
            ActionMode.HandleDragOver(e, view);
        }

        #endregion

        #region IPointerActionListener implementation

        /// <summary>
        /// Interrupts the current user action.
        /// </summary>
        public void Inerrupt()
        {
            // Lets other code cancel the current action. The state receives this action as the
            // listener being interrupted.
            PointerActionState.InterruptAction(this);
        }

        /// <summary>
        /// Occurs when the pointer is double clicked.
        /// </summary>
        public void OnDoubleClick()
        {
            // Double clicks bypass the pointer state entirely.
            ActionMode.HandleDoubleClick();
        }

        /// <summary>
        /// Occurs when mouse or pen pointer pushed down.
        /// </summary>
        /// <param name="pParameters">Parameter object which contains information about event.</param>
        public void OnPointerDown(PointerActionParameters pParameters)
        {
            EldeVelLogManager.Logger.LogInfo("Action. ID = " + m_ActionID);
            EldeVelLogManager.Logger.LogInfo("Action. OnPointerDown begins");
            // Other application types skip this step and leave the decision to CanBeginAction
            // below.
            if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Teacher)
            {
                // Application is launched in interactive mode.
                // So if a mouse still has contacts with the face stop it 
                // before start a new session.
                if (PointerActionState.HasContact)
                    PointerActionState.InterruptAction(this);
            }


            // When the state refuses, the mode is not called and the finishing flag keeps its old
            // value.
            if (PointerActionState.CanBeginAction(pParameters, m_Person))
            {
                m_isFinishing = false;
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerDown PointerActionState.CanBeginAction(pParameters,m_Person) == true");
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerDown PointerActionState.BeginAction");
                // The state is updated before the mode is told, the same order used when
                // processing and finishing.
                PointerActionState.BeginAction(pParameters);
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerDown ActionMode.BeginAction");
                ActionMode.BeginAction();
            }
            else
            {
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerDown PointerActionState.CanBeginAction(pParameters,m_Person) == false");
            }
        }

        /// <summary>
        /// Occurs when mouse or pen pointer moved.
        /// </summary>
        /// <param name="pParameters">Parameter object which contains information about event.</param>
        public void OnPointerMove(PointerActionParameters pParameters)
        {
            EldeVelLogManager.Logger.LogInfo("Action. ID = " + m_ActionID);
            EldeVelLogManager.Logger.LogInfo("Action. OnPointerMove begins");
            // Contact means an action is in progress. Without contact, a move only gives cursor
            // feedback.
            if (PointerActionState.HasContact)
            {
                // User moves pointer with somehing pressed.
                if (pParameters.PressedButtons != MouseButtons.None)
                {
                    EldeVelLogManager.Logger.LogInfo("Action. Has contact.");
                    // Some exceptional cirumstances can interrupt user action.  
                    // Device state needed to determine it.                
                    if (PointerActionState.CanProcessAction(pParameters))
                    {
                        EldeVelLogManager.Logger.LogInfo("Action. Can process message.");
                        PointerActionState.ProcessAction(pParameters);
                        ActionMode.ProcessAction();
                    }
                    else
                    {
                        EldeVelLogManager.Logger.LogInfo("Action. Can not process message.");
                    }
                }
                else
                {
                    PointerActionState.InterruptAction(this);
                }
            } // No contact with surface. Pointer device does not has any action
            // Visual feedback
            else
            {
                EldeVelLogManager.Logger.LogInfo("Action. Give feedback.");
                // Feedback goes to the controller's active view, and only while that view is
                // visible.
                IView view = ServiceManager.GetController().ActiveView;                
                if (view.Visible)
                view.UpdateMouseCursor(pParameters.PointerLocation);
                
            }
            EldeVelLogManager.Logger.LogInfo("Action. OnPointerMove ends.");
        }

        /// <summary>
        /// Occurs when a mouse or pen pointer released. Generates Command if it is required.
        /// </summary>
        /// <param name="pParameters">Parameter object which contains information about event.</param>
        public void OnPointerUp(PointerActionParameters pParameters)
        {
            EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp. Parameters == " + pParameters);
            // A refused pointer up does nothing, leaving the state and the finishing flag
            // untouched.
            if (PointerActionState.CanFinishAction(pParameters))
            {
				// Set before the mode runs, so IsActionFinishing already reads true during
				// EndAction or HandleAlternativeClick.
				m_isFinishing = true;

                EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.CanFinishAction(pParameters) == true");

                EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.FinishAction");
                PointerActionState.FinishAction(pParameters);
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.TryHandleAlternativeClick(m_Person)");
                // The state decides whether this release counts as an alternative click. If it
                // does, the mode handles that instead of ending the action normally.
                if (PointerActionState.TryHandleAlternativeClick(m_Person))
                {
                    EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.TryHandleAlternativeClick(m_Person) == true");
                    ActionMode.HandleAlternativeClick();
                }
                else
                {
                    EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.TryHandleAlternativeClick(m_Person) == false");
                    ActionMode.EndAction();
                }
                EldeVelLogManager.Logger.LogInfo("Action. OnPointerUp PointerActionState.Reset");
                // Reset runs after either branch, so the next pointer down starts from a fresh
                // state.
                PointerActionState.Reset();

            }
        }

        #endregion

        #region IGestureListener Members
        public void OnPerformingGesture(GestureInfoBase gestureInfo)
        {
            // The first gesture event replaces the pointer state and the mode with gesture
            // versions tied to the gesture candidate id. Later events reuse them until the
            // person's mode changes and a new mode is built.
            if (!(ActionMode is GestureActionMode))
            {
                PointerActionState = new GestureActionState();
                ActionMode = new GestureActionMode(m_Person, this, PointerActionState, gestureInfo.GestureCandidateId);
            }

            // Gesture input is presented as a left-button press at the gesture location with no
            // keys, so the state applies its usual pointer rules.
            GestureActionParameters gestureParameters = new GestureActionParameters(
                gestureInfo.Location,
                MouseButtons.Left,
                Keys.None,
                gestureInfo
                );
            // With contact the event continues the action; without contact it may begin one.
            if (PointerActionState.HasContact)
            {
                if (PointerActionState.CanProcessAction(gestureParameters))
                {
                    PointerActionState.ProcessAction(gestureParameters);
                    ActionMode.ProcessAction();
                }
            }
            else if (PointerActionState.CanBeginAction(gestureParameters, m_Person))
            {
                PointerActionState.BeginAction(gestureParameters);
                ActionMode.BeginAction();
            }

            // A completed gesture is finished in the same call. For example, a single completed
            // event with no earlier contact runs BeginAction, then FinishAction, EndAction and
            // Reset. Unlike pointer up, this path checks for no alternative click and leaves the
            // finishing flag unchanged.
            if (gestureInfo.IsCompleted && PointerActionState.CanFinishAction(gestureParameters))
            {
                PointerActionState.FinishAction(gestureParameters);
                ActionMode.EndAction();
                PointerActionState.Reset();
            }

        }
        #endregion

        #region Private methods

        /// <summary>
        /// Create an instance of corresponding mode class.
        /// </summary>
        /// <param name="pMode">Mode of a Person.</param>
        /// <returns></returns>
        private BaseActionMode CreateActionMode(PresenterMode pMode)
        {
            // Maps each person mode to a new mode object that shares this action and the current
            // pointer state. Any other value throws InvalidOperationException naming the person's
            // mode.
            switch (pMode)
            {
                case PresenterMode.Cloning:
					return new CloningActionMode(m_Person, this, PointerActionState);
				case PresenterMode.CreateOnce:
				case PresenterMode.Text:
					return new CreateOnceActionMode(m_Person, this, PointerActionState);
				case PresenterMode.Creating:
					return new CreatingActionMode(m_Person, this, PointerActionState);
				case PresenterMode.Editing:
					return new EditingActionMode(m_Person, this, PointerActionState);
				case PresenterMode.ZoomIn:
					return new ZoomInActionMode(m_Person, this, PointerActionState);
				case PresenterMode.ZoomOut:
					return new ZoomOutActionMode(m_Person, this, PointerActionState);
                default:
					throw new InvalidOperationException(string.Concat("Unknown mode of the person: ", Enum.GetName(typeof(PresenterMode), m_Person.Mode)));
            }
        }

        /// <summary>
        /// Creates objectof <see cref="IPointerActionState"/> that coresponds given person id.
        /// </summary>
        /// <param name="pPersonId">Person id.</param>
        /// <returns>IPointerActionState object.</returns>
        private IPointerActionState CreatePointerActionState(uint pPersonId)
        {
            // Person id 0 gets the mouse state.
            if (pPersonId == 0)
            {
                return new MousePointerActionState();
            }
            else if (pPersonId == 0)
            {
                return new FingerPointerActionState();
            }
            else // Exception is not in use because personId is limited by 3 values.
            {
                return new PenPointerActionState();
            }            
        }

        #endregion Private methods

        #region Event handlers
        /// <summary>
        /// Occurs when appearently person mode is changed.
        /// </summary>
        /// <param name="pSender">Sender object instance.</param>
        /// <param name="pEventArgs">Event object instance.</param>
        private void Person_ModeChanged(object pSender, EventArgs pEventArgs)
        {
            // Replaces the mode with a fresh one for the person's new mode. The pointer state is
            // kept as it is.
            ActionMode = CreateActionMode(m_Person.Mode);
        }
        #endregion Event handlers




    }
}
