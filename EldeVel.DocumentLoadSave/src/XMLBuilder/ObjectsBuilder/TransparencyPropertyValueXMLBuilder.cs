/*
 * Writes a transparency property value as an element with a Transparency child. The base element
 * is written under args limited to 49 and the child under args limited to 99. Progress is set to 0
 * before, 50 between and 100 after.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class TransparencyPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<TransparencyPropertyValue>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, TransparencyPropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            XMLBuilderArgs lBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            XmlElement lResult = base.CreateElement(lBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;
            lBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);

            BuildElement(lBuilderArgs, lResult, "Transparency", pObject.Transparency);

            pBuilderArgs.CurrSaveProgress = 100;

            return lResult;
        }
    }
}
