/*
 * A property value holding a System.Drawing.Color. The constructor tags it with the Color value
 * type. Value exposes the color boxed as object, and clones are built from the default constructor
 * plus CopyTo. Equality needs equal base state and equal colors. The hash mixes the base hash with
 * the color hash through HashBobJenkins32.
 */
using System.Drawing;

using EldeVel.Utility;

namespace EldeVel.Model.Property
{    
    public sealed class ColorPropertyValue : AbstractPropertyValue
    {
        #region Definition

        private Color m_Color;

        public ColorPropertyValue(Color pColor)
        {
            Type = PropertyValueTypes.Color;
            Color = pColor;
        }

        /// <summary>
        /// Defaults to Color.Empty, which CopyTo overwrites when cloning.
        /// </summary>
        public ColorPropertyValue()
            : this(Color.Empty)
        {}

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
      
        public override object Value
        {
            get
            {
                return Color;
            }
            set
            {
                // Unboxing requires a boxed Color: another type throws InvalidCastException and
                // null throws NullReferenceException.
                Color = (Color) value;
            }
        }        

        #endregion        

        protected override object CloneInternal()
        {
            ColorPropertyValue newPropertyValue = new ColorPropertyValue();
            CopyTo(newPropertyValue);

            return newPropertyValue;
        }

        public new ColorPropertyValue Clone()
        {
            return (ColorPropertyValue) CloneInternal();
        }

        private void CopyTo(ColorPropertyValue pColorPropertyValue)
        {
            // Base state is copied first, then the color field.
            base.CopyTo(pColorPropertyValue);
            pColorPropertyValue.Color = Color;
        }

        #region Custom Equals And GetHashCode Implementation
        public bool Equals(ColorPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Color.Equals compares more than the ARGB value, so a named color and an unnamed one
            // with the same ARGB are not equal.
            return base.Equals(other) && other.m_Color.Equals(m_Color);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A non-ColorPropertyValue object becomes null through as, and the typed Equals
            // returns false.
            return Equals(obj as ColorPropertyValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                var valueHash = m_Color.GetHashCode();
                // Unchecked lets the shift and multiply wrap around on overflow instead of
                // throwing.
                valueHash = ((valueHash << 5) * 37) ^ result;
                return HashCalculator.HashBobJenkins32(new int[] { 0x1C8CFBFF, valueHash, result });    
            }            
        }
        #endregion
    }
}
