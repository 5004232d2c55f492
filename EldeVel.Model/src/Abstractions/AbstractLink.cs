/*
 * Holds a link as a pair of a link kind and an untyped target object, and supports typed cloning
 * and visitor dispatch. Clone calls CloneInternal, which builds a default instance and has CopyTo
 * fill it: the base AbstractObject state first, then the kind and the target.
 */
#region Using directives
using EldeVel.Model.Visitors;
using EldeVel.Utility;
#endregion

namespace EldeVel.Model.Abstractions
{
    public sealed class AbstractLink : AbstractObject
    {

        #region Constructors

        /// <summary>
        /// Defaults to a PAGE link whose target is an empty string.
        /// </summary>
        public AbstractLink() : this(LinkType.PAGE, string.Empty)
        {
        }

        public AbstractLink(LinkType pLinkType, object pLinkObject)
        {
            m_linkType = pLinkType;
            m_LinkObject = pLinkObject;
        }

        #endregion

        #region Fields

        private object m_LinkObject;
        private LinkType m_linkType;
		
        #endregion

        #region Properties

        public LinkType LinkType
        {
            get { return m_linkType; }
            set { m_linkType = value; }
        }

        public object LinkObject
        {
            get { return m_LinkObject; }
            set { m_LinkObject = value; }
        }

        #endregion

        #region Methods

        protected override object CloneInternal()
        {
            var result = new AbstractLink();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Hides the inherited Clone so callers get an AbstractLink without casting; the cast holds
        /// because CloneInternal always builds one.
        /// </summary>
        public new AbstractLink Clone()
        {
            return (AbstractLink) CloneInternal();
        }

        private void CopyTo(AbstractLink pAbstractLink)
        {
            CopyTo((AbstractObject) pAbstractLink);
            pAbstractLink.LinkType = LinkType;
            // Only the reference is assigned, so the clone and the original share one target
            // object.
            pAbstractLink.LinkObject = LinkObject;
        }

        public override string ToString()
        {
            return string.Format("LinkObject: {0}, LinkType: {1}", m_LinkObject, m_linkType);
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAbstractLink(this);
        }

        #endregion
    }
}
