using System.Drawing;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model.Drawn
{
    /// <summary>
    /// Free-hand pen stroke: an opaque marker curve with the configured pen weight.
    /// </summary>
    public sealed class Pen : BaseMarker
    {
        public Pen(AbstractPropertySet pProperties)
        {
            Properties = pProperties;
        }

        /// <summary>
        /// A black opaque stroke of the configured pen weight, with no end points.
        /// </summary>
        public Pen()
        {
            IEBConfigManager manager = SingletonRepository.ServiceManager.GetEBConfigManager();

            Properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.Black));
            Properties.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(0));
            Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(manager.GetProperties().PenWeight));
            Properties.Add(PropertyTypes.LineEnd1, new LineEndPropertyValue(LineEndPropertyValues.NoEndPoint));
            Properties.Add(PropertyTypes.LineEnd2, new LineEndPropertyValue(LineEndPropertyValues.NoEndPoint));
        }

        protected override object CloneInternal()
        {
            Pen pen = new Pen(new AbstractPropertySet());
            CopyTo(pen);
            return pen;
        }

        public new Pen Clone()
        {
            return (Pen)CloneInternal();
        }

        public override bool IsOnlyPensInObject()
        {
            return true;
        }

        public override bool IsObjectContainsPens()
        {
            return true;
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitPen(this);
        }
    }
}
