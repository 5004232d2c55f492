/*
 * Integer-backed line-end styles; every member after Triangle is an alias, so several names share
 * one value.
 */
namespace EldeVel.Utility
{
    public enum LineEndPropertyValues : int
    {
        EndNone,
        EndArrow,
        EndSquare,
        EndRound,
        EndDiamond,
        EndShort,
        EndSimpleArrow,
        Unknown,
        Bar,
        Butt,
        Flat,
        LargeArrow,
        Straight,
        Triangle,
        Arrow = EndArrow,
        Box = EndSquare,
        Circle = EndRound,
        Diamond = EndDiamond,
        /// <summary>
        /// Empty, NoEndPoint and None all equal EndNone (0), the value an unset field holds.
        /// </summary>
        Empty = EndNone,
        NoEndPoint = EndNone,
        None = EndNone,
        Round = EndRound,
        Square = EndSquare,
    }
}
