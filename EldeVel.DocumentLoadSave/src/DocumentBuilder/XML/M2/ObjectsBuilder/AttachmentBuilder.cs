/*
 * Rebuilds an attachment from its XML node: common properties come from the base builder, then
 * type, names and optional path. For embedded attachments, the stored file named by PathForXML is
 * looked up in the corrected-file map. It may be moved to the name given in PathForXMLTemporary,
 * but only if that name resolves inside the same directory. A BLOB source is then attached for the
 * resulting path.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    using System;
    using System.IO;
    using System.Xml;
    using EldeVel.Model;
    using EldeVel.Model.Abstractions;
    using EldeVel.Utility;

    internal sealed class AttachmentBuilder : AbstractBLOBObjectBuilderTmpl<Attachment>
    {
        #region Overrides of AbstractChildObjectsBuilderTmpl<Attachment>

        protected override Attachment BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var aAttachment = base.BuildObjectInternal(pBuilderArgs, node);
            aAttachment.AttachmentType = GetChildNodeEnumValue<AttachmentType>(node, "AttachmentType");
            aAttachment.Name = GetChildNodeStringValue(node, "Name");
            aAttachment.DisplayName = GetChildNodeStringValue(node, "DisplayName");

            XmlNode aNode;
            // Path is optional; when the child node is absent, the attachment keeps the value it
            // got from the base builder.
            if (TryGetChildNode(node, "Path", out aNode))
            {
                aAttachment.Path = GetNodeStringValue(aNode);
            }

            // Only embedded attachments carry their own data file; other types get no Source here.
            if (aAttachment.AttachmentType == AttachmentType.Embedded)
            {                
                var aPathForXML = GetChildNodeStringValue(node, "PathForXML");

                // PathForXML is the key into pBuilderArgs.CorrectedFiles, which yields the file's
                // actual location for this load.
                var aCorrectedPathForXML = pBuilderArgs.CorrectedFiles[aPathForXML];

                string aCorrectedPathExternal;

                XmlNode aNodeTemporary;

                if (TryGetChildNode(node, "PathForXMLTemporary", out aNodeTemporary))
                {
                    var aPathForXMLTemporary = GetNodeStringValue(aNodeTemporary);

                    var aDirectory = Path.GetDirectoryName(aCorrectedPathForXML);

                    // The temporary name is joined to the stored file's directory with a
                    // backslash, so it is taken as relative to that directory.
                    aCorrectedPathExternal = DocumentLoadSave.Utility.CorrectFileName(aDirectory + @"\" + aPathForXMLTemporary);

                    // Guards against names such as "..\x.bin" or rooted paths that would land
                    // outside the directory. For directory "C:\docs", "..\x.bin" resolves to
                    // "C:\x.bin", fails the check, and the file stays where it is.
                    if (IsInsideDirectory(aDirectory, aCorrectedPathExternal))
                    {
                        MoveIfNotExist(aCorrectedPathForXML, aCorrectedPathExternal);
                    }
                    else
                    {
                        aCorrectedPathExternal = aCorrectedPathForXML;
                    }
                }
                else
                {
                    aCorrectedPathExternal = aCorrectedPathForXML;
                }

                // aCorrectedPathExternal is either the moved-to location or the original corrected
                // path, so the source always names the path chosen above.
                var aBlobSource = BLOBSourceManager.GetBlobSource(aCorrectedPathExternal, false);
                aAttachment.Source = aBlobSource;
                aBlobSource.GetBLOBStream();
            }

            return aAttachment;
        }

        /// <summary>
        /// Resolves both paths with Path.GetFullPath, so ".." segments are applied before the
        /// prefix test. An empty directory means the current directory.
        /// </summary>
        private static bool IsInsideDirectory(string pDirectory, string pFileName)
        {
            // Trailing separators are trimmed and exactly one is appended, so "C:\docs" and
            // "C:\docs\" both become "C:\docs\". This also stops "C:\docsX\a" from matching
            // "C:\docs".
            var aBase = Path.GetFullPath(string.IsNullOrEmpty(pDirectory) ? "." : pDirectory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var aFull = Path.GetFullPath(pFileName);
            return aFull.StartsWith(aBase, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Overrides of AbstractObjectBuilder<Attachment>

        protected override Attachment CreateInstance()
        {
            return new Attachment();
        }

        protected override Attachment GetEmptyValue()
        {
            return new Attachment();
        }

        #endregion
    }
}
