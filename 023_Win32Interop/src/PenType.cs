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
    }
}
