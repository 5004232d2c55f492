/*
 * Builds a font-size property value, setting Size from the integer in the Size child after the
 * base builder has run.
 */
using EldeVel.Model.Property;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class FontSizePropertyValueBuilder : AbstractPropertyValueBuilder<FontSizePropertyValue>
    {
        protected override FontSizePropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            FontSizePropertyValue lResult = base.BuildObjectInternal(pBuilderArgs, node);
            // In an unchecked context (the C# default) the cast wraps negatives, so a Size of -1
            // becomes 4294967295.
            lResult.Size = (uint)GetChildNodeInt32Value(node, "Size");
            return lResult;
        }
    }
}
