/*
 * Stores an integer language identifier, as a property value of type LanguageId that defaults to
 * 1033. Value exposes it untyped. Clone copies the base state and the identifier through CopyTo,
 * and equality and hashing combine the base with the identifier.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// Implements language identifier value.
    /// </summary>
    [Serializable]
    public sealed class LanguageIdPropertyValue : AbstractPropertyValue
    {
        public LanguageIdPropertyValue(int languageId)
        {
            m_LanguageId = languageId;
            Type = PropertyValueTypes.LanguageId;
        }

        public LanguageIdPropertyValue():this(1033)
        {
            
        }
        #region Properties
        /// <summary>
        /// Returns and sets a language identifier.
        /// </summary>
        private int m_LanguageId;
        public int LanguageId
        {
            get
            {
                return m_LanguageId;
            }
            set
            {
                m_LanguageId = value;
            }
        }
        #endregion

        #region Override properties
        public override object Value
        {
            get
            {
                return LanguageId;
            }
            set
            {
                // Convert.ToInt32 turns null into 0 and parses strings. It rounds doubles to the
                // nearest even integer, so 2.5 becomes 2, and it throws OverflowException outside
                // the int range.
                LanguageId = Convert.ToInt32(value);
            }
        }

        #endregion

        #region Override methods
        protected override object CloneInternal()
        {
            var copy = new LanguageIdPropertyValue();
            CopyTo(copy);
            return copy;
        }

        public LanguageIdPropertyValue Clone()
        {
            return (LanguageIdPropertyValue)CloneInternal();
        }
        private void CopyTo(LanguageIdPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.LanguageId = LanguageId;
        }

        public bool Equals(LanguageIdPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // This two-argument Equals resolves to the static object.Equals, which boxes both ints
            // and compares their values.
            return base.Equals(other) && Equals(other.m_LanguageId, m_LanguageId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as LanguageIdPropertyValue);
        }

        public override int GetHashCode()
        {
            var hashCodeOfBase = base.GetHashCode();
            var currentHashCodeOfChild = m_LanguageId.GetHashCode();
            // For 1033 the child part is 1033 << 5 = 33056, times 37 = 1223072, XORed with the
            // base hash. Here the constant sits in the middle of the array, unlike in the
            // underline value.
            currentHashCodeOfChild = (currentHashCodeOfChild << 5) * 37 ^ hashCodeOfBase;
            var arrayOfHashCodes = new[] { currentHashCodeOfChild, 65537, hashCodeOfBase };
            return HashCalculator.HashBobJenkins32(arrayOfHashCodes);
        }
        #endregion
    }
}
