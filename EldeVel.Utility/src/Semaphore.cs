/*
 * Wraps a named kernel semaphore as a WaitHandle, so the inherited waits work on the handle
 * CreateSemaphore returns. It also adds opening by name and releasing by a count.
 */
using System;
using Microsoft.Win32.SafeHandles;
using Win32Interop;

namespace EldeVel.Utility
{
    // Semaphore!
    internal class Semaphore : System.Threading.WaitHandle
    {
        // variables
        private string m_strName = "";
        public string Name { get { return m_strName; } }
        // Constructors
        public Semaphore(int initialCount, int maximumCount, string name)
        { // Create Semaphore
            // If a semaphore of this name already exists, CreateSemaphore opens it, and the given
            // counts have no effect.
            IntPtr handle = Win32Interop.Kernel32.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);

            // ownsHandle true makes the WaitHandle close the kernel handle when it is disposed.
            SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(handle, true);

            m_strName = name;
        }
        // static methods
        static public IntPtr Open(string name)
        {
            // The raw handle is returned unwrapped; nothing in this class closes it.
            return Win32Interop.Kernel32.OpenSemaphore(2031619, 
																			false, name);
        }

        // methods
        public IntPtr Open()
        {
            return Win32Interop.Kernel32.OpenSemaphore(2031619, 
																			false, this.Name);
        }

        public int Release(int countRelease)
        {
            int iPreviousCount;

            if (!Win32Interop.Kernel32.ReleaseSemaphore(this.SafeWaitHandle.DangerousGetHandle(), countRelease, out iPreviousCount))
                throw new System.Threading.SemaphoreFullException();

            // Count before the release: a count of 2 released by 1 returns 2 and leaves 3.
            return iPreviousCount;
        }
    }

}
