/*
 * Keeps one page background as an image file on disk, the checksum from
 * FileUtilities.CalculateMD5Sum, and an optional in-memory screen capture. The path constructor
 * adopts an existing file and computes the checksum only when none is given. The stream
 * constructor re-encodes the stream as a PNG in an "objects" folder under the configured temp
 * directory and marks that file for deletion. GetBLOBStream opens the file once and keeps that
 * stream for the object's lifetime, rewinding it on each call. Dispose closes the streams and,
 * when NeedDel is set, deletes the file, then its folder and the temp root if each is left empty.
 */
using System;
using System.Drawing;
using System.IO;

using EldeVel.Utility;

namespace EldeVel.Model
{
    public class BGPageSource
    {
        /// <summary>
        /// Folder of the file; Dispose removes it only when it has no entries.
        /// </summary>
        private readonly string         m_PathToWDir = null;
        private readonly bool           m_NeedDel = true;
        private readonly string         m_Hash = null;
        private readonly string         m_PathToFile = null;
        /// <summary>
        /// Owned copy of the capture; it stays empty when no readable, non-empty stream is passed
        /// in.
        /// </summary>
        private MemoryStream            m_ScreenshotFromDX = new MemoryStream();
        /// <summary>
        /// Decoded capture cache, cleared whenever ScreenshotFromDX is replaced with another
        /// instance.
        /// </summary>
        private Bitmap                  m_ScreenshotFromDXBMP = null;
        /// <summary>
        /// Holds the caller's stream only while the stream constructor runs; afterwards it holds
        /// the file stream opened by GetBLOBStream.
        /// </summary>
        private Stream                  m_Stream = null;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="pPathToFile"></param>
        /// <param name="bNeedDel"></param>
        /// <param name="szFileHash"></param>
        internal BGPageSource(string pPathToFile, bool bNeedDel, string szFileHash, MemoryStream pScreenShotStream)
        {
            if (String.IsNullOrEmpty(pPathToFile))
            {   throw new NullReferenceException();        }
            if (pScreenShotStream != null && pScreenShotStream.CanRead && pScreenShotStream.Length > 0)
            {
                // WriteTo copies the whole buffer whatever the source Position is, so the caller
                // keeps ownership of its own stream.
                pScreenShotStream.WriteTo(m_ScreenshotFromDX);
            }

            m_PathToFile = pPathToFile;
            m_NeedDel = bNeedDel;
            m_PathToWDir = Path.GetDirectoryName(pPathToFile);
            // A null hash is computed from the file, so the file must already exist and be
            // readable.
            m_Hash = szFileHash ?? FileUtilities.CalculateMD5Sum(PathToFile);
        }

        internal BGPageSource(Stream pStream)
        {
            // If conversion throws, this reference, NeedDel false and a null PathToFile remain,
            // and Dispose will then close the caller's stream.
            m_Stream = pStream;
            m_NeedDel = false;
            try
            {
                string szTempPath = SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().TempDirectory;
                if (!Directory.Exists(szTempPath))
                {
                    Directory.CreateDirectory(szTempPath);
                }
                // For example, a TempDirectory of C:\Tmp yields C:\Tmp\objects\.
                szTempPath = Path.Combine(szTempPath, "objects") + Path.DirectorySeparatorChar;
                if (!Directory.Exists(szTempPath))
                {
                    Directory.CreateDirectory(szTempPath);
                }
                // GetTempFileName creates an empty file to reserve a unique name; only its base
                // name is reused with a .png extension, and the placeholder is deleted.
                string szTempNewPath = Path.GetTempFileName();
                string szTemp = szTempPath + Path.GetFileNameWithoutExtension(szTempNewPath) + ".png";
                File.Delete(szTempNewPath);
                Image imgTemp = Image.FromStream(pStream);
                // The image is always saved as PNG, whatever format the stream held.
                imgTemp.Save(szTemp, System.Drawing.Imaging.ImageFormat.Png);
                imgTemp.Dispose();
                pStream.Position = 0;
                // Rewinding is needed because Image.FromStream has read the stream; the checksum
                // covers the original stream bytes, not the saved PNG file.
                m_Hash = FileUtilities.CalculateMD5Sum(pStream);
                // Cleared only on success, so Dispose does not close a stream the caller passed
                // in.
                m_Stream = null;
                m_PathToFile        = szTemp;
                m_PathToWDir        = Path.GetDirectoryName(szTemp);
                m_NeedDel           = true;
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", e);
            }
        }

        /// <summary>
        /// The finalizer passes false, which skips the capture stream but still closes the file
        /// stream and deletes the file.
        /// </summary>
        ~BGPageSource()
        {   Dispose(false);     }

        public MemoryStream ScreenshotFromDX
        {
            get
            { return m_ScreenshotFromDX; }
            set
            {
                // Assigning the same instance keeps the cached bitmap.
                if (!ReferenceEquals(m_ScreenshotFromDX, value))
                {
                    m_ScreenshotFromDX = value;
                    if (m_ScreenshotFromDXBMP != null)
                    {   m_ScreenshotFromDXBMP.Dispose();    }
                    m_ScreenshotFromDXBMP = null;
                }
            }
        }

        public Bitmap ScreenshotFromDXBMP
        {
            get
            {
                if (m_ScreenshotFromDXBMP == null)
                {
                    // Decoded once; Image.FromStream needs the stream to stay open for the
                    // bitmap's lifetime, which is why the capture stream is kept.
                    m_ScreenshotFromDX.Position = 0;
                    m_ScreenshotFromDXBMP = (Bitmap)Image.FromStream(m_ScreenshotFromDX);
                }
                // A clone is returned so callers may dispose their copy without breaking the
                // cache.
                return (Bitmap)m_ScreenshotFromDXBMP.Clone();
            }
        }

        public bool NeedDel
        {   get { return m_NeedDel; }       }
        public string PathToFile
        {   get { return m_PathToFile; }    }

        public string Hash
        {   get { return m_Hash; }  }

        internal void Dispose()
        #region Dispose pattern
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool pDisposing)
        {
            if (pDisposing)
            {
                if (m_ScreenshotFromDXBMP != null)
                {
                    m_ScreenshotFromDXBMP.Dispose();
                    m_ScreenshotFromDXBMP = null;
                }
                if (m_ScreenshotFromDX != null)
                {
                    m_ScreenshotFromDX.Close();
                    m_ScreenshotFromDX.Dispose();
                    m_ScreenshotFromDX = null;
                }
            }
            // Releasing memory resources
            if (m_Stream != null)
            {
                try
                {
                    m_Stream.Close();
                    m_Stream.Dispose();
                    m_Stream = null;
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", e);
                }
            }

            if (NeedDel)
            {
                if (!String.IsNullOrEmpty(PathToFile) && File.Exists(PathToFile))
                {
                    try
                    {
                        FileAttributes attrs = File.GetAttributes(PathToFile);
                        // File.Delete fails on read-only files, so that attribute is cleared
                        // first.
                        if ((attrs & FileAttributes.ReadOnly) > 0)
                        {
                            try
                            {
                                File.SetAttributes(PathToFile, (attrs & ~FileAttributes.ReadOnly));
                            }
                            catch (Exception e)
                            {   ExceptionService.Instance.HandleException("Cannot set ReadOnly attribute.", e); }
                        }
                        File.Delete(PathToFile);
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", e);
                    }
                }
                // For a path-constructed source this is the caller's own folder, removed only if
                // empty.
                if (!String.IsNullOrEmpty(m_PathToWDir) && Directory.Exists(m_PathToWDir))
                {
                    try
                    {
                        if (Directory.GetFileSystemEntries(m_PathToWDir).Length == 0)
                        {   Directory.Delete(m_PathToWDir); }
                    }
                    catch (Exception e)
                    {   ExceptionService.Instance.HandleException("TODO: change message here", e);  }
                }
                
                // The temp root goes only when empty, which can happen after the step above
                // removed its objects folder.
                string szTempPath = SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().TempDirectory;
                if (Directory.Exists(szTempPath))
                {
                    try
                    {
                        if (Directory.GetFileSystemEntries(szTempPath).Length == 0)
                        {
                            DirectoryInfo dirInfoTemp = new DirectoryInfo(szTempPath);
                            dirInfoTemp.Delete();
                        }
                    }
                    catch (Exception e)
                    { ExceptionService.Instance.HandleException("TODO: change message here", e); }
                }
            }
        }
        #endregion   // Dispose pattern

        /// <summary>
        /// Opens the file just to read its length; any failure returns 0, the same value as an
        /// empty file.
        /// </summary>
        public long GetBLOBStreamSize()
        {
            try
            {
                Stream pTempSt = File.OpenRead(PathToFile);
                long szLen = pTempSt.Length;
                pTempSt.Close();
                return szLen;
            }
            catch (Exception e)
            {   ExceptionService.Instance.HandleException("TODO: change message here", e); }
            return 0;
        }

        /// <summary>
        /// All callers share this one stream and its position, so each call rewinds it to 0 and
        /// interleaved reads affect each other.
        /// </summary>
        public Stream GetBLOBStream()
        {
            if (m_Stream == null)
            {
                try
                {
                    // we don't close as we'll keep this opened statem
                    // it's the same life time as the BGPageSource object
                    // Consummer reads with readBlob could fail more easily in
                    // other case (session and function start to live :(
                    m_Stream = File.OpenRead(PathToFile);
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", e);
                    // Null signals that the file could not be opened.
                    return null;
                }
            }
            long cp = m_Stream.Position;
            if (cp > 0)
            {
                m_Stream.Position = 0;
            }
            return m_Stream;
        }

        /// <summary>
        /// Yields an empty string when PathToFile is null, as after a failed stream conversion.
        /// </summary>
        public string GetBLOBName()
        {   return (PathToFile ?? String.Empty);    }
    }
}
