/*
 * Bit masks that split a pen status word into flags, three button bits and a four-bit pen code.
 */
namespace Win32Interop
{
    public static class MultipointConsts
    {
        public const ushort TIP_SW_MASK = 0x80;
        public const ushort INSIDE_OUTSIDE_MASK = 0x20;
        public const ushort BATTARY_WEAK_MASK = 0x10;
        /// <summary>
        /// Keeps codes 0 to 15, the range PenType values use.
        /// </summary>
        public const ushort PEN_TYPE_MASK = 0x0F;
        public const ushort BUTTON1_MASK = 0x100;
        public const ushort BUTTON2_MASK = 0x200;
        public const ushort BUTTON3_MASK = 0x400;
    }
}
