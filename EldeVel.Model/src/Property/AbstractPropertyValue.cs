/*
 * Base class for typed property values. It stores the value kind, leaves Value and cloning to
 * subclasses, and defines equality and hashing on that kind alone. Clone and ICloneable.Clone both
 * go through CloneInternal, which each subclass implements by building an instance and calling
 * CopyTo to carry over Type.
 */
using System;

namespace EldeVel.Model.Property
{
  using EldeVel.Utility;

  /// <summary>
  /// Represent any property and her characteristics.
  /// </summary>
  [Serializable]
  public abstract class AbstractPropertyValue: ICloneable
  {
    private PropertyValueTypes m_Type;

    #region Members

    public abstract object Value
    {
      get;
      set;
    }

    /// <summary>
    /// Property type.
    /// </summary>
    public PropertyValueTypes Type
    {
      get
      {
        return m_Type;
      }
      set
      {
        m_Type = value;
      }
    }

    #endregion

    #region Methods

    public AbstractPropertyValue Clone()
    {
      return (AbstractPropertyValue)CloneInternal();
    }

    public override string ToString()
    {
      return String.Format("Type: {0}", m_Type);
    }

    #endregion

    #region ObjectFormating and clonning

    protected abstract object CloneInternal();

    /// <summary>
    /// Copies only Type. Subclasses call it from their own CopyTo before copying their value.
    /// </summary>
    protected void CopyTo(AbstractPropertyValue pPropertyValue)
    {
      pPropertyValue.Type = Type;
    }
    #endregion

    #region ICloneable Implementation
    object ICloneable.Clone()
    {
      return CloneInternal();
    }
    #endregion

    #region IEquatable Implementation
    public bool Equals(AbstractPropertyValue other)
    {
      if (ReferenceEquals(null, other))
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Two values of the same kind compare equal here regardless of Value; subclasses add their
      // own field to the comparison.
      return Equals(other.m_Type, m_Type);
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
      if (obj.GetType() != typeof(AbstractPropertyValue))
      {
        return false;
      }
      return Equals((AbstractPropertyValue)obj);
    }

    public override int GetHashCode()
    {
      // The constant is mixed in alongside the kind, so the hash depends only on Type.
      int[] hashVals = { (int)m_Type, 115249};
      return HashCalculator.HashBobJenkins32(hashVals);
    }
    #endregion
  }
}
