/*
 * A sequential-layout pair of 32-bit integer coordinates matching the Win32 POINT structure.
 */
using System.Runtime.InteropServices;

namespace GesturesAnalyser.Multitouch.Interop
{
#pragma warning disable 1591 // disable warning on missing comments
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct POINT
	{
		public int x;
		public int y;
	}
}
