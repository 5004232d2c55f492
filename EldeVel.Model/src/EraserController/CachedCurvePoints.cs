using System;
using System.Collections.Generic;
using System.Drawing;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Only for those objs, for which getting world points for a long time,
    ///such as curves. Caching for better performance and cache first
    ///try to hit the cache of world points.
    /// </summary>
    static class CachedCurvePoints
    {
        /// <summary>
        /// Keyed by object index; the arrays are stored as given, so any later changes to them show
        /// in the cache.
        /// </summary>
        public static readonly Dictionary<int, PointF[]> cachedWorldPointsCollection;
        static CachedCurvePoints()
        {
            cachedWorldPointsCollection = new Dictionary<int, PointF[]>();
        }
        /// <summary>
        /// return world points from cache or null no chached points exist
        /// </summary>
        internal static bool TryGetWorldPoints(int objIndx, out PointF[] cachedWorldPoints)
        {
            if (cachedWorldPointsCollection.TryGetValue(objIndx, out cachedWorldPoints))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// set points, accordingly for obj index
        /// </summary>
        internal static void SetWorldPoints(int objIndx, PointF[] worldPointsToCache)
        {
            RemoveWorldPoints(objIndx);
            // Removes first because Dictionary.Add throws on a duplicate key.
            cachedWorldPointsCollection.Add(objIndx, worldPointsToCache);
        }
        /// <summary>
        /// copy points from parent curve to the new one and store in cache under objIndx
        /// </summary>
        /// <param name="objIndx">new curve obj index</param>
        /// <param name="parentIndx">parent curve index, from which copy world points</param>
        /// <param name="startPtIndx">start point index to copy</param>
        /// <param name="endPtIndx">end point index to copy</param>
        internal static void SetWorldPoints(int objIndx, int parentIndx, int startPtIndx, int endPtIndx)
        {
            PointF[] worldPointsParentCurve;
            // Does nothing unless the parent's points are cached; start and end indices are both
            // inclusive.
            if (cachedWorldPointsCollection.TryGetValue(parentIndx, out worldPointsParentCurve))
            {
                PointF[] cachedWorldPoints;
                if (cachedWorldPointsCollection.TryGetValue(objIndx, out cachedWorldPoints))
                {
                    cachedWorldPointsCollection.Remove(objIndx);
                }
                // Example: start 3, end 7 copies 5 points; an end before start, or indices outside
                // the parent array, makes the copy throw.
                cachedWorldPoints = new PointF[endPtIndx - startPtIndx + 1];
                Array.Copy(worldPointsParentCurve, startPtIndx, cachedWorldPoints, 0, endPtIndx - startPtIndx + 1);
                cachedWorldPointsCollection.Add(objIndx, cachedWorldPoints);
            }
        }

        /// <summary>
        /// if world points for obj exist - remove them
        /// </summary>
        internal static void RemoveWorldPoints(int objIndx)
        {
            PointF[] existPoles;
            if (cachedWorldPointsCollection.TryGetValue(objIndx, out existPoles))
            {
                cachedWorldPointsCollection.Remove(objIndx);
            }
        }

        /// <summary>
        /// cleaning cache when voiding
        /// </summary>
        internal static void Clear()
        {
            if (cachedWorldPointsCollection != null)
            {
                cachedWorldPointsCollection.Clear();
            }
        }

        /// <summary>
        /// create and return points on new curve,which was copying from parent curve
        /// </summary>
        internal static bool TrySetAndGetWorldPointsFromParentCurve(int objIndx, int parentIndx, int startIndx, int endIndx, out PointF[] cachedWorldPoints)
        {
            // Returns false when the parent was not cached and the new index had no entry already;
            // an older entry for objIndx is then returned unchanged.
            SetWorldPoints(objIndx, parentIndx, startIndx, endIndx);
            return TryGetWorldPoints(objIndx, out cachedWorldPoints);
        }
    }
}
