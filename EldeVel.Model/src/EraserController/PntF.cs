using System;

namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Point with floating-point coordinates, for example coordinates that are no longer whole numbers after rotation.
    /// </summary>
    public struct PntF
    {
        /// <summary>
        /// Readonly fields make the point immutable; a changed point needs a new instance.
        /// </summary>
        public readonly float X;
        public readonly float Y;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">Float (X-coordinate)</param>
        /// <param name="y">Float (Y-coordinate)</param>
        public PntF(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Constructor  
        /// </summary>
        /// <param name="x">Float (X-coordinate)</param>
        /// <param name="y">Float (Y-coordinate)</param>
        /// <param name="truncate">Boolean: Should the values be truncated?</param>
        public PntF(float x, float y, bool truncate)
        {
            // Math.Truncate rounds toward zero, not down: 2.7 gives 2 but -2.7 gives -2, so
            // negative coordinates move right or up. NaN and infinity pass through unchanged.
            X = truncate ? (float)Math.Truncate(x) : x;
            Y = truncate ? (float)Math.Truncate(y) : y;
        }
    }
}
