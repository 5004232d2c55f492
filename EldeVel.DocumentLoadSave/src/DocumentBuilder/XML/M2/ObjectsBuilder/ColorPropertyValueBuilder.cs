/*
 * Builds a colour property value by reading the Red, Green and Blue integers under the Color child
 * after the base builder has run.
 */
using System.Xml;
using EldeVel.Model.Property;
using System.Drawing;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    internal sealed class ColorPropertyValueBuilder : AbstractPropertyValueBuilder<ColorPropertyValue>
    {
        protected override ColorPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            ColorPropertyValue lResult = base.BuildObjectInternal(pBuilderArgs, node);
            XmlNode lColorMapNode = GetChildNode(node, "Color");

            int red = GetChildNodeInt32Value(lColorMapNode, "Red");
            int green = GetChildNodeInt32Value(lColorMapNode, "Green");
            int blue = GetChildNodeInt32Value(lColorMapNode, "Blue");

            // Color.FromArgb with three arguments sets alpha to 255. It throws ArgumentException
            // when any component is outside 0–255, for example Red=256.
            lResult.Color = Color.FromArgb(red, green, blue);

            return lResult;
        }
    }
}
