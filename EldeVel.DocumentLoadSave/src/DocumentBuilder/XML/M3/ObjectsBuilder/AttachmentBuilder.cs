/*
 * Rebuilds an Attachment from its XML node: the base template reads the BLOB part, then the type,
 * names and an optional path come from child elements. For Embedded attachments, the temporary
 * file extracted for it is found through CorrectedFiles. When the stored name stays inside the
 * temporary folder, that file is moved to the stored name together with its .tmb and .md5
 * sidecars. The file is then wrapped as the BLOB source together with its thumbnail and hash.
 */
using System;
using System.IO;
using System.Xml;

using EldeVel.Model;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M3.ObjectsBuilder
{
    /// <summary>
    /// Rebuilds an Attachment from XML; for stored (Embedded) attachments it also moves the extracted temporary
    /// file to its stored name and attaches it as the BLOB source.
    /// </summary>
    internal sealed class AttachmentBuilder : AbstractBLOBObjectBuilderTmpl<Attachment>
    {
        protected override Attachment BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode pNode, string pBlobObjectHash)
        {
            Attachment xResult = base.BuildObjectInternal(pBuilderArgs, pNode, pBlobObjectHash);
            xResult.AttachmentType = GetChildNodeEnumValue<AttachmentType>(pNode, "AttachmentType");
            xResult.Name = GetChildNodeStringValue(pNode, "Name");
            xResult.DisplayName = GetChildNodeStringValue(pNode, "DisplayName");
            XmlNode xPathNode;
            // Path is optional; when the element is absent the property keeps whatever value the
            // base build left in it.
            if (TryGetChildNode(pNode, "Path", out xPathNode))
                xResult.Path = GetNodeStringValue(xPathNode);

            //создать фал прицреплении и присвоить его в качестве источника для xResult.BLOB
            if (xResult.AttachmentType == AttachmentType.Embedded)
            {
                string xCorrectFileName = GetChildNodeStringValue(pNode, "PathForXMLTemporary");
                string xSourceFile = GetChildNodeStringValue(pNode, "PathForXML");
                string xTargetFile;
                // Maps the path recorded in the XML to the temporary file extracted for it; the
                // lookup needs an entry for that key.
                string xTemporaryFile = pBuilderArgs.CorrectedFiles[xSourceFile];
                // With no stored name the temporary file is used where it lies and nothing is
                // moved.
                if (string.IsNullOrEmpty(xCorrectFileName))
                    xTargetFile = xTemporaryFile;
                else
                {
                    string xTemporaryFolder = Path.GetDirectoryName(xTemporaryFile);
                    xTargetFile = Utility.CorrectFileName(xTemporaryFolder + @"\" + xCorrectFileName);
                    // A stored name that resolves outside the temporary folder is not used:
                    // nothing is moved and the temporary file stays the target.
                    if (IsInsideFolder(xTemporaryFolder, xTargetFile))
                    {
                        MoveIfNotExist(xTemporaryFile, xTargetFile);
                        // The sidecars move with the main file so the thumbnail and hash reads
                        // below find them under the target name.
                        MoveIfNotExist(xTemporaryFile + ".tmb", xTargetFile + ".tmb");
                        MoveIfNotExist(xTemporaryFile + ".md5", xTargetFile + ".md5");
                    }
                    else
                        xTargetFile = xTemporaryFile;
                }

                MemoryStream xDXScreenShot = GetDXScreenShotStream(xTargetFile + ".tmb");
                string xCalculatedHash = null;
                string xFileHash = xTargetFile + ".md5";
                if (File.Exists(xFileHash))
                    xCalculatedHash = File.ReadAllText(xFileHash, System.Text.Encoding.ASCII);
                // A missing or empty .md5 file falls back to the hash passed in by the caller.
                if (string.IsNullOrEmpty(xCalculatedHash))
                    xCalculatedHash = pBlobObjectHash;

                BGPageSource xSource = BLOBSourceManager.GetBlobSource(xTargetFile, xCalculatedHash, xDXScreenShot, false);
                xResult.Source = xSource;
                xSource.GetBLOBStream();//требуется досрочно вытащить объект из файла (из-за возможного destination == source)
                // The thumbnail stream is disposed only after the BLOB source has been built from
                // it; the null check covers a missing stream.
                if (xDXScreenShot != null)
                    xDXScreenShot.Dispose();
            }

            return xResult;
        }

        private static bool IsInsideFolder(string pFolder, string pFile)
        {
            // An empty folder means the current directory; trailing separators are trimmed and
            // exactly one is appended, so for folder C:\tmp the file C:\tmp2\a.txt fails the
            // prefix C:\tmp\.
            string xFolder = Path.GetFullPath(string.IsNullOrEmpty(pFolder) ? "." : pFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(pFile).StartsWith(xFolder, StringComparison.OrdinalIgnoreCase);
        }

        protected override Attachment CreateInstance()
        {
            return new Attachment();
        }

        protected override Attachment GetEmptyValue()
        {
            return new Attachment();
        }
    }
}
