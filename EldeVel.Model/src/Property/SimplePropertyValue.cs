/*
 * Holds property values behind the AbstractPropertyValue interface. SimplePropertyValue<T> keeps
 * one typed value and clones by building a new instance from it. LinePointsDistancePropertyValue
 * holds an unsigned distance, default 15, and clones by copying base state and then the distance.
 * Equality and hashing combine base state with the distance.
 */
using System;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Simple generic class for int, bool, float ETC
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SimplePropertyValue<T> : AbstractPropertyValue
    {
        private T PropertyValue { get; set; }
        public override object Value
        {
            get
            {
                return PropertyValue;
            }
            set
            {
                // Values that are not a T, including null, are ignored without error, so the
                // stored value is left unchanged.
                if (value is T)
                {
                    this.PropertyValue = (T) value;
                }
            }
        }

        public SimplePropertyValue(T propertyValue)
        {
                {
                    if (typeof(System.ICloneable).IsAssignableFrom(typeof(T)) && propertyValue != null)
                    {
                        PropertyValue = (T)((ICloneable)propertyValue).Clone();
                    }
                    else
                    {
                        PropertyValue = propertyValue;
                    }
                }
        }

        protected override object CloneInternal()
        {
            // The clone is built through the same constructor as any new instance.
            var clone = new SimplePropertyValue<T>(PropertyValue);
            return clone;
        }
    }

    public sealed class LinePointsDistancePropertyValue : AbstractPropertyValue
    {

        private uint m_Distance;
        public LinePointsDistancePropertyValue(uint d)
        {
            // Tags the value type, which the default constructor also gets because it chains here.
            Type = EldeVel.Utility.PropertyValueTypes.LinePointsDistance;
            Distance = d;
        }

        public LinePointsDistancePropertyValue()
            : this(15)
        {

        }
        public uint Distance
        {
            get { return m_Distance; }
            set
            {
                m_Distance = value;
            }
        }

        public override object Value
        {
            get
            {
                return Distance;
            }
            set
            {
                // Convert.ToUInt32 turns a null into 0 and throws for negative, out-of-range or
                // unconvertible values, leaving Distance unchanged.
                this.Distance = Convert.ToUInt32(value);
            }
        }

        protected override object CloneInternal()
        {
            // Starts from the default instance, and CopyTo then overwrites both the base state and
            // the distance.
            var clone = new LinePointsDistancePropertyValue();
            CopyTo(clone);
            return clone;
        }

        public LinePointsDistancePropertyValue Clone()
        {
            return (LinePointsDistancePropertyValue) CloneInternal();
        }


        private void CopyTo(LinePointsDistancePropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.Distance = this.Distance;
        }


        public bool Equals(LinePointsDistancePropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Two values are equal only when the base state and the distance both match. An object
            // of another type compares unequal through the as cast.
            return base.Equals(other) && other.m_Distance == m_Distance;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as LinePointsDistancePropertyValue);
        }

        public override int GetHashCode()
        {
            // The distance is mixed with the base hash, so equal values, which share both parts,
            // produce the same hash code.
            int baseHash = base.GetHashCode();            
            int part = m_Distance.GetHashCode();
            part = (part << 5)*37 ^ baseHash;
            unchecked
            {
                return HashCalculator.HashBobJenkins32(new int[] { part, 514229, baseHash });
            }
        }
    }
}
