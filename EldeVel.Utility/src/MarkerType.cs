namespace EldeVel.Utility
{
    /// <summary>
    /// NONE comes last, so the zero value is Rotate, not no marker.
    /// </summary>
    public enum MarkerType
    {
        Rotate,
        ScaleWidth,
        ScaleHeight,
        ScaleWidthHeight,
        LineStart,
        LineEnd,
        Menu,
        NONE,
        Bind_Point,
        Bottom,
        BottomLeft,
        BottomRight,
        HighQuality,
        Highlight,
        Left,
        Move_Choose,
        Right,
        Stretch_Choose_NW,
        Stretch_Choose_SE,
        Stretch_Choose_SW,
        TopLeft,
        TopRight,
        Video,
        None = NONE,
        Rotator = Rotate,
        // The engine's handles (BaseEngine.GetObjectMarkerHitByViewPoint) and the editing mode's
        // names for them: the frame's lower-right corner, right and lower edges, a line's ends.
        Size = ScaleWidthHeight,
        Size1 = ScaleWidth,
        Size2 = ScaleHeight,
        Size3 = LineStart,
        Size4 = LineEnd,
        RightBottom = Size,
        RightTop = Size1,
        LeftTop = Size2,
        BezierControlPoint1 = Size3,
        BezierControlPoint2 = Size4,
        RotateImage = Rotate,
        Link = Menu,
    }
}
