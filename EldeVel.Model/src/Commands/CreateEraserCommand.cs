/*
 * Runs one eraser gesture on a page. The constructor builds an eraser from the factory and
 * registers it with the shared eraser controller. Each outline update moves that eraser and erases
 * along its path. ProcessNewObjectOutline builds a set of erasers for the step, registers them,
 * has the controller erase, unregisters the extra ones and invalidates the old and new eraser
 * bounds. A trace mode samples screen cursor positions on a timer into a shared list for the same
 * step. Execute, and Cancel through it, remove empty groups, create the undo point, unregister the
 * eraser and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.EraserController;
using EldeVel.Model.Factory;
using EldeVel.Utility;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using Timer = System.Timers.Timer;
using System.Timers;
using System.Windows.Forms;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// CreateEraserCommand
    /// </summary>
    internal sealed class CreateEraserCommand : BasePageCommand
    { 
        private readonly Page m_Page;
        private readonly Eraser m_Eraser;
        private readonly EraserController.EraserController m_Controller;
        private Timer m_traceTimer;
        private bool m_processAsMouse;
        private int m_traceClearCounter;
        private int m_traceTail;
        /// <summary>
        /// NaN marks "no previous point yet". FindErasedRegion checks its X, so the first move
        /// erases only at the current point.
        /// </summary>
        private PointF m_prevEraserPoint = new PointF(float.NaN, float.NaN);
        /// <summary>
        /// The timer callback appends screen cursor positions here. ProcessNewObjectOutline copies
        /// and trims the list under a lock on it.
        /// </summary>
        private volatile List<PointF> m_mouseTracePoints = new List<PointF>();
        private Dictionary<PointF, bool> m_excludeFromProcessing = new Dictionary<PointF, bool>();        

        public CreateEraserCommand(Page pageOriginal, CreationFactory creationFactory)
            : base(CommandName.EraseTool, pageOriginal)
        {
            // The controller comes from a static accessor and is not created by this command.
            m_Controller = EraserController.EraserController.GetController;

            // The factory's first instance serves only as a template. The eraser actually used is
            // a separate one created from its property values.
            Eraser eraser = (Eraser)creationFactory.GetNewInstance()[0];
            m_Eraser = Eraser.CreateEraserFromAbstractPropValueOf(eraser);
            m_Page = pageOriginal;
            // ProcessShort is false while the eraser is added to the controller and true
            // afterwards. Execute sets it false again before removal.
            m_Eraser.ProcessShort = false;
            m_Controller.AddEraser(m_Page, m_Eraser);
            m_Eraser.ProcessShort = true;
        }

        /// <summary>
        /// Samples the screen cursor on each tick. A new position is appended only when Grid.D,
        /// applied to it and the last stored point, gives more than 30.
        /// </summary>
        private void m_traceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_mouseTracePoints.Count > 0)
            {
                PointF lastEraserPoint = m_mouseTracePoints[m_mouseTracePoints.Count - 1];
                PointF currEraserPoint = Cursor.Position;

                float dist = Grid.D(lastEraserPoint.X, lastEraserPoint.Y, currEraserPoint.X, currEraserPoint.Y);
                if (dist > 30)
                {
                    m_mouseTracePoints.Add(currEraserPoint);
                }
            }
            else
            {
                // The first sample is stored without a check, so later ticks have a point to
                // compare against.
                m_mouseTracePoints.Add(Cursor.Position);
            }
        }

        public override void Execute(PointF pPoint1, PointF pPoint2)
        {
            // In trace mode, the collected points, the exclusions and the counter are reset, and
            // the timer is unhooked and stopped before teardown.
            if (m_processAsMouse)
            {
                m_mouseTracePoints.Clear();
                m_excludeFromProcessing.Clear();
                m_traceTimer.Elapsed -= m_traceTimer_Elapsed;
                m_traceTimer.Stop();
                m_traceClearCounter = 0;
            }

            // Empty groups are removed before the undo point is created. After that, the eraser is
            // unregistered, its shape is taken off the page's temporary objects, and both are
            // disposed.
            RemoveEmptyGroupsFromPage();

            m_Page.UndoRedoStack.CreateUndoPoint(this, true);

            m_Eraser.ProcessShort = false;
            m_Controller.RemoveEraser(m_Eraser);
            m_Page.RemoveTemporaryObjects(m_Eraser.EraserAutoShape);

            m_Eraser.EraserAutoShape.Dispose();
            m_Eraser.Dispose();
        }

        /// <summary>
        /// Repeats until no empty group is found, because removing an empty child can leave its
        /// parent empty. For example, a group whose only child is an empty group is removed on the
        /// second pass.
        /// </summary>
        private void RemoveEmptyGroupsFromPage()
        {
            List<BaseContainerObject> pageEmptyGroups = GetPageEmptyGroups();

            while (pageEmptyGroups.Count > 0)
            {
                foreach (BaseContainerObject bco in pageEmptyGroups)
                {
                    BaseContainerObject bcoParent = bco.Parent;                    
                    if (bcoParent != null)
                    {
                        // Each empty group has CloseAudioDevice(true) called before it is detached
                        // from its parent. Groups without a parent are left in place.
                        bco.CloseAudioDevice(true);
                        bco.Parent.Remove(bco);
                    }
                }

                pageEmptyGroups = GetPageEmptyGroups();
            }
        }

        /// <summary>
        /// Walks depth-first over every top-level page object with an explicit stack. A container
        /// with no children is collected and not descended into, and non-containers are skipped.
        /// Empty top-level containers are collected too.
        /// </summary>
        private List<BaseContainerObject> GetPageEmptyGroups()
        {
            List<BaseContainerObject> bcoGroups = new List<BaseContainerObject>();
            Stack<ObjectWithProperties> stack = new Stack<ObjectWithProperties>();
            for (int i = 0; i < m_Page.Count; i++)
            {
                stack.Push(m_Page[i]);
                while (stack.Count > 0)
                {
                    BaseContainerObject bco = stack.Pop() as BaseContainerObject;
                    if (bco != null)
                    {
                        if (bco.Count == 0)
                        {
                            bcoGroups.Add(bco);
                            continue;
                        }

                        for (int j = 0; j < bco.Count; j++)
                        {
                            stack.Push(bco[j]);
                        }
                    }
                }
            }

            return bcoGroups;
        }
                
        /// <summary>
        /// The eraser's shape is added as a temporary page object for the length of the gesture.
        /// UninitializeNewObjectOutline removes it again.
        /// </summary>
        protected override void InitializeNewObjectOutline()
        {
            base.InitializeNewObjectOutline();

            m_Page.AddTemporaryObjects(m_Eraser.EraserAutoShape);

            m_processAsMouse = false;

            if (m_processAsMouse)
            {
                // The timer fires every 20 ms, and a System.Timers.Timer raises Elapsed on a
                // thread-pool thread.
                m_traceTimer = new Timer();
                m_traceTimer.Elapsed += m_traceTimer_Elapsed;
                m_traceTimer.Interval = 20;
                m_traceTimer.Start();
            }
        }
        
        protected override void UninitializeNewObjectOutline()
        {
            m_Page.RemoveTemporaryObjects(m_Eraser.EraserAutoShape);
            base.UninitializeNewObjectOutline();
        }

        protected override void ProcessNewObjectOutline(IView pView, IEngine pEngine, PointF pPoint1, PointF pPoint2)
        {
            var pointsInViewCoordinates = new List<PointF>();
            // Trace points are screen positions. They are copied out under the lock, then
            // converted to view client coordinates, with X and Y truncated to int.
            if (m_processAsMouse)
            {
                if (m_mouseTracePoints.Count > 0)
                {
                    PointF[] points;

                    lock (m_mouseTracePoints)
                    {
                        int num = m_mouseTracePoints.Count;
                        points = new PointF[num];
                        m_mouseTracePoints.CopyTo(points);
                    }

                    for (int i = 0; i < points.Length; i++)
                    {
                        pointsInViewCoordinates.Add(
                          pView.PointToClient(new Point((int)points[i].X, (int)points[i].Y)));
                    }
                }
            }

            // Bounds before the move, kept so the area the eraser leaves is invalidated too.
            RectangleF prevEraserBound = m_Eraser.EraserAutoShape.GetSelectionBounds();

            Eraser[] erasers;
            if (m_processAsMouse)
            {
                erasers = FindErasedRegion2(pView, pointsInViewCoordinates, pPoint2);
                m_traceClearCounter++;
            }
            else
            {
                erasers = FindErasedRegion(pPoint2);
            }            

            for (int i = 0; i < erasers.Length; i++)
            {
                // Every eraser of this step is registered with the controller before EraseObjects
                // runs over them.
                m_Controller.AddEraser(m_Page, erasers[i]);
            }

            var result = m_Controller.EraseObjects(erasers, pView);

            // The eraser's draw region and the view are refreshed only when the controller reports
            // something to update.
            if (result != UpdateViewType.DoNotUpdate)
            {
                m_Eraser.UpdateDrawRegion(pView);
                pView.UpdateView(false);
            }

            for (int i = 0; i < erasers.Length; i++)
            {
                // Erasers created for this step are unregistered once the erase is done. The main
                // eraser, recognised by ID, stays registered until Execute.
                if (erasers[i].ID != m_Eraser.ID)
                {
                    erasers[i].ProcessShort = true;
                    m_Controller.RemoveEraser(erasers[i]);
                }
            }

            pointsInViewCoordinates.Clear();

            if (m_processAsMouse)
            {
                lock (m_mouseTracePoints)
                {
                    // The trace list is trimmed by counter. On even counts, the index of the last
                    // point is remembered. On odd multiples of 3, the points before that index are
                    // dropped. Otherwise, the oldest 20 are dropped once more than 40 are held.
                    // For example, count 2 records the tail, 3 removes up to it, 5 trims only
                    // above 40, and 6 records again because the even test comes first.
                    if (m_traceClearCounter % 2 == 0)
                    {
                        m_traceTail = m_mouseTracePoints.Count - 1;
                    }
                    else if (m_traceClearCounter % 3 == 0 && m_traceTail > 0)
                    {
                        m_mouseTracePoints.RemoveRange(0, m_traceTail);
                    }
                    else if (m_mouseTracePoints.Count > 40)
                    {
                        m_mouseTracePoints.RemoveRange(0, 20);
                    }
                }
            }

            RectangleF currEraserBound = m_Eraser.EraserAutoShape.GetSelectionBounds();

            // Invalidating the union of the old and new bounds repaints both where the eraser was
            // and where it is now.
            AbstractRectangle eraserInvalidArea = (AbstractRectangle)RectangleF.Union(prevEraserBound, currEraserBound);

            pEngine.InvalidateRegion(pView, m_Page, eraserInvalidArea);            

            // Stored so the next step can connect the previous and current centers.
            m_prevEraserPoint = m_Eraser.Center;
        }

        /// <summary>
        /// Moves the main eraser and its shape to currPoint. If a previous point exists and Grid.D
        /// for the two points exceeds 8, it also returns a clone placed at the previous point and
        /// the eraser FindEraserTray builds from both points. Otherwise it returns only the main
        /// eraser.
        /// </summary>
        private Eraser[] FindErasedRegion(PointF currPoint)
        {
            Eraser currEraser = m_Eraser;
            currEraser.Center = currPoint;

            PointF prevEraserPoint = m_prevEraserPoint;

            currEraser.EraserAutoShape.Position = currEraser.Center;

            float dist = Grid.D(currPoint.X, currPoint.Y, prevEraserPoint.X, prevEraserPoint.Y);
            if (!float.IsNaN(prevEraserPoint.X) && dist > 8)
            {
                Eraser trayEraser = Eraser.FindEraserTray(m_Eraser, prevEraserPoint, currPoint);
                Eraser startEraser = m_Eraser.Clone();
                startEraser.Center = prevEraserPoint;
                startEraser.EraserAutoShape.Position = startEraser.Center;

                return new Eraser[] { startEraser, currEraser, trayEraser };
            }

            return new Eraser[] { currEraser };
        }

        /// <summary>
        /// With a null list it returns no erasers. With zero or one point, the main eraser just
        /// moves to currPoint. Otherwise the points are converted to world coordinates and a clone
        /// is placed at the first one. Each later point then gets an eraser at that point plus a
        /// tray eraser from its predecessor, and the last point reuses m_Eraser. For example, 3
        /// points give 1 + 2×2 = 5 erasers.
        /// </summary>
        private Eraser[] FindErasedRegion2(IView view, List<PointF> centers, PointF currPoint)
        {
            var result = new List<Eraser>();

            if (centers == null) return result.ToArray();

            if (centers.Count == 0 || centers.Count == 1)
            {
                m_Eraser.Center = currPoint;
                m_Eraser.EraserAutoShape.Position = currPoint;

                return new List<Eraser> { m_Eraser }.ToArray();
            }

            List<PointF> worldPoints = new List<PointF>();
            for (int i = 0; i < centers.Count; i++)
            {
                worldPoints.Add(view.ViewPointToWorldPoint(centers[i]));
            }

            Eraser startEraser = m_Eraser.Clone();
            startEraser.Center = worldPoints[0];
            result.Add(startEraser);

            for (int i = 1; i < worldPoints.Count; i++)
            {
                Eraser tempEraser;
                if (i == worldPoints.Count - 1)
                {
                    tempEraser = m_Eraser;
                    tempEraser.Center = worldPoints[i];
                    tempEraser.EraserAutoShape.Position = worldPoints[i];
                }
                else
                {
                    tempEraser = m_Eraser.Clone();
                }                

                tempEraser.Center = worldPoints[i];
                tempEraser.EraserAutoShape.Position = worldPoints[i];

                Eraser trayEraser = Eraser.FindEraserTray(m_Eraser, worldPoints[i - 1], worldPoints[i]);

                result.Add(tempEraser);
                result.Add(trayEraser);
            }

            return result.ToArray();
        }

        public override bool CanExecute(PointF pPoint1, PointF pPoint2)
        {
            // Also requires the page the command was built for.
            return base.CanExecute(pPoint1, pPoint2) && m_Page != null;
        }

        /// <summary>
        /// Runs the same teardown as Execute, then tells the controller the model changed and asks
        /// it to update the view for this command.
        /// </summary>
        public override void Cancel()
        {
            Execute(PointF.Empty, PointF.Empty);
            ServiceManager.GetController().FireModelChanged(this);
            ServiceManager.GetController().UpdateViewForCommand(this);
        }
    }
}
