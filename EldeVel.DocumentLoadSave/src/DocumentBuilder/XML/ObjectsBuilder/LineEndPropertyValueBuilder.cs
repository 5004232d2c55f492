/*
 * Builds a line end property value: the base builder fills the common property fields, then the
 * End child is parsed as a LineEndPropertyValues enum value.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder {
	internal sealed class LineEndPropertyValueBuilder: AbstractPropertyValueBuilder<LineEndPropertyValue> {

		protected override LineEndPropertyValue BuildObjectInternal (DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			LineEndPropertyValue result = base.BuildObjectInternal (pBuilderArgs, node);
			result.End = GetChildNodeEnumValue<EldeVel.Utility.LineEndPropertyValues> (node, "End");
			return result;
		}
	}
}
