/*
 * Reads a PointF from an XML node, setting single-precision X and Y from child elements on the
 * instance created by the base builder.
 */
using System.Drawing;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class PointFBuilder : BaseDefaultConstructorBuilder<PointF>
    {
        protected override PointF BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var pointF = base.BuildObjectInternal(pBuilderArgs, node);
            pointF.X = GetChildNodeSingleValue(node, "X");
            pointF.Y = GetChildNodeSingleValue(node, "Y");
            return pointF;
        }
    }
}
