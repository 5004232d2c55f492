/*
 * Writes a font-decoration property value: base content first, then a Decoration child, with save
 * progress split into two halves.
 */
namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    using EldeVel.Model.Property;
    using System.Xml;

    internal sealed class FontDecorationPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<FontDecorationPropertyValue>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, FontDecorationPropertyValue pObject)
        {
            XMLBuilderArgs aLimitedBuilderArgs;

            pBuilderArgs.CurrSaveProgress = 0;
            // The base part is given the band 0–49 and the Decoration child the band 50–99. Each
            // band starts by setting CurrSaveProgress and ends at the value passed to
            // GetLimitedBuilderArgs.
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            var aResult = base.CreateElement(aLimitedBuilderArgs, pParent, pElementName, pObject);

            pBuilderArgs.CurrSaveProgress = 50;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(aLimitedBuilderArgs, aResult, "Decoration", pObject.Decoration);

            pBuilderArgs.CurrSaveProgress = 100;
            return aResult;
        }
    }
}
