// Stand-in for the ActiveX host of the SCREEN2VIDEO screen recorder control (AxSCREEN2VIDEOLib),
// whose recording engine does not exist here. It keeps the settings the recorder gives it, but it
// records nothing: Start answers false and writes no file, and the other calls do nothing.
using System.Windows.Forms;
using SCREEN2VIDEOLib;

namespace AxSCREEN2VIDEOLib
{
    public class AxScreen2Video : Control
    {
        public AxHost.State OcxState { get; set; }
        public MYOUTPUT OutputType { get; set; }
        public bool UseHWAcceleration { get; set; }
        public short WMVProfile { get; set; }
        public string WMVCustomProfile { get; set; } = "";
        public short CaptureWidth { get; set; }
        public short CaptureHeight { get; set; }
        public string FileName { get; set; } = "";
        public short FPS { get; set; }
        public int CaptureHWND { get; set; }
        public bool CaptureCursor { get; set; }
        public short AudioDevice { get; set; }
        public short AudioInputPin { get; set; }

        public bool CaptureArea(short iPercentLeft, short iPercentTop, short iPercentWidth, short iPercentHeight)
        {
            return false;
        }

        public bool Start()
        {
            return false;
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop()
        {
        }
    }
}
