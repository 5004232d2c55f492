/*
 * Returns a fixed subfolder of the user's Personal special folder, creating it on the first call.
 */
using System;
using System.IO;

namespace EldeVel.Utility
{
    public class DirectoryUtilities
    {
        public static string SetEldevelDirectory()
        {
            // Joined with a literal backslash, so the separator is Windows-style.
            var eldevelDirctory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\elite Veltetor book";
            if (!Directory.Exists(eldevelDirctory))
            {
                // Later calls skip this and only return the path.
                Directory.CreateDirectory(eldevelDirctory);
            }
            return eldevelDirctory;
        }
    }
}
