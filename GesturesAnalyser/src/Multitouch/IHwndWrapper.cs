/*
 * An abstraction over a window handle: its creation and destruction events, the wrapped source
 * object, and conversion of points to client coordinates.
 */
using System;
using System.Drawing;

namespace GesturesAnalyser.Multitouch
{
    internal interface IHwndWrapper
    {        
        IntPtr Handle { get; }
        object Source { get; }
        event EventHandler HandleCreated;
        event EventHandler HandleDestroyed;
        bool IsHandleCreated { get; }
        Point PointToClient(Point point);
    }
}
