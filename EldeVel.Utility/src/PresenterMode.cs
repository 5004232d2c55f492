/*
 * Lists presenter modes as sixteen distinct values, zero to fifteen, followed by aliases that
 * reuse them.
 */
namespace EldeVel.Utility
{
    /// <summary>
    /// Creating is zero, so a default value means creating mode.
    /// </summary>
    public enum PresenterMode
    {
        Creating,
        CreateOne,
        Editing,
        Cloning,
        ZoomIn,
        ZoomOut,
        AddCrop,
        CreateText,
        Layout,
        Layout_Grouped,
        Model,
        Pan,
        PointerH,
        PointerV,
        Text,
        lmMODE_GROUP,
        /// <summary>
        /// From here every member is an alias.
        /// </summary>
        ClonePicker = Cloning,
        Create = Creating,
        CreateOnce = CreateOne,
        CreatingObject = Creating,
        Creator = Creating,
        Draw = Creating,
        Edit = Editing,
        ObjectCreation = Creating,
        Select = Editing,
        Selecting = Editing,
        Zoom_In = ZoomIn,
        Zoom_Out = ZoomOut,
        /// <summary>
        /// Both names below share Editing's value, 2, so code switching on the value treats them as
        /// editing.
        /// </summary>
        TextRecognition = Editing,
        OVERLAY_SCHEDULE_EVENTS = Editing,
    }
}
