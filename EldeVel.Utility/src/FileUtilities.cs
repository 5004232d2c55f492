using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace EldeVel.Utility
{
    /// <summary>
    /// File checks and helpers shared by the parts. The access checks return a CheckFileErrors value
    /// as int.
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// Extensions that the MCI mpegvideo device plays.
        /// </summary>
        private static readonly string[] m_AudioExtensions = { ".wav", ".mp3", ".wma", ".mid" };

        /// <summary>
        /// Takes a file name, a path or an extension alone (".wav").
        /// </summary>
        public static bool IsSupportedAudiofile(string pName)
        {
            string ext = Path.GetExtension(pName ?? "");
            return Array.Exists(m_AudioExtensions, e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
        }

        public static int CheckFileAccessForRead(string pFileName)
        {
            if (!File.Exists(pFileName))
                return (int)CheckFileErrors.ErrorFileNotExists;
            try
            {
                using (File.Open(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
                return (int)CheckFileErrors.NoErrors;
            }
            catch (UnauthorizedAccessException)
            {
                return (int)CheckFileErrors.ErrorAccessDenied;
            }
            catch (IOException)
            {
                return (int)CheckFileErrors.ErrorFileBusy;
            }
        }

        /// <summary>
        /// Checks that the file can be written without changing it: an existing file is opened for
        /// writing, a missing one is created and removed again.
        /// </summary>
        /// <param name="pExclusive">true demands that no other process has the file open; false lets
        /// others keep it open, e.g. a TIFF that is appended to</param>
        public static int CheckFileAccessForWrite(string pFileName, bool pExclusive)
        {
            try
            {
                if (GetAvailableFreeSpace(pFileName) <= 0)
                    return (int)CheckFileErrors.FreeSpaceErr;
                FileShare share = pExclusive ? FileShare.None : FileShare.ReadWrite;
                if (File.Exists(pFileName))
                    using (File.Open(pFileName, FileMode.Open, FileAccess.Write, share)) { }
                else
                    using (new FileStream(pFileName, FileMode.CreateNew, FileAccess.Write, share, 1, FileOptions.DeleteOnClose)) { }
                return (int)CheckFileErrors.NoErrors;
            }
            catch (IOException)
            {
                return (int)CheckFileErrors.ErrorFileBusy;
            }
            catch (Exception)
            {
                return (int)CheckFileErrors.ErrorAccessDenied;
            }
        }

        /// <summary>
        /// Free bytes for the current user on the drive that holds the path.
        /// </summary>
        public static long GetAvailableFreeSpace(string pPath)
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(pPath))).AvailableFreeSpace;
        }

        public static string CalculateMD5Sum(string pFileName)
        {
            using (FileStream stream = File.OpenRead(pFileName))
                return CalculateMD5Sum(stream);
        }

        /// <summary>
        /// Hex digest of the stream from its current position to the end.
        /// </summary>
        public static string CalculateMD5Sum(Stream pStream)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(pStream)).Replace("-", "");
        }

        /// <summary>
        /// 0 when both files hold the same content, by bytes or by MD5 sum. An empty hash is
        /// computed from its file; pHash2 is passed back filled in.
        /// </summary>
        public static int CompareFiles(string pFile1, string pFile2, bool pByContent, string pHash1, ref string pHash2)
        {
            if (pByContent)
                return File.ReadAllBytes(pFile1).SequenceEqual(File.ReadAllBytes(pFile2)) ? 0 : 1;
            if (string.IsNullOrEmpty(pHash1) && File.Exists(pFile1))
                pHash1 = CalculateMD5Sum(pFile1);
            if (string.IsNullOrEmpty(pHash2) && File.Exists(pFile2))
                pHash2 = CalculateMD5Sum(pFile2);
            if (string.IsNullOrEmpty(pHash1) || string.IsNullOrEmpty(pHash2))
                return 1;
            return string.Compare(pHash1, pHash2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A new unique name in the objects folder of the temporary directory, keeping the
        /// file's extension; the folder is created when missing.
        /// </summary>
        public static string GetNewTempPath(string pFileName, string pTempDirectory)
        {
            string folder = pTempDirectory + "\\objects";
            Directory.CreateDirectory(folder);
            return folder + "\\" + Guid.NewGuid().ToString("N") + Path.GetExtension(pFileName);
        }

        /// <summary>
        /// Clears read-only and other attributes below the folder, so that it can be deleted.
        /// </summary>
        public static void FlushDirAttributes(string pPath)
        {
            foreach (string entry in Directory.GetFileSystemEntries(pPath, "*", SearchOption.AllDirectories))
                File.SetAttributes(entry, Directory.Exists(entry) ? FileAttributes.Directory : FileAttributes.Normal);
        }

        public static void DeleteDirectory(DirectoryInfo pDirectory)
        {
            FlushDirAttributes(pDirectory.FullName);
            pDirectory.Delete(true);
        }
    }
}
