/*
 * Writes a font-size property value as an element with a Size child. Progress is reported in
 * halves: the base element is written with args limited to 49 and the Size child with args limited
 * to 99. Progress is set to 0, 50 and finally 100 around those two steps.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class FontSizePropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<FontSizePropertyValue>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, FontSizePropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            XMLBuilderArgs lBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            XmlElement lResult = base.CreateElement(lBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;
            lBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);

            BuildElement(lBuilderArgs, lResult, "Size", pObject.Size);

            pBuilderArgs.CurrSaveProgress = 100;
            return lResult;
        }
    }
}
