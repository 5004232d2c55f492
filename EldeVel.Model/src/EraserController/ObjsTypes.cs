namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// This enum contains the types of the objects which can be presented in the <c>ObjectWithProperties</c> list.
    /// </summary>
    internal enum ObjsTypes : short
    {
        /// <summary>
        /// The type of the object is not set.
        /// </summary>
        None = 0,
        /// <summary>
        /// The object is group.
        /// </summary>
        Group = 1,
        /// <summary>
        /// The object is curve.
        /// </summary>
        Curve = 2,
        /// <summary>
        /// The object is shape.
        /// </summary>
        Shape = 3,
        /// <summary>
        /// The object is line.
        /// </summary>
        Line = 4,
        /// <summary>
        /// The object is text.
        /// </summary>
        Text = 5
    }
}
