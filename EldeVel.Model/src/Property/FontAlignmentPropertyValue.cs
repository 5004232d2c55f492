/*
 * Stores a text alignment as a property value tagged with the TextAlign type, defaulting to Left.
 * Value exposes the alignment as an object and converts assigned values back to the enum. Cloning
 * creates a default instance and then copies the base state and the alignment into it. Equality
 * and hashing both combine the base class's result with the alignment.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    public sealed class FontAlignmentPropertyValue: AbstractPropertyValue
    {
        private FontAlignmentPropertyValues m_Align;
        #region Construction, destruction, assignment

        public FontAlignmentPropertyValue(FontAlignmentPropertyValues align)
        {
            // Both the alignment and the TextAlign type tag are set here, and the parameterless
            // constructor routes through this one.
            Align = align;
            Type = PropertyValueTypes.TextAlign;
        }

        public FontAlignmentPropertyValue()
            : this(FontAlignmentPropertyValues.Left)
        {
        }

        #endregion //Construction, destruction, assignment

        #region public properties

        public FontAlignmentPropertyValues Align
        {
            get
            {
                return m_Align;
            }
            set
            {
                m_Align = value;
            }
        }

        #endregion //public properties

        #region Overrided methods of System.Object
        public override object Value
        {
            get
            {
                return Align;
            }
            set
            {
                // Assignments go through Convert.ChangeType to the enum type before being stored
                // in Align.
                Align = (FontAlignmentPropertyValues)Convert.ChangeType(value, typeof(FontAlignmentPropertyValues));
            }
        }

        protected override object CloneInternal()
        {
            // The clone starts as Left and is then overwritten by CopyTo, so its final alignment
            // matches the source.
            FontAlignmentPropertyValue opv = new FontAlignmentPropertyValue();
            CopyTo(opv);

            return opv;
        }

        //------------------------------------------------
        public FontAlignmentPropertyValue Clone()
        {
            return (FontAlignmentPropertyValue)CloneInternal();
        }

        //------------------------------------------------
        private void CopyTo(FontAlignmentPropertyValue pPropertyValue)
        {
            // Base state is copied first, then the alignment.
            base.CopyTo(pPropertyValue);

            pPropertyValue.Align = Align;
        }

        //--------------------------------------------------------------------
        public bool Equals(FontAlignmentPropertyValue other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Two values are equal only when the base comparison holds and the alignments match.
            return base.Equals(other) && Equals(other.m_Align, m_Align);
        }

        //--------------------------------------------------------------------
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An object of any other type becomes null through "as" and compares unequal.
            return Equals(obj as FontAlignmentPropertyValue);
        }

        //--------------------------------------------------------------------
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash is built from the same two parts Equals compares, the base hash and the
                // alignment hash, mixed with a constant third input.
                int result = base.GetHashCode();
                int result1 = m_Align.GetHashCode();
                result1 = (result1 << 5) * 37 ^ result;

                return HashCalculator.HashBobJenkins32(new int[] { result1, result, 99990001 });
            }
        }
        #endregion //Overrided methods of System.Object
    }
}
