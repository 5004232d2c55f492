/*
 * Implements the shared mechanics of drag manipulation on a page. Inheritors fill temporary copies
 * of the selected objects (m_VisibleObjects), which are moved, rotated and scaled as pointer
 * updates arrive, while the real objects in m_Selection are changed only when
 * ApplyChangesToRealObjects copies the values back. ProcessNewObjectOutline runs for each pointer
 * update: when the pointer leaves the page and this is the only active action, it starts a
 * drag-drop across every available view; otherwise it switches to the reporting view, or applies
 * incremental changes and repaints the union of the old and new bounds. Cancel returns to the
 * initial view and restores the selection. The constructor calls InitializeTemporaryObjects, which
 * inheritors must override.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Configuration;
using System.Drawing.Drawing2D;

namespace EldeVel.Model.commands
{
    /// <summary>
    /// Common functionality for all pages DragDrop Commands
    /// </summary>
    public class BaseDragDropCommand : BasePageCommand
    {
        #region - fields -

        /// <summary>
        /// m_CurrentView follows the pointer from view to view through ChangeCurrentView, while
        /// m_InitialView keeps the constructor's view so Cancel can return to it.
        /// </summary>
        protected IView m_CurrentView = null;
        protected IView m_InitialView = null;

        /// <summary>
        /// Inflated bounds repainted on the previous update; the next repaint covers this area too,
        /// so the objects' old positions are erased.
        /// </summary>
        private AbstractRectangle m_lastRect = null;
        protected ObjectWithProperties m_pageTemporaryObject = null;
        /// <summary>
        /// True only while the drag-drop in ProcessNewObjectOutline runs, so calls that arrive
        /// during it take the normal update branch instead of starting another drag.
        /// </summary>
        private bool m_isDragDropInitialized = false;

        /// <summary>
        /// Real objects that receive the final values; index i must match index i of
        /// m_VisibleObjects.
        /// </summary>
        protected Selection m_Selection = null;
        protected IEngine m_CurrentEngine = null;

        /// <summary>
        /// When this equals the current view's selection ID, the manipulated target is that
        /// selection, and ChangeCurrentView moves the target to the new view's selection.
        /// </summary>
        protected Guid m_ManipulationTargetId;
        protected List<ObjectWithProperties> m_VisibleObjects;

        /// <summary>
        /// The cumulative fields hold the last absolute values received, so each update can be
        /// turned into a delta; scale starts at (1,1) so the first ratio equals the absolute scale.
        /// </summary>
        protected PointF m_offsetChangeCumulative;
        protected PointF m_grCenterOffsCumulative;
        protected bool m_viewChanged = false;
        protected float m_angleChangeCumulative = 0.0F;
        protected PointF m_scaleChangeCumulative = new PointF(1.0F, 1.0F);

        #endregion

        #region constructor

        /// <summary>
        /// m_VisibleObjects and m_Selection are created before InitializeTemporaryObjects so the
        /// override can fill them; m_lastRect is taken from the filled copies and stays null when
        /// there are none, in which case the first repaint sets it.
        /// </summary>
        public BaseDragDropCommand(Page pPage, Selection pSelection, IView pView,
            IEngine pEngine, Guid manipulationTargetId, CommandName pCommandName)
            : base(pCommandName, pPage) 
        {
            CurrentSelection = pSelection;
            m_CurrentView = pView;
            m_InitialView = pView;
            m_CurrentEngine = pEngine;
            m_ManipulationTargetId = manipulationTargetId;
            m_VisibleObjects = new List<ObjectWithProperties>();
            m_Selection = new Selection();

            InitializeTemporaryObjects(pSelection);
            m_viewChanged = false;

            m_grCenterOffsCumulative = new PointF(0.0F, 0.0F);

            if (m_VisibleObjects.Count > 0)
            {
                m_lastRect = ObjectWithProperties.GetSelectionBoundFor(m_VisibleObjects);
            }
        }

        #endregion

       #region - methods  -

        /// <summary>
        /// Lines copy both endpoints, and a line without an AbstractLine is skipped; every other
        /// object copies position, angle and scale. The loop runs over m_Selection.Count, so
        /// m_VisibleObjects must hold at least that many items in the same order.
        /// </summary>
        protected void ApplyChangesToRealObjects()
        {
            for (int i = 0; i < m_Selection.Count; i++)
            {
                ObjectWithProperties realObj = m_Selection[i];
                ObjectWithProperties tempObj = m_VisibleObjects[i];

                if (realObj is Line)
                {
                    Line realLine = (Line)realObj;
                    Line tempLine = (Line)tempObj;
                    if (realLine.AbstractLine !=null)
                    {
                        realLine.AbstractLine.Point1 = tempLine.AbstractLine.Point1;
                        realLine.AbstractLine.Point2 = tempLine.AbstractLine.Point2;

                    }
                }
                else
                {
                    realObj.Position = tempObj.Position;
                    realObj.Angle = tempObj.Angle;
                    realObj.Scale = tempObj.Scale;
                }
            }
        }

        /// <summary>
        /// The base version throws, so each inheritor must override it; because the base
        /// constructor calls it, the override runs before the derived constructor body.
        /// </summary>
        protected virtual void InitializeTemporaryObjects(Selection pSelection)
        {
            throw new NotImplementedException("Need to implement method in inheritor");
        }

        /// <summary>
        /// Moves the temporary object from the old page to the new view's page. If the target was
        /// the old selection, the target and the temporary object's ID become the new view's
        /// selection ID. Invalidating the old view erases the removed object there, and
        /// m_viewChanged becomes false again only when the pointer returns to the initial view.
        /// </summary>
        protected void ChangeCurrentView(IView view)
        {
            IView oldView = m_CurrentView;
            m_CurPage.RemoveTemporaryObjects(new ObjectWithProperties[] { m_pageTemporaryObject });
            if (m_ManipulationTargetId == this.CurrentSelection.ID)
            {
                m_ManipulationTargetId = view.GetSelection().ID;
                m_pageTemporaryObject.ID = m_ManipulationTargetId;
            }

            m_CurrentView = view;
            m_CurrentEngine = m_CurrentView.Engine;
            m_CurPage = m_CurrentView.Page;

            m_CurPage.AddTemporaryObjects(new ObjectWithProperties[] { m_pageTemporaryObject });
            this.CurrentSelection = m_CurrentView.GetSelection();

            oldView.Invalidate();
            m_viewChanged = !ReferenceEquals(m_InitialView, view);
        }

        /// <summary>
        /// The view is switched back first, so that RestoreSelection and the final invalidate work
        /// on the initial view's page; afterwards the temporary copies and the temporary object are
        /// released.
        /// </summary>
        public override void Cancel()
        {
            List<ObjectWithProperties> objList = new List<ObjectWithProperties>() { m_pageTemporaryObject };

            if (m_viewChanged)
            {
                ChangeCurrentView(m_InitialView);
                m_InitialView.GetControl().Focus();
            }
            RestoreSelection(objList, m_Selection);
            m_CurrentView.Invalidate();
            m_VisibleObjects.Clear();
            m_pageTemporaryObject = null;
            base.Cancel();
        }

        /// <summary>
        /// The pointer's world point is mapped to view coordinates, truncated to whole pixels and
        /// then mapped to screen coordinates for the page test; the RSEditor application type uses
        /// a 10-pixel margin and others use none.
        /// </summary>
        protected bool IsActionPointerOnCurrentPage()
        {
            PointF pos = OwnerAction.PointerActionState.CurrentPoint;
            Control control = m_CurrentView.GetControl();
            Point cursorPoint = Point.Truncate(m_CurrentView.WorldPointToViewPoint(pos));
            Point controlPosition = control.PointToScreen(cursorPoint);
            int margin = (GlobalSettings.AppType == GlobalSettings.ApplicationType.RSEditor) ? 10 : 0;
            return IsPointOnCurrentPage(controlPosition, margin);
        }

        /// <summary>
        /// With touches on the initial view, the action's pointer point is used in place of the
        /// system cursor position.
        /// </summary>
        protected bool IsCursorOnCurrentPage()
        {
            if (m_InitialView.MyTouchCount != 0)
            {
                return IsActionPointerOnCurrentPage();
            }
            else
            {
                int margin = (GlobalSettings.AppType == GlobalSettings.ApplicationType.RSEditor) ? 10 : 0;
                return IsPointOnCurrentPage(Cursor.Position, margin);
            }
        }

        /// <summary>
        /// The page area is the view's screen rectangle clipped to its parent's rectangle and
        /// shrunk by twice the margin on every side. For example, a 400x300 view lying fully inside
        /// its parent with margin 10 shrinks to 360x260; an empty intersection contains no point.
        /// </summary>
        protected bool IsPointOnCurrentPage(Point screenPoint, int pageMargin)
        {
            Control parentControl = GetViewParent(m_CurrentView);
            Control control = m_CurrentView.GetControl();
            if (parentControl == null)
            {
                throw new NullReferenceException("View control has not parent");
            }
            Rectangle viewScreenRec = new Rectangle(control.PointToScreen(Point.Empty), new Size(control.Width, control.Height));
            int margin = pageMargin * 2;
            Rectangle parentRec =  new Rectangle(parentControl.PointToScreen(Point.Empty), new Size(parentControl.Width, parentControl.Height));
            viewScreenRec.Intersect(parentRec);
            viewScreenRec.Inflate(-margin, -margin);

            return viewScreenRec.Contains(screenPoint);
        }

        /// <summary>
        /// Falls back to the containing form when the control has no parent; the result is null if
        /// neither exists, which IsPointOnCurrentPage turns into an exception.
        /// </summary>
        protected Control GetViewParent(IView view)
        {
            Control viewControl = m_CurrentView.GetControl();

            return viewControl.Parent ?? viewControl.FindForm();
        }

        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            if (m_ManipulationTargetId == m_CurrentView.GetSelection().ID)
            {
                ExcludeFromSelection(m_Selection);
            }

            IPersonManager personsManager = SingletonRepository.ServiceManager.GetPersonManager();
            // A drag-drop starts only when the pointer has left the page and no drag-drop is
            // already running.
            if (!(IsCursorOnCurrentPage()) && !(m_isDragDropInitialized))
            {
                IPerson fingerPerson = personsManager.GetFingerPerson();
                IPerson mousePerson = personsManager.GetMousePerson();

                // Mouse and finger may be the same person, so its actions are counted only once.
                int activeActions = mousePerson.ActiveActionsCount;
                if (mousePerson.PersonID != fingerPerson.PersonID)
                {
                    activeActions += fingerPerson.ActiveActionsCount;
                }

                // Exactly one active action means this action is the only one, so the drag cannot
                // clash with other input.
                if (activeActions == 1)
                {
                    List<IView> availViews = SingletonRepository.ServiceManager.GetController().GetAvailableViews();

                    try
                    {
                        // need to update the current view to be sure that
                        // the view does not contain partially drawn (i.e. dirty) objects.
                        m_CurrentView.UpdateView(false);
                        // Set before the interrupt and the drag calls, so updates that come back
                        // into this method during the drag take the other branch.
                        m_isDragDropInitialized = true;
                        // Other actions are stopped and new ones blocked for the length of the
                        // drag; the finally block lifts the block again.
                        personsManager.InterruptAllButOneActions(OwnerAction);
                        personsManager.AllowNewActions(false);

                        foreach (IView view in availViews)
                        {
                            view.AddDragDropListener(OwnerAction);
                        }

                        // For touch input the system cursor is moved to the action's begin point
                        // in screen coordinates, so the drag starts where the touch began.
                        if (m_InitialView.MyTouchCount != 0)
                        {
                            PointF pos = OwnerAction.PointerActionState.BeginPoint;
                            Control control = m_InitialView.GetControl();
                            Point cursorPoint = Point.Truncate(m_InitialView.WorldPointToViewPoint(pos));
                            Cursor.Position = control.PointToScreen(cursorPoint);
                        }

                        m_CurrentView.DoDragDrop(m_Selection);
                    }
                    finally
                    {
                        // Runs even if the drag throws, so the flag, new actions and view
                        // listeners are always restored.
                        m_isDragDropInitialized = false;
                        personsManager.AllowNewActions(true);

                        foreach (IView view in availViews)
                        {
                            view.RemoveDragDropListener(OwnerAction);
                        }
                    }
                }
            }
            else
            {
                // When a different view reports the update, this call only switches views and
                // applies no values.
                if (pView != null && (!ReferenceEquals(pView, m_CurrentView)))
                {
                    ChangeCurrentView(pView);
                    return;
                } 
                if (pView != null && IsActionPointerOnCurrentPage())
                {
                    ApplyNewValuesToVisibleObjects(pPoint1, pPoint2);
                    AbstractRectangle newRec = ObjectWithProperties.GetSelectionBoundFor(m_VisibleObjects);
                    // The new bounds are grown by 30 world units on each side so that edges and
                    // handles are repainted too.
                    PointF offsetPoint = newRec.Point1;
                    //inflate
                    newRec = new AbstractRectangle(new PointF(offsetPoint.X - 30, newRec.Point1.Y - 30),
                                                   new PointF(newRec.Point2.X + 30, newRec.Point2.Y + 30));
                    if (m_lastRect == null)
                    {
                        m_lastRect = newRec;
                    }
                    offsetPoint = newRec.Point1;
                    // Union of the previous and the new inflated rectangle, so one repaint covers
                    // both. For example, last (0,0)-(100,100) and new (50,20)-(160,110) give
                    // (0,0)-(160,110).
                    AbstractRectangle sumRect = new AbstractRectangle(new PointF(Math.Min(offsetPoint.X, m_lastRect.Point1.X),
                                                   Math.Min(newRec.Point1.Y, m_lastRect.Point1.Y)),
                                                   new PointF(Math.Max(newRec.Point2.X, m_lastRect.Point2.X),
                                                   Math.Max(newRec.Point2.Y, m_lastRect.Point2.Y)));
                    m_CurrentEngine.InvalidateRegion(pView, m_CurPage, sumRect);
                    m_lastRect = newRec;
                }
            }
        }

        /// <summary>
        /// pPoint1.X carries the absolute angle in radians, pPoint1.Y a uniform absolute scale and
        /// pPoint2 the absolute offset, each turned into a step since the last call. For example,
        /// 30° then 45° rotates by 15°, scale 1.5 then 1.8 multiplies by 1.2, and offset (10,5)
        /// then (12,9) moves by (2,4).
        /// </summary>
        protected void ApplyNewValuesToVisibleObjects(PointF pPoint1, PointF pPoint2)
        {
            float radians = pPoint1.X;
            float currentAngle = MathHelper.RadiansToDegrees(radians);
            float changedAngle = currentAngle - m_angleChangeCumulative;
            m_angleChangeCumulative = currentAngle;

            PointF scaleChange = new PointF(pPoint1.Y / m_scaleChangeCumulative.X, pPoint1.Y / m_scaleChangeCumulative.Y);

            m_scaleChangeCumulative = new PointF(pPoint1.Y, pPoint1.Y);

            PointF offsetChange = new PointF(pPoint2.X - m_offsetChangeCumulative.X, pPoint2.Y - m_offsetChangeCumulative.Y);

            m_offsetChangeCumulative = pPoint2;

            foreach (ObjectWithProperties obgProp in m_VisibleObjects)
            {
                if (obgProp is Line)
                {
                    Line line = (Line)obgProp;
                    if (line.AbstractLine != null)
                    {
                        PerformManipulationOverLine(line, offsetChange, changedAngle, scaleChange);
                    }
                }
                else
                {
                    obgProp.Position = new PointF(obgProp.Position.X + offsetChange.X, obgProp.Position.Y + offsetChange.Y);
                    // Objects in LockMode.Fix only move and keep their angle and scale.
                    if (obgProp.LockMode != LockMode.Fix)
                    {
                        obgProp.Angle += changedAngle;
                        obgProp.Scale = new PointF(obgProp.Scale.X * scaleChange.X, obgProp.Scale.Y * scaleChange.Y);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rotates both endpoints by angle degrees about the line's midpoint, then translates them,
        /// then stretches the line symmetrically. Coordinates are truncated to integers, so
        /// fractions are dropped at every step.
        /// </summary>
        protected void PerformManipulationOverLine(Line line, PointF offset, float angle, PointF scale)
        {
            AbstractLine l = line.AbstractLine;

            Point p1 = new Point((int)l.Point1.X, (int)l.Point1.Y);
            Point p2 = new Point((int)l.Point2.X, (int)l.Point2.Y);
            PointF graphCenter = new PointF((l.Point1.X + l.Point2.X) / 2,
                                            (l.Point1.Y + l.Point2.Y) / 2);

            Point[] points = { p1, p2 };
            Matrix trMatr = new Matrix();
            trMatr.Reset();

            trMatr.RotateAt(angle, graphCenter, MatrixOrder.Append);
            trMatr.Translate(offset.X, offset.Y, MatrixOrder.Append);

            trMatr.TransformPoints(points);
            trMatr.Dispose();
            // Half the extra length on each axis. For example, endpoints (0,0) and (100,0) with
            // scale.X 1.2 give dx = 10, so the endpoints become (-10,0) and (110,0); a scale below
            // 1 gives a negative dx and pulls the endpoints inward.
            int dx = (int)(Math.Abs(points[0].X - points[1].X) * (scale.X - 1) / 2);
            int dy = (int)(Math.Abs(points[0].Y - points[1].Y) * (scale.Y - 1) / 2);

            // The comparison makes the larger endpoint move outward whichever endpoint it is, so
            // the line grows or shrinks around its centre.
            if (points[0].X > points[1].X)
            {
                points[0].X += dx;
                points[1].X -= dx;
            }
            else
            {
                points[0].X -= dx;
                points[1].X += dx;
            }

            if (points[0].Y > points[1].Y)
            {
                points[0].Y += dy;
                points[1].Y -= dy;
            }
            else
            {
                points[0].Y -= dy;
                points[1].Y += dy;
            }

            l.Point1 = points[0];
            l.Point2 = points[1];
            
        }

        /// <summary>
        /// Walks the clone and every object nested in containers with an explicit stack, giving
        /// each one a new ID so the clone shares no IDs with the source.
        /// </summary>
        protected void GenerateNewGuids(ref ObjectWithProperties cloneObj)
        {
            Stack<ObjectWithProperties> stack = new Stack<ObjectWithProperties>();
            stack.Push(cloneObj);

            while (stack.Count > 0)
            {
                ObjectWithProperties pop = stack.Pop();

                BaseContainerObject bco = pop as BaseContainerObject;
                if (bco != null)
                {
                    for (int i = 0; i < bco.Count; i++)
                    {
                        stack.Push(bco[i]);
                    }
                }

                pop.ID = Guid.NewGuid();
            }
        }
        #endregion 
    }
}
