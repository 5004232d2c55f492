using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	internal sealed class FontItalicPropertyValueBuilder : AbstractPropertyValueBuilder<FontItalicPropertyValue>
	{
		protected override FontItalicPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			FontItalicPropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
			result.Italic = GetChildNodeBooleanValue(node, "Italic");
			return result;
		}
	}
}
