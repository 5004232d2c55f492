/*
 * Declares the Win32 RegOpenKeyEx import; OR Wow6464 or Wow6432 into an access mask to pick the
 * registry view.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Win32Interop
{
	public static class Advapi32
	{
		[Flags]
		public enum RegistryAccessRights
		{
			Wow6464 = 0x100,
			Wow6432 = 0x200,
			Read = 0x20019,
			Write = 0x20006,
			ReadWrite = 0x2001f,
		}

		/// <summary>
		/// Returns a Win32 error code, zero on success.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto)]
		public static extern Int32 RegOpenKeyEx(
			[In] IntPtr keyHandle,
			[In, Optional] String subKey,
			Int32 options,
			[In] RegistryAccessRights samDesired,
			out IntPtr phkResult);
	}
}
