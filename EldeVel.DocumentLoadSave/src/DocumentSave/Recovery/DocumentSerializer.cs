/*
 * Saves a document as XML to a stream. The Document builder from the M3 repository creates the
 * root element in a new XmlDocument, which is then written out.
 */
using System;
using System.IO;
using DotZLib;
using EldeVel.DocumentLoadSave.XMLBuilder;

namespace EldeVel.DocumentLoadSave.DocumentSave.Recovery
{
    internal sealed class DocumentSerializer
    {
        internal static void Serialize(ZipWriter pZipWriter, Stream pXmlFileStream, DocumentSaveArgs pSaveArgs)
        {
            // A missing document is rejected before any XML is built.
            if (pSaveArgs.Document == null)
            {
                throw new ArgumentNullException("pSaveArgs", "pSaveArgs.Document can not be null");
            }

            var builder = XMLBuilder.M3.XMLBuildersRepository.Instance;
            var xmlDocument = new System.Xml.XmlDocument();
            // The range 5 to 90 maps this save's local 0–100 progress onto that part of the
            // overall progress in the save args.
            var args = new XMLBuilderArgs(builder, pZipWriter, pSaveArgs, 5M, 90M);
            var xmlBuilder = builder.GetXMLBuilder("Document");
            xmlBuilder.CreateElement(args, xmlDocument, "Document", pSaveArgs.Document);
            xmlDocument.Save(pXmlFileStream);
        }
    }
}
