/*
 * Models one cubic Bezier segment as a filled-object part: it runs from Point1 to Point2 and is
 * shaped by Control1 and Control2. Code that works with lines gets it through
 * GetLinesApproximation, which samples the curve into eleven points. Equality and hashing combine
 * the base part state with all four points. Clone goes through CloneInternal and CopyTo, so the
 * base state is copied before the points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
	/// <summary>
	/// Represents 2d Bezier spline primitive.
	/// </summary>
	[Serializable]
	public sealed class BezierSpline2D : FilledObjectPart, IEquatable<BezierSpline2D>
	{
        #region Constants

        /// <summary>
        /// Number of equal steps in t, so the approximation holds this value plus one points, with
        /// both end points included.
        /// </summary>
        private const int NumberOfPtsForApproximation = 10;

        #endregion

		#region .ctor
		public BezierSpline2D() { }
		public BezierSpline2D(PointF pPoint1, PointF pControl1, PointF pControl2, PointF pPoint2)
		{
			// Only the X coordinates are compared with float.MinValue, and any match throws
			// ArgumentException before a field is set.
			if (pPoint1.X == float.MinValue || pControl1.X == float.MinValue || pControl2.X == float.MinValue || pPoint2.X == float.MinValue)
				throw new ArgumentException("The X value of parameters can not be equals to float.MinValue.");
			Point1 = pPoint1;
			Control1 = pControl1;
			Control2 = pControl2;
			Point2 = pPoint2;
		}

		#endregion

		#region Properties
		public PointF Point1 { get; set; }
		public PointF Control1 { get; set; }
		public PointF Control2 { get; set; }
		public PointF Point2 { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Evaluates the cubic Bernstein form at t = idx / 10, so t runs 0, 0.1, ..., 1 and the
        /// first and last entries equal Point1 and Point2. At t = 0.5 the weights are 0.125, 0.375,
        /// 0.375 and 0.125. For the points (70,-100), (90,-100), (100,-90) and (100,-70) that gives
        /// (92.5, -92.5).
        /// </summary>
        private PointF[] GetBezierCurvePoints()
        {
            PointF[] arr = { Point1, Control1, Control2, Point2 };

            const int splineLength = NumberOfPtsForApproximation;

            var outPutValues = new PointF[splineLength + 1];

            for (int idx = 0; idx <= splineLength; idx++)
            {
                double t = (double)idx / splineLength;

                double x = Math.Pow(1 - t, 3) * arr[0].X + 3 * Math.Pow(1 - t, 2) * t * arr[1].X +
                           3 * (1 - t) * Math.Pow(t, 2) * arr[2].X + Math.Pow(t, 3) * arr[3].X;
                double y = Math.Pow(1 - t, 3) * arr[0].Y + 3 * Math.Pow(1 - t, 2) * t * arr[1].Y +
                           3 * (1 - t) * Math.Pow(t, 2) * arr[2].Y + Math.Pow(t, 3) * arr[3].Y;
                // Each coordinate is rounded to three decimals as a double before it is narrowed
                // to float.
                outPutValues[idx] = new PointF((float)Math.Round(x, 3), (float)Math.Round(y, 3));
            }

            return outPutValues;
        }
		#endregion
		public BezierSpline2D Clone()
		{
			return (BezierSpline2D)CloneInternal();
		}
		public bool Equals(BezierSpline2D other)
		{
			if (ReferenceEquals(null,other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return base.Equals(other) && 
				other.Control1.Equals(Control1) && 
				other.Control2.Equals(Control2) && 
				other.Point1.Equals(Point1) && 
				other.Point2.Equals(Point2);

		}

		public override bool Equals(Object obj)
		{
			if (ReferenceEquals(null,obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			return Equals(obj as BezierSpline2D);
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = result * 397 ^ Control1.GetHashCode();
			result = result * 397 ^ Control2.GetHashCode();
			result = result * 397 ^ Point1.GetHashCode();
			result = result * 397 ^ Point2.GetHashCode();

			return result;
		}
		public override void VisitObject(IVisitor pVisitor)
		{
			pVisitor.VisitBezierSpline2D(this);
		}
		
		#region Override methods
		/// <summary>
		/// The parameterless constructor skips the float.MinValue check, so the copy is created
		/// without that check and then filled by CopyTo.
		/// </summary>
		protected override object CloneInternal()
		{
			var copy = new BezierSpline2D();
			CopyTo(copy);
			return copy;
		}
		private void CopyTo(BezierSpline2D pBezierSpline2D)
		{
			base.CopyTo(pBezierSpline2D);
			pBezierSpline2D.Point1 = Point1;
			pBezierSpline2D.Point2 = Point2;
			pBezierSpline2D.Control1 = Control1;
			pBezierSpline2D.Control2 = Control2;
		}

		#endregion


        internal override PointF[] GetLinesApproximation()
        {
            return GetBezierCurvePoints();
        }
	}
}
