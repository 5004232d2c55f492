using System;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// This enum defines the points of the segment which was intersected by the EraserTool.
    /// </summary>
    [Flags]
    internal enum SegmentEndpoints : short
    {
        /// <summary>
        /// Flags: a segment that holds both ends has the value 3, both bits set.
        /// </summary>
        noEndpoints = 0,
        containsStartPoint = 1,
        containsEndPoint = 2,
        // Names the callers use for the same two flags.
        EndPointStart = containsStartPoint,
        EndPointEnd = containsEndPoint,
        endHasPrevEndpointInPrevCell = containsStartPoint,
        endHasNextStartInNextCell = containsEndPoint
    }
}
