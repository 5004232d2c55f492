/*
 * A property value holding a single fixed-angle flag, tagged Fixed_Angle in its constructor. Value
 * boxes the bool and converts incoming objects with Convert.ToBoolean. Clone, Equals and
 * GetHashCode follow the same pattern as the other property values: base state plus the flag.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Represents fixed angle flag
    /// </summary>
    public sealed class FixedAnglePropertyValue :AbstractPropertyValue
    {        
        private bool m_IsFixedAngle;

        public FixedAnglePropertyValue(bool isFixed)
        {
            Type = PropertyValueTypes.Fixed_Angle;
            IsFixedAngle = isFixed;
        }

        /// <summary>
        /// An unset flag defaults to false.
        /// </summary>
        public FixedAnglePropertyValue()
            : this(false)
        {}

        public bool IsFixedAngle
        {
            get { return m_IsFixedAngle; }
            set { m_IsFixedAngle = value; }
        }       

        public override object Value
        {
            get
            {
                return IsFixedAngle;
            }
            set
            {
                // Convert.ToBoolean accepts a bool, the strings "True"/"False" or a number
                // (non-zero is true), and turns null into false.
                IsFixedAngle = Convert.ToBoolean(value);
            }
        }

        protected override object CloneInternal()
        {
            FixedAnglePropertyValue newPropertyValue = new FixedAnglePropertyValue();
            CopyTo(newPropertyValue);

            return newPropertyValue;
        }

        public new FixedAnglePropertyValue Clone()
        {
            return (FixedAnglePropertyValue)CloneInternal();
        }

        private void CopyTo(FixedAnglePropertyValue pPropertyValue)
        {
            // Base state first, then the flag, so a clone matches for Equals.
            base.CopyTo(pPropertyValue);

            pPropertyValue.IsFixedAngle = IsFixedAngle;
        }

        #region Custom Equals And GetHashCode Implementation
        public bool Equals(FixedAnglePropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Requires both the base state and the flag to match.
            return base.Equals(other) && other.m_IsFixedAngle.Equals(m_IsFixedAngle);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any object that is not a FixedAnglePropertyValue compares unequal.
            return Equals(obj as FixedAnglePropertyValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                var valueHash = m_IsFixedAngle.GetHashCode();
                // bool.GetHashCode gives 1 or 0, so true becomes (32*37)^result = 1184^result,
                // while false leaves valueHash equal to the base hash.
                valueHash = ((valueHash << 5) * 37) ^ result;
                return HashCalculator.HashBobJenkins32(new int[] { valueHash, result, 0x3FFEFFFF });
            }
        }
        #endregion
    } // class FixedAnglePropertyValue
}  // namespace EldeVel.Model.Property
