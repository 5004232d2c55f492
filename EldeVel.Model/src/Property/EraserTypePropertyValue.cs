/*
 * A property value holding one EraserTypePropertyValues entry, tagged as
 * PropertyValueTypes.EraserTypeAttr and defaulting to EraserNone. The untyped Value accessor
 * converts strings and numbers to the enum. Cloning builds a default instance and copies the base
 * state and the enum onto it. Equality and hashing both combine the base result with the enum.
 */
using System;
using EldeVel.Utility;
namespace EldeVel.Model.Property
{
    public sealed class EraserTypePropertyValue : AbstractPropertyValue
    {
        public EraserTypePropertyValue(EraserTypePropertyValues pAlign)
        {
            this.EraserType = pAlign;
            Type = PropertyValueTypes.EraserTypeAttr;
        }
        public EraserTypePropertyValue()
            : this(EraserTypePropertyValues.EraserNone)
        {
        }
        private EraserTypePropertyValues m_EraserType;
        public EraserTypePropertyValues EraserType
        {
            get
            {
                return m_EraserType;
            }
            set
            {
                m_EraserType = value;
            }
        }
        public override object Value
        {
            get
            {
                return this.EraserType;
            }
            // Enum.Parse throws on a name that matches no member. Enum.ToObject throws on null or
            // on a non-integral type such as double. Numbers outside the defined members are
            // accepted as they are.
            set
            {
                // Strings are parsed by name or number; integral and enum values are converted directly.
                this.EraserType = value is string
                    ? (EraserTypePropertyValues)Enum.Parse(typeof(EraserTypePropertyValues), (string)value)
                    : (EraserTypePropertyValues)Enum.ToObject(typeof(EraserTypePropertyValues), value);
            }
        }
        protected override object CloneInternal()
        {
            EraserTypePropertyValue result = new EraserTypePropertyValue();
            CopyTo(result);
            return result;
        }
        public EraserTypePropertyValue Clone()
        {
            return (EraserTypePropertyValue)CloneInternal();
        }
        private void CopyTo(EraserTypePropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.EraserType = EraserType;
        }
        public bool Equals(EraserTypePropertyValue other)
        {
            if (ReferenceEquals(null, other))
		    {
		        return false;
		    }

            if (ReferenceEquals(this, other))
		    {
		        return true;
		    }

		    // Equal only when the base comparison and the enum both match. The enum goes through
		    // the object Equals overload, which boxes both values.
		    return base.Equals(other) && Equals(other.m_EraserType, m_EraserType);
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

		    // The as-cast turns any other type into null, which the typed overload treats as not
		    // equal.
		    return Equals(obj as EraserTypePropertyValue);
        }

        public override int GetHashCode()
        {
            // Mixes the enum's hash into the base hash: an enum hash of 1 gives (1 << 5)*37 =
            // 1184, XORed with the base. The three values are then hashed together, so equal
            // objects give equal results.
            int hash = base.GetHashCode();
            int tmp = m_EraserType.GetHashCode();
            tmp = ((tmp << 5)*37) ^ hash;
            int[] src = {tmp, hash, 9369319};
            return HashCalculator.HashBobJenkins32(src);
        }
    }
}
