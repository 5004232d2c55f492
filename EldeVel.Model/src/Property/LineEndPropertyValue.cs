using System;
using EldeVel.Utility;

namespace EldeVel.Model.Property
{
    /// <summary>
    /// перечисление. набор свойств концов линий: стрелки
    /// </summary>
    public sealed class LineEndPropertyValue : AbstractPropertyValue
    {
        private LineEndPropertyValues m_End;

        /// <summary>
        /// основной
        /// </summary>
        public LineEndPropertyValue(LineEndPropertyValues pLineEndPropertyValue)
        {
            Type = PropertyValueTypes.LineEnd;
            End = pLineEndPropertyValue;
        }

        /// <summary>
        /// конструктор без аргументов
        /// </summary>
        public LineEndPropertyValue()
            : this(LineEndPropertyValues.Empty)
        {
        }

        /// <summary>
        /// конец линии определенного вида
        /// </summary>
        public LineEndPropertyValues End
        {
            get { return m_End; }
            set { m_End = value; }
        }

        public override object Value
        {
            get { return End; }
            // Convert.ChangeType lets callers pass a boxed enum value; input that cannot convert
            // throws and leaves End unchanged.
            set { End = (LineEndPropertyValues)Convert.ChangeType(value, typeof(LineEndPropertyValues)); }
        }

        /// <summary>
        /// Клонирует.
        /// </summary>
        protected override object CloneInternal()
        {
            var obj = new LineEndPropertyValue();
            CopyTo(obj);
            return obj;
        }

        /// <summary>
        /// создает клон себя
        /// </summary>
        /// <returns>созданный клон</returns>
        public new LineEndPropertyValue Clone()
        {
            return (LineEndPropertyValue)CloneInternal();
        }

        /// <summary>
        /// копирует это объект в переданный
        /// </summary>
        /// <param name="pPropertyValue">объект, в который копируем</param>
        void CopyTo(LineEndPropertyValue pPropertyValue)
        {
            base.CopyTo(pPropertyValue);
            pPropertyValue.End = End;
        }

        #region Equals, GetHashCode

        /// <summary>
        /// Сравнивает два объекта класса LineEndPropertyValue на равенство
        /// </summary>
        /// <param name="other">другой объект, с которым производится сравнение</param>
        public bool Equals(LineEndPropertyValue other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The value matches only when the base properties and the line end both match.
            return base.Equals(other) && Equals(other.m_End, m_End);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as LineEndPropertyValue);
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            int result2 = m_End.GetHashCode();
            // The line-end hash is shifted and multiplied before it is mixed with the base hash,
            // then the fixed seed and both parts go to the Bob Jenkins hash.
            result2 = ((result2 << 5) * 37) ^ result;
            int[] values = { 909091, result2, result };
            return HashCalculator.HashBobJenkins32(values);
        }

        #endregion
    }
}
