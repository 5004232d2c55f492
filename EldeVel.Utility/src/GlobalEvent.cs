/*
 * Wraps a named Win32 event in a WaitHandle so it can be waited on with the usual .NET wait calls
 * and signalled by any process that opens the same name. The constructor creates or opens the
 * event, gives the handle to a SafeWaitHandle, and reports whether the event was new. Set and
 * Reset then act on that same handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using Win32Interop;

namespace EldeVel.Utility
{
    public class GlobalEvent : System.Threading.WaitHandle
    {
        public const int ERROR_ALREADY_EXISTS = 183;

        /// <param name="name">global event name</param>
        /// <param name="isnew">whether new event was created or already existed event opened</param>
        public GlobalEvent(bool manualReset, bool initialState, string name, out bool isnew)
        {
            Win32Types.SECURITY_ATTRIBUTES attributes = new Win32Types.SECURITY_ATTRIBUTES();
            attributes.nLength = Marshal.SizeOf(attributes);
            attributes.lpSecurityDescriptor = IntPtr.Zero;
            attributes.bInheritHandle = true;

            IntPtr ptrAttr = Marshal.AllocCoTaskMem(Marshal.SizeOf(attributes));
            Marshal.StructureToPtr(attributes, ptrAttr, false);

            IntPtr ptrEvent = Kernel32.CreateEvent(IntPtr.Zero, manualReset, initialState, name);

            // ownsHandle is true, so disposing this WaitHandle closes the event handle.
            this.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(ptrEvent, true);

            uint err = (uint)Marshal.GetLastWin32Error();

            // Only last error 183 reports an existing event (isnew false); every other value
            // reports true.
            if (err == ERROR_ALREADY_EXISTS)
            {
                isnew = false;
            }
            else
            {
                isnew = true;
            }

            Marshal.FreeCoTaskMem(ptrAttr);
        }

        public void Set()
        {
            Kernel32.SetEvent(this.SafeWaitHandle.DangerousGetHandle());
        }

        public void Reset()
        {
            Kernel32.ResetEvent(this.SafeWaitHandle.DangerousGetHandle());
        }


    }
}
