// Stand-in for the Windows Media Player ActiveX control (WMPLib and AxWMPLib), which does not
// exist here. It holds the members the model calls: it keeps the URL and settings, follows the
// play/pause/stop state and raises PlayStateChange, and counts an error when the file is missing.
// It decodes and shows no media.
using System;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined, wmppsStopped, wmppsPaused, wmppsPlaying, wmppsScanForward, wmppsScanReverse,
        wmppsBuffering, wmppsWaiting, wmppsMediaEnded, wmppsTransitioning, wmppsReady, wmppsReconnecting
    }

    public class IWMPSettings
    {
        private bool m_Loop;
        public bool autoStart { get; set; } = true;

        public bool getMode(string mode)
        {
            return mode == "loop" && m_Loop;
        }

        public void setMode(string mode, bool value)
        {
            if (mode == "loop")
                m_Loop = value;
        }
    }

    public class IWMPError
    {
        public int errorCount { get; internal set; }
    }

    public class IWMPControls
    {
        private readonly AxWMPLib.AxWindowsMediaPlayer m_Player;

        internal IWMPControls(AxWMPLib.AxWindowsMediaPlayer player)
        {
            m_Player = player;
        }

        public void play() { m_Player.SetState(WMPPlayState.wmppsPlaying); }
        public void pause() { m_Player.SetState(WMPPlayState.wmppsPaused); }
        public void stop() { m_Player.SetState(WMPPlayState.wmppsStopped); }
    }
}

namespace AxWMPLib
{
    using WMPLib;

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class AxWindowsMediaPlayer : Control
    {
        private string m_URL = string.Empty;

        public AxWindowsMediaPlayer()
        {
            settings = new IWMPSettings();
            Error = new IWMPError();
            Ctlcontrols = new IWMPControls(this);
        }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event EventHandler StatusChange;

        public IWMPSettings settings { get; }
        public IWMPError Error { get; }
        public IWMPControls Ctlcontrols { get; }
        public bool stretchToFit { get; set; }
        public bool enableContextMenu { get; set; }
        public bool fullScreen { get; set; }
        public WMPPlayState playState { get; private set; }

        /// <summary>The version of this stand-in (1.0), not of a real player.</summary>
        public string versionInfo
        {
            get { return typeof(AxWindowsMediaPlayer).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Loading a file that does not exist counts an error; with autoStart the file starts playing.
        /// </summary>
        public string URL
        {
            get { return m_URL; }
            set
            {
                m_URL = value ?? string.Empty;
                Error.errorCount = m_URL.Length == 0 || File.Exists(m_URL) ? 0 : 1;
                SetState(Error.errorCount == 0 && m_URL.Length > 0 && settings.autoStart
                    ? WMPPlayState.wmppsPlaying : WMPPlayState.wmppsReady);
            }
        }

        internal void SetState(WMPPlayState state)
        {
            if (state == WMPPlayState.wmppsPlaying && (m_URL.Length == 0 || Error.errorCount != 0))
                state = WMPPlayState.wmppsStopped;
            if (playState == state)
                return;
            playState = state;
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state));
            StatusChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
