/*
 * Represents an ellipse part by two corner points, stored so that Point1 holds the smaller X and Y
 * and Point2 the larger. On top of FilledObjectPart it adds value equality, hashing, cloning and
 * visitor dispatch. Cloning goes through CloneInternal, which builds a default instance and then
 * copies the base state and both corners into it via CopyTo. Its line approximation is a fixed
 * circle of radius 100 around the origin, computed from the point-count constant and not from the
 * corners.
 */
using System;
using System.Drawing;
using static System.Math;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    public sealed class AbstractEllipse : FilledObjectPart, IEquatable<AbstractEllipse>
    {
        /// <summary>
        /// Number of segments in the circle approximation; the point array holds one extra entry so
        /// the outline ends where it starts.
        /// </summary>
        const int NumberOfPtsForApproximation = 20;

        /// <summary>
        /// Default corners give a 200 by 200 box centred on the origin.
        /// </summary>
        public AbstractEllipse()
            : this(new PointF(-100, -100), new PointF(100, 100))
        {
        }

        public AbstractEllipse(PointF pPoint1, PointF pPoint2)
        {
            // Minimum and maximum are taken per axis, so any two opposite corners give the same
            // box; for example (10,5) and (0,20) become Point1 (0,5) and Point2 (10,20).
            var newPoint1X = pPoint1.X;
            if (pPoint2.X < newPoint1X)
            {
                newPoint1X = pPoint2.X;
            }
            var newPoint1Y = pPoint1.Y;
            if (pPoint2.Y < newPoint1Y)
            {
                newPoint1Y = pPoint2.Y;
            }
            var newPoint2X = pPoint1.X;
            if (pPoint2.X > newPoint2X)
            {
                newPoint2X = pPoint2.X;
            }
            var newPoint2Y = pPoint1.Y;
            if (pPoint2.Y > newPoint2Y)
            {
                newPoint2Y = pPoint2.Y;
            }

            Point1 = new PointF(newPoint1X, newPoint1Y);
            Point2 = new PointF(newPoint2X, newPoint2Y);
        }

        /// <summary>
        /// The setters store values as given; only the constructor orders the corners.
        /// </summary>
        public PointF Point1 { get; set; }

        public PointF Point2 { get; set; }

        static PointF[] GetCircleCurvePoints()
        {
            int num = NumberOfPtsForApproximation;
            var points = new PointF[num + 1];
            for (int i = 0; i <= num; i++)
            {
                // theta steps through 2π/20; i = 5 gives π/2 and the point (0,100), and i = 20
                // lands back on (100,0).
                double theta = 2 * System.Math.PI * (i / (double)num);
                // Rounding to three decimals turns tiny floating residues, such as 100·sin π, into
                // 0.
                double rPx = Round(100 * Cos(theta), 3);
                double rPy = Round(100 * Sin(theta), 3);
                points[i] = new PointF((float)rPx, (float)rPy);
            }
            return points;
        }

        public AbstractEllipse Clone()
        {
            return (AbstractEllipse)this.CloneInternal();
        }

        public bool Equals(AbstractEllipse other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality requires equal base state first, then both corners in order.
            if (base.Equals(other))
            {
                if (other.Point1.Equals(Point1))
                {
                    return other.Point2.Equals(Point2);
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as AbstractEllipse);
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            // The hash mixes the base hash with both corners using multiply-by-397 and XOR, so it
            // covers the same fields as Equals.
            result = (result * 397) ^ Point1.GetHashCode();
            result = (result * 397) ^ Point2.GetHashCode();
            return result;
        }

        public override string ToString()
        {
            return string.Format("({0} - {1})", Point1, Point2);
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractEllipse(this);
        }

        #region Abstraction

        protected override object CloneInternal()
        {
            // The default corners set by the parameterless constructor are overwritten by CopyTo.
            var obj = new AbstractEllipse();
            CopyTo(obj);
            return obj;
        }

        void CopyTo(AbstractEllipse pAbstractEllipse)
        {
            base.CopyTo(pAbstractEllipse);
            pAbstractEllipse.Point1 = Point1;
            pAbstractEllipse.Point2 = Point2;
        }

        internal override PointF[] GetLinesApproximation()
        {
            return GetCircleCurvePoints();
        }

        #endregion
    }
}
