/*
 * A property value holding a line style enum, tagged LineStyle and defaulting to Plain. Value
 * converts incoming objects to the enum type with Convert.ChangeType before storing. Cloning
 * copies base state then the style. Equality and hashing combine the base with the style.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    using LineStylePropertyValues = EldeVel.Utility.LineStylePropertyValues;

    /// <summary>
    /// Represents line style
    /// </summary>
    public sealed class LineStylePropertyValue : AbstractPropertyValue
    {
        #region Definition

        private LineStylePropertyValues m_Style;

        public LineStylePropertyValue(LineStylePropertyValues s)
        {
            Type = PropertyValueTypes.LineStyle;
            Style = s;
        }

        /// <summary>
        /// Plain is the style used when none is given.
        /// </summary>
        public LineStylePropertyValue()
            : this(LineStylePropertyValues.Plain)
        { }

        public LineStylePropertyValues Style
        {
            get { return m_Style; }
            set { m_Style = value; }
        }
        
        public override object Value
        {
            get
            {
                return Style;
            }
            set
            {
                // The incoming object is passed to Convert.ChangeType with the enum type, and the
                // result is cast to LineStylePropertyValues.
                Style = (LineStylePropertyValues)Convert.ChangeType(value, typeof(LineStylePropertyValues));
            }
        }     

        #endregion

        protected override object CloneInternal()
        {
            LineStylePropertyValue newPropertyValue = new LineStylePropertyValue();
            CopyTo(newPropertyValue);

            return newPropertyValue;
        }

        public new LineStylePropertyValue Clone()
        {
            return (LineStylePropertyValue) CloneInternal();
        }

        private void CopyTo(LineStylePropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            // The style is copied after the base state.
            pPropertyValue.Style = Style;
        }

        #region Custom Equals And GetHashCode Implementation
        public bool Equals(LineStylePropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals boxes both enums and compares their values.
            return base.Equals(other) && Equals(other.m_Style, m_Style);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as LineStylePropertyValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                // The enum's hash is its underlying value's hash, mixed with the base hash below.
                var valueHash = m_Style.GetHashCode();
                valueHash = ((valueHash << 5) * 37) ^ result;
                return HashCalculator.HashBobJenkins32(new int[] { valueHash, result, 0x1B90D });
            }
        }
        #endregion
    } // class LineStylePropertyValue
}  // namespace EldeVel.Model.Property
