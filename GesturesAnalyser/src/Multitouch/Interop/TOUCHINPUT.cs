/*
 * A managed mirror of the Win32 TOUCHINPUT fields: position, source handle, contact ID, flags,
 * mask, time, extra info and contact size.
 */
using System;

namespace GesturesAnalyser.Multitouch.Interop
{
	public struct TOUCHINPUT
	{
		public int x;
		public int y;
		public IntPtr hSource;
		public int dwID;
		public int dwFlags;
		public int dwMask;
		public int dwTime;
		public IntPtr dwExtraInfo;
		public int cxContact;
		public int cyContact;
	}
}
