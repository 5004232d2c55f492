namespace EldeVel.Model.EraserController
{
    /// <summary>
    /// Enum indicating how to update view after erasing segment.
    /// </summary>
    internal enum UpdateViewType
    {
        /// <summary>
        /// Do not update view.
        /// </summary>
        DoNotUpdate = 0,
        /// <summary>
        /// Update view region.
        /// </summary>
        UpdateViewRegion = 1,
        /// <summary>
        /// Update whole view.
        /// </summary>
        UpdateView = 2
    }
}
