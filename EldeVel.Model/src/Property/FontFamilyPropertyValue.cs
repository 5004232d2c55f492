/*
 * Holds a font family name as a property value, exposing it both as Family and through the untyped
 * Value. Without an argument, the family comes from the configured properties. Cloning, equality
 * and hashing build on the base class plus the family string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    public sealed class FontFamilyPropertyValue : AbstractPropertyValue
    {
        private string m_Family;

        public FontFamilyPropertyValue(String family)
        {
            Family = family;
            Type = PropertyValueTypes.FontFamilyPropertyValue;
        }

        /// <summary>
        /// Reads the configured default family through the service manager on each call, including
        /// inside CloneInternal, where CopyTo then overwrites it.
        /// </summary>
        public FontFamilyPropertyValue() : this(SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().FontFamily)
        {
        }

        public string Family
        {
            get { return m_Family; }
            set { m_Family = value; }
        }

        public override object Value
        {
            get { return Family; }
            // Convert.ToString turns a null value into an empty string and other objects into
            // their string form.
            set { Family = Convert.ToString(value); }
        }

        protected override object CloneInternal()
        {
            FontFamilyPropertyValue propertyValue = new FontFamilyPropertyValue();
            CopyTo(propertyValue);
            return propertyValue;
        }

        public FontFamilyPropertyValue Clone()
        {
            return (FontFamilyPropertyValue) CloneInternal();
        }

        private void CopyTo(FontFamilyPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.Family = Family;
        }

        public bool Equals(FontFamilyPropertyValue other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return base.Equals(other) && Equals(other.m_Family, m_Family);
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
            return Equals(obj as FontFamilyPropertyValue);
        }

        public override int GetHashCode()
        {
            int hashParent = base.GetHashCode();
            Int32 hashThis = m_Family.GetHashCode();
            // The family hash is shifted, scaled and XORed with the parent hash. It is then
            // passed, together with the parent hash and a fixed constant, to the Bob Jenkins hash,
            // so the result depends on both parts.
            hashThis = ((hashThis << 5)*37) ^ hashParent;
            var mass = new[] {hashThis, 0x10001, hashParent};
            return HashCalculator.HashBobJenkins32(mass);
        }
    }
}
