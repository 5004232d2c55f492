/*
 * A property value holding a bold flag, tagged as PropertyValueTypes.BoldText and false by
 * default. Value converts its input through Convert.ToBoolean. Cloning copies the base state and
 * the flag onto a fresh instance, and equality and hashing combine the base result with the flag.
 */
using System;
using EldeVel.Utility;
namespace EldeVel.Model.Property
{
    public sealed class FontBoldPropertyValue : AbstractPropertyValue
    {
        public FontBoldPropertyValue(bool bold)
        {
            this.Bold = bold;
            Type = PropertyValueTypes.BoldText;
        }
        public FontBoldPropertyValue()
            : this(false)
        {
        }
        private bool m_Bold;
        public bool Bold
        {
            get
            {
                return m_Bold;
            }
            set
            {
                m_Bold = value;
            }
        }
        public override object Value
        {
            get
            {
                return this.Bold;
            }
            set
            {
                // Convert.ToBoolean takes "True" or "False" in any case and treats non-zero
                // numbers as true. It returns false for null and throws on any other string.
                this.Bold = Convert.ToBoolean(value);
            }
        }
        protected override object CloneInternal()
        {
            FontBoldPropertyValue result = new FontBoldPropertyValue();
            CopyTo(result);
            return result;
        }
        public FontBoldPropertyValue Clone()
        {
            return (FontBoldPropertyValue)CloneInternal();
        }
        private void CopyTo(FontBoldPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.Bold = Bold;
        }
        public bool Equals(FontBoldPropertyValue other)
        {
            if (ReferenceEquals(null, other))
		    {
		        return false;
		    }

            if (ReferenceEquals(this, other))
		    {
		        return true;
		    }

		    // Equal only when the base comparison and the flags both match.
		    return base.Equals(other) && other.m_Bold.Equals(m_Bold);
        }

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

		    return Equals(obj as FontBoldPropertyValue);
        }

        public override int GetHashCode()
        {
            int hash = base.GetHashCode();
            // A bool hashes to 1 or 0. True therefore gives tmp = 1184 XOR base, while false
            // leaves tmp equal to the base hash before both are mixed with a constant.
            int tmp = m_Bold.GetHashCode();
            tmp = ((tmp << 5)*37) ^ hash;
            int[] src = {39916801, tmp, hash};
            return HashCalculator.HashBobJenkins32(src);
        }
    }
}
