/*
 * Holds a transparency level as a float and tags itself with the Transparency property-value type.
 * The constructor clamps the input to 0..255, while the Transparency and Value setters store what
 * they are given. Value exposes the float as an object and converts incoming values with
 * Convert.ToSingle. Cloning copies the base state and then the float, equality needs base equality
 * plus an exact float match, and the hash mixes both before passing them to a Jenkins hash.
 */
using System;
using System.Collections.Generic;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Abstract property value for transparency of drawable objects representation
    /// </summary>
    public sealed class TransparencyPropertyValue : AbstractPropertyValue
    {
        #region Variables
        private float m_Transparency;
        #endregion

        #region Constructors
        public TransparencyPropertyValue(float t)
            : base()
        {
            Type = PropertyValueTypes.Transparency;
            // 300 becomes 255 and -5 becomes 0; NaN fails both comparisons and is stored
            // unchanged.
            if (t > 255)
                t = 255;
            if (t < 0)
                t = 0;
            Transparency = t;
        }

        public TransparencyPropertyValue()
            : this(0)
        {
        }
        #endregion

        #region Properties
        public float Transparency
        {
            get { return m_Transparency; }
            set { m_Transparency = value; }
        }
        public override object Value
        {
            get { return Transparency; }
            // Bypasses the constructor's clamp; Convert.ToSingle turns null into 0 and throws for
            // values it cannot convert.
            set { Transparency = System.Convert.ToSingle(value); }
        }
        #endregion

        #region Transparency signIntation implementation
        protected override object CloneInternal()
        {
            // The parameterless constructor starts the copy at 0, and CopyTo then overwrites it
            // with this value.
            TransparencyPropertyValue pvNew = new TransparencyPropertyValue();
            CopyTo(pvNew);
            return pvNew;
        }
        public TransparencyPropertyValue Clone()
        {
            return (TransparencyPropertyValue)CloneInternal();
        }

        private void CopyTo(TransparencyPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.Transparency = Transparency;
        }

        public bool Equals(TransparencyPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The exact == means two NaN transparencies never compare equal.
            return base.Equals(other) && other.m_Transparency == m_Transparency;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as TransparencyPropertyValue);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = base.GetHashCode();
                int res = m_Transparency.GetHashCode();
                // The transparency hash is shifted, multiplied and XORed with the base hash;
                // unchecked lets that overflow wrap, and the result goes with a constant and the
                // base hash into the Jenkins hash.
                res = ((res << 5) * 37) ^ hash;
                return HashCalculator.HashBobJenkins32(
                    new int[]
                    { 
                        res,
                        108301,
                        hash
                    });
            }
        }
        #endregion
    }
}
