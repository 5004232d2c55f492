namespace EldeVel.DrawingTool
{
    /// <summary> state of the tool should be hidden or half size (title) </summary>
    enum ShrinkState
    {
        // full size
        FullSize = 0,
        // half size
        HalfSize,
        // hidden
        Minimal
    }

}
