/*
 * Property value holding one boolean flag, tagged with the IsFaderPen value type. The untyped
 * Value property reads the flag and writes it through Convert.ToBoolean, so booleans, numbers and
 * "True"/"False" strings are accepted. Cloning creates a default instance and copies the base
 * state and then the flag into it. Equality and hashing likewise combine the base result with the
 * flag.
 */
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    public sealed class IsFaderPenPropertyValue : AbstractPropertyValue
    {
        #region fields

        private bool m_isFaderPen;

        #endregion

        #region constructor and property

        public IsFaderPenPropertyValue(bool isFaderPen)
        {
            IsFaderPen = isFaderPen;
            Type = PropertyValueTypes.IsFaderPen;
        }

        public IsFaderPenPropertyValue()
            : this(false) { }

        public bool IsFaderPen
        {
            get { return m_isFaderPen; }
            set { m_isFaderPen = value; }
        }

        public override object Value
        {
            get { return IsFaderPen; }
            // Convert.ToBoolean maps null to false and any nonzero number to true, and throws for
            // strings other than true or false.
            set { IsFaderPen = System.Convert.ToBoolean(value); }
        }

        #endregion

        #region copy and compare methods

        protected override object CloneInternal()
        {
            var newValue = new IsFaderPenPropertyValue();
            CopyTo(newValue);
            return newValue;
        }

        public IsFaderPenPropertyValue Clone()
        {
            return (IsFaderPenPropertyValue)CloneInternal();
        }

        void CopyTo(IsFaderPenPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.IsFaderPen = IsFaderPen;
        }

        public bool Equals(IsFaderPenPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && other.m_isFaderPen.Equals(m_isFaderPen);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An object of another type becomes null through the as cast and so compares unequal.
            return Equals(obj as IsFaderPenPropertyValue);
        }

        public override int GetHashCode()
        {
            int value = base.GetHashCode();
            int hashCode = m_isFaderPen.GetHashCode();
            // Only the base hash and the flag feed the final Jenkins hash, so values that are
            // equal by Equals get the same hash.
            hashCode = ((hashCode << 5) * 37) ^ value;
            int[] hashItems = { hashCode, value, 0x42007 };
            return HashCalculator.HashBobJenkins32(hashItems);
        }

        #endregion
    }
}
