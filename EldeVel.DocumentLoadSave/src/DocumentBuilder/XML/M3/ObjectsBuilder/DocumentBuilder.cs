/*
 * Extends the shared document builder for the M3 layout: after the base builds the document, its
 * info block and the optional Author, Comments and Title strings are read, and the saved
 * attachment list is appended.
 */
using System.Collections.Generic;
using System.Xml;
using EldeVel.DocumentLoadSave.Exceptions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal sealed class DocumentBuilder : XML.ObjectsBuilder.DocumentBuilder
    {
        #region Overrides of BaseContainerObjectBuilder<Document>

        protected override Model.Document BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var doc = base.BuildObjectInternal(pBuilderArgs, node);
            // Only the info block is read with args derived from the built document; the other
            // values use the incoming args.
            var newArgs = pBuilderArgs.GetNewArgs(doc);
            
            doc.Info = GetChildNodeValue<Model.Document.DocumentInfo>(newArgs, node, "m_pDocumentInfo");
            // A missing text node leaves that property as the base builder left it.
            if(TryGetChildNode(node, "Author", out XmlNode tmpNode))
            {
                doc.Author = GetNodeStringValue(tmpNode);
            }
            if(TryGetChildNode(node, "Comments", out tmpNode))
            {
                doc.Comments = GetNodeStringValue(tmpNode);
            }
            if(TryGetChildNode(node, "Title", out tmpNode))
            {
                doc.Title = GetNodeStringValue(tmpNode);
            }
            return doc;
        }

        protected override void BuildAttachments(DocumentBuilderArgs pBuilderArgs, XmlNode node, Model.Document doc)
        {
            // AddRange appends, keeping any attachments already on the document.
            doc.Attachments.AddRange(GetChildNodeValue<List<Model.Attachment>>(pBuilderArgs, node, "Attachments"));
        }
        #endregion
    }
}
