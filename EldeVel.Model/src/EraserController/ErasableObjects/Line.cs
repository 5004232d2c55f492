/*
 * Adapts a drawn line for the eraser grid. SetObjSegmentsInGrid maps the line's end points to
 * world coordinates, stores the resulting segment and registers the object in each grid cell the
 * segment may cross. FindErasedParts then uses that stored segment to test the eraser circle
 * against one cell, so SetObjSegmentsInGrid must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.EraserController.ErasableObjects
{
	[Serializable]
	internal sealed class Line : ErasableObject
	{
        #region Fields

		/// <summary>
		/// Holds the owner only when it is a drawn line; otherwise this field and LineWidth keep
		/// their defaults.
		/// </summary>
		private readonly EldeVel.Model.Drawn.Line line;
		public readonly float LineWidth;

		#endregion


        #region Properties

		/// <summary>
		/// Assigned only by FindObjSegments, in world coordinates, with start index 0 and end index
		/// 1.
		/// </summary>
		private LineSegment2 lineSegm;
		public LineSegment2 LineSegment
		{
            get { return lineSegm; }
		}


        /// <summary>
        /// Returns a type of object.
        /// </summary>
        public override ObjsTypes Type
        {
            get
            {
                return ObjsTypes.Line;
            }
        }


        /// <summary>
        /// Returns an object with properties to which belongs this object.
        /// </summary>
        public override ObjectWithProperties Owp
        {
            get
            {
                return line;
            }
        }

        #endregion


        #region .ctor
        public Line( int lineIndx, ObjectWithProperties line ) : 
			base( lineIndx, line.ID )
		{
			this.line = line as EldeVel.Model.Drawn.Line;
			if( this.line != null )
			    LineWidth = this.line.TypeLineWeight;
		}

		#endregion

        #region Methods

        /// <summary>
        /// TransformPoints overwrites the array in place, so the returned array is the one passed
        /// in.
        /// </summary>
        private static System.Drawing.PointF[] OwpPointToWorldPoint(System.Drawing.PointF[] owpPoints, Line line)
        {
			line.CompleteTransformMatrix.TransformPoints( owpPoints );

            return owpPoints;
        }
		private ObjSegments FindObjSegments(Grid grid)
        {
			ObjSegments objSegments = new ObjSegments();

			System.Drawing.PointF[] pts = OwpPointToWorldPoint( new System.Drawing.PointF[] { line.Point1, line.Point2 }, this);
			lineSegm = new LineSegment2(0, 1, pts[0], pts[1]);
            
			List<int> cellIndexes = FindGridCellsForSegment( lineSegm, grid.CellWidth, grid.CellHeight );

			// Divide segments on cell segments.
			for( int i = 0; i < cellIndexes.Count; i++)
			{
				ObjSegments.AddSegment( objSegments, cellIndexes[i]);
			}

            return objSegments;
        }
		/// <summary>
		/// Walks along the longer side of the segment's bounding box in steps of one cell. At each
		/// step it records the cell under the line and the cells the line can cross before the next
		/// sample, and at the end it records the cell at the far end. Coordinates are truncated
		/// toward zero, so -0.5 becomes 0. For cells of 10 and a segment from (0,0) to (25,5), x
		/// takes 0, 10 and 20 with y = 0, 2 and 4, and then the end at x = 25. A cell can appear
		/// more than once, because only the crossed-cell additions check for repeats.
		/// </summary>
		private List<int> FindGridCellsForSegment( LineSegment2 line, int cellWidth, int cellHeight )
		{
			List<int> retVal = new List<int>();

			int minX = (int)Math.Min( line.StartPoint.X, line.EndPoint.X );
			int minY = (int)Math.Min( line.StartPoint.Y, line.EndPoint.Y );
			int maxX = (int)Math.Max( line.StartPoint.X, line.EndPoint.X );
			int maxY = (int)Math.Max( line.StartPoint.Y, line.EndPoint.Y );

			int width = maxX - minX;
			int height = maxY - minY;			
			// A segment inside one pixel would make both loops skip, so widening the box by one
			// unit along the segment's type gives at least one step.
			if( width == 0 && height == 0)
			{
				if( line.Type == LineSegment2.LineType.Horizontal)
				{
					width++;
					maxX++;
				}
				else
				{
					height++;
					maxY++;
				}
			}			
			
			// A square box, with width equal to height, is walked along x.
			if( width >= height)
			{
				int x;
				int y;
				System.Drawing.Point cell;
				for( x = minX; x< maxX; x+= cellWidth)
				{
					y = (int)LineSegment2.Y( x, line);

                    cell = Grid.GetUpperLeftOfCell(new PntF(x, y), cellWidth, cellHeight);
                    retVal.Add(Grid.ToUlc(cell));

					// Between two samples y may pass into another row, so both cells the line can
					// cross there are recorded.
					int xNext = Math.Min( x + cellWidth, maxX );
					AddCrossedCells( retVal, x, y, xNext, (int)LineSegment2.Y( xNext, line), cellWidth, cellHeight );
				}

				// The loop stops before maxX, so the end point is sampled here.
				y = (int)LineSegment2.Y( maxX, line);
                cell = Grid.GetUpperLeftOfCell( new PntF(maxX, y), cellWidth, cellHeight );
                retVal.Add(Grid.ToUlc(cell));
			}
			else
			{
				int y;
				int x;
                System.Drawing.Point cell;
				for( y = minY; y< maxY; y+= cellHeight)
				{
					x = (int)LineSegment2.X( y, line);

                    cell = Grid.GetUpperLeftOfCell(new PntF(x, y), cellWidth, cellHeight);
                    retVal.Add(Grid.ToUlc(cell));

					// Between two samples x may pass into another column, so both cells the line can
					// cross there are recorded.
					int yNext = Math.Min( y + cellHeight, maxY );
					AddCrossedCells( retVal, x, y, (int)LineSegment2.X( yNext, line), yNext, cellWidth, cellHeight );
				}

				x = (int)LineSegment2.X( maxY, line );
                cell = Grid.GetUpperLeftOfCell(new PntF(x, maxY), cellWidth, cellHeight);
                retVal.Add(Grid.ToUlc(cell));
			}

			return retVal;
		}

		/// <summary>
		/// Adds, once each, the two cells a segment can pass through between the samples (x, y) and
		/// (xNext, yNext): the cells of (x, yNext) and of (xNext, y).
		/// </summary>
		private static void AddCrossedCells( List<int> cells, int x, int y, int xNext, int yNext, int cellWidth, int cellHeight )
		{
			foreach( PntF corner in new[] { new PntF(x, yNext), new PntF(xNext, y) } )
			{
				int crossed = Grid.ToUlc(Grid.GetUpperLeftOfCell(corner, cellWidth, cellHeight));
				if( !cells.Contains( crossed ) )
					cells.Add( crossed );
			}
		}
		#endregion


        #region Override methods

        internal override void SetObjSegmentsInGrid(Grid grid)
        {
			// The segment and its cells are stored first, and then the object's index is
			// registered in each of those cells.
			segments = FindObjSegments( grid );
			grid.SetObjIndxInCell( ObjIndx, segments.Cells.ToArray() );
        }
		internal override List<Segment> FindErasedParts(int cell, Grid grid, Drawn.Eraser eraser, bool isCellInsideEraser)
        {
			var retVal = new List<Segment>();

			PointF center = eraser.Center;
            if (float.IsNaN(center.X) || float.IsNaN(center.Y))
                        return retVal;

			// The circle counts as touching when it comes within half the eraser width plus half
			// the line width, for example 10 + 2 = 12 for an eraser of 20 and a line of 4.
			float radius = eraser.EraserWidth / 2.0f;
			PointF projection = LineSegment2.PointToLineProjection( lineSegm, center );

			int projCell = Grid.GetGridCell( projection, grid.CellWidth, grid.CellHeight );
			// Because the projection must lie in this cell, only one cell reports the hit, and the
			// whole segment, indices 0 to 1, is then returned as erased.
			if( projCell == cell && LineSegment2.IsCircleTouchingLine( lineSegm, center, projection, radius + LineWidth/2.0f ) )
			{
				var erasedSegment = new Segment( lineSegm.StartIndx, lineSegm.EndIndx, cell );
				retVal.Add( erasedSegment );
			}

			return retVal;
        }

        #endregion
	}
}
