namespace EldeVel.Utility
{
    /// <summary>
    /// How an attachment holds its content: stored in the book (BLOB), as a path to a file, or as a URL.
    /// </summary>
    public enum AttachmentType
    {
        Unknown,
        BLOB,
        File,
        URL,
        FlashObject,
        OleObject,
        Url = URL,
        LocalFile = File,
        Hyperlink = URL,
        Link = File,
        Shortcut = File,
        FilePath = File,
        FilePathStorage = File,
        Attachment = BLOB,
        Embedded = BLOB,
        EA_DETAIL = BLOB,
        CommittedFile = BLOB,
    }
}
