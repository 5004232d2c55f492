using System.Collections.Generic;
using System.Xml;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
	/// <summary>
	/// Reads the "Objects" list, which holds at most one AbstractLine.
	/// </summary>
	internal sealed class LineBuilder : ObjectWithPropertiesBuilderTmpl<Line>
	{
		protected override Line BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			Line result = base.BuildObjectInternal(pBuilderArgs, node);
			List<AbstractLine> objects = GetChildNodeValue<List<AbstractLine>>(pBuilderArgs, node, "Objects");
			if (objects.Count > 0)
				result.AbstractLine = objects[0];
			return result;
		}

		protected override Line CreateInstance()
		{
			return new Line();
		}

		protected override Line GetEmptyValue()
		{
			return new Line();
		}
	}
}
