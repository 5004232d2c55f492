/*
 * Starts, finds and closes the Windows on-screen keyboard: TabTip on Windows 8 and later where it
 * is installed, osk.exe otherwise. The keyboard is an outside program found by its window class.
 */
using System;
using System.Diagnostics;
using System.IO;

using EldeVel.Utility.Logger;
using Win32Interop;

namespace EldeVel.Utility
{
	public static class OnScreenKeyboard
	{
		private const string OskWindowClass = "OSKMainClass";
		private const string TabTipWindowClass = "IPTip_Main_Window";

		private static string OskPath
		{
			get { return Path.Combine(Environment.SystemDirectory, "osk.exe"); }
		}

		private static string TabTipPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
					@"microsoft shared\ink\TabTip.exe");
			}
		}

		public static bool IsTabTipUse
		{
			get { return OSVersion.IsWin8OSorLater && File.Exists(TabTipPath); }
		}

		/// <summary>
		/// A 32-bit process on a 64-bit Windows sees the redirected system folder, which has no
		/// osk.exe.
		/// </summary>
		public static bool IsWindowsKeyboardPresent()
		{
			return File.Exists(OskPath);
		}

		public static bool IsTabTipLaunched()
		{
			return Process.GetProcessesByName("TabTip").Length > 0;
		}

		public static IntPtr GetKeyboardWindowHandle()
		{
			return User32.FindWindow(IsTabTipUse ? TabTipWindowClass : OskWindowClass, null);
		}

		/// <summary>
		/// The keyboard's window; pIsAlreadyLaunched tells whether TabTip's process already runs.
		/// </summary>
		public static IntPtr GetKeyboardWindowHandle(ref bool pIsAlreadyLaunched)
		{
			pIsAlreadyLaunched = IsTabTipLaunched();
			return GetKeyboardWindowHandle();
		}

		public static bool StartOnScreenKeyboard()
		{
			string path = IsTabTipUse ? TabTipPath : OskPath;
			try
			{
				Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
				return true;
			}
			catch (Exception ex)
			{
				EldeVelLogManager.Logger.LogError("On-screen keyboard could not be started: " + path, ex);
				return false;
			}
		}

		/// <summary>
		/// Starts the keyboard the settings name and tells whether it was started; Windows' own
		/// keyboard is the only one this class knows how to start.
		/// </summary>
		public static bool StartOnScreenKeyboard35(bool pIs35Keyboard)
		{
			return StartOnScreenKeyboard();
		}

		/// <summary>
		/// Starts the keyboard only when its window is not there yet.
		/// </summary>
		public static void ShowKeyboard()
		{
			if (GetKeyboardWindowHandle() == IntPtr.Zero)
				StartOnScreenKeyboard();
		}

		public static void CloseKeyboardWindow()
		{
			IntPtr handle = GetKeyboardWindowHandle();
			if (handle != IntPtr.Zero)
				User32.PostMessage(handle, (uint)Win32Constants.WM_SYSCOMMAND, (uint)Win32Constants.SystemCommands.SC_CLOSE, 0u);
		}
	}
}
