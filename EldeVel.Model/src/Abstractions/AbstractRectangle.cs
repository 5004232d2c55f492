/*
 * Models a rectangle stored as two corner points. The constructor sorts any two corners into a
 * minimum corner (Point1) and a maximum corner (Point2). Width, Height, Size, GetPoints and the
 * RectangleF conversion are all built on that ordering. The Point1 and Point2 setters, Inflate and
 * CopyTo write the fields directly without sorting them again. Equality compares the two points,
 * cloning copies base state and then the points, and visitors are dispatched to
 * VisitAbstractRectangle.
 */
using System;
using System.Drawing;

using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    [Serializable]
    public class AbstractRectangle : AbstractObject, IEquatable<AbstractRectangle>
    {
        private PointF m_Point1;
        private PointF m_Point2;

        public AbstractRectangle() : this(PointF.Empty, PointF.Empty)
        {
        }

        public AbstractRectangle(PointF pPoint1, PointF pPoint2)
        {
            this.AssignNewVals(pPoint1, pPoint2);
        }


        /// <summary>
        /// Has no size and no position.
        /// </summary>
        public bool IsEmpty
        {
            // True only when both corners are exactly (0,0). A zero-size rectangle at any other
            // position is not empty.
            get
            {
                return this.Point1.IsEmpty && this.Point2.IsEmpty;
            }
        }

        /// <summary>
        /// The first point of the rectangle.
        /// </summary>
        public PointF Point1
        {
            get
            {
                return this.m_Point1;
            }
            set
            {
                this.m_Point1 = value;
            }
        }

        /// <summary>
        /// The second point of the rectangle.
        /// </summary>
        public PointF Point2
        {
            get
            {
                return this.m_Point2;
            }
            set
            {
                this.m_Point2 = value;
            }
        }

        public float Width
        {
            get
            {
                // Math.Abs keeps Width non-negative even when the setters leave Point2 left of
                // Point1.
                return Math.Abs(this.m_Point2.X - this.m_Point1.X);
            }
        }

        public float Height
        {
            get
            {
                return Math.Abs(this.m_Point2.Y - this.m_Point1.Y);
            }
        }

        public SizeF Size
        {
            get
            {
                return new SizeF(this.Width, this.Height);
            }
        }

        /// <summary>
        /// object.Equals handles null on either side and then calls the Equals(object) override, so
        /// a == b matches a.Equals(b).
        /// </summary>
        public static bool operator ==(AbstractRectangle pLeft,
                                       AbstractRectangle pRight)
        {
            return object.Equals(pLeft, pRight);
        }

        /// <summary>
        /// Converts the specified <see cref="AbstractRectangle"/> to a <see cref="RectangleF"/>.
        /// </summary>
        /// <param name="pAbstractRectangle"></param>
        public static implicit operator RectangleF(AbstractRectangle pAbstractRectangle)
        {
            // Uses Point1 as the location, so the result matches the stored rectangle only while
            // Point1 is the minimum corner.
            return new RectangleF(pAbstractRectangle.Point1, pAbstractRectangle.Size);
        }

        /// <summary>
        /// Converts the specified <see cref="RectangleF"/> to a <see cref="AbstractRectangle"/>.
        /// </summary>
        /// <param name="pRectangle"><see cref="RectangleF"/> to convert.</param>
        public static explicit operator AbstractRectangle(RectangleF pRectangle)
        {
            // The constructor sorts the corners, so a RectangleF with a negative width or height
            // still gives Point1 as the minimum corner.
            return new AbstractRectangle(new PointF(pRectangle.Left, pRectangle.Top),
                                         new PointF(pRectangle.Right, pRectangle.Bottom));
        }

        public static bool operator !=(AbstractRectangle pLeft,
                                       AbstractRectangle pRight)
        {
            return !object.Equals(pLeft, pRight);
        }

        /// <summary>
        /// Get the points of a rectangle, in the order : left-top, right-top, right-bottom, left-bottom
        /// </summary>
        /// <param name="rect">Input Rectangle</param>
        /// <returns>Points of the rectangle in an array of PointF</returns>
        public static PointF[] GetPoints(AbstractRectangle rect)
        {
            if(rect == null){
                throw new ArgumentNullException("rect");
            }
            // Reads Point1 as top-left and Point2 as bottom-right, which holds after the
            // constructor has sorted them. For (0,0)-(4,3) the result is (0,0), (4,0), (4,3),
            // (0,3).
            float left = rect.Point1.X;
            float right = rect.Point2.X;
            float top = rect.Point1.Y;
            float bottom = rect.Point2.Y;

            PointF[] rectPoints = new PointF[4];
            rectPoints[0].X = left; rectPoints[0].Y = top;
            rectPoints[1].X = right; rectPoints[1].Y = top;
            rectPoints[2].X = right; rectPoints[2].Y = bottom;
            rectPoints[3].X = left; rectPoints[3].Y = bottom;

            return rectPoints;
        }

        /// <summary>
        /// Find the axis-aligned bounding box of the polygon described by the points.
        /// </summary>
        /// <param name="points">Polygon Points</param>
        /// <returns>Axis-aligned bounding box</returns>
        public static AbstractRectangle FindAABB(PointF[] points)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            // Tracks the running extremes against opposite-end sentinels. For example, (3,1),
            // (-2,4) and (5,0) give the box (-2,0)-(5,4).
            for (int i = 0; i < points.Length; i++ )
            {
                float x = points[i].X, y = points[i].Y;

                minX = x < minX ? x : minX;
                minY = y < minY ? y : minY;
                maxX = x > maxX ? x : maxX;
                maxY = y > maxY ? y : maxY;
            }

            // With no points the sentinels stay untouched, and maxX of float.MinValue would make
            // AssignNewVals throw. An empty array therefore returns the empty rectangle instead.
            if (points.Length == 0)
            {
                return new AbstractRectangle();
            }

            return new AbstractRectangle(new PointF(minX, minY), new PointF(maxX, maxY));
        }

        /// <summary>
        /// x and y are total growth, split evenly between the two sides. For example, (0,0)-(10,10)
        /// with Inflate(4,2) becomes (-2,-1)-(12,11). Negative values shrink the rectangle.
        /// </summary>
        public void Inflate(float x, float y)
        {
            float cx = x / 2f;
            float cy = y / 2f;

            this.m_Point1.X -= cx;
            this.m_Point1.Y -= cy;

            this.m_Point2.X += cx;
            this.m_Point2.Y += cy;
        }

        public AbstractRectangle Clone()
        {
            return (AbstractRectangle)this.CloneInternal();
        }

        #region IEquatable<AbstractRectangle> Members

        public bool Equals(AbstractRectangle pOther)
        {
            if (ReferenceEquals(null, pOther)){
                return false;
            }
            if (ReferenceEquals(this, pOther)){
                return true;
            }
            // Compares only the two points and ignores any state held by the base class.
            return pOther.m_Point1.Equals(this.m_Point1) && pOther.m_Point2.Equals(this.m_Point2);
        }

        #endregion

        public override bool Equals(object pObj)
        {
            if (ReferenceEquals(null, pObj)){
                return false;
            }
            if (ReferenceEquals(this, pObj)){
                return true;
            }
            // Requires the exact runtime type, so an instance of a derived class never equals a
            // plain AbstractRectangle through this overload.
            if (pObj.GetType() != typeof(AbstractRectangle)){
                return false;
            }
            return this.Equals((AbstractRectangle)pObj);
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            // Folds each point's hash into the base hash by multiplying by 397 and XOR-ing.
            result = (result * 397) ^ this.m_Point1.GetHashCode();
            result = (result * 397) ^ this.m_Point2.GetHashCode();
            return result;
        }

        public override string ToString()
        {
            return string.Format("({0} - {1})", this.m_Point1, this.m_Point2);
        }

        public override void VisitObject(EldeVel.Model.Visitors.IVisitor pVisitor)
        {
            pVisitor.VisitAbstractRectangle(this);
        }

        protected void AssignNewVals(PointF pPoint1, PointF pPoint2)
        {
            // Either X equal to float.MinValue is rejected with ArgumentNullException before any
            // field is written.
            if (pPoint1.X == float.MinValue || pPoint2.X == float.MinValue)
            {
                throw new ArgumentNullException();
            }

            // Takes the smaller X and Y for Point1 and the larger for Point2, independently per
            // axis. For example, (5,1) and (2,7) become (2,1) and (5,7).
            float newX1 = pPoint1.X;
            if (pPoint2.X < newX1)
            {
                newX1 = pPoint2.X;
            }

            float newY1 = pPoint1.Y;
            if (pPoint2.Y < newY1)
            {
                newY1 = pPoint2.Y;
            }

            float newX2 = pPoint1.X;
            if (pPoint2.X > newX2)
            {
                newX2 = pPoint2.X;
            }

            float newY2 = pPoint1.Y;
            if (pPoint2.Y > newY2)
            {
                newY2 = pPoint2.Y;
            }

            this.Point1 = new PointF(newX1, newY1);
            this.Point2 = new PointF(newX2, newY2);
        }

        protected override object CloneInternal()
        {
            // Starts from the parameterless constructor, which sets both points to (0,0), and then
            // overwrites them through CopyTo.
            var clone = new AbstractRectangle();
            this.CopyTo(clone);
            return clone;
        }

        protected void CopyTo(AbstractRectangle pAbstractRectangle)
        {
            // Copies the base state first, then assigns the points through the setters. The points
            // are not sorted again, so the clone keeps them exactly as stored.
            base.CopyTo(pAbstractRectangle);
            pAbstractRectangle.Point1 = this.Point1;
            pAbstractRectangle.Point2 = this.Point2;
        }
    }
}
