/*
 * Holds a font size as an unsigned value of kind FontSize, defaulting to the configured settings
 * font size. Cloning, equality and hashing are keyed on kind and size.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
  /// <summary>
  /// Represent font size property.
  /// </summary>
  [Serializable]
  public sealed class FontSizePropertyValue : AbstractPropertyValue
  {
    private uint m_Size;

    /// <summary>
    /// Initializes a new instance of the FontSizePropertyValue class.
    /// </summary>
    /// <param name="size">Value.</param>
    public FontSizePropertyValue(uint size)
    {
      Size = size;
      Type  = PropertyValueTypes.FontSize;
    }


    /// <summary>
    /// Reads the configuration service through ServiceManager, so ServiceManager.Initialize must
    /// have run first; otherwise GetServiceOfType throws InvalidOperationException.
    /// </summary>
    public FontSizePropertyValue()
      : this(ServiceManager.GetEBConfigManager().GetProperties().SettingsFontSize)
    {

    }

    #region Members

    /// <summary>
    /// Value.
    /// </summary>
    public uint Size
    {
      get
      {
        return m_Size;
      }
      set
      {
        m_Size = value;
      }
    }

    public override object Value
    {
      get { return Size;}
      // Convert.ToUInt32 throws OverflowException for negative or too-large numbers and rounds
      // fractional values to an integer.
      set { Size = Convert.ToUInt32(value);}
    }

    #endregion

    #region ObjectFormating and clonning
    protected override object CloneInternal()
    {
      // Cloning goes through the parameterless constructor, so it also queries the configuration
      // before CopyTo overwrites the size.
      var clone = new FontSizePropertyValue();
      CopyTo(clone);
      return clone;
    }

    public FontSizePropertyValue Clone()
    {
      return (FontSizePropertyValue)CloneInternal();
    }
    private void CopyTo(FontSizePropertyValue pPropertyValue)
    {
      base.CopyTo(pPropertyValue);
      pPropertyValue.Size = Size;
    }
    #endregion

    #region object Implementation

    #region Equals
    public bool Equals(FontSizePropertyValue other)
    {
      if (ReferenceEquals(null, other))
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Equal only when both kind and size match.
      return base.Equals(other) && other.m_Size == m_Size;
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
      return Equals(obj as FontSizePropertyValue);
    }
    #endregion

    #region GetHashCode

    public override int GetHashCode()
    {
      int baseHash = base.GetHashCode();
      int hashSize = m_Size.GetHashCode();
      // For example, size 12 gives (12 << 5) * 37 = 14208, which is XORed with the base hash
      // before the final mix.
      hashSize = ((hashSize<<5) * 37) ^ baseHash;
      int[] hashVals = { hashSize, 426389, baseHash};

      return HashCalculator.HashBobJenkins32(hashVals);
    }
    #endregion


    #endregion
  }
}
