/*
 * Defines the highlighter stroke as a BaseMarker. The parameterless constructor seeds its
 * properties from the application configuration, and the other constructor takes a ready property
 * set. Cloning goes through the default constructor and then CopyTo, and visitors are dispatched
 * to VisitHighliter.
 */
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.Xml.Serialization;
using System.Drawing;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;

namespace EldeVel.Model.Drawn
{
    /// <summary>
    /// represent Highliter
    /// </summary>
    public sealed class Highliter : BaseMarker
    {
        #region constructor

        public Highliter(AbstractPropertySet pProperties)
        {
            Properties = pProperties;
        }

        public Highliter()
        {
            IEBConfigManager manager = SingletonRepository.ServiceManager.GetEBConfigManager();

            Color highliterColor = manager.GetProperties().HighliterColor;
            uint penWidth = manager.GetProperties().MarkerLineWeight;
            int transparency = manager.GetProperties().HighliterTransparency;

            // The colour is rebuilt from R, G and B alone, which drops its alpha, so see-through
            // is controlled only by the separate Transparency property. Both line ends get no end
            // point.
            Properties.Add(PropertyTypes.Color, new ColorPropertyValue(Color.FromArgb(highliterColor.R, highliterColor.G, highliterColor.B)));
            Properties.Add(PropertyTypes.Transparency, new TransparencyPropertyValue(transparency));
            Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(penWidth));
            Properties.Add(PropertyTypes.LineEnd1, new LineEndPropertyValue(LineEndPropertyValues.NoEndPoint));
            Properties.Add(PropertyTypes.LineEnd2, new LineEndPropertyValue(LineEndPropertyValues.NoEndPoint));
        }

        #endregion

        #region public methods
        protected override object CloneInternal()
        {
            // CopyTo runs after construction, so whatever it copies replaces the configuration
            // defaults that the constructor just set.
            Highliter highlighter = new Highliter();
            CopyTo(highlighter);
            return highlighter;
        }

        public Highliter Clone()
        {
            return (Highliter)CloneInternal();
        }
        
        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitHighliter(this);
        }
        #endregion
    }

}
