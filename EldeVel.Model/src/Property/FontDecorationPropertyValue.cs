/*
 * Wraps one FontDecorationPropertyValues setting as an AbstractPropertyValue, defaulting to None
 * and tagging itself as a ComparableComboBox value. Cloning builds a default instance and lets
 * CopyTo copy the inherited state before the decoration. Equality and hashing likewise combine the
 * base result with the decoration.
 */
using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
	/// <summary>
	/// The font decoration property value.
	/// </summary>
	public sealed class FontDecorationPropertyValue : AbstractPropertyValue
	{
		#region Variables

		private FontDecorationPropertyValues m_Decoration;

		#endregion
		
		#region Construciton

		public FontDecorationPropertyValue(FontDecorationPropertyValues decoration)
		{
			Decoration = decoration;
			Type = PropertyValueTypes.ComparableComboBox;
		}

		public FontDecorationPropertyValue() : this(FontDecorationPropertyValues.None)
		{
		}

		#endregion
		
		#region Properties

		public FontDecorationPropertyValues Decoration
		{
			get { return m_Decoration; }
			set { m_Decoration = value; }
		}

		public override object Value
		{
			get { return Decoration; }
			// The untyped setter goes through Convert.ChangeType into the typed Decoration
			// property; a value that already has the enum type passes through unchanged.
			set { Decoration = (FontDecorationPropertyValues)Convert.ChangeType(value, typeof(FontDecorationPropertyValues)); }
		}

		#endregion
		
		#region AbstractPropertyValue implementation

		protected override object CloneInternal()
		{
			FontDecorationPropertyValue clone = new FontDecorationPropertyValue();
			CopyTo(clone);
			return clone;
		}

		public FontDecorationPropertyValue Clone()
		{
			return (FontDecorationPropertyValue)CloneInternal();
		}

		private void CopyTo(FontDecorationPropertyValue pPropertyValue)
		{
			base.CopyTo(pPropertyValue);
			pPropertyValue.Decoration = Decoration;
		}

		#endregion

		#region Equals and GetHashCode implementation

		public bool Equals(FontDecorationPropertyValue other)
		{
			if(ReferenceEquals(null, other)) return false;
			if(ReferenceEquals(this, other)) return true;
			// Two instances are equal only when the inherited comparison and the decoration both
			// agree.
			return base.Equals(other) && Equals(other.m_Decoration, this.m_Decoration);
		}

		public override bool Equals(object obj)
		{
			if(ReferenceEquals(null, obj)) return false;
			if(ReferenceEquals(this, obj)) return true;
			return Equals(obj as FontDecorationPropertyValue);
		}

		public override int GetHashCode()
		{
			int baseHashCode = base.GetHashCode();
			int result = m_Decoration.GetHashCode();
			// Multiplication binds before XOR, so a decoration hash of 2 becomes 64 after the
			// shift and 2368 after the multiply, and only then is XORed with the base hash.
			result = (result << 5) * 37 ^ baseHashCode;
			int[] values = new int[]{result, baseHashCode, int.MaxValue}; //a non-zero random value
			return HashCalculator.HashBobJenkins32(values);
		}

		#endregion
	}
}
