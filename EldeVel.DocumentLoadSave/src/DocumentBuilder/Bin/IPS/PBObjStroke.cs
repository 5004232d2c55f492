/*
 * Maps one stroke record laid out field after field. The two enum fields are marshalled as their
 * underlying integers, and with default packing the offsets are 0, 4, 8, 12, 14 and 16, which
 * gives 20 bytes.
 */
using System.Runtime.InteropServices;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct PBObjStroke
	{
		[MarshalAs(UnmanagedType.U4, SizeConst = 4)]
		public ToolType	iType;

		[MarshalAs(UnmanagedType.U4, SizeConst = 4)]
		public Tool		iTool;

		[MarshalAs(UnmanagedType.I4, SizeConst = 4)]
		public int		attColor;

		[MarshalAs(UnmanagedType.I2, SizeConst = 2)]
		public short	attWidth;

		[MarshalAs(UnmanagedType.I2, SizeConst = 2)]
		public Unit		iUnit;

		[MarshalAs(UnmanagedType.I4, SizeConst = 4)]
		public int		nCoord;
	}
}
