using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.EraserController.ErasableObjects;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// A grid is divided into square cells (ceils) that have a fixed width and height.
    /// A grid defines an index for every cell, every index indicates the Upper-Left Corner (UIC) of the corresponding cell. 
    /// Relative to UIC, the grid provides a method to compute the indexes of the cells around its associated position (e.g. mouse position). 
    /// </summary>
    /// <remarks>
    /// GRID : use it for cells computation.
    /// - GRID has the properties of ceil index,  "width", and "height";
    /// - GRID allows computing the cell index of a the cell containing a place.
    /// Note : In this documentation, we prefer to use Empty and use the term Cell.
    /// </remarks>
    internal sealed class Grid
    {

        #region: Attributes
        /// <summary>
        /// The ceil's Width of a Grid cell
        /// </summary>
        internal readonly int CellWidth;
        // The ceil's Height of a Grid cell
        internal readonly int CellHeight;
        // Corresponding EldeVel.Model.Interface.IView. 
        internal readonly IView View = null;
        // Graphics created from the view
        internal readonly Graphics Graphics = null;

        /// <summary>
        /// Maps a packed cell key (see ToUlc) to the indices of objects touching that cell. Entries
        /// whose list becomes empty are removed by RemoveObjFromGrid, so a present key always has
        /// at least one object.
        /// </summary>
        internal readonly Dictionary<int, List<int>> cellToObjects;

        // A single gride for the whole page.
        private static Grid m_gridInstance = null;
        #endregion

        /// <summary>
        /// Make this class singleton
        /// </summary>
        /// <returns></returns>
        internal static Grid Instance(Page page, int cellWidth, int cellHeight)
        {
            // The page and cell sizes are ignored once an instance exists, so a later call with
            // different sizes still gets the first grid until Clear resets it.
            if (m_gridInstance == null)
            {
                // create the grid instance
                m_gridInstance = new Grid(cellWidth, cellHeight);
            }
            return m_gridInstance;
        }

        /// <summary>
        /// Construct a Grid only by define the Ceil height and width
        /// </summary>
        /// <param name="cellWidth"></param>
        /// <param name="cellHeight"></param>
        private Grid(int cellWidth, int cellHeight)
        {
            if (cellWidth < 5)
            {
                // Cells narrower than 5 are rejected; together with the 200 upper limit this keeps
                // every cell size in the range 5 to 200 inclusive.
                throw new ArgumentException("The ratio 'Page Width'/'number of cells Horizontally' is less than 5.0; The cell width is too small. ");
            }

            if (cellHeight < 5)
            {
                throw new ArgumentException("The ratio 'Page Height'/'number of cells Vertically' is less than 5.0; The cell height is too small. ");
            }

            if (cellWidth > 200)
            {
                throw new ArgumentException("The ratio 'Page Width'/'number of cells Horizontally' is greater than 200.0; The cell width is too wide. ");
            }

            if (cellHeight > 200)
            {
                throw new ArgumentException("The ratio 'Page Height'/'number of cells Vertically' is greater than 200.0; The cell height is too high. ");
            }

            // Both sizes are fixed for the grid's lifetime; every stored key was computed with
            // them, so changing them would orphan existing entries.
            CellWidth = cellWidth;
            CellHeight = cellHeight;

            // It has to be created before doing the computation.
            cellToObjects = cellToObjects ?? new Dictionary<int, List<int>>();
            // The same list instance is shared with grids built by the view constructor, so
            // additions through either grid are seen by both.
            ErasableRegionObjs = new List<int>();
        }

        /// <summary>
        /// Construct a Grid from the singleton instance and attach the view to it
        /// </summary>
        /// <param name="view"></param>
        private Grid(IView view)
        {
            // This constructor copies from the current singleton, so the size-checked constructor
            // must have run first through Instance.
            if (m_gridInstance == null)
            {
                throw new System.ArgumentException("The Singleton instance for Grid is null.");
            }

            CellWidth = m_gridInstance.CellWidth;
            CellHeight = m_gridInstance.CellHeight;
            // The dictionary is shared by reference, not copied; the new view-bound grid and the
            // old instance index the same objects.
            cellToObjects = m_gridInstance.cellToObjects;
            ErasableRegionObjs = m_gridInstance.ErasableRegionObjs;

            if (view != null)
            {
                View = view;
                // A Graphics is created only when a view is given; with a null view both View and
                // Graphics stay null.
                Graphics = view.CreateGraphics();
            }
        }

        internal List<int> ErasableRegionObjs { get; private set; }

        internal void AddErasableRegion(int objIndx)
        {
            // Duplicates are not checked, so adding the same index twice needs two removals.
            ErasableRegionObjs.Add(objIndx);
        }

        /// <summary>
        /// Erasable region function 
        /// Every Polygon,Circle, Page has an erasable region 
        /// </summary>
        /// <param name="obj"></param>
        internal void RemoveErasableRegionFor(ErasableObject obj)
        {
            // Region obj only 
            if (obj.Type != ObjsTypes.Shape)
                return;

            // Has Something
            if (ErasableRegionObjs.Count == 0)
                return;

            // List.Remove drops only the first occurrence of the index.
            if (ErasableRegionObjs.Contains(obj.ObjIndx))
            {
                ErasableRegionObjs.Remove(obj.ObjIndx);
            }
        }

        /// <summary>
        /// Remove an Object from grid
        /// </summary>
        /// <param name="objIndx"></param>
        /// <param name="segments"></param>
        internal static void RemoveObjFromGrid(int objIndx, ObjSegments segments, Grid grid)
        {
            List<int> removedCells = new List<int>();
            // ToArray snapshots the object's cells so the loop is not affected if that collection
            // changes meanwhile.
            foreach (int cell in segments.Cells.ToArray())
            {
                // The indexer throws KeyNotFoundException if a cell listed for the object is
                // missing from the grid, so segments must match what SetObjIndxInCell stored.
                List<int> foundObjs = grid.cellToObjects[cell];
                foundObjs.Remove(objIndx);
                if (foundObjs.Count == 0)
                {
                    // Empty cells are collected and removed after the loop, keeping the rule that
                    // every key holds at least one object.
                    removedCells.Add(cell);
                }
            }
            for (int i = 0; i < removedCells.Count; i++)
            {
                grid.cellToObjects.Remove(removedCells[i]);
            }
        }

        /// <summary>
        /// Clear cell to object collection
        /// </summary>
        internal void Clear()
        {
            cellToObjects.Clear();
            // Clearing also drops the singleton, so the next Instance call builds a fresh grid
            // with new cell sizes.
            m_gridInstance = null;
        }

        /// <summary>
        /// Set Object Index in the defined cells
        /// </summary>
        /// <param name="objIndx"></param>
        /// <param name="cellsPoints"></param>
        internal void SetObjIndxInCell(int objIndx, int[] cellsPoints)
        {
            List<int> indices;

            for (int i = 0, t = cellsPoints.Length; i < t; i++)
            {
                // Duplicate cell values in cellsPoints add the object twice to the same cell list.
                if (cellToObjects.TryGetValue(cellsPoints[i], out indices))
                {
                    indices.Add(objIndx);
                    continue;
                }

                cellToObjects.Add(cellsPoints[i], new List<int>() { objIndx });
            }
        }

        /// <summary>
        /// Replaces the singleton instance with a grid bound to the given view.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="grid"></param>
        internal static void SetViewAndGraphicsInGrid(IView view, ref Grid grid)
        {
            // The previous singleton is replaced; code still holding the old grid shares its
            // dictionary but not its view.
            Grid previous = m_gridInstance;
            m_gridInstance = new Grid(view);
            grid = m_gridInstance;
            if (previous != null && previous.Graphics != null)
            {
                previous.Graphics.Dispose();
            }
        }

        /// <summary>
        /// Return the Empty index of a point.
        /// </summary>
        /// <param name="worldPoint"></param>
        internal static Point GetUpperLeftOfCell(PointF worldPoint, int cellWidth, int cellHeight)
        {
            float xRatio = (Math.Abs(worldPoint.X)) / (float)cellWidth;
            float yRatio = (Math.Abs(worldPoint.Y)) / (float)cellHeight;

            // Non-negative coordinates round down and negative ones round away from zero. For
            // width 10: x 25 gives 20, x 9 gives 0, x -3 gives -10, x -10 gives -10.
            int ulcX = Convert.ToInt32(worldPoint.X >= 0 ? worldPoint.X < cellWidth ? 0 : Math.Floor(xRatio) : -Math.Ceiling(xRatio)) * cellWidth;
            int ulcY = Convert.ToInt32(worldPoint.Y >= 0 ? worldPoint.Y < cellHeight ? 0 : Math.Floor(yRatio) : -Math.Ceiling(yRatio)) * cellHeight;

            return new Point(ulcX, ulcY);
        }

        /// <summary>
        /// Return the Empty index of a point.
        /// </summary>
        /// <param name="worldPoint"></param>
        internal static Point GetUpperLeftOfCell(PntF worldPoint, int cellWidth, int cellHeight)
        {
            float xRatio = (Math.Abs(worldPoint.X)) / (float)cellWidth;
            float yRatio = (Math.Abs(worldPoint.Y)) / (float)cellHeight;

            // Same mapping as the PointF overload, for PntF input.
            int ulcX = Convert.ToInt32(worldPoint.X >= 0 ? worldPoint.X < cellWidth ? 0 : Math.Floor(xRatio) : -Math.Ceiling(xRatio)) * cellWidth;
            int ulcY = Convert.ToInt32(worldPoint.Y >= 0 ? worldPoint.Y < cellHeight ? 0 : Math.Floor(yRatio) : -Math.Ceiling(yRatio)) * cellHeight;

            return new Point(ulcX, ulcY);
        }

        /// <summary>
        /// Gets the grid cell index
        /// </summary>
        /// <param name="worldPoint"></param>
        /// <param name="cellWidth"></param>
        /// <param name="cellHeight"></param>
        /// <returns></returns>
        internal static int GetGridCell(PointF worldPoint, int cellWidth, int cellHeight)
        {
            float xRatio = (Math.Abs(worldPoint.X)) / (float)cellWidth;
            float yRatio = (Math.Abs(worldPoint.Y)) / (float)cellHeight;

            // Same upper-left computation as GetUpperLeftOfCell, then packed into the single int
            // key used by the dictionary.
            int ulcX = Convert.ToInt32(worldPoint.X >= 0 ? worldPoint.X < cellWidth ? 0 : Math.Floor(xRatio) : -Math.Ceiling(xRatio)) * cellWidth;
            int ulcY = Convert.ToInt32(worldPoint.Y >= 0 ? worldPoint.Y < cellHeight ? 0 : Math.Floor(yRatio) : -Math.Ceiling(yRatio)) * cellHeight;

            return ToUlc(ulcX, ulcY);
        }

        /// <summary>
        /// Gets the object indices in cell.
        /// </summary>
        /// <param name="ulc">The ulc.</param>
        /// <returns></returns>
        internal List<int> GetObjIndicesInCell(int ulc)
        {
            List<int> objIndices = null;

            if (cellToObjects.TryGetValue(ulc, out objIndices))
            {
                // Returns the stored list itself, so changes made by the caller change the grid.
                return objIndices;
            }

            // A missing cell gives a new empty list, never null.
            return new List<int>();
        }

        /// <summary>
        /// New Cells computation 
        /// </summary>
        /// <param name="erasers"></param>
        /// <param name="grid"></param>
        /// <param name="innerCells"></param>
        internal static void GetCellsForErasers2(Eraser[] erasers, Grid grid, out List<int> innerCells)
        {
            #region::Data
            float eraserX; float eraserY; float radius;
            // Handled Cells contain the inner cells of all erasers.
            Dictionary<int, bool> cells_Bool = new Dictionary<int, bool>();
            // Maps each boundary cell to the first eraser whose outline reached it, so each cell
            // is given to only one eraser.
            Dictionary<int, int> boundry_Eraser = new Dictionary<int, int>();
            List<int> boundryCells = new List<int>();
            List<int> innerCells_rtn = new List<int>();
            // Computes 'Cells' with closed form = ULC + [(0 to n >= 0) * cell_width] & Y = ULC + [(0 to n >= 0) * cell_height]
            List<int> cells = new List<int>();
            #endregion
            bool bool_val;
            int bVal;
            for (int eraserIndex = 0; eraserIndex < erasers.Length; eraserIndex++)
            {
                var item = erasers[eraserIndex];
                eraserX = item.Center.X;
                eraserY = item.Center.Y;
                radius = item.EraserWidth / 2f;

                // The shape tests are separate ifs; an eraser whose type matches none of them
                // reuses the previous eraser's cells.
                if (item.Type == Eraser.ShapeType.Polygon)
                {
                    // It computes all the cells of eraser corners on the Grid 
                    // Note : Cell has square shape so it should have right angle corners.
                    cells = GetCellsForPolygon(item.Bounds, grid.CellWidth, grid.CellHeight);
                }
                if (item.Type == Eraser.ShapeType.Round)
                    cells = GetCellsForCircle3(grid.CellWidth, grid.CellHeight, new PointF(eraserX, eraserY), radius);

                if (item.Type == Eraser.ShapeType.Square)
                    cells = GetCellsForRectangle(new PointF(eraserX - radius, eraserY - radius),
                        new PointF(eraserX + radius, eraserY + radius), grid.CellWidth, grid.CellHeight);

                if (item.Type == Eraser.ShapeType.Rectangle)
                    cells = GetCellsForRectangle(item.RectangleBound.P1, item.RectangleBound.P2, grid.CellWidth, grid.CellHeight);

                #region::Store data

                #region::Boundry Cells Computation
                // Every boundary cell is assigned to the first eraser that covers it.
                foreach (int i in cells)
                {
                    // Check : if the cell is already a boundary cell of an eraser
                    if (boundry_Eraser.TryGetValue(i, out bVal) == false)
                    {
                        // Add the cell into both collections 
                        boundry_Eraser.Add(i, eraserIndex);
                        boundryCells.Add(i);
                    }
                }
                #endregion
                // Computes Inner points 
                innerCells = GetInnerCellsByBoundary(grid, cells);
                #region::Inner-Cells Computation 
                foreach (int i in innerCells)
                {
                    // Check : if the cell exists in "cells_Bool", then ignore it to prevent
                    //       : adding duplicate items in the (inner cells) List.
                    if (cells_Bool.TryGetValue(i, out bool_val) == false)
                    {
                        cells_Bool.Add(i, true);
                        innerCells_rtn.Add(i);
                    }
                }
            }

            // Check: if the boundry cell is not an inner cell, 
            //: add it to the Eraser cell list
            foreach (int i in boundryCells)
            {
                // Cells that are inner to any eraser are left out of every eraser's boundary list,
                // including when the boundary comes from a different eraser.
                if ((cells_Bool.TryGetValue(i, out bool_val)) == false && boundry_Eraser.TryGetValue(i, out bVal) == true)
                    erasers[bVal].BoundryCells.Add(i);
            }
            #endregion
            #endregion
            // Inner cells are gathered over all erasers with duplicates removed by cells_Bool.
            innerCells = innerCells_rtn;
        }



        #region Round Eraser compuation

        /// <summary>
        /// Compute cells around eraser center  
        /// </summary>
        /// <param name="cellWidth"></param>
        /// <param name="cellHeight"></param>
        /// <param name="eraserCenter"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private static List<Point> GetCellsAroundEraser2(int cellWidth, int cellHeight,
            PointF eraserCenter, float radius)
        {
            List<Point> cells = new List<Point>();
            // Covers the eraser's bounding square; for center (50,50), radius 15 and 10 by 10
            // cells this goes from (30,30) to (60,60), 16 cells.
            Point ulcInner = GetUpperLeftOfCell(new PointF(eraserCenter.X - radius, eraserCenter.Y - radius),
                cellWidth, cellHeight);
            Point ulcOuter = GetUpperLeftOfCell(new PointF(eraserCenter.X + radius, eraserCenter.Y + radius),
                cellWidth, cellHeight);

            for (int x = ulcInner.X; x <= ulcOuter.X; x += cellWidth)
            {
                for (int y = ulcInner.Y; y <= ulcOuter.Y; y += cellHeight)
                {
                    Point tmp = new Point(x, y);
                    if (cells.IndexOf(tmp) < 0)
                        cells.Add(tmp);
                }
            }
            return cells;
        }

        /// <summary>
        /// Gets the cells for circle3.
        /// Getting cells for circle3 means getting some certain cells only on grid , used to delete drawn objs.
        /// Because else than these cells were empty from drawn objs.
        /// </summary>
        /// <param name="cellWidth">Width of the cell.</param>
        /// <param name="cellHeight">Height of the cell.</param>
        /// <param name="center">The center.</param>
        /// <param name="radius">The radius.</param>
        /// <returns></returns>
        private static List<int> GetCellsForCircle3(int cellWidth, int cellHeight, PointF center, float radius)
        {
            List<int> cells = new List<int>();
            List<Point> cellsAroundEraser = GetCellsAroundEraser2(cellWidth, cellHeight, center, radius);
            bool b;
            foreach (Point cell in cellsAroundEraser)
            {
                // Only cells crossed by the circle's edge are kept; cells fully inside are found
                // later as inner cells from these boundary cells.
                b = IsCellTouchedByRoundEraser(cell, cellWidth, cellHeight, center, radius) && !IsCellEntirelyInsideRoundEraser(cell, cellWidth, cellHeight, center, radius);
                if (b)
                {
                    cells.Add(ToUlc(cell));
                }
            }
            return cells;
        }

        /// <summary>
        /// Checks whether any part of the cell lies inside the round eraser.
        /// </summary>
        private static bool IsCellTouchedByRoundEraser(Point ulc,
            int cellWidth, int cellHeight, PointF center, float radius)
        {
            float nearestX = Math.Max(ulc.X, Math.Min(center.X, ulc.X + cellWidth));
            float nearestY = Math.Max(ulc.Y, Math.Min(center.Y, ulc.Y + cellHeight));
            return D(nearestX, nearestY, center.X, center.Y) < radius;
        }

        /// <summary>
        /// Computes all the ULC of four corners of a square 
        /// </summary>
        /// <param name="ulc">ulc of corresponding square</param>
        /// <param name="cellWidth">Cell width </param>
        /// <param name="cellHeight">Cell height</param>
        /// <returns></returns>
        private static PointF[] GetCellCorners(PointF ulc, float cellWidth, float cellHeight)
        {
            return new PointF[]{
                ulc,
                new PointF(ulc.X + cellWidth, ulc.Y),
                new PointF(ulc.X, ulc.Y + cellHeight),
                new PointF(ulc.X + cellWidth, ulc.Y + cellHeight)
            };
        }

        /// <summary>
        /// Checks whether all four corners of cell are inside a round eraser or not.
        /// </summary>
        /// <param name="ulc">Point (ULC) of Cell</param>
        /// <param name="cellWidth">square</param>
        /// <param name="cellHeight">Cell's height </param>
        /// <param name="center">Center of the eraser</param>
        /// <param name="radius">Radius of the eraser</param>
        /// <returns></returns>
        private static bool IsCellEntirelyInsideRoundEraser(Point ulc,
            int cellWidth, int cellHeight, PointF center, float radius)
        {
            bool isInside = true;
            PointF[] cellCorners = GetCellCorners(ulc, cellWidth, cellHeight);
            for (int i = 0; i < 4; i++)
            {
                PointF corner = cellCorners[i];
                double dist = Math.Sqrt((center.X - corner.X) * (center.X - corner.X) +
                    (center.Y - corner.Y) * (center.Y - corner.Y));
                // A corner exactly on the circle counts as inside here.
                if (dist > radius)
                {
                    isInside = false;
                    break;
                }
            }
            return isInside;
        }

        /// <summary>
        /// Check whether a cell is entirely out side a round eraser or not. Distances from all four corners of cell to erasers center are compared with radius.
        /// </summary>
        /// <param name="ulc">Point of Cell</param>
        /// <param name="cellWidth">square</param>
        /// <param name="cellHeight">Cell's height</param>
        /// <param name="center">>Center of the eraser</param>
        /// <param name="radius">radius of the eraser</param>
        /// <returns></returns>
        private static bool IsCellEntirelyOutSideRoundEraser(Point ulc,
            int cellWidth, int cellHeight, PointF center, float radius)
        {
            bool isOutSide = true;
            PointF[] cellCorners = GetCellCorners(ulc, cellWidth, cellHeight);

            for (int i = 0; i < 4; i++)
            {
                PointF corner = cellCorners[i];
                double dist = Math.Sqrt((center.X - corner.X) * (center.X - corner.X) +
                    (center.Y - corner.Y) * (center.Y - corner.Y));
                // A corner exactly on the circle counts as outside here, so a cell touching the
                // circle only at a corner is not kept as a boundary cell.
                if (dist < radius)
                {
                    isOutSide = false;
                    break;
                }
            }
            return isOutSide;
        }

        #endregion

        #region Polygon Eraser computation

        /// <summary>
        /// Gets the cells for polygon Eraser getting some certain cells only on grid , used to delete drawn objs.
        /// Because else than these cells were empty from drawn objs.
        /// </summary>
        /// <param name="polygonLines">The polygon lines of current Eraser on the Grid</param>
        /// <param name="cellWidth">Width of the cell.</param>
        /// <param name="cellHeight">Height of the cell.</param>
        /// <returns></returns>
        private static List<int> GetCellsForPolygon(LineSegment2[] polygonLines, int cellWidth, int cellHeight)
        {
            List<int> ret = new List<int>();
            foreach (LineSegment2 l in polygonLines)
            {
                // Cells shared by neighbouring edges are added once per edge, so the result can
                // hold duplicates.
                ret.AddRange(GetCellsForLine(l, cellWidth, cellHeight));
            }
            return ret;
        }

        /// <summary>
        /// Getting cells only or certain cells only on grid, used to delete drawn objs.
        /// Because else than these cells were empty from drawn objs.
        /// Return the ULC values corresponding to cells which line pass through them...
        /// </summary>
        /// <param name="line"></param>
        /// <param name="cellWidth"></param>
        /// <param name="cellHeight"></param>
        /// <returns></returns>
        internal static List<int> GetCellsForLine(LineSegment2 line, int cellWidth, int cellHeight)
        {
            List<int> result = new List<int>();

            // Horizontal steps go right when the slope m is positive and left otherwise, so the
            // outcome depends on how the segment sets m.
            int offsetX = line.m > 0 ? cellWidth : -cellWidth;
            Point p = GetUpperLeftOfCell(line.StartPoint, cellWidth, cellHeight);
            Point endPoint = GetUpperLeftOfCell(line.EndPoint, cellWidth, cellHeight);

            result.Add(ToUlc(p));

            if (line.Type == LineSegment2.LineType.Horizontal)
            {
                // Ends only when the start cell's X reaches the end cell's X exactly; stepping the
                // wrong direction never reaches it.
                while (p.X != endPoint.X)
                {
                    p = new Point(p.X + offsetX, p.Y);
                    result.Add(ToUlc(p));
                }
            }
            else if (line.Type == LineSegment2.LineType.Vertical)
            {
                // Vertical walking always steps downward, so the start must lie above or level
                // with the end.
                while (p.Y != endPoint.Y)
                {
                    p = new Point(p.X, p.Y + cellHeight);
                    result.Add(ToUlc(p));
                }
            }
            else
            {
                // For a positive slope the line is tested at the cell's right edge, otherwise at
                // its left edge, the edge it leaves through.
                int lineADD = line.m > 0 ? cellWidth : 0;

                while (p.Y < endPoint.Y)
                {
                    float YInLine = LineSegment2.Y(p.X + lineADD, line);
                    // The line leaves through the side: move one cell across.
                    if (YInLine < p.Y + cellHeight)
                    {
                        p = new Point(p.X + offsetX, p.Y);
                        result.Add(ToUlc(p));
                    }
                    else if (YInLine == p.Y + cellHeight)
                    {
                        // The line passes exactly through a cell corner: move diagonally so the
                        // two side cells are skipped.
                        p = new Point(p.X + offsetX, p.Y + cellHeight);
                        result.Add(ToUlc(p));
                    }
                    else
                    {
                        p = new Point(p.X, p.Y + cellHeight);
                        result.Add(ToUlc(p));
                    }
                }
            }
            return result;
        }

        #endregion


        /// <summary>
        /// This Method gets  Eraser and compute the cells corresponding to eraser square on the grids...
        /// This function compute ULC(x, y) so , it only gets eraser info because it only computes boundary.
        /// </summary>
        /// <returns></returns>
        private static List<int> GetCellsForRectangle(PointF borderUlc, PointF borderLrc,
            int cellWidth, int cellHeight)
        {
            List<int> cells = new List<int>();
            //right
            cells.AddRange(GetCellsForLine(new LineSegment2(new PairF(borderUlc.X, borderUlc.Y, borderLrc.X, borderUlc.Y)),
                cellWidth, cellHeight));
            //down
            cells.AddRange(GetCellsForLine(new LineSegment2(new PairF(borderLrc.X, borderUlc.Y, borderLrc.X, borderLrc.Y)),
                cellWidth, cellHeight));
            //left 
            cells.AddRange(GetCellsForLine(new LineSegment2(new PairF(borderLrc.X, borderLrc.Y, borderUlc.X, borderLrc.Y)),
                cellWidth, cellHeight));
            //up
            cells.AddRange(GetCellsForLine(new LineSegment2(new PairF(borderUlc.X, borderLrc.Y, borderUlc.X, borderUlc.Y)),
                cellWidth, cellHeight));

            return cells;
        }

        #region Get internal Cells

        /// <summary>
        /// Gets the inner cells by boundary.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <returns></returns>
        internal static List<int> GetInnerCellsByBoundary(Grid grid, List<int> borderCells)
        {
            List<int> innerCells = new List<int>();
            List<Point> cellPoints = UlcListToPoints(borderCells);
            // Cells are grouped by row, then each row is sorted by X to find gaps between boundary
            // cells.
            cellPoints.Sort(new PointYComparer());
            int yValue;
            int startIndex = 0;
            int n = cellPoints.Count;
            List<Point> tempCells = new List<Point>();
            while (startIndex < n)
            {
                yValue = cellPoints[startIndex].Y;
                while (startIndex < n && cellPoints[startIndex].Y == yValue)
                {
                    tempCells.Add(cellPoints[startIndex]);
                    startIndex++;
                }
                tempCells.Sort(new PointXComparer());
                int cellCount = tempCells.Count;
                int j = 0;

                // Walks the first run of adjacent cells; j ends on the last cell before the first
                // gap wider than one cell.
                for (int i = 0; i < cellCount; i++)
                {
                    float diffX = tempCells[i].X - tempCells[j].X;
                    if (diffX > grid.CellWidth)
                    {
                        break;
                    }
                    j = i;
                }

                // Fills only the first gap of each row; a row with a single run of boundary cells
                // adds no inner cells.
                if (j < cellCount - 1)
                {
                    int startPointX = tempCells[j].X + grid.CellWidth;
                    while (startPointX < tempCells[j + 1].X)
                    {
                        // Row (0,10), (10,10), (40,10) with width 10 gives j on X 10, and inner
                        // cells at X 20 and 30.
                        innerCells.Add(ToUlc(startPointX, yValue));
                        startPointX += grid.CellWidth;
                    }
                }
                tempCells.Clear();
            }
            return innerCells;
        }

        #endregion

        #region helpers

        internal static List<Point> UlcListToPoints(List<int> cells)
        {
            List<Point> returnCells = new List<Point>();
            for (int i = 0, n = cells.Count; i < n; i++)
            {
                returnCells.Add(UlcToPoint(cells[i]));
            }
            return returnCells;
        }

        /// <summary>
        /// Return the euclidian distance betwing the two points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        internal static float D(PointF p1, PointF p2)
        {
            double d = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            return (float)d;
        }

        /// <summary>
        /// Return the euclidian distance between the two points
        /// </summary>
        /// <param name="pX"></param>
        /// <param name="pY"></param>
        /// <param name="qX"></param>
        /// <param name="qY"></param>
        internal static float D(float pX, float pY, float qX, float qY)
        {
            double d = Math.Sqrt((pX - qX) * (pX - qX) + (pY - qY) * (pY - qY));
            return (float)d;
        }

        /// <summary>
        /// Return the euclidian distance betwing the two points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        internal static float D(PntF p1, PntF p2)
        {
            double d = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            return (float)d;
        }

        /// <summary>
        /// Return the euclidian distance betwing the two points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        internal static float D(PntF p1, PointF p2)
        {
            double d = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            return (float)d;
        }

        /// <summary>
        /// Converts from x,y values to Ulc.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        internal static int ToUlc(int x, int y)
        {
            // Packs the low 16 bits of x and the low 16 bits of y into one int, x in the low half.
            // Coordinates outside -32768 to 32767 wrap and can collide with other cells.
            return BitConverter.ToInt32(new byte[] { (byte)(x), (byte)(x >> 8), (byte)(y), (byte)(y >> 8) }, 0);
        }

        /// <summary>
        /// Converts from x,y values to Ulc.
        /// </summary> 
        /// <param name="ulc">The ulc.</param>
        /// <returns></returns>
        internal static int ToUlc(Point ulc)
        {
            return Grid.ToUlc(ulc.X, ulc.Y);
        }

        /// <summary>
        /// Converts Ulc to Point.
        /// </summary>
        /// <param name="ulc">The ulc.</param>
        /// <returns></returns>
        internal static Point UlcToPoint(int ulc)
        {
            // Reverses ToUlc; the short casts sign-extend each half, so negative cell coordinates
            // come back negative.
            int y = ((short)(ulc >> (2 * 8)));
            int x = (short)(ulc & 0xffff);
            return new Point(x, y);
        }
        #endregion
    }
}
