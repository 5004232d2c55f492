/*
 * Writes a FontFamilyPropertyValue to XML, first through the base property-value writer and then
 * as an added Family child element, while CurrSaveProgress moves from 0 through 50 to 100.
 */
using System.Xml;

using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class FontFamilyPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<FontFamilyPropertyValue>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, FontFamilyPropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            // 99 - 50 is 49, the limit handed to the base part; the Family part below gets 99.
            XMLBuilderArgs xFamilyArgs = pBuilderArgs.GetLimitedBuilderArgs(99 - 50);
            XmlElement xResult = base.CreateElement(xFamilyArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;
            xFamilyArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(xFamilyArgs, xResult, "Family", pObject.Family);
            pBuilderArgs.CurrSaveProgress = 100;
            return xResult;
        }
    }
}
