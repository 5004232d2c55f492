/*
 * Loads and saves documents through loaders and savers chosen by Factory, and turns their
 * exceptions into negative result codes, logged errors, user warnings and progress-form updates. A
 * small named shared-memory block, keyed by the normalised document path, holds this process's
 * main and full-screen window handles. Another process opening the same file can use that block to
 * find and activate the window that already has it. CopyWindowHandleToFileMapping creates or
 * claims the block, ApplyNewFileMapping keeps its handles in GlobalSettings until the next call
 * replaces them, and CheckIfAlreadyLoaded reads a block from the other side. The file also totals
 * blob sizes before a save, streams blob sources into the zip writer in chunks with progress, and
 * shortens object file names that are too long.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.DocumentLoadSave.DocumentLoad;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave
{
    /// <summary>
    /// Provides mechanisms for document loading and saving and allows to register document name and its current window.   
    /// </summary>
    public static class Utility
    {
        #region Document load helpers staff

        /// <summary>
        /// Loads document from pLoadArgs.FileName using pLoader.
        /// </summary>
        /// <param name="pLoader">IDocumentLoad which will be used for document loading.</param>
        /// <param name="pLoadArgs">Arguments of document load.</param>
        /// <param name="pResult">Result of load operation.
        /// <code>0 </code> - Successufull load 
        /// <code>-1</code> - Invalid format
        /// <code>-2</code> - Load failed
        /// <code>-3</code> - File busy
        /// <code>-4</code> - Already loaded
        /// </param>
        /// <param name="pProgressForm">Progress form.</param>
        /// <returns>Loaded document. Null - if load operation was failed.</returns>
        public static Document LoadDocument(IDocumentLoad pLoader, DocumentLoadArgs pLoadArgs, out int pResult, IProgressForm pProgressForm)
        {
            // The argument checks sit before the try, so a null argument reaches the caller as an
            // exception rather than as a result code.
            if (pLoadArgs == null)
                throw new ArgumentNullException("pLoadArgs", "Load args can not be null");

            if (pLoader == null)
                throw new ArgumentNullException("pLoader", "Loader can not be null");

            Document lDoc = null;
            try
            {
                // Access flags map as follows: -1 or -3 is reported as load failed (-2), and -2 as
                // file busy (-3). Any other value goes on to the loader's own CanLoad check.
                int lAccessFlag = FileUtilities.CheckFileAccessForRead( pLoadArgs.FileName );
                if (lAccessFlag == -1 ||
                    lAccessFlag == -3)
                {
                    pResult = -2;
                }
                else if (lAccessFlag == -2)
                {
                    pResult = -3;
                }
                else if (pLoader.CanLoad(pLoadArgs))
                {

                    // The handler dereferences pProgressForm without a check. It is only
                    // subscribed when the form is non-null, so it never runs with a null form.
                    EventHandler<ProgressEventArgs> lHandler = (sender, e) =>
                    {
                        pProgressForm.SetProgress(e.Progress);
                    };

                    if (pProgressForm != null)
                    {
                        // A job name the caller has already set is kept. Otherwise the file name
                        // without its directory is shown, e.g. "C:\Docs\plan.peb" shows
                        // "plan.peb".
                        if (string.IsNullOrEmpty(pProgressForm.JobName.Text))
                        {
                            pProgressForm.JobName.Text = Path.GetFileName(pLoadArgs.FileName);
                        }
                        pLoadArgs.LoadProgress += lHandler;
                    }

                    // pResult becomes 0 whenever Load returns, whatever document it returns, so
                    // callers check the returned document as well as the code.
                    lDoc = pLoader.Load(pLoadArgs);

                    if (pProgressForm != null)
                    {
                        pLoadArgs.LoadProgress -= lHandler;
                    }
                    pResult = 0;
                }
                else
                {
                    // CanLoad returning false means the loader rejects the file's format, which is
                    // reported as invalid format (-1).
                    pResult = -1;
                }
            }
            catch (AlreadyLoadedException ex)
            {
                // No failure propagates: each one is logged through ExceptionService and becomes a
                // code. Already loaded gives -4, builder failure -1, load failure -2.
                ExceptionService.Instance.HandleException("The specified file is already loaded", ex);
                pResult = -4;
            }
            catch (DocumentBuilderException ex)
            {
                ExceptionService.Instance.HandleException("Unable to build a document", ex);
                pResult = -1;
            }
            catch (DocumentLoadException ex)
            {
                ExceptionService.Instance.HandleException("Unable to load a document", ex);
                pResult = -2;
            }
            catch (Exception ex)
            {
                // Any exception type not caught above lands here and is reported as invalid format
                // (-1), the same code as a builder failure.
                ExceptionService.Instance.HandleException("Unable to build or load a document", ex);
                pResult = -1;
            }
            // lDoc stays null on every path except a completed Load call.
            return lDoc;
        }

        /// <summary>
        /// Loads document from pLoadArgs.FileName using IDocumentLoad loader 
        /// obtained by specified pDocumentType through using object instantiation factory. 
        /// </summary>
        /// <param name="pDocumentType">Document type to be loaded</param>
        /// <param name="pLoadArgs">Arguments of document load.</param>
        /// <param name="pResult">Result of load operation:
        /// <code>0 </code> - Successufull load 
        /// <code>-1</code> - Invalid format
        /// <code>-2</code> - Load failed
        /// <code>-3</code> - File busy
        /// <code>-4</code> - Already loaded
        /// </param>
        /// <param name="pProgressForm">Progress form.</param>
        /// <returns>Loaded document. Null - if load operation was failed.</returns>
        public static Document LoadDocument(DocumentType pDocumentType, DocumentLoadArgs pLoadArgs, out int pResult, IProgressForm pProgressForm)
        {
            // The loader is picked by document type, then the same path runs, so codes and
            // exceptions match the other overload.
            IDocumentLoad lLoader = Factory.GetDocumentLoader(pDocumentType);
            return LoadDocument(lLoader, pLoadArgs, out pResult, pProgressForm);
        }
        #endregion

        #region Document save helpers staff

        /// <summary>
        /// Saves document using specified IDocumentSave saver and specified save agruments. 
        /// </summary>
        /// <param name="pSaver">Document save instance</param>
        /// <param name="pSaveArgs">Document save arguments</param>
        /// <param name="pProgressForm">Progress form.</param>
        /// <returns> 0 - Successfull save, -n - save error code</returns>
        public static int SaveDocument(IDocumentSave pSaver, DocumentSaveArgs pSaveArgs, IProgressForm pProgressForm)
        {
            if (pSaveArgs == null)
                throw new ArgumentNullException("pSaveArgs", "Save args can not be null");

            // As with loading, null arguments throw before the try and never become result codes.
            if (pSaver == null)
                throw new ArgumentNullException("pSaver", "Loader can not be null");

            // lResult stays 0 unless one of the catch blocks below sets it.
            int lResult = 0;
            try
            {
                EventHandler<ProgressEventArgs> lHandler = (sender, e) =>
                {
                    pProgressForm.SetProgress(e.Progress);
                };

                if (pProgressForm != null)
                {
                    pSaveArgs.SaveProgress += lHandler;
                }

                // Savers that call BaseDocumentSave.CheckSaveParams raise the exceptions mapped
                // below. No free space gives -4. Denied write access gives -2. A target directory
                // that cannot be created gives a DocumentSaveException, also -2. Its
                // ArgumentNullException falls through to the general catch and gives -1.
                pSaver.Save(pSaveArgs);

                if (pProgressForm != null)
                {
                    pSaveArgs.SaveProgress -= lHandler;
                }
            }
            catch (PEBSizeToBigException ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document", ex);
                MessageBox.ShowOKWarning(Locale.PEBSize2GB);
                lResult = -5;
            }
            catch (NoFreeSpaceException ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document", ex);
                MessageBox.ShowOKWarning(Locale.Ffailfulldisk);
                lResult = -4;
            }
            catch (NotEnoughMemoryException ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document", ex);
                MessageBox.ShowOKWarning(Locale.FfailsaveMemory);
                lResult = -3;
            }
            catch (DocumentSaveException ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document", ex);
                MessageBox.ShowOKWarning(Locale.Ffailsave);
                lResult = -2;
            }
            catch (WriteAccessDeniedException ex)
            {
                ExceptionService.Instance.HandleException("There is not enough privelegies to write to output file", ex);
                // The warning's "*FILE NAME*" placeholder is replaced with the target directory,
                // not the full file name.
                MessageBox.ShowOKWarning(Locale.Nfolderaccessden.Replace("*FILE NAME*", Path.GetDirectoryName(pSaveArgs.FileName)));
                lResult = -2;
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to save document", ex);
                MessageBox.ShowOKWarning(Locale.Ninvalidformat);
                lResult = -1;
            }
            // The progress form is hidden only on failure. After a successful save it is left as
            // it is.
            if (lResult != 0 && pProgressForm != null)
            {
                pProgressForm.HideProgressForm();
            }
            return lResult;
        }

        /// <summary>
        /// Saves document from pSaveArgs.FileName using IDocumentSave loader obtained 
        /// by specified pDocumentType through using object instantiation factory.
        /// </summary>
        /// <param name="pDocumentType">Document type</param>
        /// <param name="pSaveArgs">Document save arguments</param>
        /// <param name="pProgressForm">Progress form.</param>
        /// <returns>Returns 0 - Successfull save. Otherwise a neerative value of some code of failed save indicating the cause of save failure.</returns>
        public static int SaveDocument(DocumentType pDocumentType, DocumentSaveArgs pSaveArgs, IProgressForm pProgressForm)
        {
            // The saver is picked by document type through Factory, then the same path runs as in
            // the other overload.
            IDocumentSave lSaver = Factory.GetDocumentSaver(pDocumentType);
            return SaveDocument(lSaver, pSaveArgs, pProgressForm);
        }

        #endregion

        #region File Mapping/Opened windows staff

        /// <summary>
        /// Corrects file mapping using specified file name as key of file map instance.
        /// </summary>
        /// <param name="pFileName">Full path to file</param>
        public static void CorrectFileMappings(string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
                throw new ArgumentException("The name of the file can not be empty", "pFileName");

            // The handle pair starts empty, so the cleanup in the catch sees zero handles if
            // CopyWindowHandleToFileMapping itself throws.
            FileMappingHandles lMappingHandles = new FileMappingHandles();
            try
            {
                // The new block is opened before the old handles are released. If the path is the
                // same as before, this open finds the existing block and holds it, so releasing
                // the old handles does not destroy it.
                lMappingHandles = CopyWindowHandleToFileMapping(pFileName);
                ApplyNewFileMapping(lMappingHandles);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Unable to correct file mappings", ex);
                // On failure, the handles created by this call are released so they do not stay
                // open.
                if (lMappingHandles.MapBuf != IntPtr.Zero)
                    Win32Interop.Kernel32.UnmapViewOfFile(lMappingHandles.MapBuf);
                if (lMappingHandles.MapFile != IntPtr.Zero)
                    Win32Interop.Kernel32.CloseHandle(lMappingHandles.MapFile);
            }
        }

        /// <summary>
        /// Apply new file mapping. Dispose old file mapping, if exists.
        /// </summary>
        /// <param name="pHandles">File mapping handles for new file mapping.</param>
        internal static void ApplyNewFileMapping(FileMappingHandles pHandles)
        {
            // Releasing the old view and handle drops this process's hold on the previous block.
            // Once no process holds that block, Windows destroys the named object, and other
            // instances stop finding this window under the old path.
            IntPtr lOldBuf = GlobalSettings.FileBufHandle;
            if (lOldBuf != IntPtr.Zero)
                Win32Interop.Kernel32.UnmapViewOfFile(lOldBuf);
            
            IntPtr lOldMap = GlobalSettings.FileMapHandle;
            if (lOldMap != IntPtr.Zero)
                Win32Interop.Kernel32.CloseHandle(lOldMap);

            // The new handles are kept open rather than released, because the named block exists
            // only while some handle to it is open.
            GlobalSettings.FileBufHandle = pHandles.MapBuf;
            GlobalSettings.FileMapHandle = pHandles.MapFile;
        }

        /// <summary>
        /// The shared buffer holds two int window handles: the main window at offset 0 and the
        /// full-screen window at offset 4. Returns true when neither one is a visible, positive
        /// handle.
        /// </summary>
        private static bool needUpdateMapfile(FileMappingHandles handles)
        {
            int[] handlers = new int[2];
            int handlesTrue = 0,
                handlesFalse = 0;


            handlers[0] = System.Runtime.InteropServices.Marshal.ReadInt32(handles.MapBuf, 0);
            handlers[1] = System.Runtime.InteropServices.Marshal.ReadInt32(handles.MapBuf, Marshal.SizeOf(typeof(int)));

            // A slot counts only if its value is positive and IsWindowVisible accepts it. A value
            // left behind by a closed window fails this check, so the caller rewrites the block.
            if (Win32Interop.User32.IsWindowVisible(new IntPtr(handlers[0])) && handlers[0] > 0)
            {
                handlesTrue = handlers[0];
            }

            if (Win32Interop.User32.IsWindowVisible(new IntPtr(handlers[1])) && handlers[1] > 0)
            {
                handlesFalse = handlers[1];
            }

            return handlesTrue == 0 && handlesFalse == 0;
        }

        /// <summary>
        /// Copies specified pFileName as a key of file map and a pointer to main window to a file mapping.
        /// </summary>
        /// <param name="pFileName">Full path to file</param>
        /// <returns>Returns handlers of the file mapping on success. Returns 0 otherwise.</returns>
        internal static FileMappingHandles CopyWindowHandleToFileMapping(string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
                throw new ArgumentException("The name of the file can not be empty.", "pFileName");

            // The mapping key is the corrected name, so every caller that corrects the same path
            // reaches the same block.
            string lFileMappingName = CorrectFileMappingName(pFileName);

            FileMappingHandles lFileMapping = GetFileMapping(lFileMappingName);

            // An empty pair means the block could not be created or mapped. It is returned
            // unchanged and nothing is written.
            if (lFileMapping.MapBuf != IntPtr.Zero)
            {
                // CreateFileMapping sets ERROR_ALREADY_EXISTS when the named block already
                // existed. The handles are written when this process created the block, or when
                // the existing entry names no visible window. A block that still points to another
                // live window is left unchanged.
                if (Marshal.GetLastWin32Error() != Win32Interop.Win32Constants.ERROR_ALREADY_EXISTS || needUpdateMapfile(lFileMapping))
                {
                    int lMainWindowHandle, lFullScreenWindowHandle;

                    IntPtr lMainWinHandle = GlobalSettings.MainFormHandle;
                    lMainWindowHandle = lMainWinHandle.ToInt32();

                    IntPtr lFullScreenHandle = ((IntPtr)GlobalSettings.FullScreenFormHandle);
                    lFullScreenWindowHandle = lFullScreenHandle.ToInt32();

                    // The main handle goes to offset 0 and the full-screen handle to offset 4,
                    // each as a 32-bit int, which is the layout that both readers expect.
                    Marshal.WriteInt32(lFileMapping.MapBuf, 0, lMainWindowHandle);
                    Marshal.WriteInt32(lFileMapping.MapBuf, Marshal.SizeOf(typeof(int)), lFullScreenWindowHandle);
                }
            }
            // The caller owns the returned handles and must store or release them.
            return lFileMapping;
        }

        private static string CorrectFileMappingName(string pName)
        {
            // Lower-casing makes the key case-insensitive, so "C:\Docs\Plan.PEB" and
            // "c:\docs\plan.peb" share one block. A name ending in "pe~" gets the configured
            // extension instead of its own, e.g. "c:\docs\plan.pe~" becomes "c:\docs\plan" plus
            // that extension.
            string lFileName = pName.ToLower();
            if (lFileName.EndsWith("pe~"))
            {
                StringBuilder lFileNameBuilder = new StringBuilder(lFileName.Length + 1);
                lFileNameBuilder.Append(Path.GetDirectoryName(lFileName));
                lFileNameBuilder.Append('\\');
                lFileNameBuilder.Append(Path.GetFileNameWithoutExtension(lFileName));
                lFileNameBuilder.Append(EBConfigManager.Instance().GetProperties().PEBXextension);
                lFileName = lFileNameBuilder.ToString();
            }
            // Backslashes become forward slashes because a kernel object name may not contain a
            // backslash other than in a namespace prefix. For example, "c:\docs\plan.peb" becomes
            // "c:/docs/plan.peb".
            return lFileName.Replace('\\', '/');
        }

        /// <summary>
        /// Returns window handle associated with file mapping key specified by file name pFileMappingName.
        /// </summary>
        /// <param name="pFileMappingName">Full path to file which is associated with required window handle.</param>
        /// <returns>Returns window handle associated with file mapping otherwise.</returns>
        private static int GetWindowHandleByFileMappingName(string pFileMappingName)
        {
            // 0 is returned when no visible window is registered under this name.
            int lWindowHandle = 0;

            FileMappingHandles lMappingHandles = GetFileMapping(pFileMappingName);

            // Only a block that already existed is read. If this call has just created it, the
            // block is new and empty and 0 is returned.
            if (lMappingHandles.MapBuf != IntPtr.Zero && Marshal.GetLastWin32Error() == Win32Interop.Win32Constants.ERROR_ALREADY_EXISTS)
            {
                int[] handlers = new int[2];
                int handlesTrue = 0;

                handlers[0] = System.Runtime.InteropServices.Marshal.ReadInt32(lMappingHandles.MapBuf, 0);
                handlers[1] = System.Runtime.InteropServices.Marshal.ReadInt32(lMappingHandles.MapBuf, Marshal.SizeOf(typeof(int)));

                if (Win32Interop.User32.IsWindowVisible(new IntPtr(handlers[0])) && handlers[0] > 0)
                {
                    handlesTrue = handlers[0];
                }

                // The main window wins. The full-screen handle is used only when the main slot
                // holds no visible positive handle.
                if (handlesTrue == 0 && Win32Interop.User32.IsWindowVisible(new IntPtr(handlers[1])) && handlers[1] > 0)
                {
                    handlesTrue = handlers[1];
                }

                lWindowHandle = handlesTrue;
            }
            // The view and handle are released on every path, so the check holds nothing open. A
            // block this call just created is destroyed again, unless some other process also
            // holds it.
            Win32Interop.Kernel32.UnmapViewOfFile(lMappingHandles.MapBuf);
            Win32Interop.Kernel32.CloseHandle(lMappingHandles.MapFile);
            return lWindowHandle;
        }

        /// <summary>
        /// Returns name of backup file (IPB) by specified file name.
        /// </summary>
        /// <param name="pFileMappingName">File name.</param>
        private static string GetFileMappingBackName(string pFileMappingName)
        {
            // Paths ending in the configured extension or ".peb" map to ".ipb", and any other path
            // maps to the configured extension. For example, "plan.peb" gives "plan.ipb". The
            // endings are compared case-sensitively.
            string lBackExt = EBConfigManager.Instance().GetProperties().PEBXextension;

            string lExt = pFileMappingName.EndsWith(lBackExt) || pFileMappingName.EndsWith(".peb") ?
                ".ipb" : lBackExt;

            StringBuilder lFileNameBuilder = new StringBuilder(pFileMappingName.Length + 1);
            lFileNameBuilder.Append(Path.GetDirectoryName(pFileMappingName));
            lFileNameBuilder.Append('\\');
            lFileNameBuilder.Append(Path.GetFileNameWithoutExtension(pFileMappingName));
            lFileNameBuilder.Append(lExt);
            string lBackFile = lFileNameBuilder.ToString();
            return lBackFile;
        }

        /// <summary>
        /// Creates a 256-byte named block backed by the paging file (a file handle of -1), or opens
        /// the block if it already exists. Only its first 8 bytes are read or written here. Callers
        /// read Marshal.GetLastWin32Error afterwards to tell which of the two happened.
        /// </summary>
        private static FileMappingHandles GetFileMapping(string pFileMappingName)
        {
            IntPtr lFileHandle = Win32Interop.Kernel32.CreateFileMapping(
            new IntPtr(-1), IntPtr.Zero, Win32Interop.Win32Constants.FileMapProtection.PageReadWrite, 0, 256u, pFileMappingName);

            if (lFileHandle != IntPtr.Zero)
            {
                IntPtr lMemHandle = Win32Interop.Kernel32.MapViewOfFile(
                    lFileHandle,
                    Win32Interop.Win32Constants.FileMapAccess.FileMapAllAccess,
                    0, 0, 256u);

                if (lMemHandle != IntPtr.Zero)
                {
                    return new FileMappingHandles(lFileHandle, lMemHandle);
                }
                else
                {
                    // If mapping the view fails, the mapping handle is closed so that no half-open
                    // pair is returned. The caller then gets an empty pair.
                    Win32Interop.Kernel32.CloseHandle(lFileHandle);
                }
            }
            return new FileMappingHandles();
        }

        /// <summary>
        /// Determines weather a document PEB is already loaded.
        /// </summary>
        /// <param name="pFileName">Full path to PEB document.</param>
        /// <param name="pSwitchTo">Switch to window that loaded specified document if <code>true</code></param>
        /// <returns><code>true</code> if specified document is already loaded. <code>false</code> otherwise</returns>
        public static bool CheckIfAlreadyLoaded(string pFileName, bool pSwitchTo)
        {
            if (string.IsNullOrEmpty(pFileName))
                throw new ArgumentException("The name of the file can not be empty", "pFileName");

            // The name is corrected here and again inside GetWindowHandleByFileName. Correcting a
            // name a second time gives the same key.
            string lCorrectedFileName = CorrectFileMappingName(pFileName);
            int lWindowHandle = GetWindowHandleByFileName(lCorrectedFileName);
            // Any positive handle counts, including this process's own window if it published this
            // path.
            if (lWindowHandle > 0)
            {
                if (pSwitchTo) EldeVel.Model.Utility.ShowWindow(lWindowHandle);
                return true;
            }
            return false;
        }

        internal static int GetWindowHandleByFileName(string pFileName)
        {
            if (pFileName == null || pFileName.Trim().Length == 0)
                throw new ArgumentException("File name can not be empty", "pFileName");

            // The document's own key is checked first, then the key for its name from
            // GetFileMappingBackName. So an instance that has the paired file open also counts as
            // having the document loaded.
            int lWindowHandle = GetWindowHandleByFileMappingName(CorrectFileMappingName(pFileName));
            if (lWindowHandle > 0)
            {
                return lWindowHandle;
            }

            string lBackFile = GetFileMappingBackName(pFileName);
            lWindowHandle = GetWindowHandleByFileMappingName(CorrectFileMappingName(lBackFile));
            return lWindowHandle;
        }
        #endregion


        /// <summary>
        /// Sums the byte lengths of the document's blob sources. A FileStream is counted once per
        /// file name without its directory. Other streams are counted for every source, and null
        /// streams add nothing. For example, two sources backed by a 10-byte "a.png" plus a 5-byte
        /// non-file stream give 15.
        /// </summary>
        public static long PredictSize(Document pDocument)
        {
            long lRes = 0;
            System.Collections.Generic.Dictionary<string, long> lIncludedFiles =
                new System.Collections.Generic.Dictionary<string, long>();

            BGPageSource[] lSources = BLOBSourceManager.GetListForDoc(pDocument);
            foreach (BGPageSource lSource in lSources)
            {
                System.IO.FileStream lFS = lSource.GetBLOBStream() as System.IO.FileStream;
                if (lFS == null)
                {
                    System.IO.Stream lStream = lSource.GetBLOBStream();
                    if (lStream != null)
                        lRes += lStream.Length;
                    continue;
                }

                string lFileName = Path.GetFileName(lSource.GetBLOBName());
                if (lIncludedFiles.ContainsKey(lFileName))
                    continue;
                lIncludedFiles.Add(lFileName, lFS.Length);

                lRes += lFS.Length;
            }
            return lRes;
        }

        #region Properties

        /// <summary>
        /// Clearing GlobalSettings.ApplicationMutex after the release makes a second call do
        /// nothing. Mutex.ReleaseMutex throws when the calling thread does not own the mutex, so
        /// this must run on the thread that acquired it.
        /// </summary>
        internal static void ReleaseMutex()
        {
            System.Threading.Mutex lMut = GlobalSettings.ApplicationMutex;
            if (lMut != null)
            {
                lMut.ReleaseMutex();
                GlobalSettings.ApplicationMutex = null;
            }
        }


        #endregion

        /// <summary>
        /// Defines max error in progresses.
        /// </summary>
        internal const decimal ACCEPTIBLE_ERROR = 0.0001M / 100;

        #region Temp method

        /// <summary>
        /// Adds a source's blob to the zip at most once per save and reports the entry name.
        /// tmpFileName is the name the blob is listed under. origFileName is set only when that
        /// name differs from the blob's own file name. Both stay null for a null source. Nothing is
        /// written unless the blob stream is a FileStream and a ZipWriter exists.
        /// </summary>
        internal static void AddBlobSourceToZip(XMLBuilder.XMLBuilderArgs args, BGPageSource source, out string origFileName, out string tmpFileName)
        {
            tmpFileName = null;
            origFileName = null;
            if (source != null)
            {
                tmpFileName = Path.GetFileName(source.GetBLOBName());
                var lStream = source.GetBLOBStream() as System.IO.FileStream;
                if (lStream != null && args.ZipWriter != null)
                {
                    // A non-empty stored name means this source was already added during this
                    // save, so it is not written again.
                    string lTmpFile = args.GetBLOBTmpFileName(source);
                    if (string.IsNullOrEmpty(lTmpFile))
                    {
                        // Round-tripping through ASCII turns every non-ASCII character into '?',
                        // so the strings differ exactly when the name has such characters. That
                        // name is replaced by a random one that keeps the original extension, e.g.
                        // "abcdefgh.ijk.png".
                        byte[] lUnicodeBytes = System.Text.Encoding.Unicode.GetBytes(tmpFileName);
                        byte[] lAsciiBytes = System.Text.Encoding.Convert(
                            System.Text.Encoding.Unicode, System.Text.Encoding.ASCII, lUnicodeBytes);
                        // Convert the new byte[] into a char[] and then into a string.
                        string lTmp = System.Text.Encoding.ASCII.GetString(lAsciiBytes);
                        if (!string.Equals(lTmp, tmpFileName))
                        {
                            origFileName = tmpFileName;
                            tmpFileName = Path.GetRandomFileName() + Path.GetExtension(source.GetBLOBName());
                        }

                        AddBlobSourceToZip(args, tmpFileName, source);
                        // The name is recorded after the write, so later calls for the same source
                        // take the stored-name branch.
                        args.SetBLOBTmpFileName(source, tmpFileName);
                    }
                    else if (tmpFileName != lTmpFile)
                    {
                        // If the stored name differs from the blob's own name, it is reported
                        // together with the blob's name as origFileName.
                        origFileName = tmpFileName;
                        tmpFileName = lTmpFile;
                    }
                }
            }
        }

        private static void AddBlobSourceToZip(XMLBuilder.XMLBuilderArgs pBuilderArgs, string pName, BGPageSource pBlobSource)
        {
            // The parent's progress is set to 70 after the blob data, 85 after the screenshot and
            // 100 after the hash. The data copy itself reports through args obtained with a limit
            // of 69.
            pBuilderArgs.CurrSaveProgress = 0;
            XMLBuilder.XMLBuilderArgs lBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(69);
            //Adding source stream to zip
            AddZipEntry(lBuilderArgs, @"objects\" + pName, pBlobSource.GetBLOBStream());
            pBuilderArgs.CurrSaveProgress = 70;

            //Adding screenshot to zip
            if (pBlobSource.ScreenshotFromDX != null && pBlobSource.ScreenshotFromDX.Length > 0)
            {
                pBuilderArgs.ZipWriter.AddEntry(new DotZLib.ZipEntry(@"objects\" + pName + ".tmb"));
                // Only the first Length bytes of the buffer are written, because GetBuffer can
                // return more bytes than the stream holds.
                pBuilderArgs.ZipWriter.Write(pBlobSource.ScreenshotFromDX.GetBuffer(), 0, (int)pBlobSource.ScreenshotFromDX.Length);
            }
            pBuilderArgs.CurrSaveProgress = 85;

            //Adding source hash to zip
            string lHash = pBlobSource.Hash;
            if (lHash != null)
            {
                pBuilderArgs.ZipWriter.AddEntry(new DotZLib.ZipEntry(@"objects\" + pName + ".md5"));
                byte[] lUnicodeBytes = System.Text.Encoding.Unicode.GetBytes(lHash);
                byte[] lAsciiBytes = System.Text.Encoding.Convert(
                    System.Text.Encoding.Unicode, System.Text.Encoding.ASCII, lUnicodeBytes);

                // An ASCII string has one byte per character, so lHash.Length equals the number of
                // bytes written.
                pBuilderArgs.ZipWriter.Write(lAsciiBytes, 0, lHash.Length);
            }
            pBuilderArgs.CurrSaveProgress = 100;
        }

        /// <summary>
        /// Adds custom zip entry using specified stream.
        /// </summary>
        /// <param name="pBuilderArgs">Builder arguments</param>
        /// <param name="pZipEntryName">Zip entry name</param>
        /// <param name="pInputStream">Input stream</param>
        internal static void AddZipEntry(XMLBuilder.XMLBuilderArgs pBuilderArgs, string pZipEntryName, Stream pInputStream)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            if (pBuilderArgs.ZipWriter == null)
                throw new ArgumentNullException("pBuilderArgs", "pBuilderArgs.ZipWriter can not be null");

            if (pZipEntryName == null || pZipEntryName.Trim().Length == 0)
                throw new ArgumentNullException("pZipEntryName");
            DotZLib.ZipEntry lEntry = new DotZLib.ZipEntry(pZipEntryName);
            pBuilderArgs.ZipWriter.AddEntry(lEntry);
            // An empty stream still gets its entry, just with no data.
            if (pInputStream.Length > 0)
            {
                // The stream is rewound so the whole blob is copied even if it was read before.
                pInputStream.Seek(0, System.IO.SeekOrigin.Begin);

                // Each chunk is 1 MiB, or the whole stream if it is smaller.
                const long TWO_POW_TWENTY_NUM = ((long)1024) * 1024;
                int lReadCount = 0;
                int lOffCount = TWO_POW_TWENTY_NUM > pInputStream.Length ? 
                    (int)pInputStream.Length : (int)TWO_POW_TWENTY_NUM;
                byte[] lByteBuffer = new byte[lOffCount];

                // Example: for 2.5 MiB, lCount is ceil(2.5) = 3 and each chunk adds 33.33 percent.
                // Reads of 1 MiB, 1 MiB and then 0.5 MiB follow. After the last read, lOffCount
                // drops to 0 and the loop ends.
                decimal lCount = Math.Ceiling(pInputStream.Length / ((decimal)lOffCount));
                decimal lProgressUnit = 100 / lCount;

                while (lOffCount > 0)
                {
                    int lCSB = pInputStream.Read(lByteBuffer, 0, lOffCount);
                    // A read that returns 0 before Length bytes arrive means the stream is shorter
                    // than it reports. Without this throw, the loop would never end.
                    if (lCSB == 0)
                        throw new InvalidDataException("Invalid stream");
                    lReadCount += lCSB;
                    pBuilderArgs.ZipWriter.Write(lByteBuffer, 0, lCSB);
                    // When fewer than a full chunk remain, the next read asks for exactly the
                    // remainder, which becomes 0 once everything is copied.
                    if (pInputStream.Length - lReadCount < lOffCount)
                        lOffCount = (int)pInputStream.Length - (int)lReadCount;
                    pBuilderArgs.CurrSaveProgress += lProgressUnit;
                }
            }
            // Progress is set to 100 explicitly because the summed decimal steps can fall short,
            // e.g. three steps of 100/3 give 99.99... rather than 100.
            pBuilderArgs.CurrSaveProgress = 100;
        }
        #endregion

        /// <summary>
        /// Shortens paths of 256 or more characters by trimming the end of the file name. For a
        /// 300-character path, lOffset is 300 - 252 = 48, so 48 characters are cut from the name
        /// and the result has 252 characters. A name of 48 characters or fewer cannot absorb the
        /// cut and throws.
        /// </summary>
        public static string CorrectFileName(string pFileName)
        {
            string lFileName = pFileName;
            if (lFileName.Length >= 256)
            {
                int lOffset = lFileName.Length - (260 - 4 - 4);
                
                string lName = Path.GetFileNameWithoutExtension(lFileName);
                if (lName.Length <= lOffset)
                    throw new Exceptions.DocumentBuilderException("Path to objects dir is too long.");
                lName = lName.Substring(0, lName.Length - lOffset);

                char[] lDelimiters = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                string lPath = lFileName.Substring(0, lFileName.LastIndexOfAny(lDelimiters) + 1);
                string lExt = Path.GetExtension(lFileName);

                lFileName = lPath + lName + lExt;

                int lCount = 0;
                // If the shortened name is already taken, a counter from 1 to 9999 is appended
                // before the extension. When all of those are taken too, it throws.
                while (System.IO.File.Exists(lFileName))
                {
                    ++lCount;
                    if (lCount > 9999)
                        throw new Exceptions.DocumentBuilderException("Unable to move file to objects directory.");
                    lFileName = lPath + lName + lCount + lExt;
                }
            }
            return lFileName;
        }
    }
}
