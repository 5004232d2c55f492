namespace EldeVel.DocumentLoadSave.M3
{
    /// <summary>
    /// Member name for a video's bitmap screenshot stream.
    /// </summary>
    internal static class VideoConsts
    {
        public const string BitmapScreenShotStream = "m_pBitmapScreenShotStream";
    }
}
