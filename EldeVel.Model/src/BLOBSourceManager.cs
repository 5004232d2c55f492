/*
 * Hands out shared page sources for files, streams and images, and reuses a live file source when
 * FileUtilities.CompareFiles matches it against the requested file and hash. Sources are tracked
 * only through weak references in one static list, so the garbage collector can still reclaim
 * them. FindSource prunes dead entries as it searches, DisposeAllBLOBs disposes the live ones and
 * empties the list, and ClearObjectsDir deletes files in the temp "objects" folder that no live
 * source points at. A new file source is built only after the file has been copied into the temp
 * directory, which can also fill a screenshot stream. It then becomes an image source or a general
 * page source, depending on whether the copy looks like an image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EldeVel.Utility;
using System.Drawing;
using System.Drawing.Imaging;
using EldeVel.Model.Interface;
using EldeVel.Model.Exceptions;
using EldeVel.Localization;
using System.Windows.Forms;
using EldeVel.Configuration;

namespace EldeVel.Model
{
    public static class BLOBSourceManager
    {
        /// <summary>
        /// Weak references keep this registry from holding sources alive, so an entry may point at
        /// a collected object and every reader must check Target or IsAlive before use.
        /// </summary>
        private static readonly List<WeakReference> m_sourcesList;
        
        static BLOBSourceManager()
        {
            m_sourcesList = new List<WeakReference>();
        }
        
        /// <summary>
        /// Passes no hash, screenshot or job name, so the hash is computed from the file itself and
        /// the default copy job name is used.
        /// </summary>
        public static BGPageSource GetBlobSource(String pathToFile, bool showProgress)
        {
            return GetBlobSource(pathToFile, null, null, showProgress);
        }
        
        public static BGPageSource GetBlobSource(string pathToFile, string fileHash, System.IO.MemoryStream screenShotStream, bool showProgress)
        {
            return GetBlobSource(pathToFile, fileHash, screenShotStream, null, showProgress);
        }

        /// <summary>
        /// Checks cheapest first: the configured image check, then the ".pic" and ".tmb"
        /// extensions, and last a real load through System.Drawing, where any exception means "not
        /// an image". For example, "scan.PIC" lowercases to ".pic" and returns true without the
        /// file being opened.
        /// </summary>
        private static bool IsImageFile(string fileName)
        {
            if (GlobalSettings.CheckImage(fileName))
                return true;

            if (Path.GetExtension(fileName).ToLower().Equals(".pic")
                || Path.GetExtension(fileName).ToLower().Equals(".tmb"))
                return true;

            try
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(fileName);
                // The image is disposed at once so the file handle is released before the file is
                // used again.
                image.Dispose();
                return true;
            }
            catch 
            {
                return false;
            }
        }

        public static BGPageSource GetBlobSource(string pathToFile, string fileHash, System.IO.MemoryStream screenShotStream, string jobName, bool showProgress)
        {
            // The hash is taken from the caller's file before any copy is made, so the lookup and
            // the new source both use the original file's content.
            String hash = GetHash(pathToFile, fileHash);

            BGPageSource blobSource = FindSource(pathToFile, hash);            
            if (blobSource == null)
            {
                System.GC.WaitForPendingFinalizers();
                
                if (screenShotStream == null)
                    screenShotStream = new System.IO.MemoryStream();
                string job = string.IsNullOrEmpty(jobName) ? Locale.FileCopy : jobName;
                // From here on, pathToFile is the temp copy, so the new source wraps the copy and
                // not the caller's file.
                pathToFile = LoadFile(pathToFile, screenShotStream, job, showProgress);

                if (IsImageFile(pathToFile))
                {
                    blobSource = new ImageBlobSource(pathToFile, true, hash);
                }
                else
                {
                    blobSource = new BGPageSource(pathToFile, true, hash, screenShotStream);
                }
                // Registering the new source lets later calls for the same file reuse it through
                // FindSource.
                m_sourcesList.Add(new WeakReference(blobSource));
            }

            return blobSource;
        }
        
        /// <summary>
        /// Returns the path the source should use. A file whose directory is exactly
        /// "&lt;temp&gt;\objects" is returned as is; any other file is copied to a new temp path
        /// and that path is returned. The check is plain string equality, so a different letter
        /// case or a trailing separator counts as a different folder and causes a copy.
        /// </summary>
        private static string LoadFile(string pathToFile, Stream screenShotStream, string jobName, bool showProgress)
        {
            string initialPath = pathToFile;
            IEBConfigManager configManager = SingletonRepository.ServiceManager.GetEBConfigManager();
            string tempDirectory = configManager.GetProperties().TempDirectory;

            if (Path.GetDirectoryName(pathToFile) != tempDirectory + "\\objects")
            {
                string newPath = FileUtilities.GetNewTempPath(pathToFile, tempDirectory);
                
                try
                {
                    if (showProgress)
                    {
                        // A screenshot is requested only when the caller's stream is still empty.
                        // The result is used only if it is a MemoryStream.
                        object obj = Utility.CopyFileWithProgress(pathToFile, newPath, jobName, screenShotStream.Length == 0);
                        System.IO.MemoryStream stream = obj as System.IO.MemoryStream;
                        if (screenShotStream.Length == 0 && (stream != null))
                        {
                            if (stream.CanRead && stream.Length > 0)
                            {
                                // The screenshot is copied into the caller's stream, and the
                                // temporary stream is then closed.
                                stream.WriteTo(screenShotStream);
                                stream.Close();
                            }
                        }
                    }
                    else
                    {
                        File.Copy(pathToFile, newPath, true);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionService.Instance.HandleException(@"Unable to load file for BLOB source.", ex);
                    // A FileAccessException passes through unchanged, and any other failure is
                    // turned into one below.
                    if (ex is FileAccessException)
                        throw;
                    
                    // Flags a likely out-of-space failure when the source is larger than the free
                    // space. For example, a 500 MB file with 200 MB free sets the flag. If this
                    // check itself fails, the flag stays false.
                    bool showSignallingError = false;
                    try
                    {
                        long fileSize = 0;
                        using (FileStream fileStream = File.OpenRead(pathToFile))
                        {
                            fileSize = fileStream.Length;
                        }
                        
                        long freeSpace = FileUtilities.GetAvailableFreeSpace(pathToFile);
                        showSignallingError = (fileSize > freeSpace);
                    }
                    catch  (Exception err)
                    {
                        ExceptionService.Instance.HandleException(@"Unable to check disk free space.", err);
                    }  
                    throw new FileAccessException(showSignallingError);   
                }

                // The path is switched only after the copy succeeded, since every failure above
                // ends in a throw.
                pathToFile = newPath;
            }
            return pathToFile;
        }
              
        /// <summary>
        /// Stream-based sources are never looked up for reuse: each call creates and registers a
        /// new one.
        /// </summary>
        public static ImageBlobSource GetBlobSource(Stream stream)
        {
            ImageBlobSource blobSource = new ImageBlobSource(stream);
            m_sourcesList.Add(new WeakReference(blobSource));
            return blobSource;
        }
        
        public static ImageBlobSource GetBlobSource(System.Drawing.Image image)
        {
            // The image is encoded as BMP into a new memory stream, which is handed to the stream
            // source and not disposed here.
            MemoryStream memStream = new MemoryStream();
            image.Save(memStream, System.Drawing.Imaging.ImageFormat.Bmp);
            return GetBlobSource(memStream);
        }
        
        /// <summary>
        /// A non-empty hash from the caller is used as given. Otherwise the MD5 of the file is
        /// computed if it exists. A missing file or a read failure yields String.Empty, and read
        /// errors are reported, not thrown.
        /// </summary>
        private static String GetHash(String pathToFile, string fileHash)
        {
            String hash = String.Empty;
            if (String.IsNullOrEmpty(fileHash))
            {
                if (File.Exists(pathToFile))
                {
                    try
                    {
                        using (FileStream file = File.OpenRead(pathToFile))
                        {
                            hash = FileUtilities.CalculateMD5Sum(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        string desc = String.Format(@"Unable to calculate md5 hash of file '{0}'", pathToFile);
                        ExceptionService.Instance.HandleException(desc, ex);
                    }
                }
            }
            else
            {
                hash = fileHash;
            }
            return hash;
        }
        
        /// <summary>
        /// Returns the first live source that CompareFiles reports as equal (0). hash is passed by
        /// ref, so a value CompareFiles fills in is kept for later entries. Dead references are
        /// collected and removed after the loop, because the list cannot change during foreach.
        /// Only dead entries met before a match are removed.
        /// </summary>
        private static BGPageSource FindSource(String pathToFile, String hash)
        {
            BGPageSource result = null;
            List<WeakReference> reflist = new List<WeakReference>();
            foreach (WeakReference wr in m_sourcesList)
            {
                BGPageSource matchBlobSource = ((BGPageSource)wr.Target);
                if (matchBlobSource != null)
                {
                    int diff = FileUtilities.CompareFiles(
                        matchBlobSource.PathToFile, pathToFile, false, matchBlobSource.Hash, ref hash);
                    if (diff != 0)
                    {
                        continue;
                    }
                    result = matchBlobSource;
                    break;
                }
                reflist.Add(wr);
            }

            foreach (WeakReference wr in reflist)
            {
                m_sourcesList.Remove(wr);
            }

            return result;
        }
        
        /// <summary>
        /// Collects sources by walking the document with a visitor, independent of the
        /// weak-reference registry.
        /// </summary>
        public static BGPageSource[] GetListForDoc(Document document)
        {
            EldeVel.Model.Visitors.BLOBSourceSearcher blobSearcher =
                new EldeVel.Model.Visitors.BLOBSourceSearcher();
            document.VisitObject(blobSearcher);
            return blobSearcher.Sources.ToArray();
        }
        
        /// <summary>
        /// Disposes every source still alive and empties the registry. A garbage collection is
        /// forced only if at least one source was disposed.
        /// </summary>
        public static void DisposeAllBLOBs()
        {
            bool bFind = false;
            foreach (WeakReference wr in m_sourcesList)
            {
                if (wr.IsAlive)
                {
                    ((BGPageSource)wr.Target).Dispose();
                    bFind = true;
                }
            }
            m_sourcesList.Clear();
            if (bFind)
                System.GC.Collect();
        }
        
        /// <summary>
        /// Deletes each file in "&lt;temp&gt;\objects" whose full path is not the exact PathToFile
        /// of a live source. The inner loop stops at the first live source that uses the file.
        /// </summary>
        public static void ClearObjectsDir()
        {
            IEBConfigManager configManager = SingletonRepository.ServiceManager.GetEBConfigManager();
            string tempDirectory = configManager.GetProperties().TempDirectory;

            DirectoryInfo objectsDir = new DirectoryInfo(tempDirectory + "\\objects");
            if (objectsDir.Exists)
            {
                FileInfo[] objectFiles = objectsDir.GetFiles();
                foreach (FileInfo objFile in objectFiles)
                {
                    bool bUsed = false;
                    for (int i = 0; i < m_sourcesList.Count && !bUsed; i++)
                    {
                        if (m_sourcesList[i].IsAlive)
                        {
                            BGPageSource blobSrc = (BGPageSource)m_sourcesList[i].Target;
                            if (blobSrc.PathToFile == objFile.FullName)
                            {
                                bUsed = true;
                            }
                        }
                    }
                    if (!bUsed)
                    {
                        objFile.Delete();
                    }

                }
            }
        }
    }
}
