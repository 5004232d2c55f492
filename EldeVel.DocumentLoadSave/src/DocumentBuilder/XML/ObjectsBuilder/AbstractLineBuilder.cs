/*
 * Builds a line shape from XML: the base template fills the common object fields, then both end
 * points are read as PointF values from Point1 and Point2.
 */
using System.Drawing;
using System.Xml;

using EldeVel.Model.Abstractions;


namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class AbstractLineBuilder : AbstractObjectBuilderTmpl<AbstractLine>
    {
        #region Overrides of AbstractObjectBuilderTmpl<AbstractLine>

        protected override AbstractLine BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var line = base.BuildObjectInternal(pBuilderArgs, node);
            line.Point1 = GetChildNodeValue<PointF>(pBuilderArgs, node, "Point1");
            line.Point2 = GetChildNodeValue<PointF>(pBuilderArgs, node, "Point2");
            return line;
        }

        #region Overrides of BaseObjectBuilderTmpl<AbstractLine>

        /// <summary>
        /// Both factory methods return a fresh AbstractLine on each call, so no two builds share
        /// one instance.
        /// </summary>
        protected override AbstractLine CreateInstance()
        {
            return new AbstractLine();
        }

        protected override AbstractLine GetEmptyValue()
        {
            return new AbstractLine();
        }
        #endregion

        #endregion
    }
}
