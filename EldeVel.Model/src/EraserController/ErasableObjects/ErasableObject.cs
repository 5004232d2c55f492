using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.EraserController.ErasableObjects
{
    /// <summary>
    /// An object of the page as the eraser sees it: its index in the controller, the Guid of its
    /// model object, the transform from the object into page space, and its segments, the runs of
    /// its points that lie in each grid cell. Subclasses find what an eraser hits and build the
    /// pieces that are left.
    /// </summary>
    internal abstract class ErasableObject
    {
        internal readonly int ObjIndx;
        internal readonly Guid Id;

        /// <summary>Index of the object this one was cut from; int.MinValue when it was not cut.</summary>
        protected int parentObjIndx = int.MinValue;

        protected ObjSegments segments = new ObjSegments();

        /// <summary>Outline of the object in its own coordinates, for objects erased by their outline.</summary>
        protected GraphicsPath path;

        protected ErasableObject(int objIndx, Guid id)
        {
            ObjIndx = objIndx;
            Id = id;
            CompleteTransformMatrix = new Matrix();
        }

        public abstract ObjsTypes Type { get; }

        public abstract ObjectWithProperties Owp { get; }

        /// <summary>Set when the segments must be found again, as after the grid got its view.</summary>
        public virtual bool NeedUpdateSegments { get; set; }

        internal int ParentObjIndx
        {
            get { return parentObjIndx; }
        }

        internal bool HasNoParent
        {
            get { return parentObjIndx == int.MinValue; }
        }

        internal ObjSegments Segments
        {
            get { return segments; }
        }

        /// <summary>From the object's coordinates into page space, through all its groups.</summary>
        internal Matrix CompleteTransformMatrix { get; set; }

        /// <summary>
        /// Page objects become erasable when they are neither locked nor known yet. Groups and
        /// pages are always handed back so that their children are reached; one already known
        /// gets index -1 and no new place in the tree.
        /// </summary>
        internal static bool TryCreateErasableObject(ObjectWithProperties owp, bool isAdded, bool isLocked,
                                                     ref int objsCounter, out ErasableObject obj)
        {
            obj = null;
            if (isLocked)
                return false;
            if (owp is BaseContainerObject)
                obj = new Group(isAdded ? -1 : objsCounter++, owp);
            else if (isAdded)
                return false;
            else if (owp is BaseMarker)
                obj = new MarkerCurve(objsCounter++, owp);
            else if (owp is Drawn.Line)
                obj = new Line(objsCounter++, owp);
            else if (owp is FilledObject)
                obj = new Shape(objsCounter++, owp);
            return obj != null;
        }

        /// <summary>
        /// A stroke cut out of an erased one is erasable in turn.
        /// </summary>
        internal static bool TryCreateErasableObject(CreatedObject newObj, ref int objsCounter, out ErasableObject obj)
        {
            obj = newObj.Owp is BaseMarker ? new MarkerCurve(objsCounter++, newObj) : null;
            return obj != null;
        }

        /// <summary>
        /// All segments the object has in cell ulc, as a new list: the cell lies wholly inside an
        /// eraser.
        /// </summary>
        internal static List<Segment> GetSegmentsFromCell(int ulc, ErasableObject obj)
        {
            List<Segment> found;
            return obj.Segments.TryGetSegmentsList(ulc, out found) ? new List<Segment>(found) : new List<Segment>();
        }

        internal abstract void SetObjSegmentsInGrid(Grid grid);

        /// <summary>
        /// For an object cut from parentObj: by default its segments are found anew.
        /// </summary>
        internal virtual void SetObjSegmentsInGrid(Grid grid, ErasableObject parentObj, NewObjEndpoints newPoints)
        {
            SetObjSegmentsInGrid(grid);
        }

        internal virtual OwpVertex CreateTreeVertex(int containerIndx)
        {
            return new OwpVertex(containerIndx, Owp.TransformMatrix);
        }

        /// <summary>
        /// The segments in cell whose points the eraser covers, widened by half the line width.
        /// </summary>
        internal virtual List<Segment> FindErasedParts(int cell, Grid grid, Eraser eraser, bool processCurve)
        {
            var erased = new List<Segment>();
            List<Segment> cellSegments;
            if (path == null || !segments.TryGetSegmentsList(cell, out cellSegments))
                return erased;
            PointF[] points = GetWorldPathPoints();
            float halfWidth = Owp.TypeLineWeight / 2f;
            foreach (Segment segment in cellSegments)
                for (int i = segment.StartIndx; i <= segment.EndIndx; i++)
                    if (eraser.IsInsideEraserShape(points[i], halfWidth))
                    {
                        erased.Add(segment);
                        break;
                    }
            return erased;
        }

        /// <summary>
        /// Parts hit inside the object's area rather than on its outline; only filled shapes have one.
        /// </summary>
        internal virtual List<Segment> FindErasedRegions(Grid grid, Eraser eraser)
        {
            return new List<Segment>();
        }

        /// <summary>
        /// The objects left over once objErasedParts are erased; by default the object goes whole.
        /// </summary>
        internal virtual List<CreatedObject> CreateNewObjects(List<Segment> objErasedParts)
        {
            return new List<CreatedObject>();
        }

        /// <summary>
        /// Keeps the object's points in page space for reuse; only strokes keep them.
        /// </summary>
        internal virtual void SetObjInCache()
        {
        }

        /// <summary>
        /// Finds the segments of the outline path in page space and puts the object into their cells.
        /// </summary>
        protected void SetObjSegments(Grid grid)
        {
            segments = path == null || path.PointCount == 0 ? new ObjSegments() : FindObjSegments(GetWorldPathPoints(), grid);
            grid.SetObjIndxInCell(ObjIndx, segments.Cells.ToArray());
        }

        /// <summary>
        /// Splits points into runs of consecutive points that fall into one cell.
        /// </summary>
        protected static ObjSegments FindObjSegments(PointF[] points, Grid grid)
        {
            var objSegments = new ObjSegments();
            int start = 0;
            for (int i = 1; i <= points.Length; i++)
            {
                int startCell = Grid.GetGridCell(points[start], grid.CellWidth, grid.CellHeight);
                if (i < points.Length && Grid.GetGridCell(points[i], grid.CellWidth, grid.CellHeight) == startCell)
                    continue;
                ObjSegments.AddSegment(objSegments, start, i - 1, startCell);
                start = i;
            }
            return objSegments;
        }

        private PointF[] GetWorldPathPoints()
        {
            PointF[] points = path.PathPoints;
            CompleteTransformMatrix.TransformPoints(points);
            return points;
        }
    }
}
