/*
 * Writes a line points distance property value. The base property element takes the first half of
 * the progress and the Distance child takes the second half.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class PointsDistancePropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<LinePointsDistancePropertyValue>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, LinePointsDistancePropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0M;
            // Limit 49 keeps the base builder within 0..49. Setting progress to 50 afterwards lets
            // the next limit, 99, lie above the current progress as required.
            var args = pBuilderArgs.GetLimitedBuilderArgs(49M); 
            var element = base.CreateElement(args, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50M;

            args = pBuilderArgs.GetLimitedBuilderArgs(99M); // last value - "100" assigned at the end of this method
            BuildElement(args, element, "Distance", pObject.Distance);
            pBuilderArgs.CurrSaveProgress = 100M;
            return element;
        }
    }
}
