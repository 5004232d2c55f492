/*
 * Fixed 64-byte layout for marshalling one multipoint HID report: a 16-byte header followed by
 * three 16-byte touch entries.
 */
using System.Runtime.InteropServices;

namespace Win32Interop
{
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct MultipointHIDMessage
    {
        public MultipointHIDMessageHeader Header;

        /// <summary>
        /// Marshalled inline as exactly three entries, so 16 + 48 bytes fills the 64.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public MultipointHIDMessageTouch[] Touches; // 16 * 3 = 48
    }

    /// <summary>
    /// Six single bytes plus five shorts make 6 + 10 = 16 bytes, which matches Size = 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct MultipointHIDMessageHeader
    {
        public byte ReportID;                         // 1  
        public byte CommandType;                      // 1  
        public byte CountOfEffectiveBytes;            // 1  
        public byte LocationInformationResponce;      // 1  
        public byte ContactCount;                     // 1	
        public byte MaxContactCount;                  // 1
        public short Reserved1;                       // 2	
        public short Reserved2;                       // 2	
        public short Reserved3;                       // 2	
        public short Reserved4;                       // 2	
        public short Reserved5;                       // 2	
    }
}
