/*
 * Maps a 16-byte record field by field with no padding, then decodes its Flags word into status
 * bits and a 4-bit pen type; ToString builds a multi-line dump for debugging.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Win32Interop
{
    /// <summary>
    /// Explicit offsets leave PenID and the ushort fields unaligned, and Reserved fills bytes
    /// 14-15.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
	public struct MultipointHIDMessageTouch
	{
		[FieldOffset(0)]
		public byte ContactID;

		[FieldOffset(1)]
		public uint PenID;

		[FieldOffset(5)]
		public ushort Flags;

		[FieldOffset(7)]
		public ushort X;

		[FieldOffset(9)]
		public ushort Y;

		[FieldOffset(11)]
		public ushort ContourLength;

		[FieldOffset(13)]
		public byte TouchedArea;

		[FieldOffset(14)]
		public Int16 Reserved;

		public Boolean IsPushed => ((this.Flags & 0x80) != 0);

		public Boolean IsOutsideCalibratedArea => ((this.Flags & 0x20) != 0);

		public Boolean IsBatteryWeak => ((this.Flags & 0x10) != 0);

		public Boolean IsButton1Pushed => ((this.Flags & 0x100) != 0);

		public Boolean IsButton2Pushed => ((this.Flags & 0x200) != 0);

		public Boolean IsButton3Pushed => ((this.Flags & 0x400) != 0);

		public PenType PenType
		{
			get
			{
				// For example, Flags 0x0183 gives IsPushed, IsButton1Pushed and pen type 3.
				return ((PenType)(this.Flags & 0xF));
			}
			set
			{
				// Clears bits 0-3 and writes only value's low nibble, so the status bits survive
				// and values above 15 are truncated.
				this.Flags = (UInt16)((this.Flags & ~0xF) | ((UInt16)0xF & (UInt16)value));
			}
		}

		public override String ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();

			stringBuilder.Append("MultipointHIDMessageTouch {");

			stringBuilder.Append("\n\tContactID = " + this.ContactID);

			stringBuilder.Append("\n\tPenID     = " + this.PenID);

			stringBuilder.Append("\n\tX         = " + this.X);

			stringBuilder.Append("\n\tY         = " + this.Y);

			stringBuilder.Append("\n\tFlags     = 0x" + this.Flags.ToString("x4"));

			stringBuilder.Append("\n\tPenType   = " + this.PenType);

			stringBuilder.Append("\n}");

			return stringBuilder.ToString();
		}
	}
}
