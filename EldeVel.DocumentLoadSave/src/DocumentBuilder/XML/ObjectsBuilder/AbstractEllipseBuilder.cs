/*
 * Reads an ellipse from XML: the base builder fills the common state, then the two defining points
 * are read from the Point1 and Point2 child nodes.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    using EldeVel.Model.Abstractions;
    using System.Drawing;
    using System.Xml;

    internal sealed class AbstractEllipseBuilder : AbstractObjectBuilderTmpl<AbstractEllipse>
    {
        protected override AbstractEllipse BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            // The base call creates the instance and reads inherited properties; it must run first
            // so the points are set on that object.
            var rectangle = base.BuildObjectInternal(pBuilderArgs, node);

            rectangle.Point1 = GetChildNodeValue<PointF>(pBuilderArgs, node, "Point1");
            rectangle.Point2 = GetChildNodeValue<PointF>(pBuilderArgs, node, "Point2");

            return rectangle;
        }

        /// <summary>
        /// A new ellipse is returned both for a fresh build and as the empty value, so callers
        /// never share one instance.
        /// </summary>
        protected override AbstractEllipse CreateInstance()
        {
            return new AbstractEllipse();
        }

        protected override AbstractEllipse GetEmptyValue()
        {
            return new AbstractEllipse();
        }
    }
}
