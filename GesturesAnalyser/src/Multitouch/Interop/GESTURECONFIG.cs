/*
 * A sequential-layout struct matching the Win32 GESTURECONFIG structure, passed to native code to
 * configure gesture options per gesture ID.
 */
using System;
using System.Runtime.InteropServices;

namespace GesturesAnalyser.Multitouch.Interop
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GESTURECONFIG
	{
		public UInt32 dwID;                     // gesture ID
		public UInt32 dwWant;                   // settings related to gesture ID that are to be turned on
		public UInt32 dwBlock;                  // settings related to gesture ID that are to be turned off
	};

}
