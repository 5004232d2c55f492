namespace Win32Interop
{
    /// <summary>
    /// Tool roles ELDEVEL..TRAYAPP are 0-3, and ALL (4) sits just past them. INACTIVE and ACTIVE
    /// are a separate 0/1 state pair, so their values overlap the role values. The WM_ strings are
    /// message names shared by every tool, so changing one breaks the link with the others.
    /// </summary>
    public static class MsgManagerConstants
    {
        public const string APP_NAME = "EldeVelMM.exe";
        public const string CLASS_NAME = "313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA";
        public const string WM_REGLISTENER = "WM_REGLISTENER";
        public const string WM_REGTOOLFORM = "WM_REGTOOLFORM";
        public const string WM_UNREGLISTENER = "WM_UNREGLISTENER";
        public const string WM_MSGDONE = "WM_MSGDONE";
        public const string WM_DTMODE = "WM_DTMODE";
        public const string WM_PENMOUSESELECT = "WM_PENMOUSESELECT";
        public const string WM_TOUCHEVENT = "WM_TOUCHEVENT";
        public const string WM_REGISTERED = "WM_REGISTERED";
        public const string WM_QUERYREREGISTER = "WM_QUERYREREGISTER";
        public const string WM_RUNDRAWINGTOOL = "WM_RUNDRAWINGTOOL";
        public const int ELDEVEL = 0;
        public const int DRAWINGTOOL = 1;
        public const int ELDEVEL_FULLSCREEN = 2;
        public const int TRAYAPP = 3;
        public const int ALL = 4;
        public const int INACTIVE = 0;
        public const int ACTIVE = 1;
        public const int MSG_SIZE = 16;

        // Screen shot
        public const string WM_CAPTURESCREEN = "WM_CAPTURESCREEN";
        /// <summary>
        /// Command codes carried with WM_CAPTURESCREEN start at 1, which leaves 0 meaning no
        /// command.
        /// </summary>
        public const int WMCS_START = 1;
        public const int WMCS_END = 2;
        public const int WMCS_QUERY = 3;

    }
}
