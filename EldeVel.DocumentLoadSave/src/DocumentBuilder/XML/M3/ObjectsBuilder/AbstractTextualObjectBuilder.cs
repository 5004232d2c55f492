/*
 * Extends the shared textual-object builder by reading an optional Text child as the RTF text;
 * when that child is absent, RTFText keeps the value the base builder set.
 */
using EldeVel.Model.Abstractions;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder {
	internal sealed class AbstractTextualObjectBuilder: XML.ObjectsBuilder.AbstractTextualObjectBuilder {

		protected override AbstractTextualObject BuildObjectInternal (DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			AbstractTextualObject result = base.BuildObjectInternal (pBuilderArgs, node);

			XmlNode textNode;
			if (TryGetChildNode (node, "Text", out textNode)) {
				result.RTFText = GetNodeStringValue (textNode);
			}

			return result;
		}
	}
}
