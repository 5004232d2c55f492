using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using Win32Interop;
using EldeVel.Utility;
using EldeVel.Utility.LayoutManager;
using AviFile;
using MessageBox = EldeVel.Utility.MessageBox;

namespace CaptureRecord
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private const int WINDOW_MODE = 1;
		private const int REGION_MODE = 2;
		public const string SHOW_SEMAPHORE_NAME = "PNSCShowSemaphoreName";
		/// <summary>
		/// Byte size above which TakeScreenShot closes the current temporary AVI chunk and
		/// continues in a new videoN.avi file; the check runs after every captured frame.
		/// </summary>
		private const int nFileMaxSize = 2040109465;
		/// <summary>
		/// Base of the private message range; WndProc treats wParam 1 and 6 posted with it as
		/// deferred error notices from the selection and recording setup code.
		/// </summary>
		private const int WM_USER = 1024;

		/// <summary>
		/// DisableCursor is called when a window or region selection begins and EnableCursor when
		/// EndHighlighting ends it; exceptions from either call are logged and otherwise ignored.
		/// </summary>
		[DllImport("MouseHooker.dll")]
		public static extern void DisableCursor();

		[DllImport("MouseHooker.dll")]
		public static extern bool EnableCursor();

        /// <summary>
        /// High-resolution counter used by TakeScreenShot and SSleep to time each frame; a tick
        /// difference converts to seconds by dividing by the value from QueryPerformanceFrequency.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern Int16 QueryPerformanceCounter(ref Int64 x);
        [DllImport("kernel32.dll")]
        private static extern Int16 QueryPerformanceFrequency(ref Int64 x);

        /// <summary>
        /// Only the file system name buffer is used from this call; every size check lowercases it
        /// and looks for "fat" before applying the FAT file size limit.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetVolumeInformation(
           string RootPathName,
           StringBuilder VolumeNameBuffer,
           int VolumeNameSize,
           out uint VolumeSerialNumber,
           out uint MaximumComponentLength,
           out uint FileSystemFlags,
           StringBuilder FileSystemNameBuffer,
           int nFileSystemNameSize
           );

		/// <summary>
		/// Millisecond system clock; recording time is always measured as its current value minus
		/// m_dwStartTime.
		/// </summary>
		[DllImport("winmm.dll")]
		static extern uint timeGetTime();

		/// <summary>
		/// Used to queue WM_USER notices to this form, so the reset and error dialog run later from
		/// WndProc rather than inside the handler that hit the problem.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int PostMessage(IntPtr hwnd, int wMsg, uint wParam, uint lParam);

		/// <summary>
		/// Sample rate, bits per sample and channel count handed to the wave recorder;
		/// Status_Recording picks High for Best, Normal for High and Low for every other sound
		/// quality.
		/// </summary>
		private struct LowAudioProfile { public const int nFreq=11025, nBitCount=8, nChannelCount=1;}
		private struct NormalAudioProfile { public const int nFreq=22050, nBitCount=16, nChannelCount=2;}
		private struct HighAudioProfile { public const int nFreq=44100, nBitCount=16, nChannelCount=2;}

		/// <summary>
		/// Settings bag shared with the settings dialog: filled from the configuration store in the
		/// constructor, replaced by the dialog's result on OK, and written back by
		/// SaveSettings2ConfigFile.
		/// </summary>
		public class Parameters
		{
			public enum VideoFormat{AVI, WMV};
			public enum WMVProfile{Default, Advance};

			/// <summary>
			/// Quality enum value from the settings dialog. Values below Best_no_sound are treated
			/// throughout as recording sound; the value also picks the AVI compression quality and
			/// the WMV profile file.
			/// </summary>
			public int nVideoQuality=(int)RecorderGDI.ParametersDlg.Quality.High_no_sound;
			public int nFrameRate=2;
			public bool bFPSCustom = false;
			public int nFPSCustom = 30;
			/// <summary>
			/// Frames per second for AVI capture; it turns elapsed milliseconds into frame numbers
			/// and sets m_lTick to 1000 / nFps milliseconds per frame.
			/// </summary>
			public int nFps=5;
			public int nAudioQuality=2;

			/// <summary>
			/// Folder under which each recording gets its own timestamped session directory; its
			/// root also picks the drive checked for free space while recording.
			/// </summary>
			public string szTmpDir;
			public bool bWarn=true;
			public long nWarnSize=500;
			/// <summary>
			/// Minimum free space in megabytes, compared as nFreeSpace * 1024 * 1024 bytes, so 50
			/// means 52,428,800 bytes.
			/// </summary>
			public long nFreeSpace=50;
			public bool bShowWarnSizeMessage = false;

			public bool bMinRecStart=true;
			public bool bMinSysTray=true;

			/// <summary>
			/// Overwritten by CalcRecTime and CalcRecTime_WMV with their latest estimate in
			/// minutes.
			/// </summary>
			public long lRecordableTime = 0;

			public VideoFormat nVideoFormat = VideoFormat.AVI;
			public WMVProfile nWMVProfile = WMVProfile.Advance;
			public bool bUseHWAcceleration = false;
			/// <summary>
			/// Index of the built-in WMV profile used when nWMVProfile is Default; CalcRecTime_WMV
			/// also uses it as a column of its rate table.
			/// </summary>
			public short sWMVDefPIndex = 0;
			public bool bCaptureMouse = true;

			/// <summary>
			/// Copies every field into a new instance so the settings dialog can work on its own
			/// copy; string fields share references, and since .NET strings are immutable an edit
			/// replaces them rather than altering the original.
			/// </summary>
			public Parameters Clone()
			{
				Parameters param=new Parameters();

				param.nVideoQuality=nVideoQuality;
				param.nFrameRate=nFrameRate;
				param.bFPSCustom=bFPSCustom;
				param.nFPSCustom=nFPSCustom;
				param.nFps=nFps;
				param.nAudioQuality=nAudioQuality;
				
				param.szTmpDir=szTmpDir;
				param.bWarn=bWarn;
				param.nWarnSize=nWarnSize;
				param.nFreeSpace=nFreeSpace;
				param.bShowWarnSizeMessage = bShowWarnSizeMessage;

				param.bMinRecStart = bMinRecStart;
				param.bMinSysTray = bMinSysTray;
				
				param.lRecordableTime = lRecordableTime;

				param.bUseHWAcceleration = bUseHWAcceleration;
				param.sWMVDefPIndex = sWMVDefPIndex;
				param.nVideoFormat = nVideoFormat;
				param.nWMVProfile = nWMVProfile;

				param.bCaptureMouse = bCaptureMouse;

				return param;
			}
		}

		/// <summary>
		/// Gets the first look at every window message in WndProc; when it reports a message
		/// handled, the form's own handling and the base class are skipped.
		/// </summary>
		private	readonly EldeVel.Utility.LayoutManager.ILayoutManager m_LayoutManager;
		private		Button			btnCaptureScreen;
		private		Button			btnCaptureWindow;
		private		Button			btnCaptureRegion;
		
		private		Button			btnStop;
		private		Button			btnPause;

		/// <summary>
		/// Tray menu whose items are reached by index elsewhere: 0 is Pause or Resume, 1 is Stop, 3
		/// is Show and 5 is Exit, with separators at 2 and 4.
		/// </summary>
		private readonly		ContextMenu		contextTray;

		/// <summary>
		/// Tray icon shown while the form is hidden; SyncGUI and the status methods swap its image
		/// between the recording, paused and idle icons.
		/// </summary>
		private readonly		NotifyIcon		m_ni;

		private		RecorderGDI.ParametersDlg paramDlg;
		/// <summary>
		/// CaptureMode value set by the capture buttons; decides whether frames are grabbed through
		/// pCurWindow or from the rFrame screen area, and how the selection hooks react to the
		/// mouse.
		/// </summary>
		public int    nCaptureMode;

		/// <summary>
		/// Anchor of a region drag; (-1,-1) means no drag has started, which MouseActivity and
		/// MouseUpEvent both test before using the point.
		/// </summary>
		private		Point			pointSelection;
		private		Point			pointSelectionEnd;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Global mouse and keyboard hook active only during window or region selection; created
		/// once, then stopped and restarted between selections.
		/// </summary>
		private UserActivityHook actHook;

		/// <summary>
		/// Screen rectangle to record; CorrectSize trims it before capture starts.
		/// </summary>
		private Rectangle rFrame;
		private ScreenCapture sc;
		private AviFile.AviManager aviManager;
		private AviFile.VideoStream aviStream;
		/// <summary>
		/// Recomputed from nVideoQuality when a capture starts, and overwritten by the wave
		/// recorder's Start result on a fresh AVI start.
		/// </summary>
		private bool bSndRec; //if sound recorder is not necessary to open
		/// <summary>
		/// Wave recorder writing snd.wav in the session folder; kept across pauses and disposed at
		/// the start of each new AVI recording by Action_Record.
		/// </summary>
		private WaveLib.WaveInRecorder sndRec;

		/// <summary>
		/// backgroundThread runs TakeScreenShot or TakeScreenShot_WMV; ProgressBarThread runs
		/// FileSavingProgress while the modal progress dialog polls it.
		/// </summary>
		private Thread backgroundThread,ProgressBarThread;
		double m_lTick;//If one frame takes less time than this time, program delay the remaining time.

        public static uint WM_SHOWWINDOW = 0x00000018;

        /// <summary>
        /// Recording state read by the capture loops on every pass; any value other than Record
        /// ends the loop at its next check.
        /// </summary>
        private enum Status {Record, Pause, Stop};

		private Status mode;
		private Parameters param;
		/// <summary>
		/// Path of the chunk currently being written, videoN.avi or videoN.wmv inside the session
		/// folder.
		/// </summary>
		private	string			szTmpAviFilePath;
		/// <summary>
		/// Folder offered by the save dialogs; starts as the user's documents folder and follows
		/// the folder of the last saved file.
		/// </summary>
		private	string			szLastDir;
		public delegate void ShowDelegate(); //For Display Message Box...

		private System.Windows.Forms.Label TimeLine;

		/// <summary>
		/// Whole-duration totals rather than clock fields: seconds, minutes and hours each count
		/// the full elapsed time, and GetCurTime subtracts them to get the displayed parts.
		/// </summary>
		private int m_nSeconds;
		private int m_nMinutes;
		private int m_nHours;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBar RecorderStatusBar;
		private System.Windows.Forms.Button btnSettings;

		/// <summary>
		/// Bytes in chunk files already closed by the size split, added to the current chunk's
		/// length when checking room on the save drive.
		/// </summary>
		private long m_sumAviFileLength = 0;
		/// <summary>
		/// timeGetTime value at the last start, resume or chunk split.
		/// </summary>
		private long m_dwStartTime = 0;

		/// <summary>
		/// ActiveX recorder that captures and encodes WMV itself; in WMV mode this form only
		/// configures, starts, pauses, resumes and stops it.
		/// </summary>
		private AxSCREEN2VIDEOLib.AxScreen2Video axScreen2Video1;

        /// <summary>
        /// Stays empty when the recording has no sound.
        /// </summary>
        private string szTmpWavFilePath = "";

		/// <summary>
		/// Index of the current chunk; it stays zero until the first size split, and a direct move
		/// on save is tried only while it is zero.
		/// </summary>
		private int filenameCounter = 0;
		/// <summary>
		/// Timestamped folder created by FastFolderCheck for one recording; DeleteTmpFiles removes
		/// it with all contents.
		/// </summary>
		private string szSessionDir;
		/// <summary>
		/// Handle from AviConverter.CreateAviConverter used to merge chunks and sound;
		/// FileSavingCallback frees it when polling ends.
		/// </summary>
		private IntPtr aviConv;
		/// <summary>
		/// Source stream of the WMV copy; opened by StartConvertionForWMV and closed by
		/// FileSavingCallback.
		/// </summary>
		private System.IO.FileStream wmvConv;
		private string szOutputFilePath;
		/// <summary>
		/// Set by the save worker thread when conversion or copying fails; the progress callback
		/// stops polling on it, and the save loops clear it before offering the dialog again.
		/// </summary>
		private bool errorHappen = false;
		/// <summary>
		/// Fraction from 0 to 1 of the WMV copy done; FileSavingCallback multiplies it by 100 for
		/// the progress bar.
		/// </summary>
		private double wmvConvertionPer = 1.0;

		/// <summary>
		/// Runs for one system double-click interval after the first tray click so single and
		/// double clicks can be told apart; counter holds the clicks seen so far.
		/// </summary>
		private System.Windows.Forms.Timer dbclickTimer;
		private int counter = 0;

		/// <summary>
		/// One-shot 1 ms timer started in MainForm_Load so the temp-folder checks and their message
		/// boxes happen after the form exists.
		/// </summary>
		private System.Windows.Forms.Timer timerFormLoad;
		/// <summary>
		/// Cleared when the settings folder or config file had to be created; a false value
		/// suppresses the missing temp folder warning on that run.
		/// </summary>
		private bool bNotFirstTime = true;
		
		/// <summary>
		/// In AVI mode the frame index passed to AddFrame; in WMV mode elapsed milliseconds.
		/// breakUp keeps its value from the last resume so counting continues across pauses.
		/// </summary>
		private long frameNumber = 0;
		private long breakUp = 0;
		/// <summary>
		/// Root of the drive currently being checked, from Path.GetPathRoot; it points at the temp
		/// drive while recording and at the target drive while saving.
		/// </summary>
		private string szDiskLetter = @"C:\";
		private readonly System.Reflection.Assembly assm;
		private System.IO.Stream stream;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// True while a save dialog loop is open; Action_Close refuses to act then.
		/// </summary>
		private bool bFileSaveDlg;
		/// <summary>
		/// Guards Action_Close against re-entry and makes the save methods end the application
		/// after they finish.
		/// </summary>
		public bool m_bExiting = false;
		/// <summary>
		/// Outline window drawn around the window or region under selection.
		/// </summary>
		private FormFrame curWindowFrame;
		/// <summary>
		/// Window currently highlighted during selection; AVI capture in window and region modes
		/// grabs through this handle.
		/// </summary>
		private IntPtr pCurWindow;
		private IntPtr pSelWindow;

		public MainForm()
		{
			String szPerPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lorvolin\\Video Recorder\\";
			try 
			{
				// A missing folder or config file marks a first run; timerFormLoad_Tick reads
				// bNotFirstTime later.
				if (!Directory.Exists(szPerPath))
				{
					Directory.CreateDirectory(szPerPath);
					bNotFirstTime = false;
				}
				szPerPath = szPerPath + "Config.xml";

				if (!File.Exists(szPerPath))
				{
					bNotFirstTime = false;
				}
			}
			catch (Exception ex)
			{
			    ExceptionService.Instance.HandleException("TODO: change message here", ex);
				// An empty path is passed to LoadConfigurationFromFile when the folder cannot be
				// checked or created.
				szPerPath = "";
			}

			Consts.GetInstance().LoadConfigurationFromFile(szPerPath);

			ToolLocalizationCS.Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
			EldeVel.Localization.Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
		
			// Required for Windows Form Designer support
			InitializeComponent();
			this.Text = ToolLocalizationCS.Locale.RecorderTitle;
			mode=Status.Stop;
			aviManager=null;

			assm = Assembly.GetExecutingAssembly();

			// Button images come from icons embedded in the assembly; the stream field is reused
			// for each one.
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_250_024.ico");
			btnCaptureScreen.Image = Image.FromStream(stream);
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_251_024.ico");
			btnCaptureWindow.Image = Image.FromStream(stream);
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_252_024.ico");
			btnCaptureRegion.Image = Image.FromStream(stream);
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
			btnPause.Image = Image.FromStream(stream);
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_255_024.ico");
			btnStop.Image = Image.FromStream(stream);
			stream = assm.GetManifestResourceStream("RecorderGDI.ico.117.ico");
			btnSettings.Image = Image.FromStream(stream);

			//Create system tray and sub/context menu
			pointSelection.X=-1;
			pointSelection.Y=-1;
			// Item order matters because other methods reach items by index, and PopUp_Clicked
			// dispatches on item text.
			contextTray=new System.Windows.Forms.ContextMenu();
			contextTray.MenuItems.Add( ToolLocalizationCS.Locale.Pause , new System.EventHandler(this.PopUp_Clicked));
			contextTray.MenuItems.Add( ToolLocalizationCS.Locale.Stop, new System.EventHandler(this.PopUp_Clicked));
			contextTray.MenuItems.Add( "-");
			contextTray.MenuItems.Add( ToolLocalizationCS.Locale.RecShow, new System.EventHandler(this.PopUp_Clicked));
			contextTray.MenuItems.Add( "-");
			contextTray.MenuItems.Add( ToolLocalizationCS.Locale.Exit, new System.EventHandler(this.PopUp_Clicked));
			contextTray.Popup+=contextTray_Popup;
			m_ni=new System.Windows.Forms.NotifyIcon();
			m_ni.ContextMenu=contextTray;
			m_ni.Icon=this.Icon;
			m_ni.Text=this.Text;
			// Tray clicks go to OnMouseDown, which uses dbclickTimer to separate single from
			// double clicks.
			m_ni.MouseDown+=new MouseEventHandler(this.OnMouseDown);
            dbclickTimer = new System.Windows.Forms.Timer(components);
            dbclickTimer.Interval = SystemInformation.DoubleClickTime;
            dbclickTimer.Tick += new EventHandler(this.dbclickTimer_Tick);

			statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusStopped);
			//Get Registry Info
			param=new Parameters();
			// Settings are read back from the configuration store; boolean settings are stored as
			// text, and only the exact string "True" turns one on.
			param.nVideoQuality=Consts.GetInstance().GetIntValue("nVideoQuality");
			param.nFrameRate=Consts.GetInstance().GetIntValue("nFrameRate");
			if ( Consts.GetInstance().GetStringValue("bFPSCustom") == "True")
			{
				param.bFPSCustom = true;
			}
			else
			{
				param.bFPSCustom = false;
			}
			param.nFPSCustom=Consts.GetInstance().GetIntValue("nFPSCustom");
			param.nFps=Consts.GetInstance().GetIntValue("nFps");
			param.szTmpDir=Consts.GetInstance().GetStringValue("szTmpDir");
			if ( Consts.GetInstance().GetStringValue("bMinRecStart") == "True")
			{
				param.bMinRecStart = true;
			}
			else
			{
				param.bMinRecStart = false;
			}

			if ( Consts.GetInstance().GetStringValue("bMinSysTray") == "True")
			{
				param.bMinSysTray = true;
			}
			else
			{
				param.bMinSysTray = false;
			}
			// Any stored value other than exactly "WMV", including an empty one, selects AVI.
			string szTmpVideoFormat = "";
			szTmpVideoFormat = Consts.GetInstance().GetStringValue("nVideoFormat");
			if (szTmpVideoFormat.Length == 0)
			{
				param.nVideoFormat = Parameters.VideoFormat.AVI;
			}
			else if(szTmpVideoFormat == "WMV")
			{
				param.nVideoFormat = Parameters.VideoFormat.WMV;
			}
			else
			{
				param.nVideoFormat = Parameters.VideoFormat.AVI;
			}
			// These WMV and mouse options are not read from the store; they start at these values
			// on every launch.
			param.bUseHWAcceleration = false;
			param.bCaptureMouse = true;
			param.nWMVProfile = Parameters.WMVProfile.Advance;
            param.sWMVDefPIndex=0;

			// Quality values below Best_no_sound are the ones that include sound, so only they
			// enable sound recording.
			if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
				bSndRec = true;
			else
				bSndRec = false;

			// rFrame is still empty here, so this only prepares the capture object; Action_Record
			// calls Init again with the real, trimmed size.
			if(param.nVideoFormat == Parameters.VideoFormat.AVI)
			{
				sc = new ScreenCapture();
				sc.Init( rFrame.Width, rFrame.Height );
			}

            timerFormLoad = new System.Windows.Forms.Timer(this.components);
            this.timerFormLoad.Interval = 1;
            this.timerFormLoad.Tick += new System.EventHandler(this.timerFormLoad_Tick);

			m_LayoutManager = new ChildLayoutManager( this, LayoutWindowType.Recorder );
			EldeVel.Localization.RTLUtility.SetRightToLeft( this );
		}
		/// <summary>
		/// Reapplies right-to-left layout to the tray menu each time it opens.
		/// </summary>
		private void contextTray_Popup(Object sender, EventArgs e)
		{
			EldeVel.Localization.RTLUtility.SetRightToLeft(m_ni.ContextMenu);
		}
		/// <summary>
		/// Once the window handle exists, it becomes the owner of later message boxes.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			MessageBox.Owner = this.Handle;
		}
		/// <summary>
		/// Returns the bytes available to the current user on the given root, or -1 when
		/// GetDiskFreeSpaceEx fails; since -1 is below any positive threshold, callers treat a
		/// failed query as low space.
		/// </summary>
		public long GetFreeSpace(string diskName)
		{
			long lFreeBytesAvailableToCaller = 0, lTotalBytesOnDisk = 0, lTotalFreeBytesOnDisk = 0;
			if(Kernel32.GetDiskFreeSpaceEx(diskName, ref lFreeBytesAvailableToCaller, ref lTotalBytesOnDisk, ref lTotalFreeBytesOnDisk ))
				return lFreeBytesAvailableToCaller;
			else
				return -1;
		}
		/// <summary>
		/// Builds a timestamp of the form year_MM_dd_HH_mm_ss, padding parts below 10 with a zero
		/// so month 3 becomes "03"; used for session folder and default file names. Each part reads
		/// DateTime.Now separately.
		/// </summary>
		public string GetSysTime()
		{
			int m, d, h, mi, s;
			string szM, szD, szH, szMi, szS;
			m=System.DateTime.Now.Month;
			d=System.DateTime.Now.Day;
			h=System.DateTime.Now.Hour;
			mi=System.DateTime.Now.Minute;
			s=System.DateTime.Now.Second;
			szM=szD=szH=szMi=szS="0";
			if(m<10) szM+=m.ToString();else szM=m.ToString();
			if(d<10) szD+=d.ToString();else szD=d.ToString();
			if(s<10) szS+=s.ToString();else szS=s.ToString();
			if(mi<10) szMi+=mi.ToString();else szMi=mi.ToString();
			if(h<10) szH+=h.ToString();else szH=h.ToString();

			string szReturn = string.Format( "{0}_{1}_{2}_{3}_{4}_{5}"
				, DateTime.Now.Year, szM, szD, szH, szMi, szS );
			return szReturn;
		}
		/// <summary>
		/// Waits until the performance counter reaches the given absolute tick value, sleeping 1 ms
		/// between reads; returns at once when the target has already passed.
		/// </summary>
		public void SSleep( long nToQPTime64)
		{
			long nQPTime64=0;

			QueryPerformanceCounter( ref nQPTime64);
			while( nQPTime64 < nToQPTime64)
			{
				Thread.Sleep(1);
				QueryPerformanceCounter(ref nQPTime64);
			}
		}
/**
 * CheckConditionsForEveryType()
 *    This method is used for showing the tmp file made is correct path.
 *    Check free space and FAT file system.
 *    The limit size of FAT file system is 4GB.
 **/
		private Boolean CheckConditionsForEveryType()
		{
			/* Check the tmp file made is valid. */
			FileInfo fileTmpAVI = new FileInfo(szTmpAviFilePath);
			// Called on every pass of the WMV loop, on the capture thread. A missing temp file
			// stops the control and resets the form, while low space or a FAT-sized file pauses
			// it. Each dialog goes through BeginInvoke so it runs on the UI thread, and false
			// tells the loop to exit.
			if(!fileTmpAVI.Exists) 
			{
				mode = Status.Stop ;
				if( param.nVideoFormat == Parameters.VideoFormat.WMV )
				{
					this.axScreen2Video1.Stop();
				}
				SetReady(false, false);

				ShowDelegate d = new ShowDelegate(ShowTmpDirUnreachableMess);
				BeginInvoke(d);
				return false;
			}

			/* Check free space */
			long lFreeSpace = GetFreeSpace( szDiskLetter );
			// Compared in bytes; a failed free-space query returns -1 and so also lands here. The
			// control is paused before Action_Pause so recorder and UI agree.
			if(param.nFreeSpace * 1024 * 1024 > lFreeSpace) 
			{
				if (param.nVideoFormat == Parameters.VideoFormat.WMV){ this.axScreen2Video1.Pause(); }
				Action_Pause();

				ShowDelegate d = new ShowDelegate(ShowLowFreeSpaceMess);
				BeginInvoke(d);
				return false;
			}


			/* Check FAT */
			StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);

			UInt32 lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
			// Only the file system name is used. A name containing "fat" together with a temp file
			// above the threshold pauses recording and later stops it through ShowAudioLimitMess.
			bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber,out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);

			if((bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true ) && (fileTmpAVI.Length > 4293967296L))
			{
				if (param.nVideoFormat == Parameters.VideoFormat.WMV){ this.axScreen2Video1.Pause(); }
				Action_Pause();

				ShowDelegate d = new ShowDelegate(ShowAudioLimitMess);
				BeginInvoke(d);

				return false;
			}

			return true;
		}




/**
 * CheckConditions()
 *    This method is used for showing the tmp file made is in correct path and
 *    both information of AVI information(movie but sound).
 *    Check sound file length , free space and FAT file system.
 *    The limit size of FAT file system is 4GB.
 **/
		private bool CheckConditions()
		{
			/* Check the tmp file made is valid.*/
			FileInfo fileTmpAVI = new FileInfo(szTmpAviFilePath);
			// AVI counterpart, called before every frame and once before recording starts. A
			// missing temp AVI stops the sound recorder and reports the folder as unreachable; an
			// oversized wave file or low space pauses capture. It sets mode itself, and the UI
			// catches up in the method posted with BeginInvoke.
			if(!fileTmpAVI.Exists) 
			{
				mode = Status.Stop ;
				if(bSndRec)sndRec.Stop(false);

				ShowDelegate d = new ShowDelegate(ShowTmpDirUnreachableMess);
				BeginInvoke(d);
				return false;
			}
			FileInfo fileTmpWAV;

			/* Check file len upper 4GB. */
			if(bSndRec)
			{
				fileTmpWAV = new FileInfo(szTmpWavFilePath);
				if( fileTmpWAV.Exists)
				{
					// The FAT size limit is tested on the wave file only, and only when that file
					// exists.
					long TmpWavLen = fileTmpWAV.Length;
					StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);

					UInt32 lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
					bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber,out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);

					if( (bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true) && (TmpWavLen > 4293967296L))
					{
						mode = Status.Pause ;
						if(bSndRec)sndRec.Pause(false);

						ShowDelegate d = new ShowDelegate(ShowAudioLimitMess);
						BeginInvoke(d);

						return false;
					}
				}
			}

			/* Check free space */
			long lFreeSpace = GetFreeSpace( szDiskLetter );
			// Low space pauses both capture and sound; recording continues only through the normal
			// resume actions.
			if(param.nFreeSpace * 1024 * 1024 > lFreeSpace) 
			{
				mode = Status.Pause ;
				if(bSndRec)sndRec.Pause(false);

				ShowDelegate d = new ShowDelegate(ShowLowFreeSpaceMess);
				BeginInvoke(d);

				return false;
			}

			return true;
		}


        /// <summary>
        /// Converts a frame count to elapsed totals at the configured rate: 4500 frames at 5 fps
        /// give 900 s, 15 min and 0 h, which GetCurTime shows as 0:15:00. It is called from the
        /// capture thread, and exceptions from touching the form are logged.
        /// </summary>
        public void ShowTime(Int64 frNum)
        {
            m_nSeconds = (int)(frNum / param.nFps);
            m_nMinutes = (int)(frNum / 60 / param.nFps);
            m_nHours = (int)(frNum / 3600 / param.nFps);

            string sTime = GetCurTime();
            try
            {
                // The title always shows the time while the form is visible; the TimeLine label
                // only in the normal window state.
                if (this.Visible == true)
                {
                    if (this.WindowState == FormWindowState.Normal)
                        TimeLine.Text = sTime;
                    this.Text = sTime;
                }
                this.Update();
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", e);
            }
        }



		/// <summary>
		/// Capture loop run on backgroundThread: checks disk conditions, grabs a frame, stamps it
		/// with a number from elapsed wall time, compresses it into aviStream, sleeps out the rest
		/// of the frame period, updates the clock and splits the file when it grows too large. It
		/// runs until mode leaves Record or a check fails, then pauses the sound recorder.
		/// </summary>
		public void TakeScreenShot()
		{
			try
			{
				// Frames in chunks already closed by a split, added to the displayed count so the
				// clock keeps running across files.
				int nPreceedCount=0;
				Int64 lQPTime64Begin=0, lQPTime64End=0, lQPFrequency64=0;
				QueryPerformanceFrequency( ref lQPFrequency64);
				// Seconds per counter tick; multiplying a tick difference by it gives seconds.
				double nFramePeriod=1.0/lQPFrequency64;
				double timeGrab=0,timeCompress=0;

				while(mode == Status.Record)
				{
					//	If some problems of capturing, Function'll be returned.
					if(!CheckConditions()) return;

					FileInfo fileTmpAVI;

					//Timing...begin
					QueryPerformanceCounter(ref lQPTime64Begin);
	
					//Record a Frame
					if(nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window || nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region )
					{
						// Window and region modes grab through pCurWindow within rFrame; screen
						// mode grabs the rFrame area of the screen directly.
						sc.CaptureWindowWithMouseCursor( pCurWindow, rFrame);
					}
					else 
					{
						
						sc.CaptureScreenPartWithMouseCursor( rFrame.Left, rFrame.Top, rFrame.Width, rFrame.Height );
					}
					IntPtr pBits=sc.GetDIBits(); 
					//Timing...end
					QueryPerformanceCounter(ref lQPTime64End);
					
					//Timing...calc
					timeGrab = (lQPTime64End - lQPTime64Begin)*nFramePeriod;
					// Frame numbers come from wall time rather than a counter, so slow frames
					// leave gaps instead of stretching the video: at 5 fps, 2300 ms after the
					// start with breakUp 10 gives 2300 * 5 / 1000 + 10 + 1 = 22.
					Int64 frameMSTime = timeGetTime() - m_dwStartTime;
					frameNumber = (frameMSTime * param.nFps) / 1000 + breakUp + 1;

					//Master...begin
					try 
					{
						QueryPerformanceCounter(ref lQPTime64Begin);
						// A failure to add one frame is logged and the loop carries on.
						aviStream.AddFrame(pBits, frameNumber);
						QueryPerformanceCounter(ref lQPTime64End);
						//Timing...calc
						timeCompress = (lQPTime64End - lQPTime64Begin)*nFramePeriod;
					}
					catch(Exception e)
					{
					    ExceptionService.Instance.HandleException("TODO: change message here", e);
					}
					//Master...end

					//Timing...Sleep until time over.
					double timeSpent = (timeGrab + timeCompress)*1000;
					// Sleeps only when grabbing plus compressing took no longer than m_lTick: at 5
					// fps m_lTick is 200 ms, so 50 ms of work leaves 150 ms, turned into 0.15 s
					// worth of counter ticks for SSleep.
					if((timeSpent <= m_lTick) && (mode == Status.Record))
					{
						QueryPerformanceCounter(ref lQPTime64End);
						SSleep( lQPTime64End + (Int64)((m_lTick - timeSpent)*0.001/nFramePeriod) );
					}
					//Display time line
					ShowTime(frameNumber + nPreceedCount);
					//Consider about capacity limit of tmp file( < InternalCapacity)
					fileTmpAVI = new FileInfo(szTmpAviFilePath);

					// When the chunk passes nFileMaxSize, sound is paused, the chunk is closed and
					// counted into m_sumAviFileLength, and capture continues in the next
					// videoN.avi; sound resumes and the start time is reset afterwards.
					if( fileTmpAVI.Length > nFileMaxSize )
					{
                        if(bSndRec)
                        {
                            //snapshot
						    sndRec.Pause(false);
                        }
						// Read before Close so the closed chunk's frames still count toward the
						// clock.
						nPreceedCount+=aviStream.CountFrames;

						aviManager.Close();
						aviManager=null;
						filenameCounter++;

						// szTmpAviFilePath still names the closed chunk here, so its length is
						// added before the path moves on.
						FileInfo fileSubTmpAVI = new FileInfo(szTmpAviFilePath);
						if(fileSubTmpAVI.Exists)
							m_sumAviFileLength += fileSubTmpAVI.Length;

						szTmpAviFilePath = String.Format("{0}video{1}.avi", szSessionDir, filenameCounter);
						if( aviManager == null ) aviManager=new AviFile.AviManager( szTmpAviFilePath, false );
 
						bool retry;
						do 
						{
							retry = false;

							// Compression quality per setting: Normal 71, High 76, Best 81, each
							// with or without sound; any other value keeps 100.
							int quality = 100;
							switch( param.nVideoQuality)
							{
								case (int)RecorderGDI.ParametersDlg.Quality.Normal:
								case (int)RecorderGDI.ParametersDlg.Quality.Normal_no_sound:
									quality = 71;
									break;
								case (int)RecorderGDI.ParametersDlg.Quality.High:
								case (int)RecorderGDI.ParametersDlg.Quality.High_no_sound:
									quality = 76;
									break;
								case (int)RecorderGDI.ParametersDlg.Quality.Best:
								case (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound:
									quality = 81;
									break;
							}

							// The new stream is built from the header and bits of the last grab.
							// On failure the user is warned, the writer is reopened on the same
							// path and the attempt repeats until it succeeds.
							try 
							{
								aviStream = aviManager.AddVideoStream(true, param.nFps, quality,sc.GetBIH(), sc.GetDIBits() );
							}
							catch(Exception e)
							{
							    ExceptionService.Instance.HandleException("TODO: change message here", e);
								retry=true;
								MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.RecordInitError, ToolLocalizationCS.Locale.RecorderTitle);
								aviManager.Close();
								aviManager=new AviFile.AviManager( szTmpAviFilePath, false );
							}
						}
						while( retry == true );

						// A stream with no frames after creation ends the loop; in region mode the
						// drag anchor is cleared first.
						if(aviStream.CountFrames==0) 
						{
							if(nCaptureMode==(int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region)
							{
								pointSelection.X=-1;
								pointSelection.Y=-1;
							}
							return;
						}
						if(bSndRec)sndRec.Pause(true);
						// Restarting the clock here makes frame numbers start again from breakUp +
						// 1 in the new chunk.
						m_dwStartTime = timeGetTime();
					}
				}
                // Shows the final time once the loop ends, then pauses the sound recorder so audio
                // stops along with video.
                Int64 testFramenum = frameNumber + nPreceedCount;
				ShowTime(testFramenum);
					
				if(bSndRec)
                {
                    //End Cut
					sndRec.Pause(false);
                }
				
			}
			catch(Exception e)	//CaptureFailure
			{
				// Any unexpected failure stops recording and reports the temp folder as
				// unreachable on the UI thread; a failure while doing that is only logged.
				ExceptionService.Instance.HandleException("Message", e);
				
				try
				{
					mode = Status.Stop;
                    if(bSndRec)sndRec.Stop(false);

					ShowDelegate d = new ShowDelegate(ShowTmpDirUnreachableMess);
					BeginInvoke(d);
				}
				catch(Exception er)
				{
				    ExceptionService.Instance.HandleException("Message", er);
				}
			}
		}

		/// <summary>
		/// Same display as ShowTime but from milliseconds: 125000 gives 125 s, 2 min and 0 h, shown
		/// as 0:02:05.
		/// </summary>
		public void ShowTime_WMV(long nTime)
		{
			m_nSeconds = (int)(nTime / 1000.0);
			m_nMinutes = (int)(nTime / 60000.0);
			m_nHours = (int)(nTime / 3600000.0);

			string sTime = GetCurTime();
			try
			{
                if (this.Visible == true)
				{
					if(this.WindowState == FormWindowState.Normal )
						TimeLine.Text = sTime;
					this.Text = sTime;
				}
				this.Update();
			}
			catch(Exception e)
			{
			    ExceptionService.Instance.HandleException("TODO: change message here", e);
			}
		}


		/// <summary>
		/// WMV capture loop: the control records on its own, so this thread only checks disk
		/// conditions and refreshes the clock with elapsed milliseconds plus breakUp, with no sleep
		/// between passes. After the loop it shows the final time once.
		/// </summary>
		public void TakeScreenShot_WMV()
		{
			try
			{
				////Start Recording

				Int64 frameMSTime;
				while(mode == Status.Record)
				{
					if(!CheckConditionsForEveryType()) return;

                    frameMSTime = timeGetTime() - m_dwStartTime;
					frameNumber = frameMSTime  +  breakUp ;
                    ShowTime_WMV( frameNumber );
				}
				frameMSTime = timeGetTime() - m_dwStartTime;
				frameNumber = frameMSTime  +  breakUp ;
				ShowTime_WMV(frameNumber);

			}
			catch(Exception e)	//CaptureFailure
			{
			    // On failure the control is stopped and the folder warning is posted to the UI
			    // thread.
			    ExceptionService.Instance.HandleException("Message", e);
				try
				{
					mode = Status.Stop;
					this.axScreen2Video1.Stop();

					ShowDelegate d = new ShowDelegate(ShowTmpDirUnreachableMess);
					BeginInvoke(d);
				}
				catch(Exception er)
				{
				    ExceptionService.Instance.HandleException("Message", er);
				}
			}
		}

		#region AVI processing function


		/// <summary>
		/// Body of ProgressBarThread. WMV copies video0.wmv to the chosen output; AVI has the
		/// converter merge every videoN.avi chunk with the wave file into szOutputFilePath. A -1
		/// from either sets errorHappen, which ends the progress polling.
		/// </summary>
		public void FileSavingProgress ()
		{
			if( param.nVideoFormat == Parameters.VideoFormat.WMV )
			{
				if( StartConvertionForWMV( szOutputFilePath )==-1)
				{
					this.errorHappen=true;
					return;
				}
			}
			else
			{
				// The %d pattern names the numbered chunk files for the converter.
				if (AviConverter.StartConvertion (aviConv, (szSessionDir + "video%d.avi"), szTmpWavFilePath, szOutputFilePath) == -1)
				{
					this.errorHappen=true;
				}
			}
		}


		/// <summary>
		/// Copies the single temporary WMV file to szOutFile in 1 MiB blocks, updating
		/// wmvConvertionPer after each block, so 3 MiB of 10 MiB gives 0.3. Returns 1 on success;
		/// on an exception it deletes the partial output and returns -1. Either way the fraction
		/// ends at 1.0 so the progress loop can finish.
		/// </summary>
		public int	StartConvertionForWMV( string szOutFile )
		{
			long dwFileLen=0;
			int dwReadLen=0;
			long dwWriteLen=0;
			//Open Both Files for reading and writing
			wmvConv = new FileStream(szSessionDir + "video0.wmv", FileMode.Open, FileAccess.Read, FileShare.Read);
			
			//openning the o/p file
			FileStream outwmv = new FileStream(szOutFile, FileMode.Create);


			wmvConvertionPer = 0;
			try
			{
				dwFileLen = wmvConv.Length;
				byte[] pBuff=new byte[ 1024 * 1024 ];
				// Loops until the written byte count reaches the length read at the start.
				while( dwWriteLen < dwFileLen )
				{
					dwReadLen = wmvConv.Read( pBuff, 0, 1024 * 1024 );
					outwmv.Write( pBuff, 0, dwReadLen );
					dwWriteLen +=dwReadLen;
					wmvConvertionPer = (double)dwWriteLen / (double)dwFileLen;
				}
				outwmv.Close();
				wmvConvertionPer = 1.0;
				return 1;
			}
			catch(Exception)
			{
				outwmv.Close();
				wmvConvertionPer = 1.0;
				if (File.Exists(szOutFile))
				{
					File.Delete(szOutFile);
				}
				return -1;
			}
		}


		/// <summary>
		/// Progress dialog callback. It polls every 10 ms, showing the converter's percentage for
		/// AVI or wmvConvertionPer * 100 for WMV, until the value reaches 100 or errorHappen is
		/// set. It then shows 100 only on success and releases the converter or closes the WMV
		/// source stream.
		/// </summary>
		public object FileSavingCallback ( EldeVel.Utility.IProgressForm pForm, object args )
		{
			double per;
			pForm.JobProgress.Visible = true;
			pForm.SetProgress(0);
			pForm.FormTitle = ToolLocalizationCS.Locale.SaveProgressTitle;
			pForm.JobName.Text = szOutputFilePath;
			do
			{
				if( param.nVideoFormat == Parameters.VideoFormat.AVI)
				{
					per = AviConverter.GetConvertionPercent ( aviConv ) * 100;
				}
				else
				{
					per = this.wmvConvertionPer * 100;
				}

				pForm.SetProgress( (int)per );
				pForm.UpdateAll();

				if (this.errorHappen == true)
				{
					break;
				}

				System.Threading.Thread.Sleep(10);
			}
			while (per < 100 );

			if (this.errorHappen == false)
			{
				pForm.SetProgress(100);
			}
			
			if( param.nVideoFormat == Parameters.VideoFormat.AVI)
			{
				AviConverter.FreeAviConverter( aviConv );
			}
			else
			{
				this.wmvConv.Close();
			}

			return null;
		}
#region Message Boxex displaing functions

		/// <summary>
		/// Posted from the capture thread when space runs low: brings the form back from the tray,
		/// shows the current time and a warning naming the drive, with recording left paused.
		/// </summary>
		public void ShowLowFreeSpaceMess()
		{
			SyncGUI(true);
			TimeLine.Text = GetCurTime();
			if(param.bMinSysTray)
			{
				contextTray.MenuItems[0].Enabled=false;
				contextTray.MenuItems[1].Enabled=true;
				m_ni.Visible=false;
			}
			if(m_ni.Visible == true) m_ni.Visible=false;

            base.Show();
			WindowState=FormWindowState.Normal;
			this.Focus();

			if (EldeVel.Localization.Locale.IsRightToLeft)
			{
				// In right-to-left locales the stored drive root itself is rewritten by
				// StringReplaceLRM before it goes into the message.
				szDiskLetter = EldeVel.Localization.RTLUtility.StringReplaceLRM(szDiskLetter);
			}

			MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.FreeSpaceErr.Replace("*DISKLABEL*", szDiskLetter), ToolLocalizationCS.Locale.RecorderTitle);
		}

		/// <summary>
		/// Shown when a temp file reaches the FAT size limit; after the warning it posts
		/// Action_Stop, so the save dialog follows.
		/// </summary>
		public void ShowAudioLimitMess()
		{
			SyncGUI(true);
			TimeLine.Text = GetCurTime();
			if(param.bMinSysTray)
			{
				contextTray.MenuItems[0].Enabled=false;
				contextTray.MenuItems[1].Enabled=true;
				m_ni.Visible=false;
			}
			if(m_ni.Visible == true) m_ni.Visible=false;

			base.Show();
			WindowState=FormWindowState.Normal;
			this.Focus();

			MessageBox.ShowOKWarning(EldeVel.Localization.RTLUtility.StringReplaceLRM(ToolLocalizationCS.Locale.RecFat32AudioErr), ToolLocalizationCS.Locale.RecorderTitle);
			this.BeginInvoke( new ShowDelegate(Action_Stop) );
		}

		/// <summary>
		/// Closes the current AVI writer and moves the chunk counter on, the same steps
		/// TakeScreenShot performs when splitting a file.
		/// </summary>
		public void ShowFileMaxSizePreceed()
		{
			aviManager.Close();
			aviManager=null;
			filenameCounter++;
		}
	
		/// <summary>
		/// Shown when the temp file vanishes or capture fails: restores the window, names the
		/// session folder in the warning and resets with bCriticalError true.
		/// </summary>
		public void ShowTmpDirUnreachableMess()
		{
			if(param.bMinSysTray)
			{
				contextTray.MenuItems[0].Enabled=false;
				contextTray.MenuItems[1].Enabled=true;
				m_ni.Visible=false;
			}
			if(m_ni.Visible == true) m_ni.Visible=false;

			base.Show();
			WindowState=FormWindowState.Normal;
			this.Focus();
			MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", szSessionDir) , ToolLocalizationCS.Locale.RecorderTitle);

			SetReady(false, true);
		}
		/// <summary>
		/// Restores the window, warns that a frame could not be added and resets with
		/// bCriticalError true.
		/// </summary>
		public void ShowAddFrameError()
		{
			if(m_ni.Visible == true) m_ni.Visible=false;

            base.Show();
			WindowState=FormWindowState.Normal;
			this.Focus();
			MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.AddFrame, ToolLocalizationCS.Locale.RecorderTitle);

			SetReady(false, true);
		}
#endregion

		/// <summary>
		/// Closes the AVI writer and releases the capture object only when a writer is open; unless
		/// exiting, it also resets the status text, the tray icon or buttons, and the drag anchor.
		/// </summary>
		public void prepareStop(bool bExit)
		{
			if(aviManager!=null) 
			{
				aviManager.Close();
				aviManager=null;
				sc.DeInit();
			}

			if(bExit==false)
			{
				statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusStopped );
				if(param.bMinSysTray)
				{
					m_ni.Visible=false;
				}
				else
				{
					btnPause.Enabled=btnStop.Enabled=false;
				}
				pointSelection.X=-1;
				pointSelection.Y=-1;
			}
		}

		/// <summary>
		/// Stops the sound recorder only while an AVI writer is still open, passing !bCriticalError
		/// to Stop, then closes the writer, deletes the whole session folder and resets the chunk
		/// counter. A delete failure is logged, not raised.
		/// </summary>
		public void DeleteTmpFiles(bool bExit, bool bCriticalError)
		{
			if(bSndRec && (aviManager != null) )sndRec.Stop( !bCriticalError);

			prepareStop(bExit);
			
			
			try
			{
				Directory.Delete( szSessionDir, true );
			}
			catch(Exception e)
			{
			    ExceptionService.Instance.HandleException("TODO: change message here", e);
			}

			filenameCounter=0;
		}

		/// <summary>
		/// Returns the form to idle after a save, discard or error: mode becomes Stop first so
		/// capture loops exit, temp files go, and the application either quits or re-enables the
		/// capture buttons with the clock and frame counters zeroed.
		/// </summary>
		public void SetReady(bool bExit, bool bCriticalError)
		{
			mode = Status.Stop;
			DeleteTmpFiles(bExit, bCriticalError);

			if(bExit)
			{
				m_ni.Visible=false;
				Application.Exit();return;
			}

			btnSettings.Enabled=true;
			btnCaptureWindow.Enabled=true;
			btnCaptureRegion.Enabled=true;
			btnCaptureScreen.Enabled=true;
			btnPause.Enabled=false;
			btnStop.Enabled=false;

			stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
			btnPause.Image = Image.FromStream(stream);
			toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.Pause);

			m_nSeconds = 0;
			m_nMinutes = 0;
			m_nHours = 0;
			TimeLine.Text = "0:00:00";
			
			frameNumber = 0;
			breakUp = 0;
            
            this.Text = ToolLocalizationCS.Locale.RecorderTitle;
			// In tray mode the form was hidden, so it is shown again in the normal state.
			if(param.bMinSysTray)
			{
				base.Show();
				WindowState=FormWindowState.Normal;
			}
		}

		/// <summary>
		/// Save loop for AVI recordings, showing the dialog until a save succeeds or the user gives
		/// up. Each OK checks that the temp files still exist, the FAT limit and free space on the
		/// target, and file access; then it either moves the single AVI or merges chunks and sound
		/// on a worker thread behind a progress dialog. A failed check returns to the dialog
		/// through continue, and Cancel asks whether to discard the recording.
		/// </summary>
		public DialogResult FileSaving(bool bExit)
		{
			SaveFileDialog saveDlg=new SaveFileDialog();
			saveDlg.CheckPathExists=true;
			saveDlg.Filter = ToolLocalizationCS.Locale.RecAvitype + "|*.avi|" + ToolLocalizationCS.Locale.Ttypeall + "|*.*";

			saveDlg.FilterIndex = 1;
			saveDlg.RestoreDirectory = true;

			//If Filepath is ending with "\" then only append filename other wise File.Exists() always fails.
			if (szLastDir.EndsWith("\\") == false)
			{
				szLastDir += "\\";
			}

			saveDlg.InitialDirectory = szLastDir;
			// The default name is a timestamp such as year_MM_dd_HH_mm_ss.avi in the last folder.
			saveDlg.FileName=szLastDir + GetSysTime() + ".avi";

			// While this is true, Action_Close returns without acting.
			bFileSaveDlg=true;
			while(true)
			{
				if(saveDlg.ShowDialog() == DialogResult.OK)
				{
					bFileSaveDlg = false;

					FileInfo fileTmpAVI = new FileInfo(szTmpAviFilePath);
					if(!fileTmpAVI.Exists) 
					{
						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle );
						SetReady(false, true);
						return DialogResult.Abort;
					}

					// Recorded video includes chunks closed earlier by the size split.
					long lTotalLength = fileTmpAVI.Length + m_sumAviFileLength;
					long lTmpWavLen = 0;

					FileInfo fileTmpWAV;
					if( bSndRec )
					{
						fileTmpWAV = new FileInfo(szTmpWavFilePath);
						if(!fileTmpWAV.Exists)
						{
						    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
							SetReady(false,true);
							return DialogResult.Abort;
						}
						lTmpWavLen=fileTmpWAV.Length;
					}

					// From here szDiskLetter names the target drive, not the temp drive.
					szDiskLetter = Path.GetPathRoot(saveDlg.FileName);
					StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);
					UInt32 lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
					bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber,out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);


					// On a FAT target the combined video and sound size must not exceed
					// 0x100000000 bytes; otherwise the user picks another place.
					if((bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true)
						&& ((lTotalLength + lTmpWavLen) > 0x100000000))
					{
						MessageBox.ShowOKWarning(EldeVel.Localization.RTLUtility.StringReplaceLRM(ToolLocalizationCS.Locale.FAT32FileSizeLimitation), ToolLocalizationCS.Locale.RecorderTitle);
						continue;
					}

					long lFreeSpace = GetFreeSpace( szDiskLetter );
					// The target must hold all video chunks plus the wave file, even when the file
					// will be moved rather than copied.
					if(lTotalLength + lTmpWavLen > lFreeSpace) 
					{
						if (EldeVel.Localization.Locale.IsRightToLeft)
						{
							szDiskLetter = EldeVel.Localization.RTLUtility.StringReplaceLRM(szDiskLetter);
						}

						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.LowFreeSpace.Replace("*DISKLABEL*", szDiskLetter), ToolLocalizationCS.Locale.RecorderTitle);

						if(param.bMinSysTray)	m_ni.Visible=true;
						continue;
					}

					// A direct move needs a single chunk, a target on the temp folder's root, and
					// either no sound or AVI plus wave of at most 100 MB (104,857,600 bytes). The
					// non-short-circuit & and | evaluate every part.
					bool bSaveDirect =  ( ( filenameCounter == 0 ) & ( szDiskLetter.CompareTo( Path.GetPathRoot( param.szTmpDir ) ) == 0 ) & ( ( bSndRec == false ) | ((fileTmpAVI.Length + lTmpWavLen) <= 100 * 1024 * 1024) ) );

					if(bSndRec)
					{
						if(aviManager != null) 
						{
							// The recorder is stopped before its wave file is added. In the direct
							// case the audio goes into the AVI itself so the moved file carries
							// sound; a failure there warns but still saves the video.
							sndRec.Stop(true);
						}
						if ( ( bSaveDirect == true ) )
						{
						    try
						    {
                                if (aviManager == null)
                                {
                                    aviManager = new AviFile.AviManager(szTmpAviFilePath, true);
                                }
                                aviManager.AddAudioStream(szTmpWavFilePath, 0);
                            }
						    catch(Exception e)
						    {
							ExceptionService.Instance.HandleException("TODO: change message here", e);
							MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.AddAudioErr,ToolLocalizationCS.Locale.RecorderTitle);
						    }
						}
					}
				
					// Closes the AVI writer before the file is moved or merged.
					prepareStop(false);
					try
					{
						int rets;
						// A -3 from the read check means the file does not exist yet and is
						// allowed. Any other nonzero result, or a nonzero write check, is reported
						// as access denied, and the dialog reopens with the paused look.
						rets = FileUtilities.CheckFileAccessForRead(saveDlg.FileName);
						if( (rets != 0) && (rets != -3) )	// -3 : NOT found
						{
							throw new UnauthorizedAccessException();
						}

                        rets = FileUtilities.CheckFileAccessForWrite(saveDlg.FileName, true);
                        if (rets != 0)
                        {
                            throw new UnauthorizedAccessException();
                        }

				    }
				    catch(Exception e)
				    {
					ExceptionService.Instance.HandleException("TODO: change message here", e);
					if (e is UnauthorizedAccessException)
					{
					    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", Path.GetDirectoryName(saveDlg.FileName)), ToolLocalizationCS.Locale.RecorderTitle);
					}
					else
					{
					    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
					}

						statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
						if(param.bMinSysTray)
						{
							m_ni.Visible=true;
						}
						else
						{
							btnPause.Enabled=btnStop.Enabled=true;
						}
						errorHappen = false;
						continue;
				    }
					// Merge path: the converter runs on ProgressBarThread while the modal progress
					// dialog polls it through FileSavingCallback.
					if( bSaveDirect == false )
					{
						aviConv = AviConverter.CreateAviConverter ();
						ProgressForm progressF = new ProgressForm(  new ProgressForm.ProgressCallBack( this.FileSavingCallback ), null );
						this.szOutputFilePath = saveDlg.FileName;

						ProgressBarThread = new Thread(new ThreadStart(FileSavingProgress));
						progressF.FormTitle = ToolLocalizationCS.Locale.SaveProgressTitle;
						progressF.JobName.Text = szOutputFilePath;
						ProgressBarThread.Start();

						this.SendToBack();
						progressF.ShowDialog();
						progressF.Focus();
						this.TopMost = true;

						if (errorHappen == false)
						{
							break;
						}

						// After a failed merge, a write probe in the session folder that hits an
						// access error ends with Cancel; otherwise the failure is reported and the
						// dialog reopens.
						if (this.CheckDiskOutOfMemoryNow())
						{
							this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
							return System.Windows.Forms.DialogResult.Cancel;
						}

						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
						statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
						
						if(param.bMinSysTray)
						{
							m_ni.Visible=true;
						}
						else
						{
							btnPause.Enabled=btnStop.Enabled=true;
						}
						errorHappen = false;
					}
					else
					{
						try
						{
							// Direct path: an existing target is deleted and video0.avi is moved
							// there, which on the same root avoids copying.
							if (File.Exists(saveDlg.FileName))
							{
								File.Delete(saveDlg.FileName);
							}

							File.Move(szSessionDir + "video0.avi", saveDlg.FileName );
						}
						catch(Exception e)
						{
						    ExceptionService.Instance.HandleException("TODO: change message here", e);
							if (e is UnauthorizedAccessException)
							{
							    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", param.szTmpDir), ToolLocalizationCS.Locale.RecorderTitle);
							}
							else
							{
							    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
							}

							continue;
						}

						break;
					}
					
				} // if(saveDlg.ShowDialog() == DialogResult.OK)

				else
				{
					// On Cancel: when exiting, Cancel is returned so closing is abandoned.
					// Otherwise Yes discards the recording, and No keeps it paused, showing the
					// tray icon again if the form is minimized to the tray.
					bFileSaveDlg = false;

					if(bExit) return DialogResult.Cancel;

					DialogResult dr=MessageBox.ShowYesNoWarning( ToolLocalizationCS.Locale.DeleteRecord , ToolLocalizationCS.Locale.RecorderTitle );

					if(dr==DialogResult.Yes)
					{
						SetReady(false,false);
					}
					else if(param.bMinSysTray && (WindowState == FormWindowState.Minimized))
					{
						m_ni.Visible=true;
					}

					if(m_bExiting)
					{
						m_ni.Visible=false;
						Application.Exit();
					}
			
					return DialogResult.Cancel;
				}
			}
			// After a successful save the folder is remembered for next time and the form is
			// reset, quitting if a close was pending.
			szLastDir=Path.GetDirectoryName(saveDlg.FileName);
			SetReady(false, false);				
			if(m_bExiting)
			{
				m_ni.Visible=false;
				Application.Exit();
			}
			return DialogResult.OK;
		}

#endregion

		#region Status message for video recording 

		/// <summary>
		/// Starts AVI recording when bPause is false (called from Action_Record) or resumes it when
		/// true. Because breakUp takes the last frame number, numbering continues: paused at 40,
		/// then 1000 ms later at 5 fps the next frame is 5 + 40 + 1 = 46. It then prepares sound,
		/// runs CheckConditions and starts TakeScreenShot on a new thread.
		/// </summary>
		public void Status_Recording(bool bPause)
		{
			// Reset the start time and the break between the previous chunk and this chunk.
			this.m_dwStartTime = timeGetTime();
			this.breakUp = frameNumber;

			mode = Status.Record;
			// On resume the pause button, or the tray entry when hidden, returns to its recording
			// look.
			if(bPause)
			{
				if(this.Visible == true)
				{
					stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
					btnPause.Image = Image.FromStream(stream);
					toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.Pause);
					btnPause.Enabled=true;
					statusBarPanel1.Text=PanelTextStringFormat( ToolLocalizationCS.Locale.StatusRecording );
				}
				else
				{
					contextTray.MenuItems[0].Text=ToolLocalizationCS.Locale.Pause;
					contextTray.MenuItems[1].Enabled=true;
				}
			}
			m_ni.Icon=new Icon( System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("RecorderGDI.ico.icon_259_016.ico") );
			this.Update();

			// A fresh start resets the title clock; a resume points szDiskLetter back at the temp
			// drive, since a save attempt may have changed it.
			if(!bPause)this.Text="0:00:00";
			else szDiskLetter = Path.GetPathRoot( param.szTmpDir);

			//SoundCapture
			if(bSndRec)
			{
				// A new wave recorder is built only when none exists, with the audio profile
				// matching the quality; otherwise the existing one is pointed at the current wave
				// path.
				if(sndRec == null ) 
				{
					if(param.nVideoQuality == (int)RecorderGDI.ParametersDlg.Quality.Best)
						sndRec=new WaveLib.WaveInRecorder( szTmpWavFilePath, -1, new WaveLib.WaveFormat( HighAudioProfile.nFreq, HighAudioProfile.nBitCount, HighAudioProfile.nChannelCount ), 22050, 3 );
					else if(param.nVideoQuality == (int)RecorderGDI.ParametersDlg.Quality.High)
						sndRec=new WaveLib.WaveInRecorder( szTmpWavFilePath, -1, new WaveLib.WaveFormat(  NormalAudioProfile.nFreq, NormalAudioProfile.nBitCount, NormalAudioProfile.nChannelCount ), 22050, 3 );
					else
						sndRec=new WaveLib.WaveInRecorder( szTmpWavFilePath, -1, new WaveLib.WaveFormat(  LowAudioProfile.nFreq, LowAudioProfile.nBitCount, LowAudioProfile.nChannelCount ), 22050, 3 );
					WaveLib.WaveInRecorder.m_pWaveInRecorder=sndRec;
				}
				else
				{
					sndRec.SetFileName( szTmpWavFilePath );
				}

				// When the checks fail, no capture thread is started.
				if(!CheckConditions()) return;

				// A resume unpauses sound. A fresh start takes bSndRec from Start, so a recorder
				// that fails to start turns sound off for this recording.
				if(bPause)sndRec.Pause( true );		//Pause Sound
				else
				{
					bSndRec=sndRec.Start();
				}
			}
			else if(!CheckConditions()) return;

			backgroundThread = new Thread(new ThreadStart(TakeScreenShot));
			backgroundThread.Start();
		}
#endregion

		/// <summary>
		/// Pre-flight before any capture, returning true when capture must not start. It refuses
		/// one drive type for the temp folder and falls back to the system temp path when the
		/// folder is missing. It then creates a timestamped session folder, checks the free-space
		/// minimum, and finally probes writing with CheckDiskOutOfMemoryNow.
		/// </summary>
		public bool FastFolderCheck()
		{
			uint nDrive = Kernel32.GetDriveType( Path.GetPathRoot( param.szTmpDir) );
			if(nDrive == 5)
			{
				MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", param.szTmpDir), ToolLocalizationCS.Locale.RecorderTitle);
				return true;
			}

			if( !Directory.Exists( param.szTmpDir)) 
			{
				MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.tmpDirNameErr, ToolLocalizationCS.Locale.RecorderTitle);
				// The fallback is saved at once, but this click still returns true so the user
				// starts again.
				param.szTmpDir=Path.GetTempPath();

				SaveSettings2ConfigFile(false);
				return true;
			}
			szSessionDir = param.szTmpDir + GetSysTime() + @"\" ;
			try
			{
				Directory.CreateDirectory( szSessionDir );
			}
			catch(Exception e)
			{
			    ExceptionService.Instance.HandleException("TODO: change message here", e);
				// Only an access error stops here; other creation failures fall through to the
				// space checks.
				if (e is UnauthorizedAccessException)
				{
				    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", param.szTmpDir), ToolLocalizationCS.Locale.RecorderTitle);
					return true;
				}
			}

			szDiskLetter = Path.GetPathRoot( param.szTmpDir);
			long lFreeSpace = GetFreeSpace( szDiskLetter );

			if(param.nFreeSpace * 1024 * 1024 > lFreeSpace) 
			{
				if (EldeVel.Localization.Locale.IsRightToLeft)
				{
					szDiskLetter = EldeVel.Localization.RTLUtility.StringReplaceLRM(szDiskLetter);
				}
				MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.FreeSpaceErr.Replace("*DISKLABEL*", szDiskLetter), ToolLocalizationCS.Locale.RecorderTitle);
				try
				{
					// The session folder just created is removed when space is short.
					Directory.Delete( szSessionDir, true );
				}
				catch(Exception e)
				{
				    ExceptionService.Instance.HandleException("TODO: change message here", e);
				}
				return true;
			}

			return CheckDiskOutOfMemoryNow();
		}


		/// <summary>
		/// Write probe: takes a unique name from Path.GetTempFileName, deletes that file, then
		/// creates the same name inside the session folder, sets its length to 8 bytes and removes
		/// it. Returns true only when this hits UnauthorizedAccessException, after a warning; any
		/// other failure is logged and gives false.
		/// </summary>
		public bool CheckDiskOutOfMemoryNow()
		{
			FileStream testFile = null;
			string curFileName = null;
			try
			{
				string tmpFileName = Path.GetTempFileName();
				curFileName = szSessionDir + @"\" + Path.GetFileName(tmpFileName);

				File.Delete(tmpFileName);

				testFile = File.OpenWrite(curFileName);
				testFile.SetLength(8);

				testFile.Close();

				File.Delete(curFileName);
			}
			catch(Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);

				if (testFile != null)
				{
					testFile.Close();
				}
				if (curFileName != null)
				{
					try
					{
						File.Delete(curFileName);
					}
					catch(Exception e2)
					{
						ExceptionService.Instance.HandleException(string.Format("Unable to delete file '{0}'", curFileName), e2);
					}
				}

				if (e is UnauthorizedAccessException)
				{
				    MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", szSessionDir), ToolLocalizationCS.Locale.RecorderTitle);
					return true;
				}

			}
			return false;
		}

        /// <summary>
        /// Sets up AVI recording for the chosen rectangle: names the first chunk and the wave file,
        /// discards any previous wave recorder, trims the frame and prepares capture. It hides or
        /// minimizes the form as configured, grabs a first frame, creates the AVI writer and
        /// stream, then hands over to Status_Recording.
        /// </summary>
        public void Action_Record(Rectangle Frame)
		{
			m_sumAviFileLength = 0;
			szTmpAviFilePath = String.Format("{0}video{1}.avi", szSessionDir, filenameCounter);
			if(bSndRec)
			{
				szTmpWavFilePath = szSessionDir + "snd.wav";
			}
			else
			{
				szTmpWavFilePath = "" ;
			}

			// A recorder left from an earlier session is stopped and disposed, so Status_Recording
			// builds a fresh one for the new wave path.
			if( sndRec != null )
			{
				sndRec.Stop(false);
				sndRec.Dispose();
				sndRec = null ;
			}

			// CorrectSize changes rFrame, so the capture object is initialised afterwards with the
			// trimmed size.
			this.rFrame = Frame; CorrectSize();
			this.szDiskLetter = Path.GetPathRoot( param.szTmpDir);

            // We wait here to try and ensure the windows snapshot has been removed
            // before we start capturing the screen.  Otherwise, tool windows can
            // sometimes be seen in the area where it was originally.
            Thread.Sleep(100);

            // With several monitors and an OS major version of 6, another 200 ms are waited.
            if (Screen.AllScreens.GetLength(0) > 1)
            {
                OperatingSystem os = Environment.OSVersion;
                if (os.Version.Major == 6)
                {
                    Thread.Sleep(200);
                }
            }

            if(sc==null) sc=new ScreenCapture();
			sc.Init(rFrame.Width, rFrame.Height);

			mode = Status.Record;
			// bMinRecStart with bMinSysTray hides the form and switches the tray to recording;
			// bMinRecStart alone minimizes it; otherwise the buttons switch to the recording
			// state.
			if(param.bMinRecStart && (param.bMinSysTray==true) ){this.Hide();}

			if ( (param.bMinRecStart==false) || ( (param.bMinRecStart==true) && !(param.bMinSysTray==true) ) )
				{SyncGUI(true);}
			else if ( (param.bMinRecStart==true) && (param.bMinSysTray==true) )
				{SyncGUI(false);}
			if( ( !param.bMinSysTray==true) && param.bMinRecStart) 
			{
				WindowState=FormWindowState.Minimized;
			}
			this.Update();

            // The first grab supplies the header and bits that AddVideoStream needs.
            if (nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window || nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region)
            {
                sc.CaptureWindowWithMouseCursor( pCurWindow, rFrame);
            }
            else
            {
                sc.CaptureScreenPartWithMouseCursor(rFrame.Left, rFrame.Top, rFrame.Width, rFrame.Height);
            }

            try
            {
                if (aviManager == null)
                    aviManager = new AviFile.AviManager(szTmpAviFilePath, false);
            }
            catch (Exception e)
            {
                // Creating the writer failed: the reset and error dialog are posted as WM_USER
                // wParam 6 and handled later in WndProc.
                ExceptionService.Instance.HandleException("TODO: change message here", e);
                this.Show();
                PostMessage(this.Handle, WM_USER, 6, 0);
                return;
            }

			int quality = 100;
			switch( param.nVideoQuality)
			{
				case (int)RecorderGDI.ParametersDlg.Quality.Normal:
				case (int)RecorderGDI.ParametersDlg.Quality.Normal_no_sound:
					quality = 71;
					break;
				case (int)RecorderGDI.ParametersDlg.Quality.High:
				case (int)RecorderGDI.ParametersDlg.Quality.High_no_sound:
					quality = 76;
					break;
				case (int)RecorderGDI.ParametersDlg.Quality.Best:
				case (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound:
					quality = 81;
					break;
			}

			// On stream failure the form is restored, the same WM_USER 6 notice is posted and the
			// writer is closed.
			try 
			{
				aviStream = aviManager.AddVideoStream(true, param.nFps, quality, sc.GetBIH(), sc.GetDIBits() );
			}
			catch(Exception e)
			{
			    ExceptionService.Instance.HandleException("TODO: change message here", e);
				if (m_ni.Visible == true) m_ni.Visible=false;

				this.Show();
				WindowState=FormWindowState.Normal;
				this.Focus();
				PostMessage(this.Handle, WM_USER, 6, 0);
				aviManager.Close();
				aviManager=null;
				this.Show();
				return;
			}

			// A stream with no frames ends setup without recording; only region mode also resets
			// the form.
			if(aviStream.CountFrames==0) 
			{
				if(nCaptureMode==(int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region)
				{
					pointSelection.X=-1;
					pointSelection.Y=-1;
					SetReady(false, false);
				}
				return;
			}

            this.Status_Recording(false);
		}
		#region Status message

		/// <summary>
		/// Sets mode to Pause, which ends the capture loop at its next check, and switches the
		/// pause button or tray entry and icon to the resume look. The WMV control is paused by the
		/// callers; AVI sound is paused when the capture loop exits.
		/// </summary>
		public void Action_Pause()
		{
            mode = Status.Pause;

			if(this.Visible == true)
			{
				stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_254_024.ico");
				btnPause.Image = Image.FromStream(stream);
				toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.RecResume);
				statusBarPanel1.Text=PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
			}
			else
			{
				contextTray.MenuItems[0].Text=ToolLocalizationCS.Locale.RecResume;
				m_ni.Icon=new Icon( System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("RecorderGDI.ico.icon_258_016.ico") );
			}
		}

		/// <summary>
		/// Stop requested from the UI: pauses first so capture stops writing, waits briefly, brings
		/// the form back from the tray and opens the save loop for the current format.
		/// </summary>
		public void Action_Stop()
		{
			if(param.nVideoFormat == Parameters.VideoFormat.WMV )
			{
				this.axScreen2Video1.Pause();
				Thread.Sleep( 50 );
				ShowMainformAfterTray();
				Action_Pause();
				this.FileSave_WMV(false);
			}
			else
			{
				Action_Pause();
				Thread.Sleep(100);

				ShowMainformAfterTray();
				FileSaving(false);
			}
		}

		/// <summary>
		/// Decides whether the application may exit, returning true after Application.Exit. During
		/// a recording it pauses and asks about saving: Yes runs the save (Cancel there keeps the
		/// app open), No discards temp files and exits, Cancel keeps running. m_bExiting blocks a
		/// second entry, such as MainForm_Closing during an exit already under way.
		/// </summary>
		public bool Action_Close()
		{
			if(m_bExiting == true)
				return false;

			m_bExiting=true;
			if(mode!=Status.Stop)
			{
				{
					// A save dialog already open means the close is refused.
					if(bFileSaveDlg == true)return false;

					if(mode!=Status.Pause)
					{
						if(param.nVideoFormat == Parameters.VideoFormat.WMV )this.axScreen2Video1.Pause();
						Action_Pause();
					}

					DialogResult dr = MessageBox.ShowYesNoCancelWarning (ToolLocalizationCS.Locale.SaveRecord, ToolLocalizationCS.Locale.RecorderTitle);
					if( dr == DialogResult.Yes)
					{
						if(param.nVideoFormat == Parameters.VideoFormat.AVI)
						{
							if( this.FileSaving(true)==DialogResult.Cancel)
							{
								m_bExiting = false;
								return false;
							}
						}
						else
						{
							if( this.FileSave_WMV(true)==DialogResult.Cancel)
							{
								m_bExiting=false;
								return false;
							}
						}
					}
					else if( dr == DialogResult.No)
					{
						if(param.nVideoFormat == Parameters.VideoFormat.WMV )
						{
							this.axScreen2Video1.Stop();
						}
						DeleteTmpFiles(true,false);
					}
					else
					{
						m_bExiting=false;
						return false;
					}
				}
			}
			m_bExiting=true;
			m_ni.Visible=false;
			Application.Exit();
			return true;
		}

		/// <summary>
		/// Shows the settings dialog; on OK the returned settings replace param, all of them are
		/// written to the config file, and bSndRec is recomputed. szDiskLetter is refreshed in
		/// either case.
		/// </summary>
		public void Action_Settings()
		{
			paramDlg=new RecorderGDI.ParametersDlg(param, this);
			paramDlg.TopMost=this.TopMost;
			paramDlg.Icon = this.Icon;
			paramDlg.ShowDialog();

			if(paramDlg.Result== DialogResult.OK)
			{
				param=paramDlg.Param;
				SaveSettings2ConfigFile(true);

				if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
					bSndRec = true;
				else
					bSndRec = false;
			}
			this.szDiskLetter = Path.GetPathRoot( param.szTmpDir);
		}
#endregion				

		#region Methods about checking recording ability

		/// <summary>
		/// Estimates recordable minutes for AVI from free space minus 50 MB and a per-quality
		/// table, picking the row by primary screen area and the column by frame rate in 5 fps
		/// steps. Audio rates are added for sound qualities, and on FAT the result is capped by how
		/// long the wave file can grow. The result is stored in param.lRecordableTime and returned.
		/// </summary>
		public long CalcRecTime(int nQuality, int nFps, string szTmpDir) //unit:MByte, Mbyte/m
		{
		    int[,] rghSize = new int[,]
            {
                {214,   864,    1657,   2462,   3245,   4007,   4851},
                { 491,  2429,   4486,   6299,   8080,   9608,   9798},
                { 504,  2483,   4599,   6426,   8656,    10924,  11073}
            };

            int[,] rghStd = new int[,]
            {
                {134,   651,    1200,   1684,   2114,    2798,   2836},
                { 431,  2108,   4149,   6139,   7708,    8594,   8627},
                { 438,  2154,   3990,   5562,   7482,    9470,   9622}
            };

            int[,] rghAudio = new int[,]
            {
                {108,   519,    954,    1342,   1685,    2228,   2272},
                { 356,  1754,   3235,   4538,   5754,    7195,   7235},
                { 368,  1814,   3341,   4684,   6417,    7655,   7785}
            };

            // The High quality table is the default.
            int[,] pChoice = rghStd;

			long lRecordableTime = 0;
			this.szDiskLetter = Path.GetPathRoot(szTmpDir);				
			long lFreeSpace = GetFreeSpace( szDiskLetter ) - 50 * 1024 * 1024;	// After 50 MB, recording Ab + Vb.
			// Less than 50 MB free gives zero minutes.
			if ( lFreeSpace < 0 )
				return ( param.lRecordableTime = 0 );

			Rectangle screenRect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            // Best uses rghSize, High uses rghStd and Normal uses rghAudio, each with or without
            // sound.
            if (nQuality == (int)RecorderGDI.ParametersDlg.Quality.Best || nQuality == (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
                pChoice = rghSize;
            else if (nQuality == (int)RecorderGDI.ParametersDlg.Quality.High || nQuality == (int)RecorderGDI.ParametersDlg.Quality.High_no_sound)
                pChoice = rghStd;
            else if (nQuality == (int)RecorderGDI.ParametersDlg.Quality.Normal || nQuality == (int)RecorderGDI.ParametersDlg.Quality.Normal_no_sound)
                pChoice = rghAudio;

            // Screen resolution choice
            int nKind = 0;
            // Row by the primary screen's pixel count: under 800*600 is row 0, under 1280*1024 row
            // 1, anything larger row 2.
            if (screenRect.Right * screenRect.Bottom < 800 * 600)
                nKind = 0;
            else if (screenRect.Right * screenRect.Bottom < 1280*1024)
                nKind = 1;
            else
                nKind = 2;

            //FrameRate choice
            int nFPSKind = 0;
            int i;
            // Column is the first i with nFps < (i+1)*5: 7 fps gives column 1, 5 fps also column
            // 1, and 3 fps column 0.
            for (i = 0; i < 7 ; i ++)
            {
                if (nFps < (i + 1) * 5)
                {
                    nFPSKind = i;
                    break;
                }
            }

            //VideoBps of recordable map
            int tmpfpsResult = nFps % 5;
            // Rates that are not a multiple of 5 interpolate towards the next column: 7 fps in row
            // 1 of rghStd gives 2108 + (4149 - 2108) * (7 - 5) / 5 = 2924. 1 fps and multiples of
            // 5 take the column value as is.
            if ((tmpfpsResult != 0) & (nFps != 1))
                lRecordableTime = pChoice[nKind, nFPSKind] + (pChoice[nKind, nFPSKind + 1] - pChoice[nKind, nFPSKind]) * (nFps - i * 5) / 5;
            else
                lRecordableTime = pChoice[nKind, nFPSKind];

			//	Audio Bps
			if((nQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound))
			{
				switch ( nQuality )
				{
					case (int)RecorderGDI.ParametersDlg.Quality.Best:
						lRecordableTime += 1411;	// 44.1 KHz, 16 bit, stereo
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.High:
						lRecordableTime += 706;	// 22.05 KHz, 16 bit, stereo
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.Normal:
						lRecordableTime += 88;	// 11.025 KHz, 8 bit, mono
						break;
				}
			}

			// Continuing the example at High quality, 2924 + 706 = 3630, and the minutes are free
			// bytes * 8 / (3630 * 1024 * 60).
			param.lRecordableTime = lFreeSpace * 8 / (lRecordableTime * 1024 * 60) ;

			// For FAT file system (4 GB lmit)
			StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);
			uint lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
			bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber,out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);

			if((bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true))
			{
				if(nQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
				{
					lFreeSpace = 0xFCE00000; // About 4 GB
					long l4GBRecTime = 0;

					// The cap is that size divided by the wave byte rate per minute; for Best,
					// 44100 * 2 * 2 * 60 = 10,584,000 bytes per minute.
					if(nQuality == (int)RecorderGDI.ParametersDlg.Quality.Best)
						l4GBRecTime = lFreeSpace / (44100 * 2 * 2 * 60);
					else if(nQuality == (int)RecorderGDI.ParametersDlg.Quality.High)
						l4GBRecTime = lFreeSpace / (22050 * 2 * 2 * 60);
					else if(nQuality == (int)RecorderGDI.ParametersDlg.Quality.Normal)
						l4GBRecTime = lFreeSpace / (11025 * 1 * 1 * 60);

					if(param.lRecordableTime > l4GBRecTime)
						param.lRecordableTime = l4GBRecTime;
				}
			}

			return param.lRecordableTime;
		}

		/// <summary>
		/// WMV counterpart. The Default profile takes the rate from row 0 at defIndex; custom
		/// profiles take fixed cells of row 1 by quality (column 1 for Normal, 3 for High, 4 for
		/// anything else). The rate is divided by 1000 and rounded, so 2011 becomes 2, and the
		/// minutes are free bytes * 8 / (2 * 8 * 1024 * 60). On FAT the same formula over the fixed
		/// size caps the result.
		/// </summary>
		public long CalcRecTime_WMV(Parameters.WMVProfile nPro, int defIndex, int nWMVQuality, string szTmpDir)
		{
            int[,] rghSize = new int[,]
            {
                {550,   1167,   1764,    2777,   3714,    4722,   5418},
                { 355,  683,    1191,    1480,   2011,    2746,   3128},
                { 160,  410,    746,     1050,   1371,    1691,   1972},
                { 409,  753,    1425,    1730,   2456,    3144,   3956},
                { 323,  628,    1128,    1362,   1847,    2347,   3120},
                { 112,  190,    355,     441,    542,     691,    737}
            };
            szDiskLetter = Path.GetPathRoot( szTmpDir);				
			long lFreeSpace = GetFreeSpace( szDiskLetter );
			lFreeSpace = lFreeSpace - 50 * 1024 * 1024;	// After 50 MB, recording Ab + Vb.
			if ( lFreeSpace < 0 )
				return ( param.lRecordableTime = 0 );

			long dwBps = 0;
			if(nPro == Parameters.WMVProfile.Default)
			{
				dwBps = rghSize[0, defIndex];
			}
			else
			{
				switch(nWMVQuality)
				{
					case (int)RecorderGDI.ParametersDlg.Quality.Normal:
					case (int)RecorderGDI.ParametersDlg.Quality.Normal_no_sound:
						dwBps = rghSize[1, 1];
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.High:
					case (int)RecorderGDI.ParametersDlg.Quality.High_no_sound:
						dwBps = rghSize[1, 3];
						break;
					default:
						dwBps = rghSize[1, 4];
						break;
				}
			}
			param.lRecordableTime = lFreeSpace * 8 / ((int)((dwBps / 1000.0) + 0.5) * 8 * 1024 * 60);

			StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);
			uint lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
            bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber, out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);
			if((bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true))
			{
				lFreeSpace = 0xFCE00000; // About 4 GB
				long l4GBRecTime = 0;

				l4GBRecTime = lFreeSpace * 8 / ((int)((dwBps / 1000.0) + 0.5) * 8 * 1024 * 60);

				if(param.lRecordableTime > l4GBRecTime)
					param.lRecordableTime = l4GBRecTime;
			}

			return param.lRecordableTime;
		}
		#endregion

		/// <summary>
		/// Grab size should be multiple of 4.
		/// </summary>
		public void CorrectSize()
		{
			// All extra rows come off the top, while extra columns are split between left and
			// right: width 803 has remainder 3, so the left edge moves by 2 and the width becomes
			// 800; height 602 moves the top down by 2 and becomes 600.
			int nRemHeight = rFrame.Height % 4 ;
			if(nRemHeight != 0)
			{
				rFrame = new Rectangle( rFrame.Left, rFrame.Top + nRemHeight, rFrame.Width, rFrame.Height - nRemHeight);
			}

			int nRemWidth = rFrame.Width % 4;

			switch(nRemWidth)
			{
				case 0:
					break;
				case 1:
					rFrame = new Rectangle( rFrame.Left+1, rFrame.Top, rFrame.Width-1, rFrame.Height);
					break;
				case 2:
					rFrame = new Rectangle( rFrame.Left+1, rFrame.Top, rFrame.Width-2, rFrame.Height);
					break;
				case 3:
					rFrame = new Rectangle( rFrame.Left+2, rFrame.Top, rFrame.Width-3, rFrame.Height);
					break;
			}
		}

        /// <summary>
        /// Lets the layout manager handle messages first. Private WM_USER notices arrive here:
        /// wParam 1 warns that the selected region was too small, and 6 resets the form and reports
        /// a recording start failure. Message 57630 is answered with a fixed result and not passed
        /// on.
        /// </summary>
        protected override void WndProc(ref Message m)
		{
			if ( m_LayoutManager.HandleMessage( ref m ) )
			{
				return;
			}
			switch(m.Msg)
			{
				case WM_USER:
				{
					switch((int)(m.WParam))
					{
						case 1:
							string szPrompt;
							szPrompt = ToolLocalizationCS.Locale.VideoSizeErr;
							if (EldeVel.Localization.Locale.IsRightToLeft)
							{
								szPrompt = EldeVel.Localization.RTLUtility.StringReplaceLRM(ToolLocalizationCS.Locale.VideoSizeErr);
							}

							MessageBox.ShowOKWarning(szPrompt, ToolLocalizationCS.Locale.RecorderTitle);
							break;
						case 6:
							SetReady(false, false);
							MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.RecordInitError, ToolLocalizationCS.Locale.RecorderTitle);
							break;
						default:
							break;
					}
					break;
				}

				case 57630:
				{
					m.Result = (IntPtr)0xEF0A;
					return;
				}
			}

			base.WndProc(ref m);
		}
		/// <summary>
		/// Brings either the form's buttons and status bar (bShow true) or the tray menu and icon
		/// (bShow false) in line with mode; the other surface is left untouched.
		/// </summary>
		private void SyncGUI(bool bShow)
		{
			switch(mode)
			{
				case Status.Record:
					if(bShow)
					{
						btnSettings.Enabled=false;
						btnCaptureScreen.Enabled=false;
						btnCaptureWindow.Enabled=false;
						btnCaptureRegion.Enabled=false;
						btnPause.Enabled=true;
						btnStop.Enabled=true;

						stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
						btnPause.Image = Image.FromStream(stream);
						toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.Pause);
						
						statusBarPanel1.Text= PanelTextStringFormat( ToolLocalizationCS.Locale.StatusRecording );
					}
					else
					{
						contextTray.MenuItems[0].Enabled=true;
						contextTray.MenuItems[0].Text=ToolLocalizationCS.Locale.Pause;
						contextTray.MenuItems[1].Enabled=true;
						m_ni.Icon=new Icon( System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("RecorderGDI.ico.icon_259_016.ico") );
						m_ni.Visible=true;
					}
					break;
				case Status.Pause:
					if(bShow)
					{
						btnSettings.Enabled=false;
						btnCaptureScreen.Enabled=false;
						btnCaptureWindow.Enabled=false;
						btnCaptureRegion.Enabled=false;
						btnPause.Enabled=true;
						btnStop.Enabled=true;

						stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_254_024.ico");
						btnPause.Image = Image.FromStream(stream);
						toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.RecResume);
						
						statusBarPanel1.Text= PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
					}
					else
					{
						contextTray.MenuItems[0].Text=ToolLocalizationCS.Locale.RecResume;
						m_ni.Icon=new Icon( System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("RecorderGDI.ico.icon_258_016.ico") );
						contextTray.MenuItems[1].Enabled=true;
					}
					break;
				case Status.Stop:
					if(bShow)
					{
						btnSettings.Enabled=true;

						stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
						btnPause.Image = Image.FromStream(stream);
						toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.Pause);

						statusBarPanel1.Text= PanelTextStringFormat( ToolLocalizationCS.Locale.StatusStopped );
					}
					else
					{
						contextTray.MenuItems[0].Enabled=false;
						contextTray.MenuItems[1].Enabled=false;
						m_ni.Icon=this.Icon;
					}
					break;
			}
		}
		
		/// <summary>
		/// Tray icon clicks: the first left click starts dbclickTimer, and a second one before it
		/// fires counts as a double click. A double click opens the form when stopped, or stops and
		/// saves when recording or paused; single clicks are handled in dbclickTimer_Tick.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
            base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				counter++;
                if (counter == 1)
                    dbclickTimer.Start();

				if(counter > 1)
				{
					counter =0;
					if(mode == Status.Stop )
					{	
						m_ni.Visible=false;
						SyncGUI(true);

                        base.Show();

						WindowState=FormWindowState.Normal;
					}
					else if((mode == Status.Record) || (mode == Status.Pause))
					{
						if(m_ni.Visible == true)
						{
							m_ni.Visible=false;
						}
						Action_Stop();
					}
				}
			}
		}
        

		/// <summary>
		/// Fires one double-click interval after the first click; if no second click came, the
		/// single click shows the form when stopped, pauses when recording and resumes when paused.
		/// The WMV control is paused and given 50 ms before Action_Pause.
		/// </summary>
		private void dbclickTimer_Tick(object sender, EventArgs e)
        {
            dbclickTimer.Stop();

            if (counter == 1)
            {
                if (mode == Status.Stop)
                {
                    m_ni.Visible = false;
                    SyncGUI(true);

                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                }
                else if (mode == Status.Record)
                {
                    if (param.nVideoFormat == Parameters.VideoFormat.WMV)
                    {
                        this.axScreen2Video1.Pause();
                        Thread.Sleep(50);
                    }
                    Action_Pause();
                }
                else if (mode == Status.Pause)
                {
                    if (param.nVideoFormat == Parameters.VideoFormat.AVI)
                    {
                        Status_Recording(true);
                    }
                    else
                    {
                        Status_Recording_WMV(true, true);
                    }
                }
                
            }
            counter = 0;
        }

        /// <summary>
        /// Runs once after the form loads. It replaces a missing temp folder with the system temp
        /// path, warning only on later runs with a configured folder, and saves it; then it sets
        /// the checked drive and points the save dialog at the documents folder.
        /// </summary>
        private void timerFormLoad_Tick(object sender, EventArgs e)
        {
            timerFormLoad.Stop();
            // If Temp doesn't exist...
            if (!Directory.Exists(param.szTmpDir))
            {
                if (bNotFirstTime && param.szTmpDir != "")
                {
                    MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.tmpDirNameErr, ToolLocalizationCS.Locale.RecorderTitle);
                }

                param.szTmpDir = Path.GetTempPath();
                SaveSettings2ConfigFile(false);
            }

            if (param.szTmpDir != "")
            {
                szDiskLetter = Path.GetPathRoot(param.szTmpDir);
            }

            szLastDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (szLastDir.EndsWith("\\") == false)
            {
                szLastDir += "\\";
            }

            if (param.szTmpDir == "")
            {
                param.szTmpDir = System.IO.Path.GetTempPath();
            }

        }

		/// <summary>
		/// Hides the tray icon and restores the form, showing the application title when stopped
		/// and the current time otherwise.
		/// </summary>
		private void ShowMainformAfterTray()
		{
			m_ni.Visible=false;
			SyncGUI(true);
			string szTmpTime = GetCurTime();
			TimeLine.Text = szTmpTime;
				this.Text	 = mode == Status.Stop ? ToolLocalizationCS.Locale.RecorderTitle : szTmpTime;

            base.Show();

			WindowState = FormWindowState.Normal;

		}

		/// <summary>
		/// Dispatches tray menu clicks by comparing item text with the localized labels, so item 0
		/// acts as Resume or Pause depending on the text last set on it.
		/// </summary>
		private void PopUp_Clicked( Object sender, System.EventArgs e)
		{
			MenuItem m=(MenuItem)sender;
			string szItem=m.Text;
			if(szItem == ToolLocalizationCS.Locale.RecResume)
			{
				if(param.nVideoFormat == Parameters.VideoFormat.AVI)
				{
					Status_Recording(true);
				}
				else
				{
					this.Status_Recording_WMV(true, true);
				}
			}
			else if(szItem == ToolLocalizationCS.Locale.Pause)
			{
				if(param.nVideoFormat == Parameters.VideoFormat.WMV )
				{
					this.axScreen2Video1.Pause();
					Thread.Sleep( 50 );
				}
				Action_Pause();
			}
			else if(szItem == ToolLocalizationCS.Locale.Stop)
			{
				Thread.Sleep(100);
				if(param.nVideoFormat == Parameters.VideoFormat.WMV )
				{
					this.axScreen2Video1.Stop();
				}
				if(m_ni.Visible == true) m_ni.Visible=false;
				
				Action_Stop();
			}
			else if(szItem == ToolLocalizationCS.Locale.RecShow)
			{
				ShowMainformAfterTray();
			}
			else if(szItem == ToolLocalizationCS.Locale.Exit)
			{
				if(param.nVideoFormat == Parameters.VideoFormat.WMV )
				{
					this.axScreen2Video1.Pause();
				}
				Action_Close();
			}
			
            this.Invalidate();
		}
		
		#region Drawing highlight function at running time

/**
 * StartHighlighting()
 *    This method hides main application screen then wait other event.
 *    Main screen can show by mouse event at the time of mode fixing.
 **/
		public void StartHighlighting()
		{
			base.Hide();

			// Hook events are attached only when the hook is first created; later selections just
			// restart it.
			if (actHook == null)
			{
				actHook = new UserActivityHook();
				actHook.OnMouseActivity+=new GlobalMouseEventHandler(this.MouseActivity);
				actHook.OnMouseButtonUp+=new GlobalMouseEventHandler(this.MouseUpEvent);
				actHook.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MyKeyDown);
				actHook.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MyKeyUp);
			}
			else
			{
				actHook.Start();
			}

			curWindowFrame = new FormFrame();

			curWindowFrame.Icon=this.Icon;
			curWindowFrame.Show();

			// A synthetic event at the cursor position makes the frame appear over the window
			// under the pointer without waiting for a mouse move.
			GlobalHookMouseEventArgs e1= new GlobalHookMouseEventArgs(false, MouseButtons.None, 0, Cursor.Position.X, Cursor.Position.Y, 0);
			MouseActivity(null, e1);
		}
/**
 * EndHighlighting()
 *    This method returns highlight fixing mode to original event transfering mode.
 *    If you want, original Form can be Show by using this method.
 **/
		public void EndHighlighting(bool bContinueRec)
		{
			// Ends selection: re-enables the cursor, forgets the highlighted window, closes the
			// frame and stops the hook. When recording follows with both the minimize-at-start and
			// tray options set, the form stays hidden.
			try 
			{	EnableCursor();	}
			catch (Exception ex) 
			{	ExceptionService.Instance.HandleException("TODO: change message here", ex);	}
			
			pCurWindow=IntPtr.Zero;
			curWindowFrame.Close();
			curWindowFrame.Dispose();

			actHook.Stop();
			if(bContinueRec == false)
				base.Show();
			else
			{
				if(param.bMinRecStart == false || param.bMinSysTray == false)base.Show();
            }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			if(curWindowFrame!=null)
				curWindowFrame.Dispose();
			
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Tooltips are created here, so SetReady and the status methods that use toolTip1 depend
		/// on Load having run; the handler then starts the one-shot timer for the temp folder
		/// checks.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			//ToolTip
			toolTip1 = new ToolTip();
			toolTip1.AutoPopDelay=5000;
			toolTip1.InitialDelay=1000;
			toolTip1.ReshowDelay=500;
			toolTip1.ShowAlways=true;

			toolTip1.SetToolTip(btnCaptureWindow,ToolLocalizationCS.Locale.RecordWindow);
			toolTip1.SetToolTip(btnCaptureScreen,ToolLocalizationCS.Locale.RecordScreen);
			toolTip1.SetToolTip(btnCaptureRegion,ToolLocalizationCS.Locale.RecordRegion);
			toolTip1.SetToolTip(btnPause,ToolLocalizationCS.Locale.Pause);
			toolTip1.SetToolTip(btnStop,ToolLocalizationCS.Locale.Stop);
			toolTip1.SetToolTip(btnSettings,ToolLocalizationCS.Locale.Settings);
            timerFormLoad.Start();
        }

        /// <summary>
        /// Designer layout: six 40x37 buttons in two rows under the time label, the status bar and
        /// the WMV ActiveX control; also wires the Load, Closing and Resize handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
            this.btnCaptureScreen = new System.Windows.Forms.Button();
            this.btnCaptureWindow = new System.Windows.Forms.Button();
            this.btnCaptureRegion = new System.Windows.Forms.Button();
            this.TimeLine = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.RecorderStatusBar = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.btnSettings = new System.Windows.Forms.Button();
            this.axScreen2Video1 = new AxSCREEN2VIDEOLib.AxScreen2Video();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCaptureScreen
            // 
            this.btnCaptureScreen.Location = new System.Drawing.Point(8, 15);
            this.btnCaptureScreen.Name = "btnCaptureScreen";
            this.btnCaptureScreen.Size = new System.Drawing.Size(40, 37);
            this.btnCaptureScreen.TabIndex = 0;
            this.btnCaptureScreen.Click += new System.EventHandler(this.btnCaptureScreen_Click);
            // 
            // btnCaptureWindow
            // 
            this.btnCaptureWindow.Location = new System.Drawing.Point(56, 15);
            this.btnCaptureWindow.Name = "btnCaptureWindow";
            this.btnCaptureWindow.Size = new System.Drawing.Size(40, 37);
            this.btnCaptureWindow.TabIndex = 1;
            this.btnCaptureWindow.Click += new System.EventHandler(this.btnCaptureWindow_Click);
            // 
            // btnCaptureRegion
            // 
            this.btnCaptureRegion.Location = new System.Drawing.Point(104, 15);
            this.btnCaptureRegion.Name = "btnCaptureRegion";
            this.btnCaptureRegion.Size = new System.Drawing.Size(40, 37);
            this.btnCaptureRegion.TabIndex = 2;
            this.btnCaptureRegion.Click += new System.EventHandler(this.btnCaptureRegion_Click);
            // 
            // TimeLine
            // 
            this.TimeLine.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.TimeLine.Location = new System.Drawing.Point(8, 0);
            this.TimeLine.Name = "TimeLine";
            this.TimeLine.Size = new System.Drawing.Size(136, 15);
            this.TimeLine.TabIndex = 7;
            this.TimeLine.Text = "0:00:00";
            this.TimeLine.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(56, 59);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(40, 37);
            this.btnStop.TabIndex = 8;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnPause
            // 
            this.btnPause.Enabled = false;
            this.btnPause.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnPause.Location = new System.Drawing.Point(8, 59);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(40, 37);
            this.btnPause.TabIndex = 9;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // RecorderStatusBar
            // 
            this.RecorderStatusBar.Location = new System.Drawing.Point(0, 120);
            this.RecorderStatusBar.Name = "RecorderStatusBar";
            this.RecorderStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1});
            this.RecorderStatusBar.ShowPanels = true;
            this.RecorderStatusBar.Size = new System.Drawing.Size(150, 15);
            this.RecorderStatusBar.SizingGrip = false;
            this.RecorderStatusBar.TabIndex = 11;
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.Name = "statusBarPanel1";
            this.statusBarPanel1.Width = 150;
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(104, 59);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(40, 37);
            this.btnSettings.TabIndex = 12;
            this.btnSettings.Click += new System.EventHandler(this.button1_Click);
            // 
            // axScreen2Video1
            // 
            this.axScreen2Video1.Enabled = true;
            this.axScreen2Video1.Location = new System.Drawing.Point(24, 84);
            this.axScreen2Video1.Name = "axScreen2Video1";
            this.axScreen2Video1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axScreen2Video1.OcxState")));
            this.axScreen2Video1.Size = new System.Drawing.Size(103, 30);
            this.axScreen2Video1.TabIndex = 13;
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(150, 135);
            this.Controls.Add(this.axScreen2Video1);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.RecorderStatusBar);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.TimeLine);
            this.Controls.Add(this.btnCaptureRegion);
            this.Controls.Add(this.btnCaptureWindow);
            this.Controls.Add(this.btnCaptureScreen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Recorder";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	
		#region main
		[STAThread]//For Opening file dialog box.
		static void Main() 
		{
            try
            {
                // Single-instance check: if the named semaphore can already be opened, another
                // instance owns it and this one exits without a window; otherwise this process
                // creates it and holds it for the life of the message loop.
                bool RecorderIsRunning = false;
                IntPtr hSemaphore = Kernel32.OpenSemaphore(Win32Constants.SEMAPHORE_ALL_ACCESS, false, "elite Veltetor book 2.0 Recorder 2008");
                if (!(hSemaphore.Equals(IntPtr.Zero)))
                {
                    Kernel32.CloseHandle(hSemaphore);
                    RecorderIsRunning = true;
                }
                if (!RecorderIsRunning)
                {
                    IntPtr hSemaphoreForShow = Kernel32.CreateSemaphore(IntPtr.Zero, 0, 100000, "elite Veltetor book 2.0 Recorder 2008");
                    Application.Run(new MainForm());
                    Kernel32.CloseHandle(hSemaphoreForShow);
                }
            }
            catch (ExternalException exInt)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exInt);
            }
        }
		#endregion

		#region WMV methods
		//WMV
		public void Status_Recording_WMV(bool bPause, bool bResume)
		{
			// bPause resumes after a pause, bResume also resumes, and with both false a new
			// recording starts. As on the AVI path, breakUp keeps the milliseconds already
			// recorded so the clock continues.
			breakUp = frameNumber;
			mode = Status.Record;
			if(bPause)
			{
				szDiskLetter = Path.GetPathRoot( param.szTmpDir ) ;
			}

			if(bPause)
			{
				this.axScreen2Video1.Resume();
			}
			else if(bResume == true)
			{
				this.axScreen2Video1.Resume();
			}
			else
			{
				// A fresh start that leaves no output file is retried once for sound qualities,
				// using the profile of the quality three values higher. If that produces a file,
				// the file is deleted and the user is asked whether to record without sound; a No
				// answer, or no file at all, resets the form and removes the empty session folder.
				bSndRec = this.axScreen2Video1.Start();
				FileInfo fileTmpAVI = new FileInfo(this.axScreen2Video1.FileName);
				if( fileTmpAVI.Exists == false )
				{
					DialogResult dr = DialogResult.No;
					this.axScreen2Video1.Stop();
					if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
					{
						string szPro = GetProfileFileName( param.nVideoQuality + 3);
						this.axScreen2Video1.WMVCustomProfile = szPro;
						this.axScreen2Video1.Start();
						fileTmpAVI = new FileInfo( axScreen2Video1.FileName );
						if( fileTmpAVI.Exists )
						{
							this.axScreen2Video1.Stop();
							File.Delete( axScreen2Video1.FileName );
							dr = MessageBox.ShowYesNoQuestion( ToolLocalizationCS.Locale.MsgNoSoundRecordConfirm, ToolLocalizationCS.Locale.RecorderTitle);
							if(dr == DialogResult.Yes)
							{
								this.axScreen2Video1.Start();
							}
							else
							{
								SetReady(false, false);
								return;
							}
						}
					}

					if(dr == DialogResult.No)
					{
						MessageBox.ShowOKWarning(ToolLocalizationCS.Locale.RecordInitError, ToolLocalizationCS.Locale.RecorderTitle);
						SetReady(false, false);

						try
						{
							Directory.Delete( szSessionDir );
						}
						catch(Exception)
						{
						}

						return;
					}
				}
			}

			m_dwStartTime = timeGetTime();
			// Form and tray handling runs for fresh starts and for resumes from the capture
			// buttons, where bResume is false.
			if(bResume == false)
			{
				if(param.bMinRecStart && (param.bMinSysTray==true) ){this.Hide();}

				if ( (param.bMinRecStart==false) || ( (param.bMinRecStart==true) && !(param.bMinSysTray==true) ) )
				{SyncGUI(true);}
				else if ( (param.bMinRecStart==true) && (param.bMinSysTray==true) )
				{SyncGUI(false);}
				if( ( !param.bMinSysTray==true) && param.bMinRecStart) 
				{
					WindowState=FormWindowState.Minimized;
				}
				this.Update();
			}

			if(bPause)
			{
				if(this.Visible == true)
				{
					stream = assm.GetManifestResourceStream("RecorderGDI.ico.icon_253_024.ico");
					btnPause.Image = Image.FromStream(stream);
					toolTip1.SetToolTip(btnPause, ToolLocalizationCS.Locale.Pause);
					btnPause.Enabled=true;
					statusBarPanel1.Text=PanelTextStringFormat( ToolLocalizationCS.Locale.StatusRecording );
				}
				else
				{
					contextTray.MenuItems[0].Text=ToolLocalizationCS.Locale.Pause;
					contextTray.MenuItems[1].Enabled=true;
				}
			}
			m_ni.Icon=new Icon( System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("RecorderGDI.ico.icon_259_016.ico") );
			this.Update();

			backgroundThread = new Thread(new ThreadStart(TakeScreenShot_WMV));
			backgroundThread.Start();
		}

		/// <summary>
		/// Maps a quality to Profiles\NAME.prx next to the executable, with unknown qualities using
		/// the STDns name; returns an empty string when the file is missing or any step throws.
		/// </summary>
		private string GetProfileFileName( int nWMVQuality )
		{
			string szPro = "";
			try
			{
				string szFile;
				switch(nWMVQuality)
				{
					case (int)RecorderGDI.ParametersDlg.Quality.Best:
						szFile = "HIGH";
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.High:
						szFile = "STD";
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.Normal:
						szFile = "LOW";
						break;
						
					case (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound:
						szFile = "HIGHns";
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.High_no_sound:
						szFile = "STDns";
						break;
					case (int)RecorderGDI.ParametersDlg.Quality.Normal_no_sound:
						szFile = "LOWns";
						break;
					default:
						szFile = "STDns";
						break;
				}
				if(szFile != "")
				{
					szPro = Application.ExecutablePath;
					szPro = System.IO.Path.GetDirectoryName(szPro);
					szPro = System.IO.Path.Combine(szPro, "Profiles\\" + szFile + ".prx");
					if(!File.Exists(szPro))szPro = "";
				}
			}
			catch
			{
				szPro = "";

			}

			return szPro;
		}
		/// <summary>
		/// Returns 5 unless a profile line contains avgtimeperframe; the text between that line's
		/// first and last quote is then parsed and 10,000,000 is divided by it, so 2000000 gives 5
		/// and 666666 gives 15. A line without two distinct quotes ends the search with the
		/// default.
		/// </summary>
		private int GetFrameRateFromProfileFile( string fileName )
		{
			int nFPS = 5;
			if(fileName != "")
			{
				FileStream fs;
				fs = new FileStream(fileName,FileMode.Open,FileAccess.Read);
				StreamReader sR = new StreamReader(fs);
				try
				{
					string line = sR.ReadLine();
					while(line!=null)
					{
						int nFind = line.IndexOf("avgtimeperframe");
						if(nFind != -1)
						{
							int nStart = line.IndexOf("\"");
							int nEnd = line.LastIndexOf("\"");
							if(nStart == -1 || nEnd == -1) break;
							if(nStart == nEnd) break;
							string szTmp = line.Substring(nStart+1,nEnd - nStart - 1);
							nFPS = 10000000 / Convert.ToInt32(szTmp);
							break;
						}
						line = sR.ReadLine();
					}
				}
				finally
				{
					sR.Close();
				}
			}

			return nFPS;
		}
		/**
		 * Action_Record_WMV()
		 *    This method is used for recording after filtering profile paramter
		 *    and name of operated file.
		 **/
		public bool Action_Record_WMV(Rectangle Frame)
		{
			// Returns true on every path; start failures surface later in Status_Recording_WMV.
			bool bRet = true;

			int nFPS = 5;

			m_sumAviFileLength = 0;
			szTmpAviFilePath = String.Format("{0}video{1}.wmv", szSessionDir, filenameCounter);

			this.rFrame = Frame; CorrectSize();
			this.szDiskLetter = Path.GetPathRoot( param.szTmpDir);

			axScreen2Video1.OutputType = SCREEN2VIDEOLib.MYOUTPUT.WMV;
			axScreen2Video1.UseHWAcceleration = param.bUseHWAcceleration;

			// The Default profile uses the built-in index when it is not negative. Otherwise the
			// quality's profile file is used, falling back to built-in profile 0 when none is
			// found, and the frame rate is read from that file.
			if(param.nWMVProfile == Parameters.WMVProfile.Default)//default
			{
				if(param.sWMVDefPIndex > -1)
				{
					axScreen2Video1.WMVProfile = param.sWMVDefPIndex;//Default
					axScreen2Video1.WMVCustomProfile = "";
				}
			}
			else
			{
				try
				{
					string szPro = GetProfileFileName( param.nVideoQuality );
					if( szPro != "" )
					{
						axScreen2Video1.WMVCustomProfile = szPro;
					}
					else
					{
						axScreen2Video1.WMVProfile = 0;
						axScreen2Video1.WMVCustomProfile = "";
					}

					nFPS=GetFrameRateFromProfileFile( szPro );
				}
				catch( Exception)
				{
					axScreen2Video1.WMVProfile = 0;
					axScreen2Video1.WMVCustomProfile = "";

				}
			}

			// The capture size is always the primary screen; window and region modes narrow it
			// with CaptureHWND and CaptureArea.
			Size curSize = Screen.PrimaryScreen.Bounds.Size;
			axScreen2Video1.CaptureHeight = (short)curSize.Height;
			axScreen2Video1.CaptureWidth = (short)curSize.Width;

			axScreen2Video1.FileName = szTmpAviFilePath;
			axScreen2Video1.FPS = (short)nFPS;

			if(nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window )
			{
				axScreen2Video1.CaptureHWND = pSelWindow.ToInt32();
				// Window mode records the chosen window over its full area, given as 0 to 100.
				axScreen2Video1.CaptureArea( 0, 0, 100, 100);
			}
			else if(nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region )
			{
				axScreen2Video1.CaptureHWND = 0;
				short nX = 0, nY=0;
				short nWidth = 100;
				short nHeight = 100;
				if(axScreen2Video1.CaptureWidth > 0)
				{
					// Region edges become rounded percentages of the primary screen, and the third
					// and fourth arguments are the right and bottom edges: left 192 and width 960
					// on a 1920-wide screen give 10 and 60.
					nX = (short)(100.0 * (Frame.Left*1.0/curSize.Width) + 0.5);
					nWidth = (short)(100.0* ((Frame.Width + Frame.Left)*1.0/curSize.Width) + 0.5);
				}
				if(axScreen2Video1.CaptureWidth > 0)
				{
					nY = (short)(100.0 * (Frame.Top*1.0/curSize.Height) + 0.5);
					nHeight = (short)(100.0 * ((Frame.Height + Frame.Top)*1.0/curSize.Height) + 0.5);
				}
				axScreen2Video1.CaptureArea( nX, nY, nWidth, nHeight);
			}
			else
			{
				axScreen2Video1.CaptureHWND = 0;
				axScreen2Video1.CaptureArea( 0, 0, 100, 100);
			}

			axScreen2Video1.CaptureCursor = param.bCaptureMouse;
			axScreen2Video1.AudioDevice=0;
			axScreen2Video1.AudioInputPin=0;

			this.Status_Recording_WMV(false, false);
			return bRet;
		}

		/**
		 * FileSave_WMV()
		 *    This method is used for saving file to WMV file format.
		 **/
		public DialogResult FileSave_WMV(bool bExit)
		{
			// Save loop for WMV, following FileSaving but with one file and no separate sound. The
			// control is stopped once the user confirms a name, the FAT and free-space checks use
			// the WMV length alone, and a direct move allows up to 100 MB of video. The non-direct
			// path is a plain copy on ProgressBarThread.
			SaveFileDialog saveDlg=new SaveFileDialog();
			saveDlg.CheckPathExists=true;
			saveDlg.Filter = ToolLocalizationCS.Locale.RecWMVtype + "|*.wmv|" + ToolLocalizationCS.Locale.Ttypeall + "|*.*";

			saveDlg.FilterIndex = 1;
			saveDlg.RestoreDirectory = true;

			//If Filepath is ending with "\" then only append filename other wise File.Exists() always fails.
			if (szLastDir.EndsWith("\\") == false)
			{
				szLastDir += "\\";
			}

			saveDlg.InitialDirectory = szLastDir;
			saveDlg.FileName=szLastDir + GetSysTime() + ".wmv";

			bFileSaveDlg=true;
			while(true)
			{
				if(saveDlg.ShowDialog() == DialogResult.OK)
				{
					// Stopping the control finishes the temporary file before its size is read.
					this.axScreen2Video1.Stop();

					bFileSaveDlg = false;

					FileInfo fileTmpAVI = new FileInfo(szTmpAviFilePath);
					if(!fileTmpAVI.Exists) 
					{
						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle );
						SetReady(false, true);
						return DialogResult.Abort;
					}

					long lTotalLength = fileTmpAVI.Length + m_sumAviFileLength;

					szDiskLetter = Path.GetPathRoot(saveDlg.FileName);
					StringBuilder lptqFileSystemNameBuffer =new StringBuilder(256);
					UInt32 lpVolumeSerialNumber, lpMaximumComponentLength, lpFileSystemFlags;
					bool bGetSuccess = GetVolumeInformation(szDiskLetter, null, 0, out lpVolumeSerialNumber,out lpMaximumComponentLength, out lpFileSystemFlags, lptqFileSystemNameBuffer, lptqFileSystemNameBuffer.Capacity);


					if((bGetSuccess == true) && (lptqFileSystemNameBuffer.ToString().ToLower().Contains("fat") == true) && (lTotalLength > 0x100000000))
					{
						MessageBox.ShowOKWarning(EldeVel.Localization.RTLUtility.StringReplaceLRM(ToolLocalizationCS.Locale.FAT32FileSizeLimitation), ToolLocalizationCS.Locale.RecorderTitle);
						continue;
					}

					long lFreeSpace = GetFreeSpace( szDiskLetter );
					if(lTotalLength > lFreeSpace) 
					{
						if (EldeVel.Localization.Locale.IsRightToLeft)
						{
							szDiskLetter = EldeVel.Localization.RTLUtility.StringReplaceLRM(szDiskLetter);
						}

						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.LowFreeSpace.Replace("*DISKLABEL*", szDiskLetter), ToolLocalizationCS.Locale.RecorderTitle);

						if(param.bMinSysTray)	m_ni.Visible=true;
						continue;
					}

					bool bSaveDirect =  ( ( filenameCounter == 0 ) & ( szDiskLetter.CompareTo( Path.GetPathRoot( param.szTmpDir ) ) == 0 ) & (lTotalLength <= 100 * 1024 * 1024) );
				
					// The idle look is set before the access checks; a failed check puts back the
					// paused look and reopens the dialog.
					statusBarPanel1.Text= PanelTextStringFormat( ToolLocalizationCS.Locale.StatusStopped );
					if(param.bMinSysTray)
					{
						m_ni.Visible=false;
					}
					else
					{
						btnPause.Enabled=btnStop.Enabled=false;
					}
					pointSelection.X=-1;
					pointSelection.Y=-1;

					try
					{
						int rets;
						rets = FileUtilities.CheckFileAccessForRead( saveDlg.FileName );
						if( ( rets != 0 ) && ( rets != -3 ) )	// -3 : NOT found
						{
							throw new UnauthorizedAccessException();
						}

                        rets = FileUtilities.CheckFileAccessForWrite(saveDlg.FileName, true);
                        if (rets != 0)
                        {
                            throw new UnauthorizedAccessException();
                        }
                    }
				    catch(Exception e)
				    {
                        ExceptionService.Instance.HandleException("TODO: change message here", e);
					if (e is UnauthorizedAccessException)
					{
					    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", Path.GetDirectoryName(saveDlg.FileName)), ToolLocalizationCS.Locale.RecorderTitle);
					}
					else
					{
					    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
					}

						statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
						if(param.bMinSysTray)
						{
							m_ni.Visible=true;
						}
						else
						{
							btnPause.Enabled=btnStop.Enabled=true;
						}
						errorHappen = false;
						continue;
				    }
					if( bSaveDirect == false )
					{
						ProgressForm progressF = new ProgressForm(  new ProgressForm.ProgressCallBack( this.FileSavingCallback ), null );
						this.szOutputFilePath = saveDlg.FileName;

						ProgressBarThread = new Thread(new ThreadStart(FileSavingProgress));
						progressF.FormTitle = ToolLocalizationCS.Locale.SaveProgressTitle;
						progressF.JobName.Text = szOutputFilePath;
						ProgressBarThread.Start();

						this.SendToBack();
						progressF.ShowDialog();
						progressF.Focus();
						this.TopMost = true;

						if (errorHappen == false)
						{
							break;
						}

						if (this.CheckDiskOutOfMemoryNow())
						{
							this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
							return System.Windows.Forms.DialogResult.Cancel;
						}

						MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
						statusBarPanel1.Text = PanelTextStringFormat( ToolLocalizationCS.Locale.StatusPaused );
						if(param.bMinSysTray)
						{
							m_ni.Visible=true;
						}
						else
						{
							btnPause.Enabled=btnStop.Enabled=true;
						}
						errorHappen = false;
					}
					else
					{
						try
						{
							if (File.Exists(saveDlg.FileName))
							{
								File.Delete(saveDlg.FileName);
							}

							File.Move(szSessionDir + "video0.wmv", saveDlg.FileName );
						}
						catch(Exception e)
						{
                                            ExceptionService.Instance.HandleException("TODO: change message here", e);
						if (e is UnauthorizedAccessException)
						{
						    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Nfolderaccessden.Replace("*FILE NAME*", param.szTmpDir), ToolLocalizationCS.Locale.RecorderTitle);
						}
						else
						{
						    MessageBox.ShowOKWarning( ToolLocalizationCS.Locale.Ffailsave, ToolLocalizationCS.Locale.RecorderTitle);
						}

							continue;
						}

						break;
					}
					
				} // if(saveDlg.ShowDialog() == DialogResult.OK)

				else
				{
					bFileSaveDlg = false;

					if(bExit) return DialogResult.Cancel;

					DialogResult dr=MessageBox.ShowYesNoWarning( ToolLocalizationCS.Locale.DeleteRecord , ToolLocalizationCS.Locale.RecorderTitle );

					if(dr==DialogResult.Yes)
					{
						this.axScreen2Video1.Stop();
						SetReady(false, false);
					}
					else if(param.bMinSysTray && (WindowState == FormWindowState.Minimized))
					{
						m_ni.Visible=true;
					}
					// The control is paused on every cancel path, including after a Yes discard.
					this.axScreen2Video1.Pause();
					if(m_bExiting)
					{
						m_ni.Visible=false;
						Application.Exit();
					}
			
					return DialogResult.Cancel;
				}
			}
			szLastDir=Path.GetDirectoryName(saveDlg.FileName);
			SetReady(false, false);				
			if(m_bExiting)
			{
				m_ni.Visible=false;
				Application.Exit();
			}
			return DialogResult.OK;
		}

		#endregion

		/// <summary>
		/// Returns 0 for any buffer, length and user value.
		/// </summary>
		public int callback( IntPtr pbuffer, int length, int user )
		{
			return 0;
		}
#region Mouse event handling..
		/// <summary>
		/// Full-screen capture: runs the pre-flight check and sets the capture mode, sound flag and
		/// frame period. With more than one monitor it asks which one, centring the chooser on this
		/// form; cancelling removes the empty session folder.
		/// </summary>
		private void btnCaptureScreen_Click(object sender, System.EventArgs e)
		{
			if(this.FastFolderCheck()) return;

			this.nCaptureMode=(int)RecorderGDI.ParametersDlg.CaptureMode.CM_Screen;
			if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
				bSndRec = true;
			else
				bSndRec = false;
			// Milliseconds per frame; 5 fps gives 200.
			m_lTick = (double)1000/param.nFps;

			FormMultiScreen f = new FormMultiScreen();
			f.Icon=this.Icon;

			int nMonitorCount = Screen.AllScreens.GetLength(0);
			if ( nMonitorCount > 1 )
			{
				Point formPos = this.Location;
				formPos.Offset( Size.Width / 2, Size.Height / 2 );
				formPos.Offset( - f.Size.Width / 2, - f.Size.Height / 2 ); 
				f.Location = formPos;

				this.Hide();
				DialogResult dr = f.ShowDialog();
				if( dr == DialogResult.Cancel )
				{
					this.Show();
					f.Dispose();

					try
					{
						Directory.Delete( szSessionDir );
					}
					catch(Exception ex)
					{
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
					}

					return;
				}
				else if(param.bMinRecStart == false || param.bMinSysTray==false)this.Show();
			}

			// Make entire virtual desktop rect

			int nTop = 0;
			int nBottom = 0;
			int nLeft = 0;
			int nRight = 0;

			// Index -1 records the bounding box of all monitors, grown from the origin: one
			// monitor at 0..1920 by 0..1080 and another spanning x -1280..0 and y 0..1024 give
			// left -1280, right 1920 and bottom 1080, a 3200x1080 frame.
			if ( f.m_nMonitorIndex == -1 ) {
				nMonitorCount = Screen.AllScreens.GetLength(0);

				for ( int i = 0; i < nMonitorCount; i++ )
				{
					Rectangle monitorRect = Screen.AllScreens[i].Bounds;
					nTop = Math.Min( monitorRect.Top, nTop );
					nLeft = Math.Min( monitorRect.Left, nLeft );
					nRight = Math.Max( monitorRect.Right, nRight );
					nBottom = Math.Max( monitorRect.Bottom, nBottom );
				}
			}
			// Make rect of selected monitor rect

			else 
			{
				nMonitorCount = Screen.AllScreens.GetLength(0);
				// An index past the monitor count leaves every edge at 0, giving an empty frame.
				if ( f.m_nMonitorIndex < nMonitorCount )
				{
					Rectangle monitorRect = Screen.AllScreens[f.m_nMonitorIndex].Bounds;
					nTop = monitorRect.Top;
					nLeft = monitorRect.Left;
					nRight = monitorRect.Right;
					nBottom = monitorRect.Bottom;
				}
			}

			rFrame = new Rectangle( 
					nLeft
					, nTop
					, nRight - nLeft
					, nBottom - nTop );


			if(param.nVideoFormat == Parameters.VideoFormat.WMV)
			{
				this.Action_Record_WMV(rFrame);
			}
			else
			{
				this.Action_Record(rFrame);
			}
		}
		/// <summary>
		/// Closing proceeds, and all settings are saved, only when Action_Close agrees.
		/// </summary>
		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			if( this.Action_Close() )
			{
				SaveSettings2ConfigFile(true);
			}
			else
			{
				e.Cancel=true;
			}
		}
		/// <summary>
		/// With false only szTmpDir is written, which is used when the temp folder is replaced;
		/// either way the whole store is saved to Config.xml.
		/// </summary>
		public void SaveSettings2ConfigFile(bool bWriteAllSettings)
		{
			if( bWriteAllSettings == true)
			{
				Consts.GetInstance().SetValue("nVideoQuality", param.nVideoQuality);
				Consts.GetInstance().SetValue("nFrameRate", param.nFrameRate);
				Consts.GetInstance().SetValue("bFPSCustom", param.bFPSCustom);
				Consts.GetInstance().SetValue("nFPSCustom", param.nFPSCustom);
				Consts.GetInstance().SetValue("nFps", param.nFps);
				Consts.GetInstance().SetValue("bMinRecStart", param.bMinRecStart);
				Consts.GetInstance().SetValue("bMinSysTray", param.bMinSysTray);
				Consts.GetInstance().SetValue("nVideoFormat", param.nVideoFormat);
				Consts.GetInstance().SetValue("nWMVProfile", param.nWMVProfile);
				Consts.GetInstance().SetValue("sWMVDefPIndex", param.sWMVDefPIndex);

				Consts.GetInstance().SetValue("bUseHWAcceleration", param.bUseHWAcceleration);
				Consts.GetInstance().SetValue("bCaptureMouse", param.bCaptureMouse);
			}
			Consts.GetInstance().SetValue("szTmpDir", param.szTmpDir);

			Consts.GetInstance().SaveConfigurationToFile("Config.xml");
		}
		/// <summary>
		/// When stopped, starts window selection with the cursor disabled; when paused or
		/// recording, it resumes the current recording instead.
		/// </summary>
		private void btnCaptureWindow_Click(object sender, System.EventArgs e)
		{
			if(this.FastFolderCheck()) return;

			nCaptureMode=(int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window;
			try 
			{	DisableCursor();	}
			catch (Exception ex) 
			{	ExceptionService.Instance.HandleException("TODO: change message here", ex);	}

			if(mode==Status.Stop)
			{
				if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
					bSndRec = true;
				else
					bSndRec = false;
				m_lTick = (double)1000/param.nFps;

				StartHighlighting();
			}
			else if(param.nVideoFormat == Parameters.VideoFormat.AVI)
			{
				Status_Recording(true);
			}
			else
			{
				Status_Recording_WMV(true, false);
			}
		}
		/// <summary>
		/// Same flow as window capture but in region mode, where a drag picks the rectangle.
		/// </summary>
		private void btnCaptureRegion_Click(object sender, System.EventArgs e)
		{
			if(this.FastFolderCheck()) return;

			nCaptureMode = (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region;

			try 
			{	DisableCursor();	}
			catch (Exception ex) 
			{	 ExceptionService.Instance.HandleException("TODO: change message here", ex);	}

			if( mode == Status.Stop )
			{
				if(param.nVideoQuality < (int)RecorderGDI.ParametersDlg.Quality.Best_no_sound)
					bSndRec = true;
				else
					bSndRec = false;
				m_lTick = (double)1000/param.nFps;

				this.StartHighlighting();
			}
			else if(param.nVideoFormat == Parameters.VideoFormat.AVI)
			{
				Status_Recording(true);
			}
			else
			{
				Status_Recording_WMV(true, false);
			}
		}
		/// <summary>
		/// Escape cancels the selection, restores the form and clears the anchor; a non-recursive
		/// Directory.Delete removes the session folder only while it is empty.
		/// </summary>
		public void MyKeyDown( System.Object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if( e.KeyCode.Equals( Keys.Escape ) == true )
			{
                EndHighlighting(false);
                this.Show();
                this.WindowState = FormWindowState.Normal;
                pointSelection.X = -1;
                pointSelection.Y = -1;

                try
                {
                    Directory.Delete(szSessionDir);
                }
                catch (Exception ex)
                { 
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                }

            }
		}
		/// <summary>
		/// Clearing pCurWindow forces the next MouseActivity to reposition the frame even over the
		/// same window.
		/// </summary>
		public void MyKeyUp( System.Object sender, System.Windows.Forms.KeyEventArgs e )
		{
			GlobalHookMouseEventArgs e1= new GlobalHookMouseEventArgs(false, MouseButtons.None, 0, Cursor.Position.X, Cursor.Position.Y, 0);
			pCurWindow=IntPtr.Zero;
			MouseActivity(null, e1);
		}

        /// <summary>
        /// Global mouse handler during selection. Window mode finds the captioned window under the
        /// pointer and places the outline frame around it, just above it in z-order; region mode
        /// stretches the frame from the anchor and keeps it topmost. Clicks are swallowed: a left
        /// click sets the region anchor and any other button cancels selection.
        /// </summary>
        public void MouseActivity(Object sender, GlobalHookMouseEventArgs e)
        {
            if (nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window)
            {
                Win32Types.POINT curPoint = new Win32Types.POINT();
                curPoint.x = e.X; curPoint.y = e.Y;

                IntPtr hTmp, hCurWindow, hParent;
                hCurWindow = User32.WindowFromPoint(curPoint);

                // Windows belonging to the outline frame are skipped so the frame never highlights
                // its own edges.
                if ((hCurWindow != IntPtr.Zero) && (hCurWindow != curWindowFrame.topframe.Handle) && (hCurWindow != curWindowFrame.bottomframe.Handle) && (hCurWindow != curWindowFrame.leftframe.Handle) && (hCurWindow != curWindowFrame.rightframe.Handle) && (User32.ScreenToClient(hCurWindow, ref curPoint)))
                {
                    hTmp = hCurWindow;
                    Win32Types.WINDOWINFO pwi = new Win32Types.WINDOWINFO();
                    // Climbs the parent chain until a window with the full caption style or one
                    // without a parent is reached.
                    do
                    {
                        hCurWindow = hTmp;

                        hParent = User32.GetParent(hTmp);
                        hTmp = hParent;
                        User32.GetWindowInfo(hCurWindow, ref pwi);
                    }
                    while (((pwi.dwStyle & (uint)Win32Constants.WindowStyles.WS_CAPTION) != (uint)Win32Constants.WindowStyles.WS_CAPTION) && (hParent != IntPtr.Zero));

                    if (pCurWindow != hCurWindow)
                    {
                        User32.GetWindowInfo(hCurWindow, ref pwi);

                        IntPtr hAbove;
                        IntPtr hParentTop = IntPtr.Zero, hChild = IntPtr.Zero;
                        // Bit 31 of the style is WS_POPUP; for a popup the window above it in
                        // z-order is used directly, otherwise the nearest popup ancestor or top
                        // child is found first.
                        if ((pwi.dwStyle >> 31) == 1)
                        {
                            hAbove = User32.GetWindow(hCurWindow, (uint)Win32Constants.GetWindowCmd.GW_HWNDPREV);
                        }
                        else
                        {
                            hParentTop = User32.GetParent(hCurWindow);
                            hChild = IntPtr.Zero;
                            User32.GetWindowInfo(hParentTop, ref pwi);

                            while ((hParentTop != IntPtr.Zero) && ((pwi.dwStyle >> 31) == 0))
                            {
                                hChild = hParentTop;
                                hParentTop = User32.GetParent(hParentTop);
                                User32.GetWindowInfo(hParentTop, ref pwi);
                            }

                            IntPtr hWindowTop = hParentTop != IntPtr.Zero ? hParentTop : hChild != IntPtr.Zero ? hChild : hCurWindow;

                            hAbove = User32.GetWindow(hWindowTop, (uint)Win32Constants.GetWindowCmd.GW_HWNDPREV);
                        }
                        if (!(curWindowFrame.IsDisposed))
                        {
                            // Inserting the frame after the window above the target places it
                            // directly over the target.
                            User32.SetWindowPos(curWindowFrame.Handle, hAbove, 0, 0, 0, 0, Win32Constants.SetWindowPos.SWP_NOSIZE | Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_SHOWWINDOW);
                        }

                        Win32Types.RECT rect = new Win32Types.RECT();
                        User32.GetWindowRect(hCurWindow, ref rect);
                        Rectangle rectWindow = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);

                        if ((pwi.dwStyle >> 31) == 0)
                        {
                            // A child whose search found no popup ancestor is clipped to the
                            // client area of its top child, converted to screen coordinates.
                            if ((hParentTop == IntPtr.Zero) && (hChild != IntPtr.Zero))
                            {
                                Win32Types.RECT rectTmp;
                                rectTmp = new Win32Types.RECT();
                                User32.GetClientRect(hChild, ref rectTmp);
                                Win32Types.POINT pointTmp = new Win32Types.POINT(0, 0);
                                User32.ClientToScreen(hChild, ref pointTmp);
                                Rectangle rectWindow1 = new Rectangle(rectTmp.Left + pointTmp.x, rectTmp.Top + pointTmp.y, rectTmp.Width, rectTmp.Height);
                                rectWindow.Intersect(rectWindow1);
                            }
                        }

                        curWindowFrame.SetFrame(rectWindow.Left, rectWindow.Top, rectWindow.Width, rectWindow.Height);

                        // Remembering the window avoids repositioning the frame on every move over
                        // it; AVI window capture grabs through this handle.
                        pCurWindow = hCurWindow;
                    }
                }
            }
            else if (e.Clicks == 0)
            {
                // Width and height count both end pixels: anchor (100,50) and pointer (90,80) give
                // left 90, top 50, width 11 and height 31.
                if (pointSelection.X != -1 && pointSelection.Y != -1)
                {
                    Point curPoint = new Point(e.X, e.Y);
                    pointSelectionEnd.X = curPoint.X;
                    pointSelectionEnd.Y = curPoint.Y;
                    int nTop = Math.Min(pointSelection.Y, pointSelectionEnd.Y);
                    int nHeight = (Math.Abs(pointSelection.Y - pointSelectionEnd.Y)) + 1;
                    int nLeft = Math.Min(pointSelection.X, pointSelectionEnd.X);
                    int nWidth = (Math.Abs(pointSelection.X - pointSelectionEnd.X)) + 1;
                    curWindowFrame.SetFrameWide(nLeft, nTop, nWidth, nHeight);

                }
                if (!(curWindowFrame.IsDisposed))
                {
                    // HWND_TOPMOST (-1) keeps the region frame above other windows during the
                    // drag.
                    User32.SetWindowPos(curWindowFrame.Handle, (IntPtr)(-1), 0, 0, 0, 0, Win32Constants.SetWindowPos.SWP_NOSIZE | Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_SHOWWINDOW);
                }
            }
            if (e.Clicks > 0)
            {
                e.bHandled = true;
                if (e.Button == MouseButtons.Left)
                {
                    if (nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Region)
                    {
                        pointSelection = new Point(e.X, e.Y);
                        pointSelectionEnd = new Point(e.X, e.Y);
                    }
                }
                else
                {
                    pointSelection.X = -1;
                    pointSelection.Y = -1;
                    EndHighlighting(false);
                    try
                    {
                        Directory.Delete(szSessionDir);
                    }
                    catch (Exception ex)
                    {
                            ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }
                }
            }


        }


		/// <summary>
		/// Ends selection on button release. In window mode a left release over a highlighted
		/// window records the frame's rectangle; in region mode a started drag is measured, and
		/// areas under 8 pixels in either direction are rejected with a posted WM_USER 1 warning.
		/// </summary>
		public void MouseUpEvent(Object sender, GlobalHookMouseEventArgs e)
		{
			e.bHandled = true;
			if(nCaptureMode == (int)RecorderGDI.ParametersDlg.CaptureMode.CM_Window)
			{
				if(e.Button == MouseButtons.Left && pCurWindow!=IntPtr.Zero)
				{
					// pSelWindow keeps the choice for the WMV control after EndHighlighting clears
					// pCurWindow.
					pSelWindow=pCurWindow;
					this.EndHighlighting(true);

					rFrame = new Rectangle( 0,0,0,0);
					// The frame window reports the rectangle it outlined, which becomes the
					// recording area.
					curWindowFrame.GetFrame( ref rFrame );
					if(param.nVideoFormat == Parameters.VideoFormat.AVI)
					{
						this.Action_Record(rFrame);
					}
					else
					{
						this.Action_Record_WMV(rFrame);
					}
				}
			}
			else// region
			{
				if (pointSelection.X!=-1 && pointSelection.Y!=-1)
				{
					this.EndHighlighting(true);

					if (pointSelectionEnd.X != -1 && pointSelectionEnd.Y != -1)
					{
						int nTop = Math.Min(pointSelection.Y, pointSelectionEnd.Y);
						int nHeight = (Math.Abs(pointSelection.Y - pointSelectionEnd.Y)) + 1;
						int nLeft = Math.Min(pointSelection.X, pointSelectionEnd.X);
						int nWidth = (Math.Abs(pointSelection.X - pointSelectionEnd.X)) + 1;
						curWindowFrame.Close();

						if(nWidth < 8 || nHeight < 8)
						{
							pointSelection.X=-1;
							pointSelection.Y=-1;
							base.Show();

							try
							{
								Directory.Delete( szSessionDir );
							}
							catch(Exception ex)
							{
                                ExceptionService.Instance.HandleException("TODO: change message here", ex);
							}

							PostMessage(this.Handle, WM_USER, 1, 0);
							return;
						}

						rFrame = new Rectangle(nLeft, nTop, nWidth, nHeight);
						if(param.nVideoFormat == Parameters.VideoFormat.AVI)
						{
							this.Action_Record(rFrame);
						}
						else
						{
							this.Action_Record_WMV(rFrame);
						}
					}//if (pointSelectionEnd.X != -1 && pointSelectionEnd.Y != -1)
				}//if (pointSelection.X!=-1 && pointSelection.Y!=-1)

			}//if nCaptureMode == CM_Region
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			Action_Stop();
		}

		/// <summary>
		/// Toggles: while recording it pauses; otherwise it resumes in the current format.
		/// </summary>
		private void btnPause_Click(object sender, System.EventArgs e)
		{
			if(mode == Status.Record)
			{
				Action_Pause();
				if(param.nVideoFormat == Parameters.VideoFormat.WMV)
				{
					this.axScreen2Video1.Pause();
				}
			}
			else
			{
				if(param.nVideoFormat == Parameters.VideoFormat.AVI)
				{
					Status_Recording(true);
				}
				else
				{
					this.Status_Recording_WMV(true, true);
				}
			}
		}
#endregion
	
		/// <summary>
		/// Minimizing in tray mode hides the form and shows the tray icon; restoring refreshes the
		/// time label and the title.
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			if(WindowState == FormWindowState.Minimized)
			{
				if(param.bMinSysTray)
				{
					Hide();
					SyncGUI(false);
					m_ni.Visible=true;
				}
			}
			else if(this.WindowState == FormWindowState.Normal )
			{
				string szTmpTime = GetCurTime();
				TimeLine.Text = szTmpTime;
				this.Text	 = mode == Status.Stop ? ToolLocalizationCS.Locale.RecorderTitle : szTmpTime;
			}
		}

		/// <summary>
		/// Turns the total counters into h:mm:ss. With 3725 s, 62 min and 1 h, minutes are 62 - 60
		/// = 2 and seconds 3725 - 120 - 3600 = 5, shown as 1:02:05; hours are not padded.
		/// </summary>
		private string GetCurTime()
		{
			int nTmpMin = m_nMinutes - m_nHours * 60;
			int nTmpSec = m_nSeconds - nTmpMin * 60 - m_nHours *60 *60;
			string szSec = "0";
			string szMin = "0";
			if(nTmpSec<10) 
				szSec += nTmpSec.ToString();
			else
				szSec = nTmpSec.ToString();

			if(nTmpMin<10) 
				szMin += nTmpMin.ToString();
			else
				szMin = nTmpMin.ToString();

			return String.Format("{0}:{1}:{2}",  m_nHours, szMin, szSec );
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			Action_Settings();
		}
		/// <summary>
		/// Status text is wrapped with StringFormatRLO in right-to-left locales and returned
		/// unchanged otherwise.
		/// </summary>
		private string PanelTextStringFormat(string str)
		{
			if (EldeVel.Localization.Locale.IsRightToLeft)
			{
				str = EldeVel.Localization.RTLUtility.StringFormatRLO(str);
			}
			return str;
		}
	}
}
