/*
 * A fixed header of four 32-bit words: nSlideNo, nStroke and two inline reserved words, for 16
 * bytes in all.
 */
using System.Runtime.InteropServices;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct PBPPTDrawHeader
	{
		[MarshalAs(UnmanagedType.I4, SizeConst = 4)]
		public int		nSlideNo;

		[MarshalAs(UnmanagedType.U4, SizeConst = 4)]
		public uint		nStroke;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2, ArraySubType = UnmanagedType.U4)]
		public uint[]	reserved;
	}
}
