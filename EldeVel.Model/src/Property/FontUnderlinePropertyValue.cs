/*
 * Stores whether text is underlined, as a property value of type FontUnderline that defaults to
 * false. Value exposes the flag untyped for generic property code. Clone copies the base state and
 * the flag through CopyTo, and equality and hashing combine the base with the flag.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
	/// <summary>
	/// Implements value for underlying fonts.
	/// </summary>
	[Serializable]
	public sealed class FontUnderlinePropertyValue : AbstractPropertyValue
	{
		public FontUnderlinePropertyValue(bool underline)
		{
			Underline = underline;
			Type = PropertyValueTypes.FontUnderline;
		}
		public FontUnderlinePropertyValue()
			: this(false)
		{
		}

		#region Property
		/// <summary>
		/// Returns a value indicates whether text will be underlined.
		/// </summary>
		
		private bool m_Underline;
		
		public bool Underline
		{
			get { return m_Underline; }
			set { m_Underline = value; }
		}

        #endregion

		#region Override properties
		public override object Value
		{
			get { return Underline; }
			// Convert.ToBoolean turns null into false and nonzero numbers into true, and it parses
			// "True" or "False" in any case; other strings throw FormatException.
			set { Underline = Convert.ToBoolean(value); }
		}
		#endregion

		#region Override methods
		protected override object CloneInternal()
		{
			var copy = new FontUnderlinePropertyValue();
			CopyTo(copy);
			return copy;
		}
		public FontUnderlinePropertyValue Clone()
		{
			return (FontUnderlinePropertyValue)CloneInternal();
		}
		private void CopyTo(FontUnderlinePropertyValue pPropertyValue)
		{
			base.CopyTo(pPropertyValue);
			pPropertyValue.Underline = Underline;
		}

	    public bool Equals(FontUnderlinePropertyValue other)
	    {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
	        return base.Equals(other) && other.m_Underline.Equals(m_Underline);
	    }

	    public override bool Equals(object obj)
	    {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
	        return Equals(obj as FontUnderlinePropertyValue);
	    }

        public override int GetHashCode()
        {
            var hashCodeOfBase = base.GetHashCode();
            var currentHashCodeOfChild = m_Underline.GetHashCode();
            // A bool hashes to 1 or 0, so the child part is 1184 or 0 before the XOR with the base
            // hash. The result is then mixed with the base hash and a fixed constant.
            currentHashCodeOfChild = (currentHashCodeOfChild << 5) * 37 ^ hashCodeOfBase;
            var arrayOfHashCodes = new[] { currentHashCodeOfChild, hashCodeOfBase, 270343 };
            return HashCalculator.HashBobJenkins32(arrayOfHashCodes);
        }
        #endregion
	}
}
