using System.Collections.Generic;
using System.Xml;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	/// <summary>
	/// Writes each property as an AbstractProperty item holding its Type and its typed Value.
	/// Values that have no element of their own are left out.
	/// </summary>
	internal sealed class AbstractPropertySetXMLBuilder : BaseXMLBuilderTmpl<AbstractPropertySet>
	{
		public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, AbstractPropertySet pObject)
		{
			XmlElement result = base.CreateElement(pBuilderArgs, pParent, pElementName, pObject);
			XmlElement properties = BuildElement(pBuilderArgs, result, "Properties");
			foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> property in pObject)
			{
				string valueType = DocumentLoadSave.M3.ModelTypes.Instance.GetXMLElementName(property.Value.GetType());
				if (valueType == ModelTypes.NonSerializablePropertyValue)
					continue;
				XmlElement item = BuildElement(pBuilderArgs, properties, m_ANYTYPE_NODE);
				BuildTypeAttribute(pBuilderArgs, item, ModelTypes.AbstractProperty);
				BuildElement(pBuilderArgs, item, "Type", property.Key);
				XmlElement value = BuildElement(pBuilderArgs, item, "Value", property.Value);
				BuildTypeAttribute(pBuilderArgs, value, valueType);
			}
			return result;
		}
	}
}
