using System;
using System.Drawing;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    /// <summary>
    /// Straight segment from Point1 to Point2, used as an edge of filled shapes and as the body of a Line.
    /// </summary>
    [Serializable]
    public sealed class AbstractLine : FilledObjectPart, IEquatable<AbstractLine>
    {
        public AbstractLine() : this(PointF.Empty, PointF.Empty)
        {
        }

        public AbstractLine(PointF pPoint1, PointF pPoint2)
        {
            Point1 = pPoint1;
            Point2 = pPoint2;
        }

        public PointF Point1 { get; set; }

        public PointF Point2 { get; set; }

        public float Length
        {
            get
            {
                float dx = Point2.X - Point1.X, dy = Point2.Y - Point1.Y;
                return (float)Math.Sqrt(dx * dx + dy * dy);
            }
        }

        public new AbstractLine Clone()
        {
            return (AbstractLine)CloneInternal();
        }

        public bool Equals(AbstractLine pOther)
        {
            if (ReferenceEquals(null, pOther)) return false;
            if (ReferenceEquals(this, pOther)) return true;
            return pOther.Point1.Equals(Point1) && pOther.Point2.Equals(Point2);
        }

        public override bool Equals(object pObj)
        {
            return Equals(pObj as AbstractLine);
        }

        public override int GetHashCode()
        {
            return (Point1.GetHashCode() * 397) ^ Point2.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("({0} - {1})", Point1, Point2);
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractLine(this);
        }

        protected override object CloneInternal()
        {
            return new AbstractLine(Point1, Point2);
        }

        internal override PointF[] GetLinesApproximation()
        {
            return new[] { Point1, Point2 };
        }
    }
}
