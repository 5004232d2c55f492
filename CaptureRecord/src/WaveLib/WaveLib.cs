/*
 * Declares wave sample format tags and the callback that receives filled audio buffers.
 */
using System;

namespace WaveLib
{
    public enum WaveFormats
    {
        Pcm = 1,
        Float = 3
    }

    public delegate void BufferDoneEventHandler(IntPtr data, int size);
}
