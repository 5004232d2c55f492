using System;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using System.Xml;
using System.IO;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.ObjectsBuilder
{
    #region class AttachmentXMLBuilder

    /// <summary>
    /// XML Builder for <see cref="Attachment"/> clipboard object.
    /// </summary>
    internal sealed class AttachmentXMLBuilder : AbstractBLOBObjectXMLBuilderTmpl<Attachment>
    {
        /// <summary>
        /// Creates an XmlElement from specified object using
        /// specified args.
        /// </summary>
        /// <param name="pBuilderArgs"> XML Builder arguments. </param>
        /// <param name="pParent"> Parent xml node. </param>
        /// <param name="pElementName"> Name to use for creating xml element. </param>
        /// <param name="pObject"> Object to serialize. </param>
        /// <returns> Created XmlElement. </returns>
        public override XmlElement CreateElement(
            XMLBuilderArgs pBuilderArgs,
            XmlNode pParent,
            string pElementName,
            Attachment pObject)
        {
            // parse the base class
            pBuilderArgs.CurrSaveProgress = 0;
            // The base class is given the 0 to 9 slice of this builder's progress range; each
            // later field gets the next ten-point slice.
            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(9);
            XmlElement attachmentNode = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            // parse the "AttachmentType"
            pBuilderArgs.CurrSaveProgress = 10;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(19);
            this.BuildElement(builderArgs, attachmentNode, "AttachmentType", pObject.AttachmentType);

            // parse the "DisplayName"
            pBuilderArgs.CurrSaveProgress = 20;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(29);
            this.BuildElement(builderArgs, attachmentNode, "DisplayName", pObject.DisplayName);

            // parse the "Name"
            pBuilderArgs.CurrSaveProgress = 30;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(39);
            this.BuildElement(builderArgs, attachmentNode, "Name", pObject.Name);

            // parse the "Path"
            pBuilderArgs.CurrSaveProgress = 40;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            this.BuildElement(builderArgs, attachmentNode, "Path", pObject.Path);

            // handle file attachments
            pBuilderArgs.CurrSaveProgress = 50;
            // Only file attachments carry file name elements; other types stop after "Path" and
            // jump straight to 100.
            if (pObject.AttachmentType == AttachmentType.File)
            {
                // parse the "PathForXML"
                string fileName = Path.GetFileName(pObject.Source.GetBLOBName());

                // Both "PathForXML" and "PathForXMLTemporary" hold only the file name part of the
                // BLOB name, with no directory.
                builderArgs = pBuilderArgs.GetLimitedBuilderArgs(59);
                this.BuildElement(builderArgs, attachmentNode, "PathForXML", fileName);

                // parse the "PathForXMLTemporary"
                pBuilderArgs.CurrSaveProgress = 60;
                builderArgs = pBuilderArgs.GetLimitedBuilderArgs(79);
                this.BuildElement(builderArgs, attachmentNode, "PathForXMLTemporary", fileName);

                // parse the "FullFileName"
                pBuilderArgs.CurrSaveProgress = 80;
                // "FullFileName" is written only when the BLOB stream is a FileStream; for any
                // other stream type the element is left out.
                FileStream fileStream = pObject.Source.GetBLOBStream() as FileStream;
                if (fileStream != null)
                {
                    builderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
                    this.BuildElement(builderArgs, attachmentNode, "FullFileName", fileStream.Name);
                }
            }

            // done
            pBuilderArgs.CurrSaveProgress = 100;
            // Progress is forced to 100 on every path, so callers see completion even when the
            // file branch was skipped.
            return attachmentNode;
        }
    }

    #endregion class AttachmentXMLBuilder
}
