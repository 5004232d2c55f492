using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	internal sealed class FontAlignmentPropertyValueBuilder : AbstractPropertyValueBuilder<FontAlignmentPropertyValue>
	{
		protected override FontAlignmentPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			FontAlignmentPropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
			result.Align = GetChildNodeEnumValue<FontAlignmentPropertyValues>(node, "Align");
			return result;
		}
	}
}
