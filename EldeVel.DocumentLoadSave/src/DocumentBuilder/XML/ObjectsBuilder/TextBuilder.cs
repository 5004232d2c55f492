using System.Collections.Generic;
using System.Xml;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	/// <summary>
	/// Reads the "Objects" list, which holds at most one AbstractTextualObject.
	/// </summary>
	internal sealed class TextBuilder : ObjectWithPropertiesBuilderTmpl<Text>
	{
		protected override Text BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			Text result = base.BuildObjectInternal(pBuilderArgs, node);
			List<AbstractTextualObject> objects = GetChildNodeValue<List<AbstractTextualObject>>(pBuilderArgs, node, "Objects");
			if (objects.Count > 0)
				result.AbstractTextualObject = objects[0];
			return result;
		}

		protected override Text CreateInstance()
		{
			return new Text();
		}

		protected override Text GetEmptyValue()
		{
			return new Text();
		}
	}
}
