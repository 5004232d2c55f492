/*
 * Builds a line-points-distance property value, setting Distance from the integer in the Distance
 * child after the base builder has run.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class LinePointsDistancePropertyValueBuilder : AbstractPropertyValueBuilder<LinePointsDistancePropertyValue>
    {
        protected override LinePointsDistancePropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            LinePointsDistancePropertyValue lResult = base.BuildObjectInternal(pBuilderArgs, node);
            // The Int32-to-uint cast wraps in an unchecked context, so -5 becomes 4294967291.
            lResult.Distance = (uint)GetChildNodeInt32Value(node, "Distance");
            return lResult;
        }
    }
}
