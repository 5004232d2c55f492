using System;
using System.IO;
using System.Xml;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2;
using System.Collections.Generic;

namespace EldeVel.DocumentLoadSave.DocumentLoad.M2
{
    #region class DocumentDeserializer

    /// <summary>
    /// Document deserializer to be used in DocumentLoader class.
    /// </summary>
    internal sealed class DocumentDeserializer
    {
        /// <summary>
        /// Deserializes document from specified file name.
        /// </summary>
        /// <param name="pLoadArgs"> Arguments to use for loading. </param>
        /// <param name="pXMLFileName"> Xml or GItem file name. </param>
        /// <param name="pCorrectedFiles"> Collection of replaced attachments. </param>
        /// <returns> Document object. </returns>
        public static Document Deserialize(DocumentLoadArgs pLoadArgs, string pXMLFileName, Dictionary<string, string> pCorrectedFiles)
        {
            // load xml document
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document load does not fetch external entities or DTDs named
            // in the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(pXMLFileName);

            // get Document node first
            XmlElement documentNode = xmlDoc["Document"];
            // A root element other than "Document" is rejected here, before any builder runs.
            if (documentNode == null)
                throw new DocumentBuilderException(
                    string.Format(
                        "Wrong XML file format: unable to find a tag '{0}'",
                        "Document"
                    )
                );
            var buildersRepository = EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.DocumentBuildersRepository.Instance;
            // The ".gitem" test uses the name from the load args, not pXMLFileName, and ignores
            // case.
            bool isGItem = String.Equals(Path.GetExtension(pLoadArgs.FileName), @".gitem", StringComparison.OrdinalIgnoreCase);
            DocumentBuilderArgs builderArgs = new DocumentBuilderArgs(buildersRepository, pLoadArgs.TempDir, isGItem, pCorrectedFiles);

            // deserialize Document
            IDocumentBuilder documentBuilder = buildersRepository.GetObjectBuilder("Document");
            // The cast throws InvalidCastException if the "Document" builder returns some other
            // type.
            Document loadedDoc = (Document)documentBuilder.BuildObject(builderArgs, documentNode);

            // return document
            return loadedDoc;
        }
    }

    #endregion class DocumentDeserializer
}
