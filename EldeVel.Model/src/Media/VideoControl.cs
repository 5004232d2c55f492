using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxWMPLib;
using EldeVel.Utility;
using WMPLib;
using Win32Interop;

namespace EldeVel.Model.Media
{
    /// <summary>
    /// <para>Represents a WMP ActiveX control wrapper.</para>
    /// </summary>
    public class VideoControl : AxWindowsMediaPlayer, IMediaControl
    {
        /// <summary>
        /// <para>Was the control playing before the suspend?</para>
        /// </summary>
        private bool m_playedBeforeSuspend;

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="VideoControl"/> object.</para>
        /// </summary>
        public VideoControl()
        {
            m_playedBeforeSuspend = false;
            AutoStart = true;

            PlayStateChange += VideoControl_PlayStateChange;

            // Not selectable, so the player does not take keyboard focus from the page.
            this.SetStyle(ControlStyles.Selectable, false);
        }

        #region Implementation of IMediaControl

        /// <summary>
        /// <para>Gets or sets a value indicating whether the control should 
        /// automatically start playing the file.</para>
        /// </summary>
        public bool AutoStart
        {
            get;
            set;
        }

        /// <summary>
        /// <para>Gets this <see cref="VideoControl"/> object instance.</para>
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// <para>Gets the name of the file that was loaded into the control.</para>
        /// </summary>
        public string FileName
        {
            get
            {
                return URL;
            }
        }

        /// <summary>
        /// <para>Gets a value indicating whether the control has encountered an error while playing the media.</para>
        /// </summary>
        public bool HasError
        {
            get;
            private set;
        }


        /// <summary>
        /// <para>Gets or sets a value indicating whether the control should loop.</para>
        /// </summary>
        public bool Loop
        {
            get
            {
                return settings.getMode("loop");
            }
            set
            {
                settings.setMode("loop", value);
            }
        }

        /// <summary>
        /// <para>Initializes the control with the given video(music) file.</para>
        /// </summary>
        public void Initialize(string fileName)
        {
            Visible = false;
            stretchToFit = true;
            enableContextMenu = false;

            // A one-shot setting: auto start is turned off for this load only and the property is
            // reset to true.
            if (!AutoStart)
            {
                settings.autoStart = false;
                AutoStart = true;
            }

            // A DOS file name is passed to the player.
            URL = Utility.GetDOSFileName(fileName);

            Visible = true;
        }

        /// <summary>
        /// <para>Pauses media playback.</para>
        /// </summary>
        public void PauseMedia()
        {
            Ctlcontrols.pause();
        }

        /// <summary>
        /// <para>Starts or resumes media playback.</para>
        /// </summary>
        public void PlayMedia()
        {
            Ctlcontrols.play();
        }

        /// <summary>
        /// <para>Restores the media playback state.</para>
        /// </summary>
        public void RestoreMediaPlayback()
        {
            if (m_playedBeforeSuspend)
            {
                PlayMedia();
                m_playedBeforeSuspend = false;
            }
        }

        /// <summary>
        /// <para>Shows the media in a full screen mode.</para>
        /// </summary>
        public void ShowFullscreen()
        {
            if (fullScreen)
            {
                return;
            }

            if (playState == WMPPlayState.wmppsPlaying ||
                playState == WMPPlayState.wmppsPaused)
            {
                try
                {
                    fullScreen = true;
                }
                catch (COMException ex)
                {
                    ExceptionService.Instance.HandleException(
                        "Unable to show video in fullscreen mode", ex);
                }
            }
        }

        /// <summary>
        /// <para>Stops media playback.</para>
        /// </summary>
        public void StopMedia()
        {
            Ctlcontrols.stop();
        }

        /// <summary>
        /// <para>Suspends media playback.</para>
        /// </summary>
        public void SuspendMediaPlayback()
        {
            try
            {
                // Reading playState can fail on the COM control; a failure is treated as not
                // playing.
                m_playedBeforeSuspend = (playState == WMPPlayState.wmppsPlaying);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("Failed to save playing state of media control", ex);
                m_playedBeforeSuspend = false;
            }

            PauseMedia();
        }

        #endregion

        protected override void WndProc(ref Message m)
        {
            Win32Constants.Messages msg = (Win32Constants.Messages)m.Msg;

            // Focus loss is swallowed before the control sees it.
            if (msg == Win32Constants.Messages.WM_KILLFOCUS)
            {
                return;
            }

            var mousePoint = PointToClient(Cursor.Position);

            int mouseY = mousePoint.Y;

            // The lower 64 pixels are left to the player, taken as its own controls; above that
            // clicks go to the page's mouse handlers and a double-click opens full screen.
            if (mouseY <= (base.Height - 64))
            {
                switch (msg)
                {
                    case Win32Constants.Messages.WM_LBUTTONDBLCLK:
                        ShowFullscreen();
                        return;
                    case Win32Constants.Messages.WM_LBUTTONDOWN:
                        OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, mousePoint.X, mousePoint.Y, 0));
                        return;
                    case Win32Constants.Messages.WM_LBUTTONUP:
                        OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, mousePoint.X, mousePoint.Y, 0));
                        return;
                    case Win32Constants.Messages.WM_RBUTTONDOWN:
                        OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, mousePoint.X, mousePoint.Y, 0));
                        return;
                    case Win32Constants.Messages.WM_RBUTTONUP:
                        OnMouseUp(new MouseEventArgs(MouseButtons.Right, 1, mousePoint.X, mousePoint.Y, 0));
                        return;
                }
            }
            else if (msg == Win32Constants.Messages.WM_MOUSEMOVE)
            {
                base.WndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }

        private void VideoControl_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            try
            {
                // HasError is set once, so the warning is shown only for the first error.
                if (Error.errorCount != 0 && !HasError)
                {
                    HasError = true;
                    Utility.ShowMessageBox(LocaleStringName.MediaFileCannotBePlayed, LocaleStringName.Error,
                        MessageBoxIcon.Warning);
                }
            }
            catch (Exception ee)
            {
                ExceptionService.Instance.HandleException(
                    "TODO: change message here", ee);
            }

            var axWMP =
                (AxWindowsMediaPlayer)sender;


            // When playback ends or stops in full screen, the control takes focus back.
            if (e.newState == (int)WMPPlayState.wmppsMediaEnded ||
                e.newState == (int)WMPPlayState.wmppsStopped)
            {
                if (axWMP.fullScreen)
                {
                    axWMP.Focus();
                }
            }
        }
    }
}
