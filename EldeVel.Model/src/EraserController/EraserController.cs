/*
 * Mirrors the erasable objects of a page into a grid of cells and a tree of containers, then cuts
 * them apart with eraser strokes. AddEraser registers erasers and, for an eraser without
 * ProcessShort, builds the grid, tree vertices and erasable objects from the page; each
 * ModelChanged event rebuilds them, and removing the last eraser runs Clear, which also drops the
 * singleton. EraseObjects gathers erased segments in three passes, builds new objects from what
 * remains, inserts them beside their parent in its container and only then removes the originals.
 * The static dictionary, trees, grid, page and counter are shared by every instance. Segment,
 * NewObjEndpoints and ObjSegments keep per-cell ranges of curve point indices in curve order, so a
 * new object can take a slice of its parent's segments renumbered from zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.EraserController.ErasableObjects;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Singleton; its instance fields live only until Clear, while the static state is reset in
    /// place.
    /// </summary>
    public sealed class EraserController
    {
        /// <summary>
        /// Registered erasers keyed by ID; a fresh instance after Clear starts with none.
        /// </summary>
        private readonly Dictionary<Guid, Eraser> m_erasers;
        
        /// <summary>
        /// Scratch collection of erased segments per object index; cleared at the start of every
        /// EraseObjects pass.
        /// </summary>
        private readonly ErasedObjects m_objsErased;
        
        /// <summary>
        /// Keyed by ObjIndx; every object in it has also had its segments placed in m_grid.
        /// </summary>
        private static readonly Dictionary<int, ErasableObject> m_erasableObjects;
        private static readonly Trees m_trees;
        /// <summary>
        /// Non-null from the first PageToEraserController call until Clear; RemoveEraser tests it
        /// before clearing.
        /// </summary>
        private static Grid m_grid;

        /// <summary>
        /// Set only when null, so the first page passed in stays in use until Clear even if a later
        /// call passes another page.
        /// </summary>
        private static Page m_page;
        private static IController m_pageController;

        /// <summary>
        /// Passed by ref to TryCreateErasableObject whenever an erasable object is created; Clear
        /// resets it to 0.
        /// </summary>
        private static int m_objsCounter;

        private static EraserController m_controller;

        /// <summary>
        /// Subscribes the static handler once per instance; Clear unsubscribes it, and the next
        /// instance subscribes again.
        /// </summary>
        private EraserController()
        {
            m_erasers = new Dictionary<Guid, Eraser>();
            m_objsErased = new ErasedObjects();

            m_pageController = ServiceManager.GetController();
            m_pageController.ModelChanged += m_pageController_ModelChanged;
        }
        
        static EraserController()
        {
            m_controller = null;
            m_trees = new Trees();
            m_erasableObjects = new Dictionary<int, ErasableObject>();

            m_objsCounter = 0;
        }

        /// <summary>
        /// Creates the instance on first access and again after Clear has set m_controller back to
        /// null.
        /// </summary>
        public static EraserController GetController
        {
            get { return m_controller ?? (m_controller = new EraserController()); }
        }

        /// <summary>
        /// A duplicate ID returns at once with no rebuild; a ProcessShort eraser is registered but
        /// loads nothing from the page.
        /// </summary>
        internal void AddEraser(Page page, Eraser eraser)
        {
            Eraser existingEraser;
            if (!m_erasers.TryGetValue(eraser.ID, out existingEraser))
                m_erasers.Add(eraser.ID, eraser);
            else
                return;

            if (eraser.ProcessShort) return;

            PageToEraserController(page);
        }

        /// <summary>
        /// An unknown ID still reaches the rebuild below, unless the eraser is ProcessShort.
        /// </summary>
        internal void RemoveEraser(Eraser eraser)
        {
            Eraser existingEraser;
            if (m_erasers.TryGetValue(eraser.ID, out existingEraser))
                m_erasers.Remove(eraser.ID);

            if (eraser.ProcessShort) return;

            UpdatePageToEraserController();

            // Removing the last eraser discards all controller state through Clear, and only if a
            // grid was ever built.
            if (m_erasers.Count == 0 && m_grid != null)
                Clear();
        }

        public void EraseAllUnlockedObjects(Page page)
        {
            if (page == null) return;

            int i = 0;
            // i advances only past locked objects, because RemoveAt shifts later items down.
            // Example: [A locked, B, C locked] gives i=1 after A, B is removed with i still 1
            // leaving [A, C], C is locked so i=2 and the loop ends.
            while (page.Count > i)
            {
                if (IsOwpLocked(page[i])) ++i;
                else
                {
                    page[i].CloseAudioDevice(true);
                    page[i].Dispose();
                    page.RemoveAt(i);
                }
            }

            // Controller state exists only while an eraser is registered and a page is loaded;
            // without them there is no grid or tree to clean up.
            if (m_erasers != null && m_erasers.Count > 0 && m_page != null)
            {
                // First drops controller entries for objects just removed from the page; the
                // remaining erasable objects are then removed from their containers and from the
                // controller. ToList copies the values because removal edits the dictionary being
                // walked.
                RemoveObjsWhichNotOnPage();
                foreach (var obj in m_erasableObjects.Values.ToList())
                    RemoveObjFromControllerAndPage(obj.ObjIndx);
            }
        }

        /// <summary>
        /// Static so that Clear can detach it without an instance.
        /// </summary>
        private static void m_pageController_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            UpdatePageToEraserController();
        }

        private static void UpdatePageToEraserController()
        {
            if (m_page!=null)
                PageToEraserController(m_page);
        }

        /// <summary>
        /// m_grid must be non-null here; RemoveEraser only calls this after checking it.
        /// </summary>
        private static void Clear()
        {
            m_grid.Clear();
            m_grid = null;

            m_trees.Clear();
            m_erasableObjects.Clear();

            m_objsCounter = 0;

            m_pageController.ModelChanged -= m_pageController_ModelChanged;

            CachedCurvePoints.Clear();

            m_page = null;
            m_controller = null;
        }

        /// <summary>
        /// Runs on each page change. The grid is rebuilt from the passed page, stale entries are
        /// dropped, and objects found on m_page are added and placed in the grid.
        /// </summary>
        private static void PageToEraserController(Page page)
        {
            if (m_page == null)
                m_page = page;

            // The arguments 8 and 10 are fixed here.
            m_grid = Grid.Instance(page, 8, 10);

            RemoveObjsWhichNotOnPage();

            var ownsForErasableObjects = new List<ErasableObject>();
            ownsForErasableObjects.AddRange(CreateTreesAndErasableObjects(m_page, m_trees));

            foreach (var ownsForErasableObject in ownsForErasableObjects)
            {
                // Dictionary.Add throws on an ObjIndx already present, so
                // CreateTreesAndErasableObjects must return only objects not yet registered.
                m_erasableObjects.Add(ownsForErasableObject.ObjIndx, ownsForErasableObject);
                ownsForErasableObject.SetObjSegmentsInGrid(m_grid);
            }
        }

        /// <summary>
        /// Re-places in the grid only the objects flagged NeedUpdateSegments, then clears each flag
        /// so the work is done once.
        /// </summary>
        private static void UpdateSegmentsForObjWithGraphicsPath()
        {
            foreach (var obj in m_erasableObjects.Values)
            {
                if (!obj.NeedUpdateSegments) continue;

                obj.SetObjSegmentsInGrid(m_grid);
                obj.NeedUpdateSegments = false;
            }
        }

        /// <summary>
        /// Returns DoNotUpdate without touching the grid if any passed eraser is not registered.
        /// m_grid must already exist, which AddEraser or a ModelChanged rebuild ensures.
        /// </summary>
        internal UpdateViewType EraseObjects(Eraser[] erasers, IView view)
        {
            Eraser foundEraser;
            for (var i = 0; i < erasers.Length; i++)
            {
                if (m_erasers.TryGetValue(erasers[i].ID, out foundEraser) == false)
                    return UpdateViewType.DoNotUpdate;
            }

            // if view has been resized (View != null): reassign view to grid and mark all ErasableObjects to update segments in grid
            if (m_grid.View == null && view != null)
            {
                Grid.SetViewAndGraphicsInGrid(view, ref m_grid);
                UpdateSegmentsForObjWithGraphicsPath();
            }

            List<int> erasedCells;
            // Fills erasedCells with the cells the erasers cover; the first pass below takes every
            // segment each object has in those cells.
            Grid.GetCellsForErasers2(erasers, m_grid, out erasedCells);

            /*** Begin: Find all erased segments ***/

            m_objsErased.Clear();
            
            // erase cells located inside eraser's regions
            ErasableObject currentErasableObject;
            List<int> objs;
            foreach (var ulc in erasedCells)
            {
                objs = m_grid.GetObjIndicesInCell(ulc);
                for (var i = 0; i < objs.Count; i++)
                {
                    // Object indices held in the grid with no erasable object behind them are
                    // skipped.
                    if (m_erasableObjects.TryGetValue(objs[i], out currentErasableObject))
                        m_objsErased.AddRemoveRange(currentErasableObject.ObjIndx, ErasableObject.GetSegmentsFromCell(ulc, currentErasableObject));
                }
            }
            
            // check if an eraser borders with cells containing some ErasableObjects
            ErasableObject obj;
            List<Segment> segmentsErased;
            foreach (var eraser in erasers)
            {
                // Boundary cells are only partly covered, so each object's segments there are
                // tested against the eraser shape by FindErasedParts.
                foreach (var curveIndx in eraser.BoundryCells)
                {
                    objs = m_grid.GetObjIndicesInCell(curveIndx);
                    for (var i = 0; i < objs.Count; i++)
                    {
                        if (m_erasableObjects.TryGetValue(objs[i], out obj))
                        {
                            segmentsErased = obj.FindErasedParts(curveIndx, m_grid, eraser, processCurve: false);
                            m_objsErased.AddRemoveRange(obj.ObjIndx, segmentsErased);
                        }
                    }
                }
                // Emptied here so a later call does not examine these cells again from this list.
                eraser.BoundryCells.Clear();
            }

            // check if segments of an ErasableObject were erased and save segments
            ErasableObject erasableObject;
            List<Segment> segsFound;
            foreach (var eraser in erasers)
            {
                // The same region list is checked against every eraser, so each region object is
                // tested once per eraser.
                objs = m_grid.ErasableRegionObjs;
                for (var i = 0; i < objs.Count; i++)
                {
                    if (!m_erasableObjects.TryGetValue(objs[i], out erasableObject)) continue;

                    segsFound = erasableObject.FindErasedRegions(m_grid, eraser);
                    m_objsErased.AddRemoveRange(erasableObject.ObjIndx, segsFound);
                }
            }
            
            /*** End: Find all erased segments ***/
            
            if (m_objsErased.IsEmpty())
                return UpdateViewType.DoNotUpdate;

            /**** Remove erased ErasableObjects, create new ones ****/
            ErasableObject eo;
            List<Segment> segs;
            List<CreatedObject> newObjs;
            {
                var newOwps = new List<CreatedObject>();
                // All new objects are built before any insertion or removal. AddObjToPage finds
                // the insert position from the parent, so originals must still be present when new
                // objects are added and are removed only afterwards.
                foreach (var indx in m_objsErased.ObjIndices)
                {
                    eo = m_erasableObjects[indx];
                    // An object with no remove range gets no new objects but is still removed by
                    // the loop below.
                    if (m_objsErased.TryGetRemoveRange(indx, out segs))
                    {
                        newObjs = eo.CreateNewObjects(segs);
                        newOwps.AddRange(newObjs);
                    }
                }

                // New objects whose Owp has no Parent are not added to the controller or page.
                foreach (var owp in newOwps)
                    if (owp.Owp.Parent != null)
                        AddOwpToControllerAndPage(owp);

                foreach (var indx in m_objsErased.ObjIndices)
                    RemoveObjFromControllerAndPage(indx);

                return UpdateViewType.UpdateViewRegion;
            }
        }

        /// <summary>
        /// Only these three lock modes count as locked; any other mode is erasable.
        /// </summary>
        private static bool IsOwpLocked(ObjectWithProperties owp)
        {
            return owp.LockMode == LockMode.HorizontalVerticalEditLocked
                || owp.LockMode == LockMode.OnlyHorizontalMovement
                || owp.LockMode == LockMode.OnlyVerticalMovement;
        }

        /// <summary>
        /// Depth-first walk with an explicit stack from each top-level object; every container and
        /// each of its nested children is listed, and the page object itself is not.
        /// </summary>
        private static List<Guid> GetObjIDsOnPage(Page page)
        {
            var res = new List<Guid>();

            var objsStack = new Stack<ObjectWithProperties>();
            ObjectWithProperties owp;
            BaseContainerObject boc;

            for (var indx = 0; indx < page.Count; indx++)
            {
                objsStack.Push(page[indx]);
                          
                while (objsStack.Count > 0)
                {
                    owp = objsStack.Pop();
                    boc = owp as BaseContainerObject;

                    if (boc != null)
                        for (var k = 0; k < boc.Count; ++k)
                            objsStack.Push(boc[k]);

                    res.Add(owp.ID);
                }
            }

            return res;
        }

        /// <summary>
        /// Ids are collected first because the dictionary cannot change while it is being
        /// enumerated. Removal here touches only controller state, never the page. Contains is a
        /// linear search, once per object.
        /// </summary>
        private static void RemoveObjsWhichNotOnPage()
        {
            var removeList = new List<int>();
            
            var objsOwpIds = GetObjIDsOnPage(m_page);
            foreach (var obj in m_erasableObjects.Values)
            {
                if (objsOwpIds.Contains(obj.Id)) continue;

                removeList.Add(obj.ObjIndx);
            }
            
            ErasableObject eo;
            foreach (var indx in removeList)
            {
                eo = m_erasableObjects[indx];

                RemoveObjFromController(eo);                
            }
        }

        private static void RemoveObjFromControllerAndPage(int objIndx)
        {
            var obj = m_erasableObjects[objIndx];

            RemoveObjFromPage(obj);
            RemoveObjFromController(obj);
        }

        /// <summary>
        /// Grid, region, cache and dictionary are keyed by ObjIndx, while the trees are keyed by
        /// Id.
        /// </summary>
        private static void RemoveObjFromController(ErasableObject obj)
        {
            var objIndx = obj.ObjIndx;
            Grid.RemoveObjFromGrid(objIndx, obj.Segments, m_grid);
            m_grid.RemoveErasableRegionFor(obj);
            m_trees.Remove(obj.Id);
            m_erasableObjects.Remove(objIndx);
            CachedCurvePoints.RemoveWorldPoints(objIndx);
        }
        
        /// <summary>
        /// ChildrenGuids mirrors Container order, so the object's position is found by its Id and
        /// removed from both lists at the same index to keep them aligned. If the Id is absent
        /// nothing is removed and the audio device stays open.
        /// </summary>
        private static void RemoveObjFromPage(ErasableObject obj)
        {
            var vertex = m_trees.GetContainerVertexOfObject(obj.ObjIndx);

            /* find index of acctual removed object */
            var indx = -1;
            var objGuid = obj.Id;
            var objectWithPropertiesIndices = vertex.ChildrenGuids.ToArray();
            for (int count = objectWithPropertiesIndices.Length, i = 0; i < count; ++i)
            {
                if (objectWithPropertiesIndices[i] != objGuid) continue;
                
                indx = i;
                break;
            }

            if (indx != -1)
            {
                obj.Owp.CloseAudioDevice(true);

                vertex.Container.RemoveAt(indx);
                vertex.ChildrenGuids.RemoveAt(indx);
            }    
        }

        /// <summary>
        /// Starts from the page itself. Only objects that TryCreateErasableObject turns into a
        /// Group are expanded; children of any other object are never visited. A group's vertex and
        /// child ids are recorded before its children are popped, so each child's transform matrix
        /// is computed after its container is in the trees. Only non-group objects are returned.
        /// </summary>
        private static List<ErasableObject> CreateTreesAndErasableObjects(Page pageOwp, Trees trees)
        {
            var ownsForErasableObject = new List<ErasableObject>();
            var stackOfObjs = new Stack<ObjectWithProperties>();
            ObjectWithProperties owp = pageOwp;
            stackOfObjs.Push(owp);

            while (stackOfObjs.Count > 0)
            {
                owp = stackOfObjs.Pop();

                var isAdded = trees.IsAdded(owp.ID);
                var isLocked = IsOwpLocked(owp);

                ErasableObject newError;
                if (ErasableObject.TryCreateErasableObject(owp, isAdded, isLocked, ref m_objsCounter, out newError))
                {
                    if (newError.Type == ObjsTypes.Group)
                    {
                        var newGroup = (ErasableObjects.Group) newError;

                        var childrenGuids = new List<Guid>();
                        for (var i = 0; i < newGroup.Container.Count; ++i)
                        {
                            stackOfObjs.Push(newGroup.Container[i]);
                            childrenGuids.Add(newGroup.Container[i].ID);
                        }

                        // NOTE! groups with -1 nested index haven't to have a vertex in Trees.
                        if (newGroup.ObjIndx >= 0)
                            trees.CreateTreeVertex(newGroup);

                        // Child ids are recorded even for a group without a vertex.
                        trees.AddChildrenGuids(newGroup, childrenGuids);
                    }
                    else
                    {
                        trees.CreateTreeVertex(newError);

                        newError.CompleteTransformMatrix = trees.ComputeCompleteTransformationMatrix(newError);
                        ownsForErasableObject.Add(newError);
                    }
                }
            }

            return ownsForErasableObject;
        }

        /// <summary>
        /// Order: tree vertex, transform matrix, dictionary, cache, grid, then page. A child's
        /// segments come from its parent's via newObj.EndPoints; if the parent is missing no
        /// segments are placed and AddObjToPage then throws.
        /// </summary>
        private static void AddOwpToControllerAndPage(CreatedObject newObj)
        {
            ErasableObject erasableObject;
            if (ErasableObject.TryCreateErasableObject(newObj, ref m_objsCounter, out erasableObject))
            {
                m_trees.CreateTreeVertex(erasableObject);
                erasableObject.CompleteTransformMatrix = m_trees.ComputeCompleteTransformationMatrix(erasableObject);
                m_erasableObjects.Add(erasableObject.ObjIndx, erasableObject);
                erasableObject.SetObjInCache();

                if (erasableObject.HasNoParent)
                    erasableObject.SetObjSegmentsInGrid(m_grid);
                else
                {
                    ErasableObject parent;
                    if (m_erasableObjects.TryGetValue(erasableObject.ParentObjIndx, out parent))
                        erasableObject.SetObjSegmentsInGrid(m_grid, parent, newObj.EndPoints);
                }

                AddObjToPage(erasableObject);
            }
        }

        /// <summary>
        /// Inserts the new object at its parent's position in the parent's container, ahead of the
        /// parent. Example: children [X, P, Y] with new N1 then N2 for P give [X, N1, P, Y], then
        /// [X, N1, N2, P, Y]; after P is removed this is [X, N1, N2, Y], keeping the cut pieces in
        /// order. Throws if the parent is not registered.
        /// </summary>
        private static void AddObjToPage(ErasableObject obj)
        {
            ErasableObject parent;
            if (m_erasableObjects.TryGetValue(obj.ParentObjIndx, out parent))
            {
                var containerOwp = m_trees.GetContainerVertexOfObject(obj.ParentObjIndx);

                var indx = -1;
                var objGuid = parent.Id;
                var objectWithPropertiesIndices = containerOwp.ChildrenGuids.ToArray();
                for (int count = objectWithPropertiesIndices.Length, i = 0; i < count; ++i)
                {
                    if (objectWithPropertiesIndices[i] != objGuid) continue;

                    indx = i;
                    break;
                }

                if (indx != -1)
                {
                    // Container and ChildrenGuids take the same insert index so they stay aligned.
                    containerOwp.Container.Insert(indx, obj.Owp);
                    containerOwp.ChildrenGuids.Insert(indx, obj.Id); 
                }
            }
            else
            {
                throw new ArgumentException("Cannot locate parent erasable object.");
            }
        }
    }

    /// <summary>
    /// Orders segments by StartIndx ascending.
    /// </summary>
    internal class StartIndxComparer : IComparer<Segment>
    {
        public int Compare(Segment x, Segment y)
        {
            return x.StartIndx.CompareTo(y.StartIndx);
        }
    }

    internal class PointXComparer : IComparer<Point>
    {
       public int Compare(Point a, Point b)
        {
            return a.X.CompareTo(b.X);
        }
    }

    internal class PointYComparer : IComparer<Point>
    {
        public int Compare(Point a, Point b)
        {
            return a.Y.CompareTo(b.Y);
        }
    }

    /// <summary>
    /// Row-major order, by Y then X: (5,1) sorts before (2,3), and (2,3) before (4,3).
    /// </summary>
    internal class PointComparer : IComparer<Point>
    {
        public int Compare(Point a, Point b)
        {
            return (a.Y != b.Y) ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X);
        }
    }

    /// <summary>
    /// Tree vertex for an object; Container and ChildrenGuids stay null unless a container is
    /// supplied.
    /// </summary>
    internal sealed class OwpVertex
    {
        internal readonly int ContainerIndx;
        internal readonly Matrix TransformMatrix;

        internal readonly BaseContainerObject Container;
        internal readonly List<Guid> ChildrenGuids;

        internal OwpVertex(int containerIndx, Matrix transformMatrix)
        {
            ContainerIndx = containerIndx;
            TransformMatrix = transformMatrix;

            Container = null;
            ChildrenGuids = null;
        }

        internal OwpVertex(int containerIndx, Matrix transformMatrix, BaseContainerObject container)
            : this(containerIndx, transformMatrix)
        {
            Container = container;
            ChildrenGuids = new List<Guid>();
        }

        internal OwpVertex(OwpVertex vertex, List<Guid> childrenGuids)
            : this(vertex.ContainerIndx, vertex.TransformMatrix, vertex.Container)
        {
            // Stores the given list itself and keeps the other fields of the passed vertex.
            ChildrenGuids = childrenGuids;                
        }
    }

    /// <summary>
    /// Point index range of a new object cut from a parent, with the cells holding its start and
    /// end and flags for which ends lie at the curve's ends.
    /// </summary>
    internal sealed class NewObjEndpoints
    {
        [Flags]
        internal enum EndCellsType : byte
        {
            None = (0),
            HasFirstPoint = (1 << 0),
            EndPointPrevCell = (1 << 1),
            StartPointNextCell = (1 << 2),
            HasLastPoint = (1 << 3)
        }

        internal readonly int StartIndx;
        internal readonly int EndIndx;
        internal readonly int StartUlc;
        internal readonly int EndUlc;
        internal readonly EndCellsType EndType;

        /// <summary>
        /// int.MinValue in all four ints marks the empty value; IsEmpty compares against these.
        /// </summary>
        internal static readonly NewObjEndpoints Empty = new NewObjEndpoints(int.MinValue, int.MinValue, int.MinValue, int.MinValue, EndCellsType.None);

        public NewObjEndpoints(int startIndx, int endIndx, int startUlc, int endUlc, EndCellsType endType) 
        {
            StartIndx = startIndx;
            EndIndx = endIndx;
            StartUlc = startUlc;
            EndUlc = endUlc;
            EndType = endType;

            // Example: (0, 12, 7, 9, HasLastPoint) gives HasFirstPoint|HasLastPoint with both
            // cells MinValue; (5, 12, 7, 9, None) gives StartPointNextCell with cells 7 and 9.
            if (startIndx == 0)
            {
                EndType |= EndCellsType.HasFirstPoint;
                StartUlc = int.MinValue;
            }
            else EndType |= EndCellsType.StartPointNextCell;

            if ((EndType & EndCellsType.HasLastPoint) == EndCellsType.HasLastPoint)
                EndUlc = int.MinValue;
        }

        /// <summary>
        /// EndType is ignored; only the four ints decide.
        /// </summary>
        internal static bool IsEmpty(NewObjEndpoints segment)
        {
            return segment.StartIndx == Empty.StartIndx && segment.EndIndx == Empty.EndIndx
                   && segment.StartUlc == Empty.StartUlc && segment.EndUlc == Empty.EndUlc;
        }

        internal static bool HasFirstPoint(NewObjEndpoints segment)
        {
            return ((segment.EndType & EndCellsType.HasFirstPoint) == EndCellsType.HasFirstPoint);
        }
    }

    /// <summary>
    /// Inclusive run StartIndx..EndIndx of curve point indices lying in cell Ulc.
    /// </summary>
    internal sealed class Segment
    {
        internal readonly int StartIndx;
        internal readonly int EndIndx;
        internal readonly int Ulc;

        /// <summary>
        /// Placeholder stored by AddSegment(ObjSegments, int) for a cell with no real index range.
        /// </summary>
        internal static readonly Segment Empty = new Segment(int.MinValue, int.MinValue, int.MinValue);
        internal static readonly StartIndxComparer StartIndxComparer = new StartIndxComparer(); 

		internal Segment(int startIndx, int endIndx, int ulc)
		{
			StartIndx = startIndx;
			EndIndx = endIndx;
			Ulc = ulc;
		}

        internal static bool IsEmpty(Segment segment)
        {
            return segment.StartIndx == Empty.StartIndx && segment.EndIndx == Empty.EndIndx
                   && segment.Ulc == Empty.Ulc;
        }

        /// <summary>
        /// Widens a segment by one point on each side that is not a curve end and returns offsets,
        /// relative to the widened start, that still pick the original points. Example with 20
        /// points: 5..9 gives start 4, end 10, bounds 1..5; 0..9 gives 0, 10, bounds 0..9; 15..19
        /// gives 14, 19, bounds 1..5.
        /// </summary>
        internal static SegmBounds CalculateSegmBounds(int curvePointsCount, Segment segment)
        {
            var endPts = SegmentEndpoints.noEndpoints;
            endPts |= (segment.StartIndx == 0) ? SegmentEndpoints.endHasPrevEndpointInPrevCell : SegmentEndpoints.noEndpoints;
            endPts |= (segment.EndIndx == curvePointsCount - 1) ? SegmentEndpoints.endHasNextStartInNextCell : SegmentEndpoints.noEndpoints;

            var startIndx = ((endPts & SegmentEndpoints.endHasPrevEndpointInPrevCell) == SegmentEndpoints.endHasPrevEndpointInPrevCell) ?
                                                                       segment.StartIndx : (segment.StartIndx - 1);

            var endIndx = ((endPts & SegmentEndpoints.endHasNextStartInNextCell) == SegmentEndpoints.endHasNextStartInNextCell) ?
                                                                 segment.EndIndx : (segment.EndIndx + 1);

            var lowerBound = ((endPts & SegmentEndpoints.endHasPrevEndpointInPrevCell) == SegmentEndpoints.endHasPrevEndpointInPrevCell) ? 
                                                                     0 : 1;
            var upperBound = ((endPts & SegmentEndpoints.endHasNextStartInNextCell) == SegmentEndpoints.endHasNextStartInNextCell) ? 
                                                                     (endIndx - startIndx) : (endIndx - startIndx - 1);

            return new SegmBounds(startIndx, endIndx, lowerBound, upperBound);
        }
    }

    internal struct SegmBounds
    {
        internal readonly int StartSegmIndx;
        internal readonly int EndSegmIndx;
        internal readonly int LowerBound;
        internal readonly int UpperBound;

        internal SegmBounds(int startSegmIndx, int endSegmIndx, int lowerBound, int upperBound)
        {
            StartSegmIndx = startSegmIndx;
            EndSegmIndx = endSegmIndx;

            LowerBound = lowerBound;
            UpperBound = upperBound;
        }
    }

    /// <summary>
    /// Segments per cell; Cells lists distinct cells in first-seen order, and sequenceCells records
    /// every addition in order, so a curve that revisits a cell can still be walked in curve order.
    /// </summary>
    internal sealed class ObjSegments
    {
        internal readonly Dictionary<int, List<Segment>> segments;
        internal readonly List<int> Cells;
        
        internal ObjSegments()
        {
            segments = new Dictionary<int, List<Segment>>();
            Cells = new List<int>();

            sequenceCells = new List<SeqCell>();
        }

        internal static void AddSegment(ObjSegments segmsCollection, int startIndx, int endIndx, int ulc)
        {
            AddSegment(segmsCollection, ulc, new Segment(startIndx, endIndx, ulc));
        }

        internal static void AddSegment(ObjSegments segmsCollection, int ulc)
        {
            AddSegment(segmsCollection, ulc, Segment.Empty);
        }

        /// <summary>
        /// Example: adding to cells 4, 7, then 4 gives segments {4:[a,c], 7:[b]}, Cells [4,7] and
        /// sequenceCells [(4,0),(7,0),(4,1)].
        /// </summary>
        private static void AddSegment(ObjSegments segmsCollection, int ulc, Segment newSegm)
        {
            List<Segment> segsList;
            if (!segmsCollection.segments.TryGetValue(ulc, out segsList))
            {
                segmsCollection.segments.Add(ulc, new List<Segment> { newSegm });
                segmsCollection.Cells.Add(ulc);

                segmsCollection.sequenceCells.Add(new SeqCell(ulc, 0));
            }
            else
            {
                segsList.Add(newSegm);

                segmsCollection.sequenceCells.Add(new SeqCell(ulc, segsList.Count - 1));
            }
        }

        // shift should enable us always to start with index: 0 in new segments
        private static void AddSegment(ObjSegments newSegms, Segment segment, int ulc, NewObjEndpoints endPoints, int shift)
        {
            // Clamps the segment to the endpoints, then subtracts shift. Example: segment 10..20,
            // endpoints 14..30, shift 14: the start becomes 14, the end stays 20 since 30 lies
            // beyond it, so 0..6 is stored.
            var startIndx = segment.StartIndx;
            var endIndx = segment.EndIndx;
            int newStartIndex, newEndIndex;

            // note that endpoints.startIndx may actually be less than object's segment's start index and endpoints.endIndx may exceed object's segment's end index
            var newSegmentStartIsWithinEndpoints = startIndx <= endPoints.StartIndx && !(endIndx < endPoints.StartIndx);
            var newSegmentEndIsWithinEndpoints = startIndx <= endPoints.EndIndx && !(endIndx < endPoints.EndIndx);
            newStartIndex = newSegmentStartIsWithinEndpoints ? endPoints.StartIndx : startIndx;
            newEndIndex = newSegmentEndIsWithinEndpoints ? endPoints.EndIndx : endIndx;

            AddSegment(newSegms, newStartIndex - shift, newEndIndex - shift, ulc);
        }

        internal bool TryGetSegmentsList(int ulc, out List<Segment> segms)
        {
            return this.segments.TryGetValue(ulc, out segms);
        }

        /// <summary>
        /// Returns the first sequence position in cell StartUlc whose segment holds StartIndx, or
        /// the position right after it, whatever its cell. Throws if there is none.
        /// </summary>
        private static int GetStartCellIndx(ObjSegments parentSegms, NewObjEndpoints endPoints)
        {
            var segmentsCellAmount = parentSegms.sequenceCells.Count;
            for (var i = 0; i < segmentsCellAmount; i++)
            {
                if (parentSegms.sequenceCells[i].Ulc == endPoints.StartUlc)
                {
                    if (IsIndxInCell2(parentSegms, i, endPoints.StartIndx))
                        return i;

                    if (i + 1 < segmentsCellAmount && IsIndxInCell2(parentSegms, i + 1, endPoints.StartIndx))
                        return i + 1;
                }
            }
            
            throw new ArgumentException("couldn't find start cell index");
        }

        /// <summary>
        /// Bounds are inclusive; a cell with no segments list throws instead of returning false.
        /// </summary>
        private static bool IsIndxInCell2(ObjSegments segms, int cellIndx, int indxToCheck)
        {
            List<Segment> lst;
            var ulc = segms.sequenceCells[cellIndx].Ulc;
            var j = segms.sequenceCells[cellIndx].J;
            if (segms.TryGetSegmentsList(ulc, out lst))
            {
                if (lst[j].StartIndx <= indxToCheck && indxToCheck <= lst[j].EndIndx)
                    return true;
            }
            else
                throw new ArgumentException("no elements were found for parent segments");

            return false;
        }

        /// <summary>
        /// Walks the parent's sequence from the start position, requiring each next segment to
        /// contain currentPoint, so the parent's ranges must be contiguous or an exception is
        /// thrown. Example: parent (5:5..9), (3:10..14) with endpoints 7..11 from cell 5 gives 0..2
        /// in cell 5 and 3..4 in cell 3, after which currentPoint 15 ends the loop.
        /// </summary>
        internal static ObjSegments GetSegmentsFromParent2(ObjSegments parentSegms, NewObjEndpoints endPoints)
        {
            ObjSegments resultObjSegments = new ObjSegments();

            int beginCell = 0; // first ulc cell from which method should add segments to new ObjSegments dictionary
            bool endPointHasCellInPrevCell = NewObjEndpoints.HasFirstPoint(endPoints);
            int shiftIndx = endPointHasCellInPrevCell ? 0 : endPoints.StartIndx;

            // When the start is the curve's first point, the walk begins at sequence position 0
            // with StartIndx already 0.
            if (!endPointHasCellInPrevCell)
            {
                beginCell = GetStartCellIndx(parentSegms, endPoints);
                shiftIndx = endPoints.StartIndx;
            }

            List<Segment> segsLst;

            int currentPoint = endPoints.StartIndx;

            for (int i = beginCell; i < parentSegms.sequenceCells.Count && currentPoint <= endPoints.EndIndx; i++)
            {
                int ulc, j;

                ulc = parentSegms.sequenceCells[i].Ulc;
                j = parentSegms.sequenceCells[i].J;
                if (parentSegms.segments.TryGetValue(ulc, out segsLst))
                {
                    // The j bound guards against a position recorded beyond the cell's current
                    // list.
                    bool segmFound = j < segsLst.Count && segsLst[j].StartIndx <= currentPoint && currentPoint <= segsLst[j].EndIndx;

                    if (segmFound)
                    {
                        AddSegment(resultObjSegments, segsLst[j], ulc, endPoints, shiftIndx);
                        currentPoint = segsLst[j].EndIndx + 1;
                    }
                    else
                    {
                        throw new ArgumentException("no segments were found for current point");
                    }
                }
                else
                {
                    throw new ArgumentException("no segments list was found for cell");
                }
            }
            return resultObjSegments;
        }

        /// <summary>
        /// Every addition in order, as cell and index into that cell's list; GetSegmentsFromParent2
        /// walks it to follow the curve.
        /// </summary>
        private readonly List<SeqCell> sequenceCells;
        private struct SeqCell
        { // helping structure, 
            // needed to save original order of cells which contained segments of parents eo, 
            // saves also positions in lists in segments Dictionary.
            public readonly int Ulc;
            /// <summary>
            /// Position of this entry within its cell's list in the segments dictionary.
            /// </summary>
            public readonly int J;

            public SeqCell(int ulc, int j)
            {
                Ulc = ulc;
                J = j;
            }
        }
    }
}
