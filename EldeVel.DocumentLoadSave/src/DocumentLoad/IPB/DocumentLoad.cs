using System;
using System.IO;

using EldeVel.Model;
using EldeVel.Utility;
using EldeVel.Model.Property;
using EldeVel.DocumentLoadSave.Exceptions;

namespace EldeVel.DocumentLoadSave.DocumentLoad.IPB
{
    #region class DocumentLoad

    /// <summary>
    /// IP + document loader object.
    /// </summary>
    internal sealed class DocumentLoad : BaseDocumentLoad
    {
        #region IDocumentLoad implementation

        /// <summary>
        /// Gets the loader type.
        /// </summary>
        public override DocumentType Type
        {
            get { return DocumentType.IPB; }
        }

        /// <summary>
        /// Loads the document using information from specified args.
        /// </summary>
        /// <param name="pLoadArgs"> Arguments to use for loading. </param>
        /// <returns> Document object. </returns>
        public override Document Load(DocumentLoadArgs pLoadArgs)
        {
            // Any failure below is reported, the file mapping is reset, and the same exception is
            // rethrown; progress always ends at 100.
            try
            {
                // init loading progress
                pLoadArgs.CurrLoadProgress = 0;

                // check fileName
                CheckLoadParams(pLoadArgs);

                // CR - 12464: check if file is not opened already
                if (pLoadArgs.CheckFileOpened && Utility.CheckIfAlreadyLoaded(pLoadArgs.FileName, true))
                {
                    // The mutex is released on both paths, once before the throw and once after
                    // the check.
                    Utility.ReleaseMutex();
                    throw new AlreadyLoadedException("This file is already loaded");
                }
                Utility.ReleaseMutex();

                // Mappings are corrected before the DOS file name is taken and the native reader
                // runs.
                Utility.CorrectFileMappings(pLoadArgs.FileName);
                string unicodeFileName = Model.Utility.GetDOSFileName(pLoadArgs.FileName);
                pLoadArgs.CurrLoadProgress = 5;

                Document document = new Document();
                // Any nonzero return from the native reader counts as failure.
                if (UnmPNSFile.UnmReadIPBFile(unicodeFileName, document) != 0)
                    throw new DocumentLoadException("Error has occured while loading IPB file.");

                // Apply the file path that the user selected to load the file.
                // It will also discard the temporary folder path that may have been in the original document
                document.Filename = pLoadArgs.FileName;

                // A fresh info object replaces the loaded one, keeping only the two version fields
                // and taking the original path from the load args.
                Document.DocumentInfo info = new Document.DocumentInfo();
                info.m_OriginalPath = pLoadArgs.FileName; // Update the the date file path to be on the safe side with M2 documents
                info.m_ApplicationVersion = document.Info.m_ApplicationVersion;
                info.m_DocumentVersion = document.Info.m_DocumentVersion;
                document.Info = info;

                return document;
            }
            catch (Exception exc)
            {
                // handle & rethrow exception
                ExceptionService.Instance.HandleException(
                    "Unable to load document '" + pLoadArgs.FileName + "'", exc);

                // set new file mapping
                Utility.ApplyNewFileMapping(new FileMappingHandles(IntPtr.Zero, IntPtr.Zero));

                throw;
            }
            finally
            {
                // finish loading progress
                pLoadArgs.CurrLoadProgress = 100;
            }
        }

        /// <summary>
        /// Checks if specified args suitable for the
        /// given loader.
        /// </summary>
        /// <param name="pLoadArgs">
        /// Arguments to use for loading.
        /// </param>
        /// <returns> Is suitable (true) or not. </returns>
        public override bool CanLoad(DocumentLoadArgs pLoadArgs)
        {
            // check file name				
            return !string.IsNullOrEmpty(pLoadArgs.FileName)
                && ".ipb".Equals(Path.GetExtension(pLoadArgs.FileName), StringComparison.OrdinalIgnoreCase);
        }

        #endregion IDocumentLoad implementation
    }

    #endregion class DocumentLoad
}
