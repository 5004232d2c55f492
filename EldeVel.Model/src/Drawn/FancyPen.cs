/*
 * A marker type that starts with a transparency of 0 and clones itself through CloneInternal. It
 * reports that it neither consists only of pens nor contains pens. Visitors reach it through the
 * generic base-marker visit.
 */
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;

using EldeVel.Utility;

namespace EldeVel.Model.Drawn
{
    using PropertyTypes = EldeVel.Utility.PropertyTypes;
    using PropertyValueTypes = EldeVel.Utility.PropertyValueTypes;

    /// <summary>
    /// Represent fancy pen marker
    /// </summary>
    public sealed class FancyPen : BaseMarker
    {
        public FancyPen()
        {
            // Only the parameterless constructor adds this default. The other constructor relies
            // solely on the set it is given.
            Properties.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
        }

        public FancyPen(AbstractPropertySet properties)
        {
            // The passed set is assigned as is, with no default transparency added.
            Properties = properties;
        }

        protected override object CloneInternal()
        {
            // The parameterless constructor gives a fresh instance, and the inherited CopyTo then
            // carries this pen's state onto it.
            FancyPen newFancyPen = new FancyPen();
            CopyTo(newFancyPen);
            return newFancyPen;
        }

        /// <summary>
        /// copy itself
        /// </summary>
        /// <returns>copy of self</returns>
        public new FancyPen Clone()
        {
            return (FancyPen) CloneInternal();
        }

        public override bool IsOnlyPensInObject()
        {
            return false;
        }
        public override bool IsObjectContainsPens()
        {
            return false;
        }
        public override void VisitObject(IVisitor pVisitor)
        {
            // No FancyPen-specific visit exists here, so visitors treat it like any other
            // BaseMarker.
            pVisitor.VisitBaseMarker(this);
        }
    } // class FancyPen
}  // namespace EldeVel.Model.Drawn
