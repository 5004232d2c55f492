namespace Win32Interop
{
    /// <summary>
    /// Values must fit PEN_TYPE_MASK (0-15). Eraser2 is 11, out of sequence.
    /// </summary>
    public enum PenType
    {
        NotPen = 0,
        Stylus = 1,
        Eraser = 2,
        Eraser2 = 11,
        Black = 3,
        Red = 4,
        Blue = 5,
        Green = 6,
        YellowHighlighter = 7,
        GreenHighlighter = 8,
        PinkHighlighter = 9,

        // The names the tool palettes use for the same pen codes.
        Hatch = Eraser2,
        Yellow = YellowHighlighter,
        Green2 = GreenHighlighter,
        Pink = PinkHighlighter,
        DCT_TipEraser = Eraser,
        DCT_EndEraser = Eraser2,
        DCT_BMarker = Black,
        DCT_RMarker = Red,
        DCT_BLMarker = Blue,
        DCT_GMarker = Green,
        DCT_YHighlighter = YellowHighlighter,
        DCT_GHighlighter = GreenHighlighter,
        DCT_PHighlighter = PinkHighlighter,

        /// <summary>
        /// The top code: the packet reports a rotary switch position in place of the pen.
        /// </summary>
        NotHandledRotarySwitch = 15,
    }
}
