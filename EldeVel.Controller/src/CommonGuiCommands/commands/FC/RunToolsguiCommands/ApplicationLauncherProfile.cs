/*
 * Loads up to nine user-defined launchers from an INI file under the application-data folder, then
 * builds a grid order that combines the document camera, voting and conference buttons with the
 * user slots in three columns. The constructor fills m_UserApps and m_AppIndex.
 * InitToolVariantImages later walks m_AppIndex in order and adds one bitmap per slot, tagging each
 * with a fresh ApplicationLauncherToolState that carries its enabled flag and tooltip. The enable
 * and icon-style properties must be set before InitToolVariantImages runs, because the built-in
 * icons are chosen from them. GetApplicationByIndex maps an image position back to its
 * Applications value through the same array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using Win32Interop;
using EldeVel.Controller.Properties;
using EldeVel.Localization;
using Resources = EldeVel.Controller.Properties.Resources;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands {
    internal class ApplicationLauncherProfile : AbstractProfiler {

        /// <summary>
        /// Holds only user slots: the configured ones plus empty placeholders for gaps below the
        /// highest configured number; built-in buttons never get an entry here.
        /// </summary>
        private Dictionary<Applications, ApplicationLauncherToolState> m_UserApps = new Dictionary<Applications, ApplicationLauncherToolState>();
        public const int USER_APPS_MAX = 9;

        public bool DocumentCameraEnable { get; set; }
        public bool VotingSystemEnable { get; set; }
        public bool TeleconferencingSystemEnable { get; set; }

        public bool IsGeneralIcons { get; set; }
        public bool IsSmallIcons { get; set; }

        /// <summary>
        /// True when any user slot has Enable set; states built in the constructor start with
        /// Enable false, so this stays false until something sets it.
        /// </summary>
        public bool UserAppsEnable {
            get {
                foreach (KeyValuePair<Applications ,ApplicationLauncherToolState> d in m_UserApps) {
                    if (d.Value.Enable == true) {
                        return true;
                    }
                }
                return false;
            } 
        }

        protected const string INI_USERAPP = "UserApps.ini";
        protected const string SEC_USERAPP = "UserApps";
        /// <summary>
        /// Numbered key formats; slot i reads OPEN{i}, Icon{i} and Tooltip{i}, e.g. OPEN3 for slot
        /// 3.
        /// </summary>
        protected const string KEY_OPEN = "OPEN{0}";
        protected const string KEY_ICON = "Icon{0}";
        protected const string KEY_TOOLTIP = "Tooltip{0}";

        /// <summary>
        /// Grid slots in image order, laid out column by column; its length is always a multiple of
        /// three.
        /// </summary>
        private Applications[] m_AppIndex;

        public enum Applications {
            DocumentCamera,
            VotingSystem,
            TeleconferencingSystem,
            UserApplication1,
            UserApplication2,
            UserApplication3,
            UserApplication4,
            UserApplication5,
            UserApplication6,
            UserApplication7,
            UserApplication8,
            UserApplication9
        }

        public ApplicationLauncherProfile() {
            string iniFileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                @"\Lorvolin\elite Panaboard book";

            IniFile   ini   = new   IniFile(    System.IO.Path.Combine( iniFileName, INI_USERAPP )   );
            int i, index = 0;
            for (i = 1; i <= 9; i++) {
                ApplicationLauncherToolState tool = new ApplicationLauncherToolState();
                // A slot counts as configured only when its OPEN value is non-empty; Icon and
                // Tooltip are read only in that case.
                tool.Open = ini.GetString(SEC_USERAPP, String.Format(KEY_OPEN, i).Trim(), String.Empty);
                if (String.Equals(tool.Open, String.Empty) == false) {
                    tool.Icon = ini.GetString(SEC_USERAPP, String.Format(KEY_ICON, i).Trim(), String.Empty);
                    tool.ToolTip = ini.GetString(SEC_USERAPP, String.Format(KEY_TOOLTIP, i).Trim(), String.Empty);
                    // Only Open and Icon are expanded, so environment-variable references in
                    // tooltips stay literal.
                    tool.Open = Environment.ExpandEnvironmentVariables(tool.Open);
                    tool.Icon = Environment.ExpandEnvironmentVariables(tool.Icon);
                    // index ends as the highest configured slot number, not the count; e.g. slots
                    // 1 and 4 give 4.
                    index = i;
                    // TeleconferencingSystem + i lands on UserApplication{i}, e.g. 2 + 1 = 3,
                    // which is UserApplication1.
                    m_UserApps.Add(Applications.TeleconferencingSystem + i, tool);
                }
            }

            // Fills gaps below the highest slot with empty states so those buttons still hold
            // their grid positions; with slots 1 and 4 configured, slots 2 and 3 are added blank.
            for (i = 0; i < index; i++) {
                if (m_UserApps.ContainsKey(Applications.UserApplication1 + i) == false) {
                    m_UserApps.Add(Applications.UserApplication1 + i, new ApplicationLauncherToolState());
                }
            }

            index += 3;
            int COL_NUM = 3;
            // Rounds up to whole rows: with 4 user slots, 4 + 3 = 7 and (7 + 2) / 3 = 3 rows,
            // giving 9 positions; with no user slots, one row of 3.
            int ROW_NUM = (index + COL_NUM - 1) / COL_NUM;

            m_AppIndex = new Applications[COL_NUM * ROW_NUM];

            //Set visible order. Left to Right
            Applications app = Applications.DocumentCamera;
            for (int r = ROW_NUM - 1; r >= 0; r--) {
                for (int c = 0; c < COL_NUM; c++) {
                    // Position is c * ROW_NUM + r, so the array is column-major and the last row
                    // holds the built-ins. Tracing 3 rows: r = 2 puts DocumentCamera, VotingSystem
                    // and TeleconferencingSystem at 2, 5 and 8; r = 1 puts UserApplication1-3 at
                    // 1, 4 and 7; r = 0 puts UserApplication4-6 at 0, 3 and 6. Positions past the
                    // highest slot, here UserApplication5 and 6, have no m_UserApps entry.
                    m_AppIndex[c * ROW_NUM + r] = app;
                    app += 1;
                }
            }
        }


        public override object Clone() {
            // Creating the copy runs the constructor, so user slots are reread from the INI file
            // rather than copied; only the property sets are cloned across.
            ApplicationLauncherProfile p = new ApplicationLauncherProfile();
            foreach (AbstractPropertySet r in this) {
                p.Add(r.Clone());
            }

            return p;
        }

        public override List<AbstractPropertySet> GetDefaultValues() {
            return new List<AbstractPropertySet>();
        }

        public override void InitToolVariantImages(IEngine engine) {
            InitToolVariantImages(engine, 64, 64);
        }

        public override void InitToolVariantImages(IEngine engine, params int[] sizes) {
            base.InitToolVariantImages(engine, sizes);

            Bitmap bitmap;

            // Walks m_AppIndex so image positions match GetApplicationByIndex.
            foreach (Applications e in m_AppIndex) {
                // A new state is built for the tag, so the bitmap carries only Enable and ToolTip,
                // not the Open or Icon paths.
                ApplicationLauncherToolState tool = new ApplicationLauncherToolState();
                Applications app = e;

                switch (app) {
                    case Applications.DocumentCamera:
                        bitmap = GetBitmap(DocumentCameraEnable, IsGeneralIcons, IsSmallIcons,
                            Resources.overheadcamera, Resources.overheadcamera_s, Resources.overheadcamera_kid, Resources.overheadcamera_s_kid);
                        tool.Enable = DocumentCameraEnable;
						tool.ToolTip = Locale.RemoveAccelerationKeys(Locale.DocCamera);
                        break;
                    case Applications.TeleconferencingSystem:
                        bitmap = GetBitmap(TeleconferencingSystemEnable, IsGeneralIcons, IsSmallIcons,
                            Resources.videoconference, Resources.videoconference_s, Resources.videoconference_kid, Resources.videoconference_s_kid);
                        tool.Enable = TeleconferencingSystemEnable;
						tool.ToolTip = Locale.RemoveAccelerationKeys(Locale.TTConferenceSystem);
                        break;
                    case Applications.VotingSystem:
                        bitmap = GetBitmap(VotingSystemEnable, IsGeneralIcons, IsSmallIcons,
                            Resources.vote, Resources.vote_s, Resources.vote_kid, Resources.vote_s_kid);
                        tool.Enable = VotingSystemEnable;
						tool.ToolTip = Locale.RemoveAccelerationKeys(Locale.TTVotingSystem);
                        break;

                    default:
                        // Null for positions past the highest configured slot; GetBitmap then
                        // returns null too.
                        ApplicationLauncherToolState setTool = GetUserAppLauncherToolState(app);
                        bitmap = GetBitmap(setTool, IsSmallIcons);

                        if (setTool != null) {
                            tool.Enable = setTool.Enable;
                            if (setTool.Enable) {
								// An empty tooltip becomes null, and a disabled slot always gets
								// null.
								tool.ToolTip = String.Equals(setTool.ToolTip, String.Empty) ? null: setTool.ToolTip;
                            } else {
                                tool.ToolTip = null;
                            }
                        } else {
                            tool.Enable = false;
                            tool.ToolTip = String.Empty;
                        }

                        break;
                }

                // A null bitmap gets no tag but is still added below, keeping list positions
                // aligned with m_AppIndex.
                if (bitmap != null)
                    bitmap.Tag = tool;

                m_toolVariantImages.Add(bitmap);
            }
            CurrentIndex = -1;
        }

        /// <summary>
        /// Picks the small variant on a 40 pixel canvas or the large one on a 64 pixel canvas,
        /// using general or kid artwork, greys it when disabled, then lays it into a transparent
        /// canvas of that size.
        /// </summary>
        private static Bitmap GetBitmap(bool pEnable, bool pGeneralIcons, bool pSmallIcons, Bitmap pGeneralBig, Bitmap pGeneralSmall, Bitmap pkidBig, Bitmap pKidSmall) {
            int canvasSize;
            Bitmap returnValue;

            if (pSmallIcons) {
                canvasSize = 40;
                returnValue = pGeneralIcons ? pGeneralSmall : pKidSmall;
            } else {
                canvasSize = 64;
                returnValue = pGeneralIcons ? pGeneralBig : pkidBig;
            }

            if (!pEnable)
                returnValue = ImagesHelper.MakeDisabledImage(returnValue);

            returnValue = ImagesHelper.LayoutImageInTransparentRectangle(returnValue, canvasSize, canvasSize);			

            return returnValue;
        }

        /// <summary>
        /// Chooses the user icon through a chain of fallbacks. A target that is not .exe, .com or
        /// .bat, or does not exist, gets a blank canvas. Otherwise it tries the Icon file, then the
        /// target itself, then the shell icon for the target, and finally a blank canvas.
        /// </summary>
        private static Bitmap GetBitmap(ApplicationLauncherToolState appState, bool pSmallIcons) {
            if (appState == null) {
                return null;
            }

            int canvasSize = pSmallIcons ? 40 : 64;
            Bitmap bit = null;

            // The blank bitmap is non-null, so this branch skips every later fallback.
            if (checkUserAppEnableStatus(appState) == false || System.IO.File.Exists(appState.Open) == false) {
                bit = new Bitmap(canvasSize, canvasSize);
            } else {
                bit = GetBitmap(appState.Icon, pSmallIcons);
            }

            if (bit == null) {
                bit = GetBitmap(appState.Open, pSmallIcons);
            }

            if (bit == null) {
                bit = GetBitmapFromShell(appState.Open, pSmallIcons);
			}
			if (bit == null) {
				bit = new Bitmap(canvasSize, canvasSize);
			}
			
            // Greying depends on appState.Enable, which is separate from the extension check
            // above.
            if (!appState.Enable)
                bit = ImagesHelper.MakeDisabledImage(bit);

			bit = ImagesHelper.LayoutImageInTransparentRectangle(bit, canvasSize, canvasSize);

            return bit;
        }

        /// <summary>
        /// .ico files load at the requested size, and .exe and .dll files load through
        /// ImagesHelper.LoadIcon; other extensions and any exception give null.
        /// </summary>
        private static Bitmap GetBitmap(string fileName, bool pSmallIcons) {
            Icon icon = null;
            int iconSize = pSmallIcons ? 24 : 48;
            try {
                if (!String.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName)) {
                    string extension = (System.IO.Path.GetExtension(fileName) ?? string.Empty).ToLower();
                    if (extension == ".ico") {
                        icon = new Icon(fileName, new Size(iconSize, iconSize));
                    } else if (extension == ".exe" || extension == ".dll") {
                        icon = ImagesHelper.LoadIcon(fileName, iconSize);
                    }
                }
            }
            catch (Exception) {
            }
            if (icon == null) {
                return null;
            }
            Bitmap bmpRet = icon.ToBitmap();
            icon.Dispose();
            // The bitmap is kept as is only when both sides are under the target, e.g. 16x16 at
            // target 24; a 32x32 or 24x24 icon is scaled to 24x24.
            if (bmpRet.Width < iconSize && bmpRet.Height < iconSize) {
                return bmpRet;
            }
            else {
                Bitmap scaled = new Bitmap(bmpRet, iconSize, iconSize);
                bmpRet.Dispose();
                return scaled;
            }
        }

        /// <summary>
        /// Size handling matches the file loader, but any existing file is accepted and its icon
        /// comes from ImagesHelper.LoadIconByFilename.
        /// </summary>
        private static Bitmap GetBitmapFromShell( string fileName, bool pSmallIcons )
        {
            Icon icon = null;
            int iconSize = pSmallIcons ? 24 : 48;
            try {
                if (!String.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName)) {
                    icon = ImagesHelper.LoadIconByFilename(fileName, iconSize);
                }
            }
            catch (Exception) {
            }
            if (icon == null) {
                return null;
            }
            Bitmap bmpRet = icon.ToBitmap();
            icon.Dispose();
            if (bmpRet.Width < iconSize && bmpRet.Height < iconSize) {
                return bmpRet;
            } else {
                Bitmap scaled = new Bitmap(bmpRet, iconSize, iconSize);
                bmpRet.Dispose();
                return scaled;
            }

        }


        public Applications GetApplicationByIndex(int index) {
            // Throws IndexOutOfRangeException for positions outside the grid.
            return m_AppIndex[index];
        }

        public ApplicationLauncherToolState GetUserAppLauncherToolState(Applications app) {
            // Returns null for built-in buttons and for slots past the highest configured number.
            if (m_UserApps.TryGetValue(app, out ApplicationLauncherToolState r)) {
                return r;
            } else {
                return null;
            }
        }

        public ICollection<ApplicationLauncherToolState> UserAppLauncherToolStates {
            get {
                // Returns a live view of the dictionary values, so later changes to m_UserApps
                // show through.
                return m_UserApps.Values;
            }
        }

        public static bool checkUserAppEnableStatus(ApplicationLauncherToolState state) {
            string extension = "";

            if (state != null) {
                // Path.GetExtension returns null for a null path, which becomes empty and fails
                // the check; ToLower makes the comparison case-insensitive.
                extension = (System.IO.Path.GetExtension(state.Open) ?? string.Empty).ToLower();
                if (extension != ".exe" && extension != ".com" && extension != ".bat" ) {
                    return false;
                }
                return true;
            }

            return false;
        }
    }
}
