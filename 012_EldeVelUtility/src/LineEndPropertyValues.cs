namespace EldeVel.Utility
{
    /// <summary>
    /// Unknown is last, so adding end styles before it changes its number.
    /// </summary>
    public enum LineEndPropertyValues : int
    {
        EndNone,
        EndArrow,
        EndSquare,
        EndRound,
        EndDiamond,
        EndShort,
        EndSimpleArrow,
        Unknown
    }
}
