/*
 * Rebuilds a page from saved XML. A leading ImageObject flagged IsBackground is removed from
 * Objects before the base container builder runs, so it never becomes an ordinary page object. The
 * background comes from the newer BackgroundImage_v4_3 block or else from a file named by the
 * older BackgroundImage node. A saved preview path keeps ShowSavedPreview on, and the matching
 * file in the temp data folder is deleted.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;

using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class PageBuilder : BaseContainerObjectBuilder<Page>
    {
        /// <summary>
        /// The flag is turned on for every page here; BuildObjectInternal turns it off again when
        /// no preview path is saved.
        /// </summary>
        protected override DocumentBuilderArgs CorrectBuilderArgs(DocumentBuilderArgs pBuilderArgs, Page pObject)
        {
            pObject.ShowSavedPreview = true;
            return pBuilderArgs.GetNewArgs(pObject, pObject);
        }

        protected override Page BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            var objNode = node["Objects"];
            if(objNode == null)
            {
                throw new DocumentBuilderException("Unable to find 'Objects' node");
            }
            // Only the first child is checked, and removing it also changes the XML passed in.
            var firstChildNode = objNode.FirstChild;
            if(firstChildNode != null && IsAnyTypeNode(firstChildNode, typeof(ImageObject).Name))
            {
                var isBackgroundNode = HasChildNode(firstChildNode, "IsBackground");
                if(isBackgroundNode)
                {
                    objNode.RemoveChild(firstChildNode);
                }
            }
            // Must run after the removal above so the background object is not built as a page
            // child.
            var page = base.BuildObjectInternal(pBuilderArgs, node);
            page.Caption = GetChildNodeStringValue(node, "Caption");
            string previewPath = null;
            if(TryGetChildNode(node, "m_pPreviewPath", out var tmpNode))
            {
                previewPath = GetNodeStringValue(tmpNode);
            }

            if(TryGetChildNode(node, "BackgroundImage_v4_3", out tmpNode))
            {
                BuildBackgroundImage(pBuilderArgs, tmpNode, page);
            }
            else if(TryGetChildNode(node, "BackgroundImage", out tmpNode))
            {
                var bgFileName = GetNodeStringValue(tmpNode);
                // TempDir is joined without a separator, so it must end with one: TempDir
                // "C:\tmp\" and name "bg.png" give "C:\tmp\data\bg.png".
                string file = string.Format("{0}data\\{1}", pBuilderArgs.TempDir, bgFileName);

                using (var fileStream = File.OpenRead(file))
                {
                    var mems = new MemoryStream();
                    byte[] buffer = new byte[Constants.MAX_FILE_BUFFER_SIZE];
                    // Reads in MAX_FILE_BUFFER_SIZE chunks until Read returns 0 at end of file.
                    int res = fileStream.Read(buffer, 0, Constants.MAX_FILE_BUFFER_SIZE);
                    while(res != 0)
                    {
                        mems.Write(buffer, 0, res);
                        res = fileStream.Read(buffer, 0, Constants.MAX_FILE_BUFFER_SIZE);
                    }
                    page.BackgroundImageSource = BLOBSourceManager.GetBlobSource(mems);
                }
            }
            // No preview path turns off the flag set in CorrectBuilderArgs.
            if(string.IsNullOrEmpty(previewPath))
                page.ShowSavedPreview = false;
            else
            {
                string previewFullName = string.Format("{0}data\\{1}", pBuilderArgs.TempDir, previewPath);
                // With the TempDir above, a previewPath of "..\x.png" resolves to "C:\tmp\x.png",
                // which lacks the "C:\tmp\data\" prefix, so nothing is deleted.
                if(IsInsideDirectory(previewFullName, string.Format("{0}data\\", pBuilderArgs.TempDir)) && File.Exists(previewFullName))
                {
                    try
                    {
                        File.Delete(previewFullName);
                    }
                    catch(Exception ex)
                    {
                        var message = string.Format("Unable to delete file '{0}'", previewFullName);
                        ExceptionService.Instance.HandleException(message, ex);
                    }
                }
            }
            return page;
        }

        /// <summary>
        /// Stored names are mapped through CorrectedFiles to the real file; when a temporary name
        /// is also saved, the file and its .md5 sidecar are first moved beside it under that name.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantStringFormatCall")]
        private void BuildBackgroundImage(DocumentBuilderArgs builderArgs, XmlNode backgroundImageNode, Page page)
        {
            var filename = GetChildNodeStringValue(backgroundImageNode, "m_FileName");
            var tmpFilename = GetChildNodeStringValue(backgroundImageNode, "m_FileNameTemporary");

            string file = null;
            try
            {
                if(string.IsNullOrEmpty(tmpFilename))
                {
                    file = builderArgs.CorrectedFiles[filename];
                }
                else
                {
                    var srcFileName = builderArgs.CorrectedFiles[filename];
                    // Example: source "C:\tmp\data\a.png" and temporary name "b.png" give
                    // "C:\tmp\data\b.png" before CorrectFileName.
                    file = Utility.CorrectFileName(Path.GetDirectoryName(srcFileName) + @"\" + tmpFilename);
                    MoveIfNotExist(srcFileName, file);
                    MoveIfNotExist(srcFileName + ".md5", file + ".md5");                    
                }
                string md5 = null;

                // No sidecar means a null hash is passed.
                string md5FileName = file + ".md5";
                if(File.Exists(md5FileName))
                {
                    md5 = File.ReadAllText(md5FileName, Encoding.ASCII);
                }
                page.BackgroundImageSource = (ImageBlobSource)BLOBSourceManager.GetBlobSource(file, md5, null, false);
            }
            catch(Exception ex)
            {
                // Any failure is reported, not rethrown: the load goes on without a background
                // from this block, and the target file, if present, is deleted.
                ExceptionService.Instance.HandleException("Failed to build page background.", ex);
                if(!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch(Exception exception)
                    {
                        var message = string.Format("Unable to delete file '{0}'", file);
                        ExceptionService.Instance.HandleException(message, exception);
                    }

                }
            }
        }

        private static bool IsInsideDirectory(string pFileName, string pDirectory)
        {
            try
            {
                var dir = Path.GetFullPath(pDirectory);
                // Both paths are made absolute and compared by prefix ignoring case; a path that
                // GetFullPath rejects counts as outside.
                return Path.GetFullPath(pFileName).StartsWith(dir, StringComparison.OrdinalIgnoreCase);
            }
            catch(Exception)
            {
                return false;
            }
        }

        private void MoveIfNotExist(string pSrcFileName, string pDstFileName)
        {
            // Afterwards only the destination remains: a missing source or equal paths do nothing,
            // an existing destination is kept and the source deleted, otherwise the source is
            // moved.
            if(File.Exists(pSrcFileName))
            {
                if(string.Equals(pSrcFileName, pDstFileName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                if(File.Exists(pDstFileName))
                {
                    File.Delete(pSrcFileName);
                }
                else
                {
                    File.Move(pSrcFileName, pDstFileName);
                }
            }
        }
    }
}
