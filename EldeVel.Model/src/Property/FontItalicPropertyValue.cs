/*
 * Holds one italic flag as a property value. Cloning, equality and hashing build on the base
 * property value's own state. Value exposes the flag as an object for generic callers, and Clone
 * copies both the base state and the flag into a fresh instance.
 */
using System;

namespace EldeVel.Model.Property
{
    public sealed class FontItalicPropertyValue : AbstractPropertyValue
    {
        #region Variables
        private bool m_Italic;
        #endregion Variables

        #region Constructors
        public FontItalicPropertyValue(bool italic)
            : base()
        {
            Italic = italic;
            Type = EldeVel.Utility.PropertyValueTypes.Italic;
        }

        /// <summary>
        /// The default is non-italic, because it passes false to the main constructor.
        /// </summary>
        public FontItalicPropertyValue()
            : this(false)
        {
        }
        #endregion Constructors

        #region Properties
        public bool Italic
        {
            get { return m_Italic; }
            set { m_Italic = value; }
        }
        public override object Value
        {
            get { return Italic; }
            // Convert.ToBoolean accepts numbers and "True"/"False" strings and throws on other
            // text; null gives false.
            set { Italic = System.Convert.ToBoolean(value); }
        }
        #endregion Properties

        #region FontItalicIntation implementation
        protected override object CloneInternal()
        {
            // The parameterless constructor sets Type first, and CopyTo then overwrites the base
            // state and the flag.
            FontItalicPropertyValue pvNew = new FontItalicPropertyValue();
            CopyTo(pvNew);
            return pvNew;
        }
        public FontItalicPropertyValue Clone()
        {
            return (FontItalicPropertyValue)CloneInternal();
        }

        private void CopyTo(FontItalicPropertyValue pPropertyValue)
        {
            // The base state is copied before the flag.
            base.CopyTo(pPropertyValue);
            pPropertyValue.Italic = Italic;
        }

        public bool Equals(FontItalicPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Both the base property and the flag must match.
            return base.Equals(other) && other.m_Italic.Equals(this.m_Italic);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An object of any other type becomes null through the cast, so the typed Equals
            // returns false.
            return Equals(obj as FontItalicPropertyValue);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap on overflow instead of throwing.
            unchecked
            {
                int hash = base.GetHashCode();
                int res = m_Italic.GetHashCode();
                // For true, Boolean.GetHashCode gives 1, so res is (1 << 5) * 37 = 1184 before the
                // XOR. For false, res is 0, so it equals hash.
                res = ((res << 5) * 37) ^ hash;
                // The mixing matches transparency's hash but with its constant in a different
                // place, so equal inputs still hash differently.
                return HashCalculator.HashBobJenkins32(
                    new int[]
                    { 
                        res,
                        hash,
                        1046527
                    });
            }
        }
        #endregion FontItalicIntation implementation
    }
}
