/*
 * Reads a DocumentInfo from XML: the base builder creates the instance, then document version,
 * application version and original path are filled from child elements whose names keep m_n and
 * m_p prefixes that the model fields lack.
 */
using System.Xml;

using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;
using static EldeVel.Model.Document;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    internal sealed class DocumentInfoBuilder : BaseDefaultConstructorBuilder<DocumentInfo>
    {
        protected override DocumentInfo BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            DocumentInfo xResult = base.BuildObjectInternal(pBuilderArgs, node);

            xResult.m_DocumentVersion = GetChildNodeInt32Value(node, "m_nDocumentVersion");
            xResult.m_ApplicationVersion = GetChildNodeInt32Value(node, "m_nApplicationVersion");
            xResult.m_OriginalPath = GetChildNodeStringValue(node, "m_pOriginalPath");

            return xResult;
        }
    }
}
