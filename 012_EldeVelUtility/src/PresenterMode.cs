namespace EldeVel.Utility
{
    /// <summary>
    /// Creating is zero, so a default value means creating mode.
    /// </summary>
    public enum PresenterMode
    {
        Creating,
        CreateOne,
        Editing,
        Cloning,
        ZoomIn,
        ZoomOut
    }
}
