/*
 * Answers questions about the running Windows. Version checks compare Environment.OSVersion
 * against fixed major.minor thresholds. Shutdown state comes from GetSystemMetrics. A 32-bit
 * process asks IsWow64Process whether the OS is 64-bit, but only after checking that kernel32
 * exports that function.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;

using Win32Interop;

namespace EldeVel.Utility
{
	/// <summary>
	/// Summary description for OSVersion.
	/// </summary>
	public static class OSVersion
	{
		#region Constants

		public const int VER_NT_WORKSTATION = 1;			// Is it is a workstation
		public const int VER_SUITE_PERSONAL = 0x00000200; // is it a home edition

		#endregion

		#region Properties

		/// <summary>
		/// Check if the OS supports touch.
		/// </summary>
		/// <returns>True if supported.</returns>
		public static bool IsToucheable
		{
			get
			{
				Version ver = Environment.OSVersion.Version;
				// Version 6.1 or anything later counts as touch-capable; for example 10.0 passes
				// on Major > 6, and 6.0 fails.
				return ((ver.Major > 6) || (ver.Major == 6 && ver.Minor >= 1));
			}
		}

		/// <summary>
		/// Check if the correct OS is Win8 or later.
		/// </summary>
		/// <returns>True if supported.</returns>
		public static bool IsWin8OSorLater
		{
			get
			{
				Version ver = Environment.OSVersion.Version;
				return ((ver.Major > 6) || (ver.Major == 6 && ver.Minor >= 2));
			}
		}
		
		/// <summary>
		/// Check if the correct OS is Win8.
		/// </summary>
		/// <returns>True if supported.</returns>
		public static bool IsWin8OS
		{
			get
			{
				// Exact match on 6.2 only, unlike IsWin8OSorLater, which also accepts higher
				// versions.
				return (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2);
			}
		}

		/// <summary>
		/// Check if the correct OS is Win7.
		/// </summary>
		/// <returns>True if supported.</returns>
		public static bool IsWin7OS
		{
			get
			{
				return (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1);
			}
		}

		/// <summary>
		/// Check if windows is shutting down.
		/// </summary>
		/// <returns>True if shut downed.</returns>
		public static bool IsShuttingDown
		{
			get
			{
				// A nonzero metric means a shutdown is in progress.
				return (User32.GetSystemMetrics(User32.SystemMetric.SM_SHUTTINGDOWN) != 0);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Handle of the top-level window with the class name (and title, unless null), or zero.
		/// </summary>
		public static IntPtr FindWindow(string pClassName, string pWindowName)
		{
			return User32.FindWindow(pClassName, pWindowName);
		}

		public static bool Is64BitOperatingSystem()
		{
			bool is64Bit;

			// IntPtr.Size is the pointer size of this process, not of the OS, so 4 needs a further
			// check.
			switch (IntPtr.Size)
			{
				case 4:
					// 32-bit process
					if (!DoesWin32MethodExist("kernel32.dll", "IsWow64Process"))
					{
						// OS does not support WOW64, so definitely not 64-bit.
						return false;
					}

					// is64Bit is set when this 32-bit process runs under WOW64, which only happens
					// on a 64-bit OS.
					if (!Kernel32.IsWow64Process(Kernel32.GetCurrentProcess(), out is64Bit))
					{
						// Some problem happened when calling IsWow64Process.
						// Should not happen, but if it does, maintain safe behaviour by not claiming to be 64-bit OS.
						return false;
					}

					return is64Bit;
				case 8:
					// 64-bit process, definitely on 64-bit OS.
					return true;
				default:
					// The universe is a strange place, and you better don't stick your head into it

					return false;
			}
		}

		/// <summary>
		/// GetModuleHandle only finds modules already loaded into the process. It loads nothing, so
		/// an absent module simply gives false.
		/// </summary>
		private static bool DoesWin32MethodExist(string moduleName, string methodName)
		{
			IntPtr moduleHandle = Kernel32.GetModuleHandle(moduleName);
			if (moduleHandle == IntPtr.Zero)
			{
				return false;
			}

			// A zero address means the module has no such export, so calling it would fail.
			return (Kernel32.GetProcAddress(moduleHandle, methodName) != IntPtr.Zero);
		}

		#endregion
	}
}
