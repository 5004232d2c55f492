/*
 * Runs one pointer action for a person against the active view. BeginAction saves the view and
 * calls InnerBeginAction; EndAction and HandleAlternativeClick call their inner hook and then
 * ResetFlags, so overrides replace the inner methods while the outer ones keep that order. The
 * shared pointer state supplies the begin and current points, and the drag handlers feed synthetic
 * left-button moves into it before calling ProcessAction. The active selection and single objects
 * can be marked captured, after which further capture attempts on them fail; ReleaseCapturedItems
 * removes every mark this mode has set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Controller.ToolPalette;
using EldeVel.InteractionControls;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using Point = System.Drawing.Point;
using EldeVel.Localization;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.Actions.ActionMode
{
    abstract class BaseActionMode : IActionMode
    {
        /// <summary>
        /// Person owning this mode; pen persons take shorter paths in the alternative click and
        /// never change the cursor.
        /// </summary>
        protected readonly IPerson m_Person;
        protected readonly IPointerActionState m_PointerActionState;
        protected IAction m_action;
        protected ICommand m_CurCommand;
        protected bool m_IsCloning;

        /// <summary>
        /// Active view saved by BeginAction and read by InnerBeginAction, so that hook relies on
        /// BeginAction having run; InnerEndAction reads the controller's view afresh instead.
        /// </summary>
        private IView m_curView;
        /// <summary>
        /// Every object this mode marked captured, so ReleaseCapturedItems clears exactly those
        /// flags.
        /// </summary>
        private readonly List<ObjectWithProperties> m_capturedObjects;
        /// <summary>
        /// Non-null while this mode holds the active selection captured; IsSelectionCaptured tests
        /// it.
        /// </summary>
        private Selection m_CapturedSelection;

        protected BaseActionMode(IPerson pPerson, IAction action, IPointerActionState pPointerActionState)
        {
            m_Person = pPerson;
            m_action = action;
            m_PointerActionState = pPointerActionState;
            m_capturedObjects = new List<ObjectWithProperties>();
        }

        protected ObjectWithProperties PointedObj { get; set; }

        protected bool IsSelectionCaptured
        {
            get { return m_CapturedSelection != null; }
        }

        public void BeginAction()
        {
            m_IsCloning = false;
            m_curView = SingletonRepository.ServiceManager.GetController().ActiveView;
            InnerBeginAction();
        }

       public virtual void InnerBeginAction()
        {
            // Looks up the figure under the press point on the saved view's page.
            PointedObj = m_curView.Engine.GetFigureAtPoint(m_curView, m_PointerActionState.BeginPoint, m_curView.Page);
        }

        public void EndAction()
        {
            InnerEndAction();
            ResetFlags();
          
            // In right-to-left layouts the active view is asked to prepare its scroll position
            // after every action.
            if (Locale.IsRightToLeft)
            {
                SingletonRepository.ServiceManager.GetController().ActiveView.NeedToPreScrollPosition = true;
            }

            
        }

        public virtual void InnerEndAction()
        {
            IController controller = SingletonRepository.ServiceManager.GetController();
            IView view = controller.ActiveView;
            // Looks up the figure under the final point on the controller's current page.
            PointedObj = view.Engine.GetFigureAtPoint(view, m_PointerActionState.CurrentPoint, controller.GetCurrentPage());
        }

        public void HandleAlternativeClick()
        {
            InnerHandleAlternativeClick();
            ResetFlags();
        }

        public virtual void InnerHandleAlternativeClick()
        {
            // A pen person only cancels the running command and drops the pointer state and
            // captures; no context menu opens.
            if (m_Person.IsPenPerson)
            {
                if (m_CurCommand != null)
                    m_CurCommand.Cancel();
                m_PointerActionState.Reset();
                ReleaseCapturedItems();
            }
            else
            {
                IController controller = SingletonRepository.ServiceManager.GetController();
                IView activeView = controller.ActiveView;
                // Read before Reset, because Reset clears the current point and a later read would
                // give PointF.Empty.
                PointF point = m_PointerActionState.CurrentPoint;
                m_PointerActionState.Reset();
                // The menu needs the selection captured; if it is held elsewhere, anything partly
                // captured is released and the click is dropped.
                if (m_CapturedSelection == null && !TryCaptureSelection())
                {
                    ReleaseCapturedItems();
                    return;
                }
                if (m_CurCommand != null)
                    m_CurCommand.Cancel();
                m_Person.Mode = PresenterMode.Selecting;
                m_Person.GuiCommandManager.GetCommand(GuiCommandType.UnselectAll).Execute();
                // Fetched after UnselectAll has run, so it holds the view's selection as left by
                // that command.
                Selection selection = activeView.GetSelection();
                ObjectWithProperties figureAtPoint = activeView.Engine.GetFigureAtPoint(activeView, point, activeView.Page);
                // Right-clicking a figure that is already selected keeps the selection; an
                // unselected figure replaces it; empty space clears it.
                if (figureAtPoint != null)
                {
                    if (!selection.Contains(figureAtPoint))
                    {
                        selection.Clear();
                        selection.IsSelectionForTxtRecognition = m_Person.Profile.SelectedTool.ToolType == GuiCommandType.Ink;
                        activeView.GetSelection().Add(figureAtPoint);
                    }
                }
                else
                    selection.Clear();
                // All captures are released before the menu opens.
                ReleaseCapturedItems();
                activeView.ShowContextMenu(m_Person, point);
            }
        }

        protected virtual void ResetFlags()
        {
            m_CurCommand = null;
            m_IsCloning = false;
        }

        public virtual void HandleDoubleClick()
        {
            
        }

        public virtual void HandleDragDrop(DragEventArgs e, IView view)
        {
        }

        public virtual void HandleDragLeave(EventArgs e, IView view)
        {
            // Leaving the view replays the last known point as a left-button move, so the running
            // action updates once more.
            var pointerParameters = new PointerActionParameters(m_PointerActionState.CurrentPoint, MouseButtons.Left, Keys.None);
            m_PointerActionState.ProcessAction(pointerParameters);
            ProcessAction();
        }

        public virtual void HandleDragEnter(DragEventArgs e, IView view)
        {
            // A drag entering another view makes that view active first, so the following
            // processing acts on it.
            if (!ReferenceEquals(SingletonRepository.ServiceManager.GetController().ActiveView, view))
            {
                SingletonRepository.ServiceManager.GetController().ActiveView = view;
            }
            // Only drags carrying a Selection stored under its type name are handled; other data
            // returns early.
            var selection = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
            if (selection == null)
                return;

            // Copy while cloning, otherwise Move; the effect is set only while a command is
            // running.
            var effect = DragDropEffects.Move;
            if (IsCloning())
                effect = DragDropEffects.Copy;

            if (m_CurCommand != null)
                e.Effect = effect;


            var pointerParameters = new PointerActionParameters(m_PointerActionState.CurrentPoint, MouseButtons.Left, Keys.None);
            m_PointerActionState.ProcessAction(pointerParameters);
            ProcessAction();
        }

        public virtual void HandleDragOver(DragEventArgs e, IView view)
        {
            if (e.Data != null)
            {
                var selection = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
                if (selection != null)
                {
                    if (m_CurCommand != null)
                    {
                        // e.X and e.Y are screen coordinates; they become client pixels and then
                        // world coordinates before reaching the pointer state.
                        var point = view.PointToClient(new Point(e.X, e.Y));
                        PointF basePoint = view.ViewPointToWorldPoint(point);
                        var pointerParameters = new PointerActionParameters(basePoint, MouseButtons.Left, Keys.None);
                        m_PointerActionState.ProcessAction(pointerParameters);
                        ProcessAction();
                    }
                }
            }
        }

        public virtual void ProcessAction()
        {
            // The pointed object is cleared on each move; InnerEndAction looks it up again at the
            // final point.
            PointedObj = null;
        }

        protected virtual bool IsCloning()
        {
            return m_IsCloning;
        }

        protected bool TryCaptureSelection()
        {
            Selection selection = SingletonRepository.ServiceManager.GetController().ActiveView.GetSelection();
            // A selection already captured elsewhere cannot be taken.
            if (selection.IsCaptured)
                return false;
            foreach (var obj in selection)
            {
                // One member already captured makes the whole capture fail, and everything this
                // mode captured so far, including earlier members of this selection, is released.
                if (obj.IsCaptured)
                {
                    ReleaseCapturedItems();
                    return false;
                }
                m_capturedObjects.Add(obj);
                obj.IsCaptured = true;
            }
            selection.IsCaptured = true;
            m_CapturedSelection = selection;
            return true;
        }

        protected bool TryCaptureObject(ObjectWithProperties obj)
        {
            // Objects on the page's temporary list, such as a zoom frame, are never captured.
            if (obj.IsCaptured || SingletonRepository.ServiceManager.GetController().GetCurrentPage().TemporaryObjects.Contains(obj))
                return false;

            obj.IsCaptured = true;
            m_capturedObjects.Add(obj);
            return true;
        }

        protected bool TryCaptureObjectAndSelection(Guid id)
        {
            if (!TryCaptureSelection())
                return false;

            ObjectWithProperties capturedObj = SingletonRepository.ServiceManager.GetController().GetCurrentPage().GetObjectById(id);
            // An id matching no object on the current page still succeeds, with only the selection
            // captured.
            if (capturedObj == null)
                return true;

            return TryCaptureObject(capturedObj);
        }

        protected void ReleaseCapturedItems()
        {
            // Clears the selection's flag and every object flag this mode set, then forgets them
            // all.
            if (m_CapturedSelection != null)
            {
                m_CapturedSelection.IsCaptured = false;
                m_CapturedSelection = null;
            }
            if (m_capturedObjects == null || m_capturedObjects.Count == 0)
                return;
            foreach (var obj in m_capturedObjects)
            {
                obj.IsCaptured = false;
            }
            m_capturedObjects.Clear();
        }

        protected void SetMouseCursor(MouseCursor cursor)
        {
            // The issue is with setMouseCursor is that when not working with pen it cannot change the cursor because there is no view
            // and setting the mouse cursor is done only by the active view (which is null in case of pen2 for the group retrieval).
            if (ReferenceEquals(m_Person, null) || m_Person.IsPenPerson)
                return;

            var view = SingletonRepository.ServiceManager.GetController().ActiveView;
            view.MouseCursor = cursor;
        }
    }
}
