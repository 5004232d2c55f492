using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	internal sealed class LineWeightPropertyValueBuilder : AbstractPropertyValueBuilder<LineWeightPropertyValue>
	{
		protected override LineWeightPropertyValue BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			LineWeightPropertyValue result = base.BuildObjectInternal(pBuilderArgs, node);
			result.Weight = (uint)GetChildNodeInt32Value(node, "Weight");
			return result;
		}
	}
}
