using System.Collections.Generic;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
	/// <summary>
	/// Reads the M2 document: the attachments, the pages, then the optional texts under their
	/// M2 element names.
	/// </summary>
	internal sealed class DocumentBuilder : XML.ObjectsBuilder.DocumentBuilder
	{
		protected override Model.Document BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
		{
			var doc = base.BuildObjectInternal(pBuilderArgs, node);
			XmlNode tmpNode;
			if (TryGetChildNode(node, DocumentLoadSave.M2.DocumentConsts.Author, out tmpNode))
				doc.Author = GetNodeStringValue(tmpNode);
			if (TryGetChildNode(node, DocumentLoadSave.M2.DocumentConsts.Comments, out tmpNode))
				doc.Comments = GetNodeStringValue(tmpNode);
			if (TryGetChildNode(node, DocumentLoadSave.M2.DocumentConsts.Title, out tmpNode))
				doc.Title = GetNodeStringValue(tmpNode);
			return doc;
		}

		protected override void BuildAttachments(DocumentBuilderArgs pBuilderArgs, XmlNode node, Model.Document doc)
		{
			XmlNode tmpNode;
			if (TryGetChildNode(node, DocumentLoadSave.M2.DocumentConsts.Attachments, out tmpNode))
				doc.Attachments.AddRange(GetNodeValue<List<Model.Attachment>>(pBuilderArgs, tmpNode));
		}
	}
}
