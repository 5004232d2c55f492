/*
 * Gives marker-like drawn objects one builder: the base reads their properties, then the point
 * list is read from the child named Objects. The FancyPen and Pen builders add nothing beyond
 * choosing the type argument.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal abstract class BaseMarkerBuilder<T> : ObjectWithPropertiesBuilderTmpl<T> where T : BaseMarker, new()
    {
        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var marker = base.BuildObjectInternal(pBuilderArgs, node);
            marker.Points = GetChildNodeValue<List<PointF>>(pBuilderArgs, node, "Objects");
            return marker;
        }

        #region Overrides of ObjectWithPropertiesBuilderTmpl<T>

        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
        #endregion
    }
    internal sealed class FancyPenBuilder : BaseMarkerBuilder<FancyPen>
	{
	}

	/// <summary>
	/// Model.Drawn.Pen is qualified because System.Drawing, also imported, has its own Pen type.
	/// </summary>
	internal sealed class PenBuilder : BaseMarkerBuilder<Model.Drawn.Pen>
	{
	}
}
