using System;
using EldeVel.Model.SingletonRepository;
namespace EldeVel.Model.Property
{
	/// <summary>
	/// Represents a value for line weight.
	/// </summary>
	public sealed class LineWeightPropertyValue : AbstractPropertyValue
	{
		#region constructor
		/// <summary>
		/// Parameterized constructor. This constructor initializes a line weight
		/// property value and the value itself.
		/// </summary>
		/// <param name="w">Actual line weight property value.</param>
		public LineWeightPropertyValue(uint w) : base()
		{
			base.Type = EldeVel.Utility.PropertyValueTypes.LineWeight;
			this.Weight = w;
		}
		/// <summary>
		/// Parameterless construtor.
		/// </summary>
		public LineWeightPropertyValue()
			: this(ServiceManager.GetEBConfigManager().GetProperties().SlimLineWeight)
		{ }
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the weight for line type.
		/// </summary>
		public uint Weight
		{
			get
			{
				return this.m_Weight;
			}
			set
			{
				this.m_Weight = value;
			}
		}
		/// <summary>
		/// Gets or sets the value of the abstract property value.
		/// </summary>
		public override Object Value
		{
			get
			{
				return this.Weight;
			}
			set
			{
				// Convert.ToUInt32 throws for negative or out-of-range values and for values that
				// cannot be converted.
				this.Weight = Convert.ToUInt32(value);
			}
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a copy of this object and its state.
		/// </summary>
		protected override Object CloneInternal()
		{
			LineWeightPropertyValue lwpv = new LineWeightPropertyValue();
			this.CopyTo(lwpv);
			return lwpv;
		}
		/// <summary>
		/// Creates a copy of the current LineWeightPropertyValue
		/// </summary>
		/// <returns>The new instance of the LineWeightPropertyValue object.</returns>
		public LineWeightPropertyValue Clone()
		{
			return (LineWeightPropertyValue)CloneInternal();
		}

		/// <summary>
		/// Copies the state of this object to another.
		/// </summary>
		/// <param name="pPropertyValue">The target property value.</param>
		private void CopyTo(LineWeightPropertyValue pPropertyValue)
		{
			base.CopyTo(pPropertyValue);
			pPropertyValue.Weight = this.Weight;
		}
		#endregion

		#region Operator == Members
		/// <summary>
		/// Determines whether the given line weight property value equals this one.
		/// </summary>
		/// <param name="other">The value to compare with.</param>
		/// <returns>True if both values are equal.</returns>
		public bool Equals(LineWeightPropertyValue other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Equality also requires the base state to match, not only the weight.
			return base.Equals(other) && other.m_Weight == this.m_Weight;
		}


		/// <summary>
		/// Determines whether the given object equals this one.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>True if both objects are equal.</returns>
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
			return Equals(obj as LineWeightPropertyValue);
		}


		/// <summary>
		/// Computes the hash code from the weight and the base hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			int objTypeHash = base.GetHashCode();
			int myHash = this.m_Weight.GetHashCode();
			// Shift and multiply can overflow, which wraps silently in an unchecked context; only
			// a consistent result matters here.
			myHash = myHash << 5;
			myHash = (myHash * 37) ^ objTypeHash;
			int[] objectParts = new int[] { myHash, 131071, objTypeHash };
			return HashCalculator.HashBobJenkins32(objectParts);
		}
		#endregion

		#region DataMembers
		/// <summary>
		/// Represents weight of the line tool in uints.
		/// </summary>
		private uint m_Weight;
		#endregion
	}
}
