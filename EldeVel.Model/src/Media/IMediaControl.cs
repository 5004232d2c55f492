/*
 * Wrapper around a media player that is set up with a file name. It exposes a Windows Forms
 * Control, playback controls, autostart and loop settings, fullscreen display, and an error flag.
 * It is disposable.
 */
using System;
using System.Windows.Forms;

namespace EldeVel.Model.Media
{
    public interface IMediaControl : IDisposable
    {
        string FileName { get; }
        bool AutoStart { get; set; }
        bool Loop { get; set; }

        Control Control { get; }

        bool HasError { get; }

        void Initialize(string fileName);
        void PauseMedia();
        void PlayMedia();
        void RestoreMediaPlayback();
        void ShowFullscreen();
        void StopMedia();
        void SuspendMediaPlayback();
    }
}
