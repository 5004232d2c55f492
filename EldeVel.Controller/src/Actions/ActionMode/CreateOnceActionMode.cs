/*
 * Drives one pointer drag of a drawing tool. On press it chooses a command style and asks
 * CommandManager for a creating command. On each move it outlines that command, or draws a
 * selection rectangle when outlining returns false. On release it executes the command from the
 * begin point to the end point. The command is kept in m_CurCommand between these calls, so a null
 * command means moves and release draw and create nothing. After release the pointer state is
 * reset and, when the mode creates one object only, the profile is told the tool was used, by rules
 * that differ for pen and mouse persons.
 */
using System;
using EldeVel.Utility.Logger;
using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using System.Drawing;
using EldeVel.Model.Property;
using GesturesAnalyser;

namespace EldeVel.Controller.Actions.ActionMode
{
    /// <summary>
    /// Shared press, move and release handling for creating modes; subclasses supply
    /// ShouldCreateOneObject.
    /// </summary>
    internal abstract class BaseCreatingActionMode : BaseActionMode
    {
        protected BaseCreatingActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {
        }

        protected abstract bool ShouldCreateOneObject();

        /// <summary>
        /// Returns Normalization when the pointer state allows alternative processing, or when the
        /// selected tool's current profile sets its modifier flag to true. For example, a line tool
        /// with DistinctModifierKey true gets Normalization even without alternative processing.
        /// Tool types other than line and polygon depend only on the pointer state flag, and a
        /// missing property leaves the flag false.
        /// </summary>
        private CommandStyle GetCommandStyle(IPersonProfile pPersonProfile)
        {
            bool lNormalization = m_PointerActionState.CanProcessCommandAlternatively;
            bool lDistinctMode = false;
            int lToolProfileIndex = pPersonProfile.SelectedTool.Profile.CurrentIndex;
            // The property set at the profile's current index is the one consulted.
            var lAbstractPropertySet = pPersonProfile.SelectedTool.Profile[lToolProfileIndex];
            AbstractPropertyValue lAbstractPropertyValue;
            switch (pPersonProfile.SelectedTool.ToolType)
            {
                case GuiCommandType.GuiCommandTypeLine:
                    {
                        if (lAbstractPropertySet.TryGetValue(PropertyTypes.DistinctModifierKey, out lAbstractPropertyValue))
                        {
                            // A stored value that Convert.ToBoolean cannot convert throws here.
                            lDistinctMode = Convert.ToBoolean(lAbstractPropertyValue.Value);
                        }
                        break;
                    }
                case GuiCommandType.GuiCommandTypePolygon:
                    {
                        if (lAbstractPropertySet.TryGetValue(PropertyTypes.UniformPolygonModifierKey, out lAbstractPropertyValue))
                        {
                            lDistinctMode = Convert.ToBoolean(lAbstractPropertyValue.Value);
                        }
                        break;
                    }
            }

            // Normal only when neither the pointer state nor the tool property asks for
            // normalization.
            if ((lNormalization || lDistinctMode) == false)
            {
                return CommandStyle.Normal;
            }

            return CommandStyle.Normalization;
        }

        public override void InnerBeginAction()
        {
            base.InnerBeginAction();
            // When the palette can be shown, it is shown instead and no command is requested on
            // this press.
            if (m_PointerActionState.CanShowPalette())
            {
                m_PointerActionState.ShowPalette(m_Person);
            }
            else
            {
                CommandStyle lCommandStyle = GetCommandStyle(m_Person.Profile);
                GetCommandParams lGetCommandParams = new GetCommandParams(CommandType.CommandTypeCreating,
                    lCommandStyle, m_Person.Factory,
                    ServiceManager.GetController(), ServiceManager.GetController(),
                    m_Person,
                    m_Person.Profile.SelectedTool.IsShapeRecognitionEnabled);

                // The mouse person's ID is compared with this person's ID so the command is
                // flagged as mouse-driven.
                uint mouseId = ServiceManager.GetPersonManager().GetMousePerson().PersonID;
                m_CurCommand = CommandManager.Instance.GetCommand(lGetCommandParams);

                if (mouseId == m_Person.PersonID)
                    m_CurCommand.IsMousePerson = true;

                EldeVelLogManager.Logger.LogInfo("OnPointerDown_ m_CurCommand == " + m_CurCommand);
                EldeVelLogManager.Logger.LogInfo("OnPointerDown_ m_State.BeginPoint == " + m_PointerActionState.BeginPoint);
                // A command the pointer state rejects is dropped, so later moves draw no outline
                // and release creates nothing; the not-allowed cursor signals this.
                if (m_PointerActionState.IsCommandIncorrect(m_CurCommand))
                {
                    //if visual feedback failed - do not create any object.
                    m_CurCommand = null;
                    SetMouseCursor(MouseCursor.CursorNotAllowed);
                }
            }
        }

        public override void InnerEndAction()
        {
            base.InnerEndAction();
            bool lCreatedOne = m_CurCommand != null && ShouldCreateOneObject();
            if (m_CurCommand != null)
            {
                PointF end = m_PointerActionState.CurrentPoint;
                PointF start = m_PointerActionState.BeginPoint;
                float deltaX = start.X - end.X;
                float deltaY = m_PointerActionState.BeginPoint.Y - end.Y;
                // A release within 5 units of the begin point on both axes counts as a click and
                // snaps the end to the begin. Example: begin (100,100), release (103,96) gives
                // deltaX -3 and deltaY 4, so the end becomes (100,100). A release at (106,100)
                // gives deltaX -6 and keeps its own end.
                if (deltaX >= -5 && deltaX <= 5 && deltaY >= -5 && deltaY <= 5)
                {
                    end = m_PointerActionState.BeginPoint; //set it to start - it means e.g click created it
                }
                // The newest object on the page joins the auto group only if execution returns
                // true and the state permits grouping.
                if (CommandManager.Instance.ExecuteCommand(m_CurCommand,
                                                            ServiceManager.GetController(),
                                                            m_PointerActionState.BeginPoint,
                                                            end)
                    && m_PointerActionState.CanAddToAutoGroup)
                {
                    ServiceManager.GetController().AddLastObjectOfPageToAutoGroup(m_Person.PersonID);
                }
                // Cleared so a repeated release cannot execute the same command again.
                m_CurCommand = null;
            }
            m_PointerActionState.Reset();
            bool toolWasUsed = false;
            // A pen person always counts as having used the tool. A mouse person counts only when
            // its mouse action has not started and it has fewer than two actions.
            if (m_Person.IsPenPerson)
            {
                toolWasUsed = true;
            }
            else
            {
                IAction mouseAction = m_Person.GetActionByID(Person.MOUSE_ACTION_ID);
                if (mouseAction == null)
                {
                    // A mouse person is required to have a mouse action; without one this throws.
                    throw new NullReferenceException("Mouse action reference is null for mouse person!");
                }
                if (mouseAction.PointerActionState.IsActionStarted == false
                    && m_Person.ActionsCount < 2)
                {
                    toolWasUsed = true;
                }
            }
            if (toolWasUsed && lCreatedOne)
            {
                m_Person.Profile.HandleToolWasUsed();
            }
            ResetFlags();
        }

        public override void ProcessAction()
        {
            base.ProcessAction();
            EldeVelLogManager.Logger.LogInfo("(m_Person.Mode == PresenterMode.Creating || m_Person.Mode == PresenterMode.CreateOne)");
            if (m_CurCommand != null)
            {
                EldeVelLogManager.Logger.LogInfo("Creating mode OnPointerMove_ m_CurCommand == "
                    + m_CurCommand);
                EldeVelLogManager.Logger.LogInfo("Creating mode OnPointerMove _ m_State.BeginPoint == "
                    + m_PointerActionState.BeginPoint);
                EldeVelLogManager.Logger.LogInfo("Creating mode pParameters.PointerLocation_  == "
                    + m_PointerActionState.CurrentPoint);
                // Outlines from the begin point to the current point. Success shows the
                // controller's creation cursor; failure falls back to a selection rectangle on the
                // active view's page.
                if (CommandManager.Instance.OutlineCommand(m_CurCommand,
                                                            ServiceManager.GetController().ActiveView,
                                                            m_PointerActionState.BeginPoint,
                                                            m_PointerActionState.CurrentPoint))
                {
                    SetMouseCursor(ServiceManager.GetController().CreationMouseCursor);
                }
                else
                {
                    ServiceManager.GetController().ActiveView.Engine.DrawSelectionRectangle(ServiceManager.GetController().ActiveView, m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint, true, ServiceManager.GetController().ActiveView.Page);
                }
            }
        }
    }

    /// <summary>
    /// Concrete creating mode that reports creating a single object.
    /// </summary>
    internal sealed class CreateOnceActionMode : BaseCreatingActionMode
    {
        public CreateOnceActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {
        }

        /// <summary>
        /// Always true for this mode.
        /// </summary>
        protected override bool ShouldCreateOneObject()
        {
            return true;
        }
    }
}
