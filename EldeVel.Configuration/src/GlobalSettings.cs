/*
 * Holds process-wide application state and settings in static members: window and file-mapping
 * handles, colors, the recent-file list, fixed layout constants and well-known folder paths. The
 * static constructor computes the drawing-tool background color from the primary screen's color
 * depth. It recomputes that color whenever Windows reports a display settings change. The folder
 * helpers build paths under Documents, ApplicationData or the executable's folder, and most create
 * the folder on demand. Two window message ids are registered with Windows on first read and
 * cached for later reads.
 */
#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

using EldeVel.Utility;
using Win32Interop;

#endregion Using Directives

namespace EldeVel.Configuration
{
    public class GlobalSettings
    {
        public enum ApplicationType
        {
            EldeVel,
            DrawingTool,
            Board,
            Bradanov4,
            Classic,
            Display,
            Education,
            FingerPaint,
            Flipchart,
            INTERACTIVE_ANNOUNCEMENT_APP,
            Interactive,
            IntUATV,
            OrtusTT,
            Pen,
            PocketBook,
            Professional,
            RSEditor,
            Teacher,
            Viewer,
            Wacom
        }

        public const int CUR_DOCUMENT_VERSION = 4000;
        public const int CUR_APPLICATION_VERSION = 4000;
        /// <summary>
        /// Holds the first enum member, EldeVel, until the AppType setter is called, because an
        /// unset enum field defaults to zero.
        /// </summary>
        private static ApplicationType m_AppType;
        private static Mutex m_pApplicationMutex = null;
        private static IntPtr m_pFileBufHandle = IntPtr.Zero;
        /// <summary>
        /// Set once, when the type is initialized; it is not refreshed on read and changes only
        /// through the Time setter.
        /// </summary>
        private static DateTime m_pCurrentTime = DateTime.Now;
        private static IntPtr m_pFileMapHandle = IntPtr.Zero;
        private static IntPtr m_pMainFormHandle = IntPtr.Zero;
        private static IntPtr m_pFullScreenFormHandle = IntPtr.Zero;
        private static IntPtr m_pLayeredFormHandle = IntPtr.Zero;
        /// <summary>
        /// Stays null until a caller assigns SettingsColor, so readers must allow for null.
        /// </summary>
        private static int[] customcolorsP = null;
        protected static Color m_frontColor = Color.Black;
        protected static Color m_backColor = Color.Transparent;
        /// <summary>
        /// Entries are lowercase and include the leading dot, which is the form CheckImage compares
        /// against.
        /// </summary>
        private static String[] m_SupportedImages = { ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff", ".png", ".wmf", ".emf" };
        protected static ArrayList lastFiles = new ArrayList();
        protected static ComboBox cmbSupportedFonts = null;

        private static Color m_DTBackgroundColor;
        /// <summary>
        /// Only the RGB part of this color is used; AdjustDTBackgroundColor pairs it with an alpha
        /// chosen from the screen's color depth.
        /// </summary>
        private static readonly Color m_BaseDTBackgroundColor = Color.FromArgb(16, 0, 16);

        public static Mutex ApplicationMutex
        {
            get { return m_pApplicationMutex; }
            set { m_pApplicationMutex = value; }
        }
        public static ApplicationType AppType
        {
            get { return m_AppType; }
            set { m_AppType = value; }
        }
        public static IntPtr FileBufHandle
        {
            get { return m_pFileBufHandle; }
            set { m_pFileBufHandle = value; }
        }
        public static IntPtr FileMapHandle
        {
            get { return m_pFileMapHandle; }
            set { m_pFileMapHandle = value; }
        }
        public static IntPtr MainFormHandle
        {
            get { return m_pMainFormHandle; }
            set { m_pMainFormHandle = value; }
        }
        public static IntPtr FullScreenFormHandle
        {
            get { return m_pFullScreenFormHandle; }
            set { m_pFullScreenFormHandle = value; }
        }
        public static IntPtr LayeredFormHandle
        {
            get { return m_pLayeredFormHandle; }
            set { m_pLayeredFormHandle = value; }
        }
        public static DateTime Time
        {
            get { return m_pCurrentTime; }
            set { m_pCurrentTime = value; }
        }
        public static int[] SettingsColor
        {
            get { return customcolorsP; }
            set { customcolorsP = value; }
        }
        public static Color FrontColor
        {
            get { return m_frontColor; }
            set { m_frontColor = value; }
        }
        public static Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }
        public const float ScaleMinValue = 0.00001f;
        private const int m_MarkerROI = 15;	// マーカ検出チップの幅
        public static int MarkerROI
        {
            get { return m_MarkerROI; }
        }
        private const int nMaskWidth = 20;	// マスクエリアの幅
        public static int MaskWidth
        {
            get { return nMaskWidth; }
        }
        private const int m_MenuIconOffsetY = 0;
        public static int MenuIconOffsetY
        {
            get { return m_MenuIconOffsetY; }
        }
        private const int m_MenuIconOffsetX = -15;
        public static int MenuIconOffsetX
        {
            get { return m_MenuIconOffsetX; }
        }
        private const int m_PageOffsetX = 0;
        public static int PageOffsetX
        {
            get { return m_PageOffsetX; }
        }
        private const int m_PageOffsetY = 15;
        public static int PageOffsetY
        {
            get { return m_PageOffsetY; }
        }
        public static String[] SupportedImages
        {
            get { return m_SupportedImages; }
        }
        public static ArrayList LastFiles
        {
            get { return lastFiles; }
            set { lastFiles = value; }
        }
        public static ComboBox SupportedFonts
        {
            get { return cmbSupportedFonts; }
            set { cmbSupportedFonts = value; }
        }
        private const int minMainFormWidth = 640;
        private const int minMainFormHeith = 540;
        public static Size MinMainFormSize
        {
            // A new Size is built on each read, always 640 by 540, so changing the returned value
            // does not affect later reads.
            get { return new Size(minMainFormWidth, minMainFormHeith); }
        }

        public const string PESXExtension = ".pes";
        public const string IPSExtension = ".ips";
        public const string GITEMExtension = ".gitem";
        public const string PWBExtension = ".pwb";

        private static int m_LastTouchDownTime = 0; // Double click

        public static int LastTouchDownTime
        {
            get { return m_LastTouchDownTime; }

            set { m_LastTouchDownTime = value; }
        }

        /// <summary>
        /// Read-only from outside; the value is written only by AdjustDTBackgroundColor, at type
        /// initialization and after each display change.
        /// </summary>
        public static Color DTBackgroundColor
        {
            get { return m_DTBackgroundColor; }
        }

        /// <summary>
        /// Returns a path with a trailing separator, from the literal, and does not check for the
        /// folder or create it, unlike GetEldevelDirectory.
        /// </summary>
        public static String DefaultSaveLoadFolder
        {
            get
            {
                string myDocument = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                return Path.Combine(myDocument, @"Veltetor\");
            }
        }

        /// <summary>
        /// Runs once before the first use of any static member, so DTBackgroundColor is already set
        /// when first read, and from then on it follows display changes.
        /// </summary>
        static GlobalSettings()
        {
            AdjustDTBackgroundColor();
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        static void SystemEvents_DisplaySettingsChanged(object pSender, EventArgs pEventArgs)
        {
            AdjustDTBackgroundColor();
        }

        static void AdjustDTBackgroundColor()
        {
            // Lower color depths get a higher alpha: a 16-bit display gives alpha 5 and a 32-bit
            // display gives alpha 1.
            int baseAlpha = System.Windows.Forms.Screen.PrimaryScreen.BitsPerPixel < 24 ? 0x5 : 0x1;
            // Color.FromArgb(alpha, color) keeps the base color's red 16, green 0 and blue 16 and
            // replaces only its alpha.
            m_DTBackgroundColor = Color.FromArgb(baseAlpha, m_BaseDTBackgroundColor);
        }

        public static void ShowWarningMessage(string strMessageID, string Message, string Caption)
        {
            return;
        }

        public static bool CheckImage(String fileName)
        {
            foreach (String FormatString in m_SupportedImages)
            {
                // Path.GetExtension keeps the dot, and lowercasing it makes "photo.JPG" match
                // ".jpg"; a name with no extension matches no entry and returns false.
                if (FormatString.Equals(Path.GetExtension(fileName).ToLower()))
                    return true;
            }

            return false;
        }

        public static String GetMyContentDirectory()
        {
            // Calling GetEldevelDirectory also creates the parent document folder. Only the
            // final My Content folder is created here; the intermediate gallery folder comes from
            // CreateDirectory creating all missing parents.
            String galleryPath = Path.Combine(Path.Combine(GetEldevelDirectory(), EldeVelResources.FOLDER_GALLERY), EldeVelResources.FOLDER_MY_CONTENT);
            if (!Directory.Exists(galleryPath))
            {
                try
                {
                    Directory.CreateDirectory(galleryPath);
                }
                catch (Exception e)
                {
                    // The failure is reported but not rethrown, and the path is still returned, so
                    // callers may get a folder that does not exist.
                    ExceptionService.Instance.HandleException("Unable to create My Content directory", e);
                }
            }

            return galleryPath;
        }

        public static String GetEldevelDirectory()
        {
            String myDocument = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The name is fixed, so every call resolves to the same folder under the user's
            // Documents folder; a creation failure is reported and the path is returned anyway.
            String eldevelPath = Path.Combine(myDocument, @"elite Veltetor book");
            if (!Directory.Exists(eldevelPath))
            {
                try
                {
                    Directory.CreateDirectory(eldevelPath);
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Unable to create Eldevel directory", e);
                }
            }

            return eldevelPath;
        }

        public static String GetGalleryDirectory()
        {
            // The path is based on the application's base directory and is neither checked nor
            // created here.
            String exePath = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(exePath, EldeVelResources.FOLDER_GALLERY);
        }

        public static String GetEldevelConfigDirectory()
        {
            String eldevelConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // FOLDER_SETTING is joined to the name by plain string concatenation rather than
            // Path.Combine, so any separator between them must already be in that resource value.
            String eldevelPath = Path.Combine(eldevelConfigPath, EldeVelResources.FOLDER_SETTING + @"elite Veltetor book");
            if (!Directory.Exists(eldevelPath))
            {
                try
                {
                    Directory.CreateDirectory(eldevelPath);
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Unable to create Eldevel config directory", e);
                }
            }

            return eldevelPath;
        }

        public static String GetEldevelIndexDirectory()
        {
            String indexPath = Path.Combine(GetEldevelConfigDirectory(), EldeVelResources.FOLDER_SETTING_ELDEVEL);
            if (!Directory.Exists(indexPath))
            {
                // Unlike the other folder helpers, this call has no try/catch, so a creation
                // failure throws to the caller.
                Directory.CreateDirectory(indexPath);
            }

            return indexPath;
        }

        /// <summary>
        /// Keeps at most five names in the list, oldest first and most recent last. For example,
        /// adding "f" to [a,b,c,d,e] gives [b,c,d,e,f], and adding "c" to that gives [b,d,e,f,c].
        /// </summary>
        public static void AddToLastFiles(String fileName)
        {
            // Contains and IndexOf compare strings with Equals, so names that differ only in
            // letter case count as different files.
            if (LastFiles.Contains(fileName))
            {
                //The current file was previously opened.
                //Make the current file appear at the bottom of the list.
                int index = LastFiles.IndexOf(fileName);
                // The entry is moved to the end rather than added again, so the list never holds
                // the same name twice.
                LastFiles.RemoveAt(index);
                LastFiles.Add(fileName);
            }
            else
            {
                //This is a new file.
                if (LastFiles.Count < 5)
                {
                    //There is room to add a new file.
                    LastFiles.Add(fileName);
                }
                else
                {
                    //Shift the list to the left by one place, removing 
                    //the topmost item, then add this new file to the bottom.
                    for (int i = 0; i < LastFiles.Count - 1; i++)
                    {
                        // Shifting entries leaves the count unchanged, so a list that was assigned
                        // with more than five entries keeps its length and only loses its first
                        // entry.
                        LastFiles[i] = LastFiles[i + 1];
                    }
                    // The newest file takes the last slot, which the shift loop has left holding a
                    // copy of the previous last entry.
                    LastFiles[LastFiles.Count - 1] = fileName;
                }
            }
        }

        /// <summary>
        /// Zero means "not registered yet", because RegisterWindowMessage never returns zero for a
        /// successful registration.
        /// </summary>
        private static uint m_WMToggleDrawingToolDisplay = 0;

        /// <summary>
        /// Used to send message to Whiteboard to toggle Drawing Tool display
        /// </summary>
        public static uint WMToggleDrawingToolDisplay
        {
            get
            {
                if (m_WMToggleDrawingToolDisplay == 0)
                {
                    // Windows returns the same id for the same string in every process of a
                    // session, so the enum member's name lets both applications agree on the
                    // message.
                    m_WMToggleDrawingToolDisplay = User32.RegisterWindowMessage(
                        GuiCommandType.GSCMD_BOARD_DDTTOGGLE.ToString());
                }

                // If registration failed and returned zero, the next read tries again rather than
                // caching the failure.
                return m_WMToggleDrawingToolDisplay;
            }
        }

        private static uint m_WMToggleEldeVelDisplay = 0;

        /// <summary>
        /// Used to send message to Drawing Tool to toggle Whiteboard display
        /// </summary>
        public static uint WMToggleEldeVelDisplay
        {
            get
            {
                if (m_WMToggleEldeVelDisplay == 0)
                {
                    // Uses the same lazy pattern as WMToggleDrawingToolDisplay, but with a
                    // different command name, so the two messages have distinct ids.
                    m_WMToggleEldeVelDisplay = User32.RegisterWindowMessage(
                        GuiCommandType.GSCMD_BOARD_TOOLTOGGLE.ToString());
                }

                return m_WMToggleEldeVelDisplay;
            }
        }
    }
}
