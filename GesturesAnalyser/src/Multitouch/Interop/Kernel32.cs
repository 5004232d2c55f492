/*
 * Exposes the Win32 GetCurrentThreadId call, returning the calling thread's native identifier.
 */
using System;
using System.Runtime.InteropServices;

namespace GesturesAnalyser.Multitouch.Interop
{
    internal class Kernel32
    {
        [DllImport("Kernel32")]
        public static extern UInt32 GetCurrentThreadId();
    }
}
