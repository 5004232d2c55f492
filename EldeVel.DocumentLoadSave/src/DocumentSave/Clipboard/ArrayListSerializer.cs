using System;
using System.IO;
using System.Xml;
using EldeVel.Model;
using EldeVel.Model.Property;
using EldeVel.Model.Abstractions;
using EldeVel.DocumentLoadSave.XMLBuilder;
using EldeVel.DocumentLoadSave.XMLBuilder.Clipboard;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.DocumentSave;

namespace EldeVel.DocumentLoadSave.DocumentSave.Clipboard
{
    #region class ArrayListSerializer

    /// <summary>
    /// Object used to serialize array list object.
    /// </summary>
    public sealed class ArrayListSerializer
    {
        /// <summary>
        /// Serializes the given list of <see cref="ObjectWithProperties"/> objects into the Stream in the XML format.
        /// Only use this function when there is a list of objects to serialize.
        /// </summary>
        /// <param name="pTempDir">Path to temporary safe folder where documents and its attachements will be saved temporarily.</param>
        /// <param name="pXmlFileStream">FileStream object to serialize to.</param>
        /// <param name="pObject">List of ObjectWithProperties objects to serialize.</param>
        public static void Serialize(string pTempDir, Stream pXmlFileStream, List<ObjectWithProperties> pObject)
        {
            // A null list is rejected; an empty list still writes an empty "ArrayOfAnyType" root.
            if (pObject == null)
                throw new ArgumentNullException("pObject", "Can not be a null value.");

            // create ArrayList wrapper
            Wrapper listOfObj = new Wrapper(pObject);

            // create xml document
            XmlDocument xmlDocument = new XmlDocument();
            // The clipboard repository is used, so its builders, not the document builders, write
            // the objects.
            IXMLBuilder xmlBuilder = EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.XMLBuildersRepository.Instance.GetXMLBuilder("ArrayOfAnyType");
            DocumentSaveArgs saveArgs = new DocumentSaveArgs(null, null, false, pTempDir);
            XMLBuilderArgs builderArgs = new XMLBuilderArgs(EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.XMLBuildersRepository.Instance, null, saveArgs);

            // serialize
            xmlBuilder.CreateElement(
                builderArgs,
                xmlDocument,
                "ArrayOfAnyType",
                listOfObj
            );

            // save it inside temporary file
            xmlDocument.Save(pXmlFileStream);
        }
    }

    #endregion
}
