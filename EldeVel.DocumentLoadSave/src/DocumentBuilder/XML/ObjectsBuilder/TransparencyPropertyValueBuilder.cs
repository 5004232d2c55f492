using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	internal sealed class TransparencyPropertyValueBuilder : AbstractPropertyValueBuilder<TransparencyPropertyValue>
	{
		protected override TransparencyPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			TransparencyPropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
			result.Transparency = GetChildNodeSingleValue(node, "Transparency");
			return result;
		}
	}
}
