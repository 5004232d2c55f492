/*
 * A visitor that collects each AbstractObject it visits into one list. It skips the generic
 * IVisitorObject step. When built with pRemoveShadedObjects, it skips the base visit for any
 * object whose shade type is not None, so nothing reached through that call is collected.
 */
using System;
using System.Collections.Generic;

using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Recognition;

using EldeVel.Utility;
using EldeVel.Model.Property;

namespace EldeVel.Model.Visitors
{
    /// <summary>
    /// ChildsSearcher.
    /// </summary>
    [Obsolete("Do not use this class. Write corresponding visitor instead.")]
    public sealed class ChildsSearcher : HierarchyVisitor
    {
        //--------------------------------------- ChildsSearcher ------------------------
        private readonly List<AbstractObject> m_Objects;
        /// <summary>
        /// When true, shaded objects are left out of the base visit.
        /// </summary>
        private readonly bool m_RemoveShadedObjects;

        //--------------------------------------- Constructors ------------------------
        public ChildsSearcher(bool pRemoveShadedObjects)
        {
            // The list is created once and never cleared, so visiting again appends to earlier
            // results.
            m_Objects = new List<AbstractObject>();
            m_RemoveShadedObjects = pRemoveShadedObjects;
        }

        //--------------------------------------- Properties ------------------------
        public List<AbstractObject> Objects
        {
            // Returns the live list rather than a copy.
            get { return m_Objects; }
        }

        //--------------------------------------- Visitor ------------------------
        public override void VisitIVisitorObject(IVisitorObject pObject)
        {}

        public override void VisitAbstractObject(AbstractObject pObject)
        {
            // The object is added only after the base visit returns.
            base.VisitAbstractObject(pObject);

            this.Objects.Add(pObject);
        }
      
        public override void VisitObjectWithProperties(ObjectWithProperties pObject)
        {
            // Without shade filtering every object goes to the base visit. With filtering only
            // objects whose shade type is None do.
            if (!m_RemoveShadedObjects || pObject.Shade.ShadeType == ShadeType.None)
            {
                base.VisitObjectWithProperties( pObject);
            }           
        }
    }// class ChildsSearcher
}// namespace EldeVel.Model.Visitors
