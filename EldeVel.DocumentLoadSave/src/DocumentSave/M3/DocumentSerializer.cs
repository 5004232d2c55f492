/*
 * Serializes a whole document to XML: the repository's "Document" builder writes the root element
 * into a fresh XmlDocument, and the result is saved to the given stream. The ZipWriter and save
 * args travel inside an XMLBuilderArgs so nested builders can reach them. A null Document is
 * rejected before anything is written.
 */
using DotZLib;
using EldeVel.DocumentLoadSave.XMLBuilder;
using System;
using System.IO;
using System.Xml;

namespace EldeVel.DocumentLoadSave.DocumentSave.M3 {
	internal sealed class DocumentSerializer {

		internal static void Serialize (ZipWriter pZipWriter, Stream pXmlFileStream, DocumentSaveArgs pSaveArgs)
		{
			if (null == pSaveArgs.Document)
				throw new ArgumentNullException ("pSaveArgs", "pSaveArgs.Document can not be null");

			XmlDocument documentXmlDoc = new XmlDocument ();
			IXMLBuilder documentBuilder = XMLBuilder.M3.XMLBuildersRepository.Instance.GetXMLBuilder ("Document");
			XMLBuilderArgs builderArgs = new XMLBuilderArgs (XMLBuilder.M3.XMLBuildersRepository.Instance, pZipWriter, pSaveArgs, 5, 90);

			documentBuilder.CreateElement (builderArgs, documentXmlDoc, "Document", pSaveArgs.Document);
			documentXmlDoc.Save (pXmlFileStream);
		}
	}
}
