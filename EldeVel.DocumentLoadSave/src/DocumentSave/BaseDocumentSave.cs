using System;
using System.IO;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.DocumentSave
{
    /// <summary>
    /// Specified a base functionality for saving Document instance to standard document
    /// - Project or Asset.
    /// </summary>
    internal abstract class BaseDocumentSave : IDocumentSave
    {
        #region IDocumentSave Members

        public abstract DocumentType Type { get; }

        /// <summary>
        /// Saves document.
        /// </summary>
        /// <param name="pSaveArgs">Document save arguments.</param>
        public abstract void Save(DocumentSaveArgs pSaveArgs);

        /// <summary>
        /// Determines weather the current saver can save document using specified document save arguments instance.
        /// </summary>
        /// <param name="pSaveArgs">Document save arguments instance</param>
        /// <returns><code>true</code> if the current saver can save document using specified document save arguments instance.
        /// <code>false</code> otherwise.</returns>
        public abstract bool CanSave(DocumentSaveArgs pSaveArgs);

        #endregion 

        protected static void CheckSaveParams(DocumentSaveArgs pSaveArgs)
        {
            // Both checks throw ArgumentNullException naming pSaveArgs, so callers cannot tell
            // them apart by parameter name.
            if (pSaveArgs.FileName == null || pSaveArgs.FileName.Trim().Length == 0)
                throw new ArgumentNullException("pSaveArgs", "Invalid file name");
            if (pSaveArgs.Document == null)
                throw new ArgumentNullException("pSaveArgs", "Document can not be null");

            // Creates a missing target directory before the access check, which would otherwise
            // fail on it. A creation failure becomes DocumentSaveException.
            if (!Directory.Exists(Path.GetDirectoryName(pSaveArgs.FileName)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(pSaveArgs.FileName));
                }
                catch (Exception ex)
                {
                    throw new DocumentSaveException("Unable to create target directory", ex);
                }
            }
            int lAccessFlag = FileUtilities.CheckFileAccessForWrite(pSaveArgs.FileName, false);
            if (lAccessFlag != 0)
            {
                // -6 from the write check means no free space. Every other non-zero code is
                // reported as a permission failure.
                if (-6 == lAccessFlag)
                {
                    throw new NoFreeSpaceException("There is not enough space to save document");
                }
                else
                {
                    throw new WriteAccessDeniedException("There is not enough privelegies to write to output file");
                }
            }
        }

        /// <summary>
        /// Makes document info file basing on specified document.
        /// </summary>
        protected virtual void MakeDocumentInfo(DocumentSaveArgs pSaveArgs)
        {
            // Info is read, changed and assigned back, so the setter sees the new version numbers.
            // Both versions are always written as 4000.
            Document.DocumentInfo lDocumentInfo = pSaveArgs.Document.Info;
            lDocumentInfo.m_DocumentVersion = 4000;
            lDocumentInfo.m_ApplicationVersion = 4000;
            pSaveArgs.Document.Info = lDocumentInfo;
        }
    }
}
