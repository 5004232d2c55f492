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
        NONE
    }
}
