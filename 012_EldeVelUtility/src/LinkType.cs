namespace EldeVel.Utility
{
    /// <summary>
    /// FisrtPage keeps its spelling; values are implicit from None as zero.
    /// </summary>
    public enum LinkType
    {
        None,
        URL,
        Page,
        FisrtPage,
        LastPage,
        NextPage,
        PrevPage,
        Attachment,
        ShortCut,
        AudioPaused,
        AudioPlaying
    }
}
