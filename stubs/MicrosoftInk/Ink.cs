// Stand-in for the Tablet PC ink library (Microsoft.Ink), which does not exist here. The model
// only creates and disposes an Ink object to keep for stroke smoothing; it holds no strokes.
using System;

namespace Microsoft.Ink
{
    public class Ink : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }
}
