using System;

namespace Win32Interop
{
	/// <summary>
	/// Rich edit messages for CHARFORMAT and PARAFORMAT.
	/// </summary>
	public enum EditMessages
	{
		EM_GETCHARFORMAT = Win32Constants.WM_USER + 58,
		EM_GETPARAFORMAT = Win32Constants.WM_USER + 61,
		EM_SETCHARFORMAT = Win32Constants.WM_USER + 68,
		EM_SETPARAFORMAT = Win32Constants.WM_USER + 71,
	}

	/// <summary>
	/// CHARFORMAT.dwMask bits.
	/// </summary>
	public static class CFM
	{
		public const UInt32 CFM_BOLD = 0x00000001;
		public const UInt32 CFM_ITALIC = 0x00000002;
		public const UInt32 CFM_UNDERLINE = 0x00000004;
		public const UInt32 CFM_SUBSCRIPT = 0x00030000;
		public const UInt32 CFM_SUPERSCRIPT = 0x00030000;
		public const UInt32 CFM_CHARSET = 0x08000000;
		public const UInt32 CFM_FACE = 0x20000000;
		public const UInt32 CFM_SIZE = 0x80000000;
	}

	/// <summary>
	/// CHARFORMAT.dwEffects bits.
	/// </summary>
	public static class CharFormatEffect
	{
		public const UInt32 CFE_BOLD = 0x00000001;
		public const UInt32 CFE_ITALIC = 0x00000002;
		public const UInt32 CFE_UNDERLINE = 0x00000004;
		public const UInt32 CFE_SUBSCRIPT = 0x00010000;
		public const UInt32 CFE_SUPERSCRIPT = 0x00020000;
	}

	/// <summary>
	/// The same effect bits, as the style values kept in CHARFORMAT.sStyle.
	/// </summary>
	public static class CFE
	{
		public const UInt32 CFE_BOLD = 0x00000001;
		public const UInt32 CFE_ITALIC = 0x00000002;
		public const UInt32 CFE_UNDERLINE = 0x00000004;
	}

	/// <summary>
	/// PARAFORMAT.dwMask bits.
	/// </summary>
	public static class PFM
	{
		public const UInt32 PFM_STARTINDENT = 0x00000001;
		public const UInt32 PFM_RIGHTINDENT = 0x00000002;
		public const UInt32 PFM_OFFSET = 0x00000004;
		public const UInt32 PFM_SPACEBEFORE = 0x00000040;
	}

	public static class Win32Enums
	{
		/// <summary>
		/// PARAFORMAT.dwMask bits.
		/// </summary>
		public static class PFM
		{
			public const UInt32 STARTINDENT = 0x00000001;
			public const UInt32 RIGHTINDENT = 0x00000002;
			public const UInt32 OFFSET = 0x00000004;
			public const UInt32 SPACEBEFORE = 0x00000040;
		}
	}
}
