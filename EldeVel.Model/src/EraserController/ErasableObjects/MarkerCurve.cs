/*
 * Eraser-side wrapper around a pen, highlighter or fancy-pen stroke. It maps the stroke's points
 * into world space, registers its segments in the eraser grid, finds which runs of points lie
 * under the eraser, and builds new marker objects from the parts that remain. World points are
 * cached per object index in CachedCurvePoints, and a curve cut from an earlier erase can take its
 * points from the parent's cached range. FindErasedParts yields erased segments per grid cell,
 * FindNewCurvesEndpoints turns them into surviving index ranges, and CreateNewObjects clones the
 * marker for each range, repositions it and sets its end caps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.Model.EraserController.ErasableObjects
{
  sealed class MarkerCurve : ErasableObject
  {
    public readonly BaseMarker marker;
    /// <summary>
    /// Index range this curve took from its parent curve; Empty when the curve wraps an existing
    /// marker directly.
    /// </summary>
    readonly NewObjEndpoints parentEndpoints;
    /// <summary>
    /// Stroke weight read once at construction; half of it is the tolerance passed to the eraser
    /// shape test.
    /// </summary>
    readonly float lineWidth;

    public override ObjsTypes Type { get { return ObjsTypes.Curve; } }
    public override ObjectWithProperties Owp { get { return marker; } }

    internal MarkerCurve(int curveIndx, ObjectWithProperties marker)
      : base(curveIndx, marker.ID)
    {
      // If the object is not a BaseMarker, marker stays null and lineWidth stays zero.
      this.marker = marker as BaseMarker;
      if (this.marker != null)
      {
        lineWidth = this.marker.TypeLineWeight;
        parentEndpoints = NewObjEndpoints.Empty;
      }
    }

    internal MarkerCurve(int curveIndx, CreatedObject newObj)
      : this(curveIndx, newObj.Owp)
    {
      // Links this curve to the parent it was cut from, so GetWorldPoints can reuse the parent's
      // cached points.
      parentObjIndx = newObj.ParentIndx;
      parentEndpoints = newObj.EndPoints;
    }

    #region Override from ErasableObject
    /// <summary>
    /// Returns world-space points for an inclusive index range of the marker. A negative or
    /// reversed range means the whole curve, and equal indices give one point. The points go
    /// through CompleteTransformMatrix, so the range 3..5 yields three transformed points.
    /// </summary>
    public static PointF[] OwpPointToWorldPoint(int startIndx, int endIndx, MarkerCurve curve)
    {
      PointF[] resArr;
      if (startIndx < 0 || endIndx < 0 || endIndx < startIndx)
      {
        resArr = curve.marker.Points.ToArray();
      }
      else if (startIndx == endIndx)
      {
        resArr = new[] { curve.marker.Points[startIndx] };
      }
      else
      {
        resArr = curve.marker.Points.GetRange(startIndx, endIndx - startIndx + 1).ToArray();
      }
      curve.CompleteTransformMatrix.TransformPoints(resArr);
      return resArr;
    }

    static PointF[] OwpPointToWorldPoint(MarkerCurve curve)
    {
      return OwpPointToWorldPoint(-1, -1, curve);
    }

    /// <summary>
    /// Needs a non-empty list, because arr[0] is read. Index i walks the curve: when i meets the
    /// next erased segment it jumps past it, otherwise it emits the kept range i..start-1 before
    /// that segment. Example: length 10 with erased 2..3 and 6..6 gives kept ranges 0..1 and 4..5,
    /// then 7..9 as the trailing part; if the last erased segment reaches the curve end, no
    /// trailing range is added.
    /// </summary>
    public static List<NewObjEndpoints> FindNewCurvesEndpoints(int curveLength, List<Segment> list)
    {
      List<NewObjEndpoints> newObjects = new List<NewObjEndpoints>();
      // Sorting here reorders the caller's list in place.
      list.Sort(Segment.StartIndxComparer);

      int arrI = 0, i = 0, startEndSegmentPoint = int.MinValue;
      Segment[] arr = list.ToArray();
      int arrSegmentsLength = arr.Length;
      int ulc = arr[0].Ulc;
      bool hasLastPoint = false;
      while (arrI < arrSegmentsLength)
      {
        if (i == arr[arrI].StartIndx)
        {
          i = arr[arrI].EndIndx + 1;
          arrI++;
          if (arrI >= arrSegmentsLength && i < curveLength)
          {
            startEndSegmentPoint = i;
            hasLastPoint = true;
          }
          // ulc carries the cell of the last erased segment passed, which becomes the first cell
          // of the next kept range.
          ulc = arr[arrI - 1].Ulc;
        }
        else
        {
          //first cell is endpoint outside eraser and if exist second cell - endpoint outside cell
          NewObjEndpoints sp = new NewObjEndpoints(i, arr[arrI].StartIndx - 1, ulc, arr[arrI].Ulc,
            NewObjEndpoints.EndCellsType.EndPointPrevCell);
          newObjects.Add(sp);
          i = arr[arrI].StartIndx;
        }
      }

      if (hasLastPoint)
      {
        //first cell is endpoint outside eraser and second cell - endpoint inside cell
        NewObjEndpoints sp = new NewObjEndpoints(startEndSegmentPoint, curveLength - 1, ulc, ulc, NewObjEndpoints.EndCellsType.HasLastPoint);
        newObjects.Add(sp);
      }

      return newObjects;
    }

    /// <summary>
    /// Creates a new marker of the same concrete type from cloned properties only; its points are
    /// replaced later by SetNewCurvePointsPositionAndFrame. Any other BaseMarker subtype throws.
    /// </summary>
    static BaseMarker CloneBaseMarker(BaseMarker marker)
    {
      var pen = marker as Drawn.Pen;
      if (pen != null) return new Drawn.Pen(marker.Properties.Clone());
      var highliter = marker as Highliter;
      if (highliter != null) return new Highliter(marker.Properties.Clone());
      var fancypen = marker as FancyPen;
      if (fancypen != null) return new FancyPen(marker.Properties.Clone());
      throw (new ArgumentException("Cannot clone unknown BaseMarker type."));
    }

    /// <summary>
    /// Keeps the new curve in the same place in the world while centring its points on itself. It
    /// takes the bounding box of the kept range in the parent's local space and maps the box centre
    /// through the parent's translate, rotate and scale to get the new position. It then shifts
    /// every point by the offset between that centre and the parent's position mapped back into
    /// local space.
    /// </summary>
    static void SetNewCurvePointsPositionAndFrame(NewObjEndpoints endpoints, BaseMarker parentCurve, ref BaseMarker newCurve)
    {
      PointF[] curvePoints = parentCurve.Points.GetRange(
        endpoints.StartIndx, endpoints.EndIndx - endpoints.StartIndx + 1).ToArray();

      float minX, maxX, minY, maxY;
      minX = curvePoints[0].X;
      minY = curvePoints[0].Y;
      maxX = curvePoints[0].X;
      maxY = curvePoints[0].Y;

      float curX, curY;
      for (int i = 0; i < curvePoints.Length; i++)
      {
        curX = curvePoints[i].X;
        curY = curvePoints[i].Y;

        minX = minX < curX ? minX : curX;
        minY = minY < curY ? minY : curY;
        maxX = maxX > curX ? maxX : curX;
        maxY = maxY > curY ? maxY : curY;
      }

      float width, height, midX, midY;
      width = maxX - minX;
      height = maxY - minY;
      midX = minX + width / 2;
      midY = minY + height / 2;

      using (var transfMatrix = new Matrix())
      {
        transfMatrix.Translate(parentCurve.Position.X, parentCurve.Position.Y);
        transfMatrix.Rotate(parentCurve.Angle);
        transfMatrix.Scale(parentCurve.Scale.X, parentCurve.Scale.Y);

        var newCurvePos = new[] { new PointF(midX, midY) };
        transfMatrix.TransformPoints(newCurvePos);

        // Inverting reuses the same matrix to bring the parent's position back into its local
        // space.
        transfMatrix.Invert();
        var parentCurvePos = new[] { parentCurve.Position };
        transfMatrix.TransformPoints(parentCurvePos);

        List<PointF> curve = new List<PointF>();
        for (int i = 0; i < curvePoints.Length; i++)
        {
          PointF point = curvePoints[i];
          point.X -= midX - parentCurvePos[0].X;
          point.Y -= midY - parentCurvePos[0].Y;
          curve.Add(point);
        }

        newCurve.Points.Clear();
        newCurve.Points = curve;

        newCurve.Angle = parentCurve.Angle;
        newCurve.Scale = parentCurve.Scale;
        newCurve.FlippedH = parentCurve.FlippedH;
        newCurve.FlippedV = parentCurve.FlippedV;

        var lineWeightProp = newCurve.Properties[PropertyTypes.Width];
        uint width2 = ((LineWeightPropertyValue)lineWeightProp).Weight;

        newCurve.Position = newCurvePos[0];
        // The frame is the point box grown by the stroke weight, e.g. a 40 by 10 box with weight 4
        // gives a 44 by 14 frame.
        newCurve.Frame = new AbstractRectangle(PointF.Empty, new PointF(width + width2, height + width2));
      }
    }
    #endregion

    #region protected methods override from ErasableObject

    /// <summary>
    /// Looks up the cache by this curve's own index first. A curve cut from a parent then tries the
    /// parent's cached range, and only when both miss are the points transformed and stored.
    /// </summary>
    PointF[] GetWorldPoints()
    {
      PointF[] curvePoints;
      if (!CachedCurvePoints.TryGetWorldPoints(ObjIndx, out curvePoints))
      {
        if (NewObjEndpoints.IsEmpty(parentEndpoints) ||
          !CachedCurvePoints.TrySetAndGetWorldPointsFromParentCurve(
              ObjIndx, ParentObjIndx, parentEndpoints.StartIndx, parentEndpoints.EndIndx,
              out curvePoints))
        {
          curvePoints = OwpPointToWorldPoint(this);
          CachedCurvePoints.SetWorldPoints(ObjIndx, curvePoints);
        }
      }
      return curvePoints;
    }

    internal override void SetObjSegmentsInGrid(Grid grid)
    {
      var curvePoints = GetWorldPoints();

      // Stores the grid segments for this curve and registers its index in every cell they touch.
      segments = FindObjSegments(curvePoints, grid);
      grid.SetObjIndxInCell(ObjIndx, segments.Cells.ToArray());
    }

    internal override void SetObjSegmentsInGrid(Grid grid, ErasableObject parentObj, NewObjEndpoints newPoints)
    {
      // A cut curve derives its segments from the parent's segments and its own endpoint range
      // instead of recomputing them from points.
      segments = ObjSegments.GetSegmentsFromParent2(parentObj.Segments, newPoints);
      grid.SetObjIndxInCell(ObjIndx, segments.Cells.ToArray());
    }

    /// <summary>
    /// Returns the erased point runs of this curve within grid cell ulc, as segments in the curve's
    /// own point indices; a cell with no segments of this curve gives an empty list.
    /// </summary>
    internal override List<Segment> FindErasedParts(int ulc, Grid grid, Eraser eraser, bool isCellInsideEraser)
    {
      var erasedParts = new List<Segment>();
      List<Segment> segments;
      if (!Segments.TryGetSegmentsList(ulc, out segments))
      {
        return erasedParts;
      }

      #region Object Variables
      int thisCurveIndx = ObjIndx;
      float width = lineWidth;
      #endregion

      PointF[] curvePoints;
      // Bounds are relative to StartSegmIndx. Without a cache, only that segment's range is
      // transformed, so the offset is 0. With a cache, the full array is indexed starting at
      // StartSegmIndx.
      bool needToTransformPoints = !CachedCurvePoints.TryGetWorldPoints(thisCurveIndx, out curvePoints);
      #region Foreach segment in this.Segments
      foreach (Segment seg in segments)
      {
        var segmBounds = Segment.CalculateSegmBounds(marker.Points.Count, seg);

        int startCachedCurveIndx;
        if (needToTransformPoints)
        {
          startCachedCurveIndx = 0;
          curvePoints = OwpPointToWorldPoint(segmBounds.StartSegmIndx, segmBounds.EndSegmIndx, this);
        }
        else
        {
          startCachedCurveIndx = segmBounds.StartSegmIndx;
        }

        bool isInside = false;
        // A one-point segment counts as erased only when the point is inside the eraser and also
        // lies in cell ulc itself.
        if (segmBounds.UpperBound == segmBounds.LowerBound)
        {
          isInside = eraser.IsInsideEraserShape(curvePoints[segmBounds.LowerBound + startCachedCurveIndx], width / 2);

          if (Grid.GetGridCell(curvePoints[segmBounds.LowerBound + startCachedCurveIndx], grid.CellWidth, grid.CellHeight) == ulc)
          {
            if (isInside) erasedParts.Add(new Segment(seg.StartIndx, seg.StartIndx, ulc));
          }

        }
        else
        {
          List<Segment> tmp = new List<Segment>();
          int startSegmIndx = int.MinValue;
          bool isStartIndxSet = false;
          for (int i = segmBounds.LowerBound; i <= segmBounds.UpperBound; i++)
          {
            isInside = eraser.IsInsideEraserShape(curvePoints[i + startCachedCurveIndx], width / 2f);
            // Converts the position within the bounds back to the curve's point index by
            // offsetting from the segment start.
            int curIndxInObj = i - segmBounds.LowerBound + seg.StartIndx;

            if (isInside)
            {
              if (!isStartIndxSet)
              {
                startSegmIndx = curIndxInObj;
                isStartIndxSet = true;
              }
            }
            else
            {
              if (isStartIndxSet)
              {
                // A run ends at the first point outside the eraser, so it covers up to the
                // previous point.
                tmp.Add(new Segment(startSegmIndx, curIndxInObj - 1, ulc));
                isStartIndxSet = false;
              }
            }
          }

          //add curve piece to the end of polyline
          if (isStartIndxSet)
          {
            // A run still open after the loop closes at the segment end, or at its own start if
            // that lies beyond.
            var end = (startSegmIndx > seg.EndIndx ? startSegmIndx : seg.EndIndx);
            tmp.Add(new Segment(startSegmIndx, end, ulc));
          }

          erasedParts.AddRange(tmp);

        }
      }
      #endregion

      return erasedParts;
    }

    /// <summary>
    /// Turns this curve's erased segments into the kept curves; an empty list means nothing was
    /// erased, so no objects are created.
    /// </summary>
    internal override List<CreatedObject> CreateNewObjects(List<Segment> objErasedParts)
    {
      List<CreatedObject> ret = new List<CreatedObject>();
      if (objErasedParts.Count == 0)
      {
        return ret;
      }

      #region read properties
      BaseMarker cu = this.marker;
      int thisCurveIndx = ObjIndx;
      int curvePointsCount = cu.Points.Count;
      List<NewObjEndpoints> curvesEndpoints = FindNewCurvesEndpoints(curvePointsCount, objErasedParts);

      // Records which end caps the original has, so they can go only to the pieces that keep the
      // original ends.
      SegmentEndpoints lineSegEndpoints = SegmentEndpoints.noEndpoints;
      if (cu.Properties[PropertyTypes.EndPointEnd] != null &&
         !(cu.Properties[PropertyTypes.EndPointEnd].Value).Equals(LineEndPropertyValues.None))
      {
        lineSegEndpoints |= SegmentEndpoints.EndPointEnd;
      }

      if (cu.Properties[PropertyTypes.EndPointStart] != null &&
         !(cu.Properties[PropertyTypes.EndPointStart].Value).Equals(LineEndPropertyValues.None))
      {
        lineSegEndpoints |= SegmentEndpoints.EndPointStart;
      }

      #endregion read properties
      #region Foreach new curve
      foreach (NewObjEndpoints curEndpoints in curvesEndpoints)
      {
        // Single-point pieces are dropped unless the marker is a FancyPen.
        if (!(cu is FancyPen) && curEndpoints.EndIndx - curEndpoints.StartIndx == 0) //Curve with 1 point
        {
          continue;
        }
        BaseMarker newCurve = CloneBaseMarker(cu);
        newCurve.Parent = cu.Parent;

        // With several pieces, caps are cleared and restored only on the piece ending at the last
        // point (end cap) or starting at point 0 (start cap); a single piece keeps the caps cloned
        // from the original.
        if (curvesEndpoints.Count > 1) //create new curve from original
        {
          if (newCurve.Properties[PropertyTypes.EndPointEnd] != null)
          {
            newCurve.Properties[PropertyTypes.EndPointEnd].Value = LineEndPropertyValues.None;
            if (
              ((lineSegEndpoints | SegmentEndpoints.EndPointEnd) == lineSegEndpoints)
              && (curEndpoints.EndIndx == curvePointsCount - 1))
            {
              newCurve.Properties[PropertyTypes.EndPointEnd].Value =
              cu.Properties[PropertyTypes.EndPointEnd].Value;
            }
          }

          if (newCurve.Properties[PropertyTypes.EndPointStart] != null)
          {
            newCurve.Properties[PropertyTypes.EndPointStart].Value = LineEndPropertyValues.None;
            if (
              ((lineSegEndpoints | SegmentEndpoints.EndPointStart) == lineSegEndpoints)
              && (curEndpoints.StartIndx == 0))
            {
              newCurve.Properties[PropertyTypes.EndPointStart].Value =
              cu.Properties[PropertyTypes.EndPointStart].Value;
            }
          }
        }

        // Calculate points position
        SetNewCurvePointsPositionAndFrame(curEndpoints, cu, ref newCurve);
        // Each piece stores this curve's index and its range, which the CreatedObject constructor
        // later reads as ParentIndx and EndPoints.
        ret.Add(new CreatedObject(thisCurveIndx, curEndpoints, newCurve));
      }
      #endregion
      return ret;
    }

    internal override void SetObjInCache()
    {
      // Registers this curve's cache entry from the parent index and the endpoint range rather
      // than from computed points.
      CachedCurvePoints.SetWorldPoints(ObjIndx, ParentObjIndx, parentEndpoints.StartIndx, parentEndpoints.EndIndx);
    }
    #endregion
  }
}
