/*
 * Writes a constant-proportion property value using only the base property-value output.
 */
using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class ConstProportionPropertyXMLBuilder : AbstractPropertyValueXMLBuilder<ConstProportionPropertyValue>
    {
        #region Overrides of AbstractPropertyValueXMLBuilder<ConstProportionPropertyValue>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, ConstProportionPropertyValue pObject)
        {
            // Adds no elements or progress steps of its own, so the output matches the base
            // builder's.
            return base.CreateElement(pBuilderArgs, pParent, pElementName, pObject);
        }
        #endregion
    }
}
