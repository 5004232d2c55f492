/*
 * Holds a single boolean flag as a property value of kind ConstrainProportion. Its cloning,
 * equality and hashing extend the base class with that flag. Value exposes the flag as an object
 * for generic property handling.
 */
using System;

namespace EldeVel.Model.Property
{
  using EldeVel.Utility;

  /// <summary>
  /// Represent constrain proportion property.
  /// </summary>
  [Serializable]
  public sealed class ConstProportionPropertyValue : AbstractPropertyValue
  {
    private bool m_IsConstrainProportion;

    /// <summary>
    /// Initializes a new instance of the ConstProportionPropertyValue class.
    /// </summary>
    /// <param name="isConstrainProportion">Value.</param>
    public ConstProportionPropertyValue(bool isConstrainProportion)
    {
      // The kind is fixed here, so every instance, including clones built with the parameterless
      // constructor, reports ConstrainProportion.
      Type = PropertyValueTypes.ConstrainProportion;
      m_IsConstrainProportion = isConstrainProportion;
    }

    public ConstProportionPropertyValue()
      : this(false)
    {

    }

    #region Members

    /// <summary>
    /// Value.
    /// </summary>
    public bool IsConstrainProportion
    {
      get
      {
        return m_IsConstrainProportion;
      }
      set
      {
        m_IsConstrainProportion = value;
      }
    }

    public override object Value
    {
      get { return IsConstrainProportion; }
      // Convert.ToBoolean accepts a boolean, a number (non-zero is true) or the strings "True" and
      // "False". Null gives false, and other strings throw FormatException.
      set { IsConstrainProportion = Convert.ToBoolean(value); }
    }
    #endregion

    #region ObjectFormating and clonning
    protected override object CloneInternal()
    {
      // The clone is built with the default false, which CopyTo then overwrites.
      var clone = new ConstProportionPropertyValue();
      CopyTo(clone);
      return clone;
    }

    public ConstProportionPropertyValue Clone()
    {
      return (ConstProportionPropertyValue)CloneInternal();
    }
    private void CopyTo(ConstProportionPropertyValue pPropertyValue)
    {
      // base.CopyTo copies the kind, and the flag is copied after it.
      base.CopyTo(pPropertyValue);
      pPropertyValue.IsConstrainProportion = IsConstrainProportion;
    }
    #endregion

    #region object Implementation

    #region Equals
    public bool Equals(ConstProportionPropertyValue other)
    {
      if (ReferenceEquals(null, other))
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Equal only when both the kind and the flag match.
      return base.Equals(other) && other.m_IsConstrainProportion.Equals(m_IsConstrainProportion);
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
      return Equals(obj as ConstProportionPropertyValue);
    }
    #endregion
    #region GetHashCode

    public override int GetHashCode()
    {
      unchecked
      {
        int baseHash = base.GetHashCode();
        int hashConstrainedProportion = m_IsConstrainProportion.GetHashCode();
        // For example, true hashes to 1, so (1 << 5) * 37 = 1184, which is then XORed with the
        // base hash. The unchecked block keeps overflow from throwing.
        hashConstrainedProportion = ((hashConstrainedProportion << 5) * 37) ^ baseHash;
        int[] hashVals = { 2124679, hashConstrainedProportion, baseHash };

        return HashCalculator.HashBobJenkins32(hashVals);
      }
    }
    #endregion


    #endregion
  }
}
