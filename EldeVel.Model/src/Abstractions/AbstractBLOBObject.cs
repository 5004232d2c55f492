/*
 * Base for drawable objects that hold a data source. Every assignment to Source runs the
 * OnSourceChanged hook, which subclasses override to react. Equality, hashing, copying and
 * disposal all take the source into account alongside the base object's state. Pack and Unpack are
 * empty hooks for subclasses to override. Visitors are dispatched to VisitAbstractBLOBObject.
 */
using System;
using System.Drawing.Drawing2D;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    /// <summary>Описывает графический элемент, содержащий большое количество данных</summary>
    public abstract class AbstractBLOBObject : ObjectWithProperties, IEquatable<AbstractBLOBObject>
    {
        /// <summary>Источник данных</summary>
        private BGPageSource m_source;

        /// <summary>источник данных</summary>
        public BGPageSource Source
        {
            get { return m_source; }
            set
            {
                // The hook runs on every assignment, even when the same value or null is set, so
                // Dispose and CopyTo trigger it too.
                m_source = value;
                OnSourceChanged();
            }
        }

        public AbstractBLOBObject Clone()
        {
            // CloneInternal comes from the base class; if it returned an instance not derived from
            // AbstractBLOBObject, this cast would throw InvalidCastException.
            return (AbstractBLOBObject)CloneInternal();
        }

        #region Equality members

        public bool Equals(AbstractBLOBObject other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Equality needs both the base state and the sources to match; the static
            // object.Equals treats two null sources as equal.
            return base.Equals(other) && Equals(other.m_source, m_source);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The as-cast yields null for unrelated types, and the typed Equals turns that null
            // into false.
            return Equals(obj as AbstractBLOBObject);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // Runs inside unchecked, so the multiplication wraps instead of throwing on
                // overflow. A null source contributes 0, which keeps objects that Equals considers
                // equal (both sources null) on the same hash.
                hashCode = (hashCode * 397) ^ (m_source != null ? m_source.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion

        /// <summary>Запаковывание данных</summary>
        public virtual void Pack()
        {
        }

        /// <summary>Распаковывание данных</summary>
        public virtual void Unpack()
        {
        }

        /// <summary>Принятие посетителя</summary>
        /// <param name="visitor">ссылка на интерфейс посетителя</param>
        public override void VisitObject(IVisitor visitor)
        {
            visitor.VisitAbstractBLOBObject(this);
        }

        /// <summary>Скопировать параметры в другой объект</summary>
        /// <param name="abstractBlobObject">куда нужно скопировать данные</param>
        protected void CopyTo(AbstractBLOBObject abstractBlobObject)
        {
            // A null source is skipped, so the target keeps whatever source it already had.
            // Otherwise the value is assigned through the property, so the target's
            // OnSourceChanged runs.
            base.CopyTo(abstractBlobObject);
            if (Source != null)
            {
                abstractBlobObject.Source = Source;
            }
        }

        /// <summary>
        /// Освобождает занятые ресурсы
        /// </summary>
        /// <param name="disposing">(Освобождать занятые ресурсы)</param>
        protected override void Dispose(bool disposing)
        {
            // Clears the source through the property, not the field, so subclasses see the change
            // in OnSourceChanged before base disposal runs.
            Source = null;
            base.Dispose(disposing);
        }

        /// <summary>Событие, вызываемое при изменении источника данных</summary>
        protected virtual void OnSourceChanged()
        {
        }
    }
}
