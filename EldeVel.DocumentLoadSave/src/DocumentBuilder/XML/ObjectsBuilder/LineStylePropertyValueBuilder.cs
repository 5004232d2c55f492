using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	internal sealed class LineStylePropertyValueBuilder : AbstractPropertyValueBuilder<LineStylePropertyValue>
	{
		protected override LineStylePropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			LineStylePropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
			result.Style = GetChildNodeEnumValue<LineStylePropertyValues>(node, "Style");
			return result;
		}
	}
}
