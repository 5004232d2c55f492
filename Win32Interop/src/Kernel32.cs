using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Win32Interop
{
	public static class Kernel32
	{
		#region Win32 Types ********************************************************************

		[Flags]
		public enum ProcessAccessFlags : uint
		{
			VirtualMemoryOperation = 0x0008,
			VirtualMemoryRead = 0x0010,
			VirtualMemoryWrite = 0x0020,
		}

		[Flags]
		public enum LoadLibraryFlags : uint
		{
			LOAD_LIBRARY_AS_DATAFILE = 0x0002,
		}

		public delegate Boolean EnumResNameDelegate(IntPtr hModule, IntPtr lpszType, IntPtr lpszName, IntPtr lParam);

		/// <summary>
		/// The IS_INTRESOURCE macro: a resource name whose high bits are all zero is an ordinal.
		/// </summary>
		public static Boolean IS_INTRESOURCE(IntPtr value)
		{
			return ((UInt64)value.ToInt64() >> 16) == 0;
		}

		#endregion

		#region Win32 Calls ********************************************************************

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, Boolean bManualReset, Boolean bInitialState, String lpName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpFileMappingAttributes,
			Win32Constants.FileMapProtection flProtect, UInt32 dwMaximumSizeHigh, UInt32 dwMaximumSizeLow, String lpName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr CreateSemaphore(IntPtr lpSemaphoreAttributes, Int32 lInitialCount, Int32 lMaximumCount, String lpName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern Boolean EnumResourceNames(IntPtr hModule, IntPtr lpszType, EnumResNameDelegate lpEnumFunc, IntPtr lParam);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll")]
		public static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern Boolean GetDiskFreeSpaceEx(String lpDirectoryName, ref Int64 lpFreeBytesAvailable,
			ref Int64 lpTotalNumberOfBytes, ref Int64 lpTotalNumberOfFreeBytes);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern UInt32 GetDriveType(String lpRootPathName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr GetModuleHandle(String lpModuleName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		public static extern IntPtr GetProcAddress(IntPtr hModule, String procName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern Int32 GetShortPathName(String lpszLongPath, StringBuilder lpszShortPath, UInt32 cchBuffer);

		[DllImport("kernel32.dll")]
		public static extern void GlobalMemoryStatus(ref Win32Types.MEMORYSTATUS lpBuffer);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean IsWow64Process(IntPtr hProcess, out Boolean wow64Process);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr LoadLibrary(String lpFileName);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr LoadLibraryEx(String lpFileName, IntPtr hFile, LoadLibraryFlags dwFlags);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, Win32Constants.FileMapAccess dwDesiredAccess,
			UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, UInt32 dwNumberOfBytesToMap);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, Boolean bInheritHandle, Int32 dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr OpenSemaphore(UInt32 dwDesiredAccess, Boolean bInheritHandle, String lpName);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, Byte[] lpBuffer,
			UIntPtr nSize, out Int32 lpNumberOfBytesRead);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean ReleaseSemaphore(IntPtr hSemaphore, Int32 lReleaseCount, out Int32 lpPreviousCount);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean ResetEvent(IntPtr hEvent);

		[DllImport("kernel32.dll")]
		public static extern Win32Constants.ErrorModes SetErrorMode(Win32Constants.ErrorModes uMode);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean SetEvent(IntPtr hEvent);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean UnmapViewOfFile(IntPtr lpBaseAddress);

		#endregion
	}
}
