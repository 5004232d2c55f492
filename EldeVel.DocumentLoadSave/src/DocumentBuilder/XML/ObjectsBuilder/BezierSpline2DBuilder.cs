/*
 * Reads a two-dimensional Bezier segment from XML: the base builder creates the object, then its
 * two end points and two control points are each read from the child node of the same name.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    using EldeVel.Model.Abstractions;

    internal sealed class BezierSpline2DBuilder : AbstractObjectBuilderTmpl<BezierSpline2D>
    {
        protected override BezierSpline2D BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, System.Xml.XmlNode node)
        {
            var obj = base.BuildObjectInternal(pBuilderArgs, node);

            obj.Point1 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Point1");

            obj.Point2 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Point2");

            obj.Control1 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Control1");

            obj.Control2 = GetChildNodeValue<System.Drawing.PointF>(pBuilderArgs, node, "Control2");

            return obj;
        }
        protected override BezierSpline2D CreateInstance()
        {
            return new BezierSpline2D();
        }

        /// <summary>
        /// Like CreateInstance, this returns a fresh default segment on each call, so an empty
        /// value is never shared between callers.
        /// </summary>
        protected override BezierSpline2D GetEmptyValue()
        {
            return new BezierSpline2D();
        }
    }
}
