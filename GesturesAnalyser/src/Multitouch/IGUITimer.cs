/*
 * An abstraction of a disposable UI timer that raises Tick every Interval once started.
 */
using System;

namespace GesturesAnalyser.Multitouch
{
    public interface IGUITimer : IDisposable
    {
        bool Enabled { get; set; }
        int Interval { get; set; }
        event EventHandler Tick;
        void Start();
        void Stop();
    }
}
