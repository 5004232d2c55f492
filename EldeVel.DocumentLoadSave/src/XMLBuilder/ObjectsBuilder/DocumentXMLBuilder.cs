using System.Xml;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	/// <summary>
	/// Writes the document root: the namespace declarations, then the pages, attachments, info
	/// and texts under the names the M3 document builder reads.
	/// </summary>
	internal sealed class DocumentXMLBuilder : AbstractObjectXMLBuilderTmpl<Document>
	{
		public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, Document pObject)
		{
			pBuilderArgs.CurrSaveProgress = 0;
			XmlElement result = base.CreateElement(pBuilderArgs.GetLimitedBuilderArgs(1), pParent, pElementName, pObject);
			BuildAttribute(pBuilderArgs, result, m_XSD_NAMESPACE_DECL, m_XMLNS_NS, m_XSD_NS);
			BuildAttribute(pBuilderArgs, result, m_XSI_NAMESPACE_DECL, m_XMLNS_NS, m_XSI_NS);
			pBuilderArgs.CurrSaveProgress = 2;
			BuildElement(pBuilderArgs.GetLimitedBuilderArgs(90), result, DocumentConsts.Pages, pObject.Pages);
			pBuilderArgs.CurrSaveProgress = 90;
			BuildElement(pBuilderArgs.GetLimitedBuilderArgs(99), result, DocumentLoadSave.M3.DocumentConsts.Attachments, pObject.Attachments);
			pBuilderArgs.CurrSaveProgress = 99;
			BuildElement(pBuilderArgs, result, DocumentLoadSave.M3.DocumentConsts.DocumentInfo, pObject.Info);
			BuildElement(pBuilderArgs, result, DocumentLoadSave.M3.DocumentConsts.Author, pObject.Author);
			BuildElement(pBuilderArgs, result, DocumentLoadSave.M3.DocumentConsts.Comments, pObject.Comments);
			BuildElement(pBuilderArgs, result, DocumentLoadSave.M3.DocumentConsts.Title, pObject.Title);
			pBuilderArgs.CurrSaveProgress = 100;
			return result;
		}
	}
}
