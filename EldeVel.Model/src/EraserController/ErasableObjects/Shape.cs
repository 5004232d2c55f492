/*
 * Lets the eraser treat a filled drawn object as one area instead of working along its outline.
 * When the grid is refreshed and the object has a fill color, SetObjSegmentsInGrid does four
 * things: it takes the object's fill approximation, maps it through CompleteTransformMatrix,
 * truncates it to whole coordinates, and wraps it in a GraphicsPath. It then registers the object
 * with the grid as an erasable region. FindErasedRegions reports a hit when the eraser center lies
 * inside that path. Before the first such refresh no path exists, so no hit is reported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.EraserController.ErasableObjects
{
    internal sealed class Shape : ErasableObject
    {
        private readonly FilledObject shape;
        private readonly float lineWidth;
        private System.Drawing.PointF[] shapePoints;
        /// <summary>
        /// Rebuilt on each grid refresh that finds a fill; the previous path is disposed first.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath innerRegion;

        public override ObjsTypes Type { get { return ObjsTypes.Shape; } }

        public override ObjectWithProperties Owp { get { return shape; } }

        public override bool NeedUpdateSegments { get { return true; } }

        public Shape(int shapeIndx, ObjectWithProperties shape)
            : base(shapeIndx, shape.ID)
        {
            // An object that is not a FilledObject leaves shape null, so no line width or path is
            // computed here.
            this.shape = shape as FilledObject;
            if (this.shape != null)
            {
                this.lineWidth = this.shape.TypeLineWeight;
                this.path = this.shape.GetPathApproximationByLines(this.lineWidth);
            }
        }

        private bool HasBackground
        {
            get
            {
                AbstractPropertyValue value;
                // A background needs two things: the shape must allow one, and a FillColor
                // property must be present. The property's value is never inspected.
                return shape.CanHaveBackground && shape.Properties.TryGetValue(PropertyTypes.FillColor, out value);
            }
        }

        private void InitShapeApproximations()
        {
            PointF[] shapeLines;
            PointF[] shapeFill;
            shape.GetFigureApproximationByLines(out shapeLines, out shapeFill, true);
            CompleteTransformMatrix.TransformPoints(shapeLines);
            CompleteTransformMatrix.TransformPoints(shapeFill);
            EdgeF[] originShapeLines = new EdgeF[shapeLines.Length / 2];
            // Line points are paired as 2i and 2i+1, so 7 points give 3 edges and the last point
            // is left out.
            for (int i = 0; i < originShapeLines.Length; i++)
            {
                PntF pntF = new PntF(shapeLines[i * 2].X, shapeLines[i * 2].Y, true);
                PntF pntF2 = new PntF(shapeLines[i * 2 + 1].X, shapeLines[i * 2 + 1].Y, true);
                originShapeLines[i] = new EdgeF(pntF, pntF2);
            }
            for (int i = 0; i < shapeFill.Length; i++)
            {
                // Math.Truncate rounds toward zero, so 3.9 becomes 3 and -2.7 becomes -2.
                shapeFill[i] = new PointF((float)Math.Truncate(shapeFill[i].X), (float)Math.Truncate(shapeFill[i].Y));
            }
            this.shapePoints = shapeFill;
        }

        private void InitShapeInnerRegion()
        {
            if (this.innerRegion != null)
            {
                this.innerRegion.Dispose();
            }
            this.innerRegion = new System.Drawing.Drawing2D.GraphicsPath();
            this.innerRegion.AddPolygon(this.shapePoints);
            this.innerRegion.CloseFigure();
        }

        private bool IsPointInsideShape2(PointF point)
        {
            // GraphicsPath.IsVisible tests the filled interior of the polygon, not just its edge.
            return HasBackground && this.innerRegion != null && this.innerRegion.IsVisible(point);
        }

        internal override List<Segment> FindErasedRegions(Grid grid, Eraser eraser)
        {
            List<Segment> list = new List<Segment>();
            // A hit is reported as one Segment.Empty rather than as pieces of the shape; a miss
            // returns an empty list.
            if (HasBackground && IsPointInsideShape2(eraser.Center))
            {
                list.Add(Segment.Empty);
            }
            return list;
        }

        internal override void SetObjSegmentsInGrid(Grid grid)
        {
            if (NeedUpdateSegments && grid.View != null)
            {
                SetObjSegments(grid);
                if (HasBackground)
                {
                    InitShapeApproximations();
                    InitShapeInnerRegion();
                    grid.AddErasableRegion(ObjIndx);
                }
            }
        }
    }
}
