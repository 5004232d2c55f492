/*
 * Gathers, per object index, the segments to remove. ObjIndices keeps each index once, in the
 * order it first received a non-empty range list.
 */
using System.Collections.Generic;

namespace EldeVel.Model.EraserController
{
    internal sealed class ErasedObjects
    {
        internal readonly List<int> ObjIndices;

        private readonly Dictionary<int, List<Segment>> removeRanges;

        internal ErasedObjects()
        {
            ObjIndices = new List<int>();
            removeRanges = new Dictionary<int, List<Segment>>();
        }

        internal void AddRemoveRange(int objIndx, List<Segment> ranges)
        {
            // Empty lists are ignored, so an index is listed only when it has segments.
            if (ranges.Count == 0)
                return;

            List<Segment> r;

            if (removeRanges.TryGetValue(objIndx, out r))
                r.AddRange(ranges);
            else
            {
                // The caller's list is stored directly, so later ranges for the same index are
                // appended into that same list object.
                removeRanges.Add(objIndx, ranges);
                ObjIndices.Add(objIndx);
            }
        }

        internal bool IsEmpty()
        {
            return ObjIndices.Count == 0;
        }

        internal void Clear()
        {
            ObjIndices.Clear();
            removeRanges.Clear();
        }

        internal bool TryGetRemoveRange(int objIndx, out List<Segment> ranges)
        {
            return removeRanges.TryGetValue(objIndx, out ranges);
        }
    }
}
