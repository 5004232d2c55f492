using System;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Abstractions
{
    /// <summary>
    /// Root of every model object: visiting, cloning through CloneInternal and disposing.
    /// It holds no state of its own, so two objects of the same type are equal at this level.
    /// </summary>
    [Serializable]
    public abstract class AbstractObject : IVisitorObject, ICloneable, IDisposable, IEquatable<AbstractObject>
    {
        public virtual void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractObject(this);
        }

        /// <summary>
        /// Each concrete class builds a new instance of its own type and copies itself into it.
        /// </summary>
        protected virtual object CloneInternal()
        {
            return MemberwiseClone();
        }

        public AbstractObject Clone()
        {
            return (AbstractObject)CloneInternal();
        }

        object ICloneable.Clone()
        {
            return CloneInternal();
        }

        protected void CopyTo(AbstractObject pAbstractObject)
        {
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool pDisposing)
        {
        }

        public bool Equals(AbstractObject pOther)
        {
            return !ReferenceEquals(null, pOther) && pOther.GetType() == GetType();
        }

        public override bool Equals(object pObj)
        {
            return Equals(pObj as AbstractObject);
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }
}
