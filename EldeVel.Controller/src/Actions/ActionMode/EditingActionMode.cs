/*
 * Implements the pointer editing mode. On a press it decides whether the pointer hit a scale,
 * rotate or Bezier marker, an object, a link or shade, or empty canvas. It then prepares the
 * matching command or starts a rubber-band selection. Each pointer move outlines that command or
 * grows the band, and the release executes or applies it, toggles a shade, follows a link or runs
 * text recognition. The private flags set by InnerBeginAction carry that decision through
 * ProcessAction to InnerEndAction, so calls must arrive in begin, move, end order. InnerEndAction
 * always releases captures and resets the flags. A double-click ends the action first and then
 * edits text, imports text, follows a link or shows video fullscreen for a single selected object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.utility;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using Rectangle=System.Drawing.Rectangle;
using Win32Interop;
using SingletonRepository = EldeVel.Model.SingletonRepository;
using Logger = EldeVel.Utility.Logger;

namespace EldeVel.Controller.Actions.ActionMode
{
    /// <summary>
    /// All per-gesture state lives in the flags below plus m_IsCloning, m_CurCommand and PointedObj
    /// from BaseActionMode; FlagsToDefaultValues restores the flags after every action.
    /// </summary>
    internal sealed class EditingActionMode : BaseActionMode
    {
        /// <summary>
        /// Starts true and is cleared when a move is outlined or when the press hit a link or
        /// shade, so the next HandleDoubleClick only sets it back and does nothing else.
        /// </summary>
        private bool m_AllowDoubleClick;
        /// <summary>
        /// Set when the press landed on an object that was captured; InnerEndAction then takes the
        /// move, clone or shade branch.
        /// </summary>
        private bool m_IsFigurePointed;
        /// <summary>
        /// Set only when a marker command was obtained at press; the release executes m_CurCommand
        /// and clears this flag.
        /// </summary>
        private bool m_IsMarkerPointed;
        /// <summary>
        /// Set when a rubber-band selection was started over empty space; moves redraw the band and
        /// the release closes it.
        /// </summary>
        private bool m_IsSelectingFigures;
        /// <summary>
        /// True when m_CurCommand is a Move or CloneObject command that moves outline and the
        /// release applies as an offset.
        /// </summary>
        private bool m_WantDragDrop;

        public EditingActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
            : base(pPerson, action, pPointerActionState)
        {
            FlagsToDefaultValues();
        }

        /// <summary>
        /// True while the text recognition tool command is checked; it hides markers and turns a
        /// drag-selection into a recognition area.
        /// </summary>
        private bool IsTextRecognition
        {
            get { return m_Person.GuiCommandManager.IsCommandChecked(GuiCommandType.TextRecognition); }
        }

        /// <summary>
        /// Also clears the base m_IsCloning; called by the constructor and through ResetFlags after
        /// each action.
        /// </summary>
        private void FlagsToDefaultValues()
        {
            m_AllowDoubleClick = true;
            m_IsFigurePointed = false;
            m_IsMarkerPointed = false;
            m_IsSelectingFigures = false;
            m_WantDragDrop = false;
            m_IsCloning = false;
        }

        /// <summary>
        /// Returns None while text recognition is on, so no marker can be grabbed and the press
        /// falls through to object or selection handling.
        /// </summary>
        private MarkerType GetMarkerType(IView pView, PointF pPoint)
        {
            if (IsTextRecognition)
            {
                return MarkerType.None;
            }

            return pView.Engine.IsPointOnMarker(pView, pPoint);
        }

        /// <summary>
        /// Checks the press in a fixed order: a marker first, then an object or empty area, and a
        /// link or shade last. Any failed capture resets the pointer state, so later moves and the
        /// release do nothing for this press.
        /// </summary>
        public override void InnerBeginAction()
        {
            base.InnerBeginAction();

            IController ctrl = SingletonRepository.ServiceManager.GetController();
            IView pView = ctrl.ActiveView;

            if (!m_Person.IsPenPerson)
            {
                pView.UpdateMouseCursor(m_PointerActionState.BeginPoint);
            }

            MarkerType markerType = GetMarkerType(pView, m_PointerActionState.CurrentPoint);

            if (markerType != MarkerType.None)
            {
                if (!TryCaptureSelection())
                {
                    m_PointerActionState.Reset();
                    return;
                }

                // Link markers get no command here; InnerEndAction opens the context menu for them
                // when the press turns out to be a click.
                if (markerType != MarkerType.Link)
                {
                    m_CurCommand = GetCommandByMarkerType(markerType);

                    // If no command maps to the marker, for example a Bezier marker with several
                    // objects selected, no flag is set and the press is left without a command.
                    if (m_CurCommand != null)
                    {
                        m_IsMarkerPointed = true;
                        return;
                    }
                }
            }
            else if (!m_PointerActionState.IsPointOnLinkOrShade())
            {
                // Text recognition ignores the pointed object, so in that tool a press always goes
                // to the palette or band branch.
                if (PointedObj != null && IsTextRecognition == false)
                {
                    Selection selection = pView.GetSelection();

                    bool shouldReturn;

                    // The whole selection is captured when the pointed object belongs to it;
                    // otherwise only that object is captured.
                    if (selection.Contains(PointedObj))
                    {
                        shouldReturn = !TryCaptureSelection();
                    }
                    else
                    {
                        shouldReturn = !TryCaptureObject(PointedObj);
                    }

                    if (shouldReturn)
                    {
                        m_PointerActionState.Reset();
                        return;
                    }

                    m_IsFigurePointed = true;

                    // The clone branch runs only when the pointer state asks for cloning and
                    // allows it for this object.
                    if (m_PointerActionState.ShouldCloneObject && m_PointerActionState.CanCloneObject(PointedObj))
                    {
                        m_IsCloning = true;
                        m_WantDragDrop = true;

                        // For an unlocked object that is outside a selection holding any locked
                        // object, that selection is dropped so locked objects are not cloned with
                        // it.
                        if (PointedObj.LockMode == LockMode.None)
                        {
                            selection.BeginUpdate();
                            if (!selection.Contains(PointedObj) && IsSelectioncontainsLockedObj(selection))
                            {
                                selection.Clear();
                            }
                            selection.EndUpdate();
                        }

                        // The command is tagged with the selection's ID when the pointed object is
                        // in a non-empty selection; otherwise it is tagged with the object's own
                        // ID.
                        Guid commandTag = (selection.Count > 0 && selection.Contains(PointedObj))
                                              ? selection.ID
                                              : PointedObj.ID;

                        GetCommandParams param = new GetCommandParams(
                            CommandType.CloneObject, CommandStyle.Regular, selection, commandTag, ctrl);

                        m_CurCommand = CommandManager.Instance.GetCommand(param);
                        m_CurCommand.OwnerAction = m_action;
                    }
                    else
                    {
                        bool move = false;
                        bool pointedIsInSelection = false;

                        if (selection.Contains(PointedObj))
                        {
                            // Whether the object can move comes from the whole selection when the
                            // object is in it, and from the object alone otherwise.
                            move = selection.IsAllowMove;
                            pointedIsInSelection = true;
                        }
                        else
                        {
                            move = PointedObj.IsAllowMove;
                        }

                        if (move)
                        {
                            Guid commandTag = (selection.Count > 0 && selection.Contains(PointedObj))
                                                  ? selection.ID
                                                  : PointedObj.ID;

                            GetCommandParams param = new GetCommandParams(
                                CommandType.Move, CommandStyle.Regular, selection, commandTag, ctrl);

                            m_CurCommand = CommandManager.Instance.GetCommand(param);
                            m_CurCommand.OwnerAction = m_action;

                            m_WantDragDrop = true;
                        }
                        else
                        {
                            // An object that can't move only gets the not-allowed cursor and
                            // becomes the sole selection if it wasn't already selected.
                            SetMouseCursor(MouseCursor.NotAllowed);

                            if (!pointedIsInSelection)
                            {
                                selection.Clear();
                                selection.Add(PointedObj);

                                // Only the PocketBook application type redraws the view at once
                                // after this change.
                                if (GlobalSettings.AppType == GlobalSettings.ApplicationType.PocketBook)
                                {
                                    pView.UpdateView();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Over empty space a palette request takes priority over a band; starting a
                    // band clears the current selection first.
                    if (m_PointerActionState.CanShowPalette())
                    {
                        m_PointerActionState.ShowPalette(m_Person);
                        m_IsSelectingFigures = false;
                        m_IsFigurePointed = false;
                    }
                    else if(m_PointerActionState.CanBeginSelection(m_Person)
                        && TryCaptureSelection())
                    {
                        pView.GetSelection().Clear();
                        pView.BeginSelection(m_PointerActionState.CurrentPoint);
                        m_IsSelectingFigures = true;
                        m_IsFigurePointed = false;
                    }
                }
            }
            else
            {
                // A press on a link or shade only captures the selection. The link or shade is
                // handled on release, and the double-click that may follow is suppressed.
                if(!TryCaptureSelection())
                {
                    m_PointerActionState.Reset();
                }
                m_AllowDoubleClick = false;
            }
        }

        /// <summary>
        /// Stops at the first object whose LockMode isn't None; an empty selection gives false.
        /// </summary>
        private bool IsSelectioncontainsLockedObj(Selection selection)
        {
            bool value = default(Boolean);
            foreach(ObjectWithProperties o in selection )
            {
                if(o.LockMode != LockMode.None)
                {
                    value = true;
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// Takes the usual path when CanProcessCommandAsUsual is set and the alternative path
        /// otherwise. The usual path checks, in order, a clicked link marker, a pending marker
        /// command, a clicked icon, then an object drag or band. Every path ends by restoring the
        /// cursor for non-pen persons, releasing captures and resetting flags.
        /// </summary>
        public override void InnerEndAction()
        {
            IController ctrl = SingletonRepository.ServiceManager.GetController();
            IView pView = ctrl.ActiveView;

            if (m_PointerActionState.CanProcessCommandAsUsual)
            {
                bool shouldUpdateView = true;
                bool shouldFireModelChanged = false;

                string whoseLink = "";

                // IsPointOnIcon fills whoseLink; only the value "link" counts as a hit on the link
                // itself, and any other hit object is treated as a shade toggle.
                ObjectWithProperties pointedObj = pView.Engine.IsPointOnIcon(
                    ctrl.GetCurrentPage(), m_PointerActionState.CurrentPoint, ref whoseLink);

                MarkerType markerType = GetMarkerType(pView, m_PointerActionState.CurrentPoint);

                // The context menu opens only when no marker command was started at press and the
                // pointer movement still counts as a click.
                if (markerType == MarkerType.Link
                    && !m_IsMarkerPointed
                    && m_PointerActionState.IsMoveTreatedAsClick())
                {
                    shouldUpdateView = false;
                    pView.ShowContextMenu(this.m_Person, m_PointerActionState.CurrentPoint);
                }
                else if (m_IsMarkerPointed)
                {
                    // A drag on a marker, or a command that fails to execute, skips the final
                    // redraw.
                    if (!m_PointerActionState.IsClick())
                    {
                        shouldUpdateView = false;
                    }

                    if (!CommandManager.Instance.ExecuteCommand(m_CurCommand, ctrl, m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint))
                    {
                        shouldUpdateView = false;
                    }

                    m_IsMarkerPointed = false;
                }
                else if (pointedObj != null && m_PointerActionState.IsMoveTreatedAsClick())
                {
                    if (pointedObj.Link != null && whoseLink == "link")
                    {
                        if (pointedObj.Link.LinkType != LinkType.None)
                        {
                            pointedObj.Link.Execute(ctrl, pointedObj);
                        }
                    }
                    else
                    {
                        // A temporary selection holding only the icon's object is used, so the
                        // user's own selection stays unchanged.
                        Selection selection = new Selection();
                        selection.AddSilent(pointedObj);

                        // Regular becomes Pressed and Pressed becomes Regular; any other shade
                        // type is left alone, but the model-changed event still fires.
                        if (pointedObj.Shade.ShadeType == ShadeType.Regular)
                        {
                            GetCommandParams param = new GetCommandParams(
                                CommandType.SetShadeParameter, CommandStyle.Regular, selection, ShadeType.Pressed, ctrl);

                            CommandManager.Instance.ModifySelection(param, PointF.Empty, PointF.Empty, false, ctrl);
                        }
                        else if (pointedObj.Shade.ShadeType == ShadeType.Pressed)
                        {
                            GetCommandParams param = new GetCommandParams(
                                CommandType.SetShadeParameter, CommandStyle.Regular, selection, ShadeType.Regular, ctrl);

                            CommandManager.Instance.ModifySelection(param, PointF.Empty, PointF.Empty, false, ctrl);
                        }

                        shouldUpdateView = false;
                        shouldFireModelChanged = true;
                    }
                }
                else
                {
                    Selection selection = pView.GetSelection();

                    if (m_IsFigurePointed)
                    {
                        bool isMoveTreatedAsClick = m_PointerActionState.IsMoveTreatedAsClick();

                        if (PointedObj != null)
                        {
                            shouldUpdateView = false;

                            // The redraw happens only when the controller allows manipulations.
                            if (ctrl.IsManipulationsAllowed != false)
                            {
                                shouldUpdateView = true;
                            }

                            // With cloning requested, a click on an unlocked object toggles
                            // whether it is selected; a drag, or a click on a locked object,
                            // clears the selection.
                            if (m_PointerActionState.ShouldCloneObject)
                            {
                                if (!isClickOnUnlockedObject(isMoveTreatedAsClick, PointedObj))
                                {
                                    selection.BeginUpdate();
                                    selection.Clear();
                                    selection.EndUpdate();
                                }
                                else if (isClickOnUnlockedObject(isMoveTreatedAsClick, PointedObj))
                                {
                                    AddOrRemoveObjectFromSelection(selection, PointedObj);
                                }
                            }
                            else if (PointedObj.Shade.ShadeType == ShadeType.Regular)
                            {
                                // Only a click presses a regular shade; a drag leaves it
                                // unchanged.
                                if (isMoveTreatedAsClick)
                                {
                                    Selection s = new Selection();
                                    s.AddSilent(PointedObj);

                                    GetCommandParams param = new GetCommandParams(
                                        CommandType.SetShadeParameter, CommandStyle.Regular, s, ShadeType.Pressed, ctrl);

                                    CommandManager.Instance.ModifySelection(param, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, false, ctrl);
                                    shouldFireModelChanged = true;
                                    shouldUpdateView = true;
                                }
                            }
                        }

                        // On a click the prepared move or clone is cancelled and the object
                        // becomes the sole selection unless it was already selected or a clone was
                        // prepared. On a drag the offset is applied through ModifySelection.
                        if (m_WantDragDrop)
                        {
                            if (isMoveTreatedAsClick)
                            {
                                m_CurCommand?.Cancel();

                                if (PointedObj != null
                                    && selection.Contains(PointedObj) == false
                                    && !m_IsCloning)
                                {
                                    selection.BeginUpdate();
                                    selection.IsSelectionForTxtRecognition = m_Person.Profile.SelectedTool.ToolType == GuiCommandType.TextRecognition;
                                    selection.Clear();
                                    selection.Add(PointedObj);
                                    selection.EndUpdate();
                                }
                            }
                            else
                            {
                                // Example: a drag from (10,10) to (4,13) gives an offset of
                                // (-6,3).
                                Point pointsDifference = GetPointsDifference(m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint);

                                CommandManager.Instance.ModifySelection(m_CurCommand, new PointF(-1, -1), pointsDifference, false, ctrl);
                            }
                        }
                    }
                    else if (m_IsSelectingFigures)
                    {
                        pView.EndSelection(m_PointerActionState.CurrentPoint);
                        shouldUpdateView = false;

                        if (ctrl.IsManipulationsAllowed)
                        {
                            shouldUpdateView = true;
                        }

                        // In text recognition the view is always redrawn, and recognition with the
                        // profile's language runs only if the band caught at least one object.
                        if (IsTextRecognition)
                        {
                            shouldUpdateView = true;

                            if (selection.Count > 0)
                            {
                                GetCommandParams param = new GetCommandParams(
                                    CommandType.TextRecognition,
                                    CommandStyle.Regular,
                                    selection,
                                    m_Person.Profile.TextRecognitionProfile.LanguageId, ctrl, m_Person);

                                CommandManager.Instance.ModifySelection(param, PointF.Empty, m_PointerActionState.CurrentPoint, true, ctrl);
                            }
                        }
                    }
                    else if (IsSelectionCaptured == false)
                    {
                        shouldUpdateView = false;
                    }
                }

                if (shouldUpdateView)
                {
                    ctrl.UpdateView(pView);
                }

                if (shouldFireModelChanged)
                {
                    ctrl.FireModelChanged(null);
                }
            }
            else if (m_PointerActionState.CanProcessCommandAlternatively == true)
            {
                bool updateView = false;
                if (m_IsMarkerPointed == true)
                {
                    CommandManager.Instance.ExecuteCommand(
                        m_CurCommand, ctrl, m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint);
                    this.m_IsMarkerPointed = false;
                }
                else if (m_PointerActionState.IsMoveTreatedAsClick() == false)
                {
                    if (m_IsFigurePointed == true)
                    {
                        if (m_WantDragDrop == true)
                        {
                            Point pointsDifference = GetPointsDifference(m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint);

                            CommandManager.Instance.ModifySelection(m_CurCommand, new PointF(-1, -1), pointsDifference, false, ctrl);
                        }
                    }
                    else if (m_IsSelectingFigures == true)
                    {
                        pView.EndSelection(this.m_PointerActionState.CurrentPoint);

                        if (ctrl.IsManipulationsAllowed == true)
                        {
                            updateView = true;
                        }
                    }
                }

                if (updateView == true)
                {
                    ctrl.UpdateView(pView);
                }

            }

            if (!m_Person.IsPenPerson)
            {
                pView.UpdateMouseCursor(m_PointerActionState.BeginPoint);
            }

            // Runs on every path so the next press starts from default flags and no captures.
            ReleaseCapturedItems();
            ResetFlags();
        }

        /// <summary>
        /// True only for a click on an object whose LockMode is None.
        /// </summary>
        private bool isClickOnUnlockedObject(bool isMoveTreatedAsClick, ObjectWithProperties obj)
        {
            return isMoveTreatedAsClick && obj.LockMode == LockMode.None;
        }

        /// <summary>
        /// Adds the object if it is missing and removes it if present, inside one
        /// BeginUpdate/EndUpdate pair.
        /// </summary>
        private void AddOrRemoveObjectFromSelection(Selection selection, ObjectWithProperties objectWithProperties)
        {
            selection.BeginUpdate();
            if (!selection.Contains(objectWithProperties))
            {
                selection.Add(objectWithProperties);
            }
            else
            {
                selection.Remove(objectWithProperties);
            }
            selection.EndUpdate();
        }

        /// <summary>
        /// Clears this mode's flags before the base class clears its own.
        /// </summary>
        protected override void ResetFlags()
        {
            FlagsToDefaultValues();
            base.ResetFlags();
        }

        /// <summary>
        /// Closes an open selection band before the base handling, so the band doesn't stay on
        /// screen.
        /// </summary>
        public override void InnerHandleAlternativeClick()
        {
            if(m_IsSelectingFigures)
            {
                IController ctrl = SingletonRepository.ServiceManager.GetController();
                IView pView = ctrl.ActiveView;

                pView.EndSelection(m_PointerActionState.CurrentPoint);
            }

            base.InnerHandleAlternativeClick();
        }

        /// <summary>
        /// Truncates each coordinate to an integer before subtracting and keeps the magnitudes.
        /// With Shift held, only the larger axis is kept, and X wins a tie. The signs are restored
        /// afterwards. Example: from (10.7,5) to (3.2,9) the magnitudes are (7,4), Shift gives
        /// (7,0), and X becomes -7 because the pointer moved left.
        /// </summary>
        private Point GetPointsDifference(PointF BeginPoint, PointF CurrentPoint)
        {
            Point pointsDifference = Point.Empty;
            // Обработка нажатой клавиши Shift для перемещения фигуры по нажатию этой клавиши
            // только по X или только по У
            int isShiftDown = Win32Functions.GetKeyState(16) & 0x8000;
            if (BeginPoint.X != CurrentPoint.X)
            {
                int differenceX = Math.Abs((int)CurrentPoint.X - (int)BeginPoint.X);
                pointsDifference.X = differenceX;
            }
            if (BeginPoint.Y != CurrentPoint.Y)
            {
                int differenceY = Math.Abs((int)CurrentPoint.Y - (int)BeginPoint.Y);
                pointsDifference.Y = differenceY;
            }

            if (isShiftDown != 0)
            {
                if (pointsDifference.X < pointsDifference.Y)
                {
                    pointsDifference = new Point(0, pointsDifference.Y);
                }
                else
                {
                    pointsDifference = new Point(pointsDifference.X, 0);
                }
            }
            // The signs are restored only after the Shift step, so the axis choice compares
            // magnitudes.
            if (CurrentPoint.X < BeginPoint.X)
            {
                pointsDifference.X = pointsDifference.X * -1;
            }
            if (CurrentPoint.Y < BeginPoint.Y)
            {
                pointsDifference.Y = pointsDifference.Y * -1;
            }
            return pointsDifference;
        }

        /// <summary>
        /// EndAction runs first, so any drag is finished before the double-click is handled. If the
        /// press had suppressed double-click, the flag is only set back. Otherwise any prepared
        /// command is cancelled, and the rest acts only when exactly one object is selected.
        /// </summary>
        public override void HandleDoubleClick()
        {
            EndAction();

            base.HandleDoubleClick();
           
            if (!this.m_AllowDoubleClick)
            {
                m_AllowDoubleClick = true;
                return;
            }

            m_CurCommand?.Cancel();

            IController controller = SingletonRepository.ServiceManager.GetController();
            IView view = controller.ActiveView;

            Selection selection = view.GetSelection();

            if (selection.Count == 1)
            {
                ObjectWithProperties p = selection[0];
                if (p != null)
                {
                    Link link = p.Link;
                    // A link runs on double-click only if it has a type, allows double-click, the
                    // controller permits it, and the object is not a Video.
                    bool update = (link.LinkType != LinkType.None && link.IsDoubleClickAllowed
                        && controller.CanExecuteLinkByDoubleClick && p is Video == false);
                    if (update)
                    {
                        link.Execute(controller, p);
                        controller.UpdateView(view);

                        return;
                    }

                    if (p is Text)
                    {
                        TextObjectEditor e = new TextObjectEditor(controller, view, (Text)p);
                        e.EditTextObject();

                        return;
                    }
                    if (p is FilledObject)
                    {
                        // Only filled objects with LockMode None or Move can be edited. One with
                        // no textual object gets ImportText, and any other gets EditTextObject.
                        if (p.LockMode == LockMode.None || p.LockMode == LockMode.Move)
                        {
                            bool isEmptyImportedText = ((FilledObject)p).AbstractTextualObject == null;
                            CommandType commandType = isEmptyImportedText
                                                   ? CommandType.ImportText
                                                   : CommandType.EditTextObject;

                            GetCommandParams param = new GetCommandParams(commandType, CommandStyle.Regular, selection, controller, controller);
                            CommandManager.Instance.ExecuteCommand(param, selection, controller, PointF.Empty, PointF.Empty);

                            return;
                        }
                    }
                    else if (p is Video)
                    {
                        ((Video)p).MediaControl.ShowFullscreen();
                    }
                }

            }
        }

        /// <summary>
        /// Runs on each pointer move. A move or clone drag outlines the current offset and forces
        /// the action to end if outlining fails. A band is redrawn between the begin and current
        /// points, and a marker command is outlined from begin to current.
        /// </summary>
        public override void ProcessAction()
        {
            Logger.EldeVelLogManager.Logger.LogInfo("(m_Person.Mode != PresenterMode.Creating && m_Person.Mode != PresenterMode.CreateOne)");
            Logger.EldeVelLogManager.Logger.LogInfo("editing mode OnPointerMove_ m_CurCommand == " + m_CurCommand);

            Logger.EldeVelLogManager.Logger.LogInfo("editing mode OnPointerMove _ m_State.BeginPoint == " + this.m_PointerActionState.BeginPoint);
            Logger.EldeVelLogManager.Logger.LogInfo("editing mode pParameters.PointerLocation_  == " + this.m_PointerActionState.CurrentPoint);

            IController controller = SingletonRepository.ServiceManager.GetController();
            IView view = controller.ActiveView;

            if (m_WantDragDrop == true &&
                this.m_PointerActionState.IsMoveTreatedAsClick() == false)
            {
                // While cloning, the pointed object is looked up again at the begin point on every
                // move.
                if (m_PointerActionState.ShouldCloneObject)
                {
                    m_IsFigurePointed = true;
                    PointedObj = view.Engine.GetFigureAtPoint(view, m_PointerActionState.BeginPoint, view.Page);
                }

                Point pointsDifference = GetPointsDifference(m_PointerActionState.BeginPoint, m_PointerActionState.CurrentPoint);

                // A successful outline marks the gesture as a drag, so a following double-click is
                // ignored.
                if (CommandManager.Instance.OutlineCommand(m_CurCommand, view, new PointF(0, 1), pointsDifference) == true)
                {
                    m_AllowDoubleClick = false;
                }
                else
                {
                    ForceActionEnd();
                }
            }
            else if (m_IsSelectingFigures == true)
            {
                Selection selection = view.GetSelection();
                // The selection is marked as a recognition area while the text recognition tool is
                // selected.
                selection.IsSelectionForTxtRecognition = ((m_Person.Profile.SelectedTool.ToolType ==
                                                           GuiCommandType.TextRecognition)
                                                          ? true
                                                          : false);

                view.UpdateSelection(this.m_PointerActionState.CurrentPoint, this.m_PointerActionState.BeginPoint);
            }
            else if (m_IsMarkerPointed)
            {
                Logger.EldeVelLogManager.Logger.LogInfo("OnPointerMove_ m_CurCommand == " + m_CurCommand);
                Logger.EldeVelLogManager.Logger.LogInfo("OnPointerMove _ m_State.BeginPoint == " + this.m_PointerActionState.BeginPoint);
                Logger.EldeVelLogManager.Logger.LogInfo("pParameters.PointerLocation_  == " + this.m_PointerActionState.CurrentPoint);
                if (CommandManager.Instance.OutlineCommand(m_CurCommand, view, this.m_PointerActionState.BeginPoint, this.m_PointerActionState.CurrentPoint))
                {
                    m_AllowDoubleClick = false;
                }
            }
        }

        /// <summary>
        /// Ends the action, then finishes the pointer state with the current point, the buttons
        /// pressed now and no keys. The reset stops later moves from continuing the drag.
        /// </summary>
        private void ForceActionEnd()
        {
            EndAction();

            m_PointerActionState.FinishAction(
                     new PointerActionParameters(m_PointerActionState.CurrentPoint,
                                                 Win32Utility.GetPressedMouseButtons(),
                                                 Keys.None));
            m_PointerActionState.Reset();
        }

        /// <summary>
        /// Maps a marker to a command type and gets that command from CommandManager, or returns
        /// null for an unmapped marker. With more than one object selected, only rotate and three
        /// scale corners map, to their multi-object forms. The alternative pointer path uses the
        /// VectorConnection style.
        /// </summary>
        private ICommand GetCommandByMarkerType(MarkerType pMarker)
        {
            ICommand resultCommand = null;
            IController contr = SingletonRepository.ServiceManager.GetController();
            IView view = contr.ActiveView;

            CommandType? cType = null;

            if (view.GetSelection().Count > 1)
            {
                switch (pMarker)
                {
                    case MarkerType.RotateImage:
                        cType = CommandType.MultiRotate;
                        break;
                    case MarkerType.LeftTop:
                        cType = CommandType.MultiScaleLeftTop;
                        break;
                    case MarkerType.RightTop:
                        cType = CommandType.MultiScaleRightTop;
                        break;
                    case MarkerType.RightBottom:
                        cType = CommandType.MultiScaleRightBottom;
                        break;
                }
            }
            else
            {
                switch (pMarker)
                {
                    case MarkerType.BezierControlPoint2:
                        cType = CommandType.MoveBezierControlPoint2;
                        break;
                    case MarkerType.BezierControlPoint1:
                        cType = CommandType.MoveBezierControlPoint1;
                        break;
                    case MarkerType.RotateImage:
                        cType = CommandType.RotateImage;
                        break;
                    case MarkerType.LeftTop:
                        cType = CommandType.ScaleFigureLeftTop;
                        break;
                    case MarkerType.RightTop:
                        cType = CommandType.ScaleFigureRightTop;
                        break;
                    case MarkerType.RightBottom:
                        cType = CommandType.ScaleFigureRightBottom;
                        break;
                }
            }

            if (cType != null)
            {
                var commandStyle = m_PointerActionState.CanProcessCommandAlternatively
                                       ? CommandStyle.VectorConnection
                                       : CommandStyle.Regular;

                var param = new GetCommandParams(cType.Value, commandStyle, view.GetSelection(), null, contr);

                resultCommand = CommandManager.Instance.GetCommand(param);
            }
            return resultCommand;
        }
    }
}
