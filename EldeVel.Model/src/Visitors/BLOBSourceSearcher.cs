using System.Collections.Generic;
using EldeVel.Model.Abstractions;

namespace EldeVel.Model.Visitors
{
    /// <summary>
    /// Collects, once each, the BLOB sources that the objects and attachments of a document use.
    /// </summary>
    public sealed class BLOBSourceSearcher : HierarchyVisitor
    {
        private readonly List<BGPageSource> m_Sources = new List<BGPageSource>();

        public List<BGPageSource> Sources
        {
            get { return m_Sources; }
        }

        public override void VisitAbstractBLOBObject(AbstractBLOBObject pObject)
        {
            if (pObject.Source != null && !m_Sources.Contains(pObject.Source))
                m_Sources.Add(pObject.Source);
            base.VisitAbstractBLOBObject(pObject);
        }
    }
}
