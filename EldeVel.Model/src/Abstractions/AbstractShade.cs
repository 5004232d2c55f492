/*
 * Wraps a single ShadeType value as a model object, with the same clone and visitor pattern as
 * AbstractLink: CloneInternal builds a default instance and CopyTo fills the base state, then the
 * shade.
 */
#region Using directives

using EldeVel.Model.Visitors;
using EldeVel.Utility;

#endregion

namespace EldeVel.Model.Abstractions
{
    public sealed class AbstractShade : AbstractObject
    {

        #region Fields

        private ShadeType m_ShadeType;

        #endregion

        /// <summary>
        /// Defaults to Black.
        /// </summary>
        public AbstractShade() : this(ShadeType.Black)
        {
        }

        public AbstractShade(ShadeType pShadeType)
        {
            ShadeType = pShadeType;
        }

        #region Properties

        public ShadeType ShadeType
        {
            get { return m_ShadeType; }
            set { m_ShadeType = value; }
        }

        #endregion

        #region Methods

        protected override object CloneInternal()
        {
            var result = new AbstractShade();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Typed wrapper over CloneInternal; the cast holds because CloneInternal returns an
        /// AbstractShade.
        /// </summary>
        public new AbstractShade Clone()
        {
            return (AbstractShade) CloneInternal();
        }

        private void CopyTo(AbstractShade pAbstractShade)
        {
            CopyTo((AbstractObject) pAbstractShade);
            pAbstractShade.ShadeType = ShadeType;
        }

        /// <summary>
        /// Double dispatch: the visitor's VisitAbstractShade overload receives this object with its
        /// concrete type.
        /// </summary>
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractShade(this);
        }

        #endregion
    }
}
