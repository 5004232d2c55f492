/*
 * Reads a color property value from an XML node. The base builder creates the property, then the
 * R, G and B child values and an optional A child are combined into its Color.
 */
using System.Drawing;
using System.Xml;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal sealed class ColorPropertyValueBuilder : AbstractPropertyValueBuilder<ColorPropertyValue>
    {
        protected override ColorPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var property = base.BuildObjectInternal(pBuilderArgs, node);
            // Alpha stays 255 when the node has no A child; for example, R=10, G=20, B=30 with no
            // A gives Color.FromArgb(255, 10, 20, 30). FromArgb throws if any component is outside
            // 0..255.
            var alpha = 255;
            XmlNode alphaNode;
            if (TryGetChildNode(node, "A", out alphaNode))
            {
                alpha = GetNodeInt32Value(alphaNode);
            }
            var R = GetChildNodeInt32Value(node, "R");
            var G = GetChildNodeInt32Value(node, "G");
            var B = GetChildNodeInt32Value(node, "B");
            property.Color = Color.FromArgb(alpha, R, G, B);
            return property;
        }
    }
}
