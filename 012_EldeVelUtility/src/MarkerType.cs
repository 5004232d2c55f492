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
        BezierControlPoint1,
        BezierControlPoint2,
        Bind_Point,
        Bottom,
        BottomLeft,
        BottomRight,
        HighQuality,
        Highlight,
        Left,
        LeftTop,
        Link,
        Move_Choose,
        Right,
        RightBottom,
        RightTop,
        RotateImage,
        Size,
        Size1,
        Size2,
        Size3,
        Size4,
        Stretch_Choose_NW,
        Stretch_Choose_SE,
        Stretch_Choose_SW,
        TopLeft,
        TopRight,
        Video,
        None = NONE,
        Rotator = Rotate,
    }
}
