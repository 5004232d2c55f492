namespace EldeVel.Utility
{
    /// <summary>
    /// Results of the FileUtilities access checks, returned as int.
    /// </summary>
    public enum CheckFileErrors
    {
        NoErrors = 0,
        ErrorAccessDenied = -1,
        ErrorFileBusy = -2,
        ErrorFileNotExists = -3,
        FreeSpaceErr = -6
    }
}
