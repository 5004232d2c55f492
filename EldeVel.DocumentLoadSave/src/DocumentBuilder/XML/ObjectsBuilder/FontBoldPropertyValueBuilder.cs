/*
 * Builds a bold font property value: the base builder fills the common property fields, then the
 * Bold child node is read as a boolean into the result.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder {
	internal sealed class FontBoldPropertyValueBuilder: AbstractPropertyValueBuilder<FontBoldPropertyValue> {

		protected override FontBoldPropertyValue BuildObjectInternal (DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			FontBoldPropertyValue result = base.BuildObjectInternal (pBuilderArgs, node);
			result.Bold =  GetChildNodeBooleanValue (node, "Bold");
			return result;
		}
	}
}
