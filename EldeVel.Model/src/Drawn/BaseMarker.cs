namespace EldeVel.Model.Drawn
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using EldeVel.Model.Abstractions;
    using EldeVel.Model.Visitors;
    using EldeVel.Utility;

    /// <summary>
    /// Provides argument for drawn object to specify marker
    /// </summary>
    public abstract class BaseMarker : ObjectWithProperties, IEquatable<BaseMarker>
    {
        #region Fields (1)

        /// <summary>
        /// Point array
        /// </summary>
        private List<PointF /*!*/> m_Points;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMarker" /> class.
        /// </summary>
        protected BaseMarker()
        {
            // Starts empty rather than null, so Contains, Equals, GetHashCode and CopyTo can read
            // Points without a null check until a caller assigns null through the setter.
            this.m_Points = new List<PointF /*!*/>();
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets and sets list of marker points
        /// </summary>
        public List<PointF /*!*/> Points
        {
            get
            {
                return this.m_Points;
            }

            // The setter stores the given list itself, so later changes made through that list are
            // seen by this marker; assigning null makes GetHashCode and CopyTo throw.
            set
            {
                this.m_Points = value;
            }
        }

        #endregion Properties

        #region Methods (6)

        /// <summary>
        /// Clones this instance of object
        /// </summary>
        /// <returns>
        /// Returns copy of this instance of object
        /// </returns>
        public BaseMarker Clone()
        {
            return (BaseMarker)this.CloneInternal();
        }

        /// <summary>
        /// Determines whether the specified point is inside some object
        /// </summary>
        /// <param name="p">
        /// Point
        /// </param>
        /// <returns>
        /// The <see cref="bool"/> value. 
        /// The value shows whether the point is inside of the object or not
        /// </returns>
        public override bool Contains(PointF p)
        {
            // Hit-testing works in local coordinates centred on the frame, so the box runs from
            // -Width/2 to +Width/2 and from -Height/2 to +Height/2.
            float dx = this.Frame.Width / 2.0f;
            float dy = this.Frame.Height / 2.0f;
            // The line allowance is divided by the scale so a stroke keeps the same on-screen
            // margin at any zoom. For example, a bounds weight of 10 at Scale.X 2 adds 5 local
            // units on each side.
            float bw = this.TypeLineWeightWithBounds / this.Scale.X;
            float bh = this.TypeLineWeightWithBounds / this.Scale.Y;

            // The edges count as inside, so a point exactly on the widened border still hits.
            if (p.X >= -dx - bw && p.X <= (dx + bw) && p.Y >= -dy - bh && p.Y <= (dy + bh))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current instance
        /// </summary>
        /// <param name="other">
        /// Object to compare with
        /// </param>
        /// <returns>
        /// The <see cref="bool"/> value. 
        /// The value shows whether the specified object has value equal to 
        /// the current one or not
        /// </returns>
        public bool Equals(BaseMarker other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two markers are equal only when the base properties match and their point lists
            // match as Utility.AreEquals judges them.
            return base.Equals(other) && Utility.AreEquals(other.m_Points, this.m_Points);
        }
        
        /// <summary>
        /// Determines whether the specified System.Object is equal to the current instance
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object</param>
        /// <returns>
        /// <c>true</c> if the specified System.Object is equal to the current instance; 
        /// otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.Equals(obj as BaseMarker);
        }
        
        /// <summary>
        /// Hash function
        /// </summary>
        /// <returns>
        /// int value
        /// </returns>
        public override int GetHashCode()
        {
            // Every point is folded in order with the 397 multiplier, so two lists holding the
            // same points in a different order usually hash differently.
            int result = base.GetHashCode();
            for (int i = 0; i < this.m_Points.Count; i++)
            {
                result = (result * 397) ^ this.m_Points[i].GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Visits this instance of object wiht a visitor
        /// then calls <code>IVisitor.VisitObject()</code> method
        /// </summary>
        /// <param name="pVisitor">
        /// Visitor object
        /// </param>
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitBaseMarker(this);
        }
        
        /// <summary>
        /// Copies this instance of object to another one
        /// </summary>
        /// <param name="pObjectWithProperties">
        /// Another one object
        /// </param>
        protected void CopyTo(BaseMarker pObjectWithProperties)
        {
            // Points are appended to the target's existing list rather than replacing it, so the
            // target should start with no points or it will end up with both sets.
            base.CopyTo(pObjectWithProperties);

            foreach (PointF pointF in this.Points)
            {
                pObjectWithProperties.Points.Add(pointF);
            }
        }

        #endregion Methods
    }
}
