using System;

namespace Win32Interop.Wrappers
{
	/// <summary>
	/// Raster operation codes for Gdi32.BitBlt; CaptureBlt adds layered windows to the copy.
	/// </summary>
	public static class RasterOperationCode
	{
		public const Int32 SourceCopy = 0x00CC0020;
		public const Int32 CaptureBlt = 0x40000000;
	}
}
