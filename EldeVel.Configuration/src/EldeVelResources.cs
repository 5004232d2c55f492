using System.IO;

namespace EldeVel.Configuration
{
    /// <summary>
    /// Folder names GlobalSettings builds its working folders from.
    /// </summary>
    internal static class EldeVelResources
    {
        public const string FOLDER_GALLERY = "Gallery";
        public const string FOLDER_MY_CONTENT = "My Content";
        // Ends with its own separator: GlobalSettings appends the program folder to it directly.
        public static readonly string FOLDER_SETTING = "Veltetor" + Path.DirectorySeparatorChar;
        public const string FOLDER_SETTING_ELDEVEL = "EldeVel";
    }
}
