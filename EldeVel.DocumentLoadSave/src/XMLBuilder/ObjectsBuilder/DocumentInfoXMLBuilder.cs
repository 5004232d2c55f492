using System.Xml;
using EldeVel.DocumentLoadSave.M3;
using static EldeVel.Model.Document;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal sealed class DocumentInfoXMLBuilder : BaseXMLBuilderTmpl<DocumentInfo>
	{
		public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, DocumentInfo pObject)
		{
			XmlElement result = base.CreateElement(pBuilderArgs, pParent, pElementName, pObject);
			BuildElement(pBuilderArgs, result, DocumentInfoConsts.DocumentVersion, pObject.m_DocumentVersion);
			BuildElement(pBuilderArgs, result, DocumentInfoConsts.ApplicationVersion, pObject.m_ApplicationVersion);
			BuildElement(pBuilderArgs, result, DocumentInfoConsts.OriginalPath, pObject.m_OriginalPath);
			return result;
		}
	}
}
