/*
 * Describes a fixed-layout binary header block that is marshalled between managed code and raw
 * bytes. Pack=1 removes padding, so the fields sit back to back in declaration order, and each
 * string takes up a fixed inline character buffer.
 */
using System.Runtime.InteropServices;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
	/// <summary>
	/// With CharSet.Unicode, each ByValTStr SizeConst counts two-byte characters, so a 16-character
	/// slot takes 32 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 216, CharSet = CharSet.Unicode, Pack=1)]
	internal struct PBFileInfBlock
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_aplId;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_fileId;

		[MarshalAs(UnmanagedType.U4, SizeConst = 4)]
		public uint		m_fileVersion;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string	m_createPerson;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string	m_createDate;


		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_createVersion;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string	m_updatePerson;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string	m_updateDate;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_updateVersion;

		[MarshalAs(UnmanagedType.U4, SizeConst = 4)]
		public uint		m_modelNo;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_createVerRight;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string	m_updateVerRight;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 92)]
		public string	m_comment;
	}
}
