/*
 * Writes an attachment as an XML element: the base BLOB element comes first, then AttachmentType,
 * DisplayName, Name and Path children. Embedded attachments also get two file-name children. The
 * caller's progress advances in fixed marks, and each step gets limited args ending one below the
 * next mark.
 */
using EldeVel.Model;
using EldeVel.Utility;
using System.IO;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
	internal sealed class AttachmentXMLBuilder: AbstractBLOBObjectXMLBuilderTmpl<Attachment> {

		protected override XmlElement CreateElement (XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, Attachment pObject, string pTmpFileName, string pOrigFileName)
		{
			pBuilderArgs.CurrSaveProgress = 0;

			// Steps are weighted unevenly: Name gets 30 to 54, while the others get about ten
			// points each.
			XMLBuilderArgs currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(9);
			XmlElement rootElement = base.CreateElement (currBuilderArgs, pParent, pElementName, pObject, pTmpFileName, pOrigFileName);

			pBuilderArgs.CurrSaveProgress = 10;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(19);
			BuildElement (currBuilderArgs, rootElement, "AttachmentType", pObject.AttachmentType);

			pBuilderArgs.CurrSaveProgress = 20;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(29);
			BuildElement (currBuilderArgs, rootElement, "DisplayName", pObject.DisplayName);

			pBuilderArgs.CurrSaveProgress = 30;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(54);
			BuildElement (currBuilderArgs, rootElement, "Name", pObject.Name);

			pBuilderArgs.CurrSaveProgress = 55;

			currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(69);
			BuildElement (currBuilderArgs, rootElement, "Path", pObject.Path);

			pBuilderArgs.CurrSaveProgress = 70;

			// PathForXML receives the temporary file name and PathForXMLTemporary the original
			// one. Attachments that are not embedded skip both children, and progress jumps from
			// 70 to 100.
			if (pObject.AttachmentType == EldeVel.Utility.AttachmentType.Embedded) {
				currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(84);
				BuildElement (currBuilderArgs, rootElement, "PathForXML", pTmpFileName);

				pBuilderArgs.CurrSaveProgress = 85;

				currBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
				BuildElement (currBuilderArgs, rootElement, "PathForXMLTemporary", pOrigFileName);
			}

			pBuilderArgs.CurrSaveProgress = 100;

			return rootElement;
		}
	}
}
