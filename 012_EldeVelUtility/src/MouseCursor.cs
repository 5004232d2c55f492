namespace EldeVel.Utility
{
    /// <summary>
    /// Eraser cursors come in three rectangle and three ellipse variants that sit next to each
    /// other in order. Empty is last, so the default value is Select.
    /// </summary>
    public enum MouseCursor
    {
        Select,
        Hand,
        Move,
        ChangeWidth,
        ChangeHeight,
        ChangeWidthHeight,
        Rotate,
        Error,
        Cloner,
        Shape,
        Line,
        Text,
        Pen,
        Highlighter,
        EraserRect1,
        EraserRect2,
        EraserRect3,
        EraserElip1,
        EraserElip2,
        EraserElip3,
        ZoomIn,
        ZoomOut,
        WaitCursor,
        Empty
    }
}
