/*
 * Matches the Win32 POINTS layout: a point with 16-bit signed coordinates.
 */
using System.Runtime.InteropServices;

namespace GesturesAnalyser.Multitouch.Interop
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct POINTS
	{
		public short x;
		public short y;
	}
}
