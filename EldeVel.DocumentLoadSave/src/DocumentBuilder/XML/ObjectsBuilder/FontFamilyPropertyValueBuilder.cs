/*
 * Builds a font-family property value. The base builder creates it, then Family is set from the
 * string value of the Family child element.
 */
using EldeVel.Model.Property;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class FontFamilyPropertyValueBuilder : AbstractPropertyValueBuilder<FontFamilyPropertyValue>
    {
        protected override FontFamilyPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            FontFamilyPropertyValue lResult = base.BuildObjectInternal(pBuilderArgs, node);
            lResult.Family = GetChildNodeStringValue(node, "Family");
            return lResult;
        }
    }
}
