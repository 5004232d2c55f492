// Stand-in for the Shockwave Flash ActiveX control (AxShockwaveFlashObjects), which does not
// exist here. It keeps the movie path and the current frame, and reports ready (4) through
// OnReadyStateChange when a movie that exists is loaded. It plays and shows nothing.
using System.IO;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class _IShockwaveFlashEvents_OnReadyStateChangeEvent
    {
        public int newState;

        public _IShockwaveFlashEvents_OnReadyStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _IShockwaveFlashEvents_OnReadyStateChangeEventHandler(object sender, _IShockwaveFlashEvents_OnReadyStateChangeEvent e);

    public class AxShockwaveFlash : Control
    {
        private string m_Movie = string.Empty;
        private int m_Frame;

        public event _IShockwaveFlashEvents_OnReadyStateChangeEventHandler OnReadyStateChange;

        public bool Loop { get; set; }
        public bool Playing { get; set; }
        public int ReadyState { get; private set; }

        public string Movie
        {
            get { return m_Movie; }
            set
            {
                m_Movie = value ?? string.Empty;
                m_Frame = 0;
                ReadyState = File.Exists(m_Movie) ? 4 : 0;
                OnReadyStateChange?.Invoke(this, new _IShockwaveFlashEvents_OnReadyStateChangeEvent(ReadyState));
            }
        }

        public void Play() { Playing = ReadyState == 4; }
        public void Stop() { Playing = false; }
        public void Rewind() { m_Frame = 0; }
        public int CurrentFrame() { return m_Frame; }
        public void GotoFrame(int frameNum) { m_Frame = frameNum < 0 ? 0 : frameNum; }
    }
}
