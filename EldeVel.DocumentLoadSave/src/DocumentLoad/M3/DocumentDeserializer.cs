/*
 * Loads an M3-format XML file and passes its root Document element to the M3 builders repository,
 * which produces the model Document. The builder args carry three things: the load's temp
 * directory, the map of corrected file paths, and whether the file is a gallery item.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EldeVel.DocumentLoadSave.DocumentLoad.M2;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using System.Xml;
using EldeVel.Model;
using EldeVel.DocumentLoadSave.XMLBuilder;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentLoad.M3
{
    /// <summary>
    /// Deserializes <see cref="Document"/> objects from XML format 
    /// that is compatible with the M3 format.
    /// </summary>
    public sealed class DocumentDeserializer
    {
        #region Implementation
        /// <summary>
        /// Deserializes document.
        /// </summary>
        internal static Document Deserialize(DocumentLoadArgs pLoadArgs, string pXMLFileName, Dictionary<string, string> pCorrectedFiles)
        {
            XmlDocument lDocument = new XmlDocument();
            // With a null resolver the parser does not fetch external resources such as DTDs or
            // external entities while loading.
            lDocument.XmlResolver = null;
            lDocument.Load(pXMLFileName);
            // The indexer returns the first child element named Document, or null when the root
            // element has another name.
            XmlElement lDocumentElement = lDocument["Document"];
            if (lDocumentElement == null)
            {
                throw new DocumentBuilderException(string.Format("Wrong XML file format: unable to find a tag '{0}'", "Document"));
            }
            
            DocumentBuilder.XML.M3.DocumentBuildersRepository lBuilders = DocumentBuilder.XML.M3.DocumentBuildersRepository.Instance;
            // A file counts as a gallery item only by its .gitem extension, compared
            // case-insensitively, so Item.GITEM also qualifies.
            bool lIsGalleryItem = string.Equals(Path.GetExtension(pLoadArgs.FileName), ".gitem", System.StringComparison.OrdinalIgnoreCase);
            // This constructor leaves Document, Page and Parent null and Simulate false, so BLOBs
            // are loaded in full.
            DocumentBuilderArgs lBuilderArgs = 
                new DocumentBuilderArgs(lBuilders, pLoadArgs.TempDir, lIsGalleryItem, pCorrectedFiles);

            // The builder is looked up by element name and its result is cast. A builder returning
            // another type throws InvalidCastException.
            return (Document)lBuilders.GetObjectBuilder("Document").BuildObject(lBuilderArgs, lDocumentElement);
        }
        #endregion
    }
}
