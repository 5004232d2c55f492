using System.Windows.Forms;
using AxShockwaveFlashObjects;

namespace EldeVel.Model.Media
{
    /// <summary>
    /// Flash player control as a media control of a Flash object.
    /// </summary>
    public class FlashControl : AxShockwaveFlash, IMediaControl
    {
        private bool m_playedBeforeSuspend;

        public FlashControl()
        {
            AutoStart = true;
            SetStyle(ControlStyles.Selectable, false);
        }

        public bool AutoStart { get; set; }

        public Control Control
        {
            get { return this; }
        }

        public string FileName
        {
            get { return Movie; }
        }

        /// <summary>
        /// Set when the movie could not be loaded.
        /// </summary>
        public bool HasError
        {
            get { return Movie.Length > 0 && ReadyState != 4; }
        }

        public void Initialize(string fileName)
        {
            Movie = fileName;
            if (AutoStart)
                PlayMedia();
        }

        public void PauseMedia()
        {
            Stop();
        }

        public void PlayMedia()
        {
            Play();
        }

        public void RestoreMediaPlayback()
        {
            if (m_playedBeforeSuspend)
            {
                PlayMedia();
                m_playedBeforeSuspend = false;
            }
        }

        public void ShowFullscreen()
        {
        }

        public void StopMedia()
        {
            Stop();
            Rewind();
        }

        public void SuspendMediaPlayback()
        {
            m_playedBeforeSuspend = Playing;
            PauseMedia();
        }
    }
}
