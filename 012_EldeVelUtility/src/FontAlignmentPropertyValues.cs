namespace EldeVel.Utility
{
    /// <summary>
    /// AlignmentLeft is zero, so a default value means left alignment.
    /// </summary>
    public enum FontAlignmentPropertyValues : int
    {
        AlignmentLeft,
        AlignmentRight,
        AlignmentCenter
    }
}
