/*
 * Names the GUI commands; each command hands its member to its base constructor, and
 * ToggleEldeVelDisplay's text also names a registered window message. Members have no explicit
 * values, so each number is the member's position. About is 0 and therefore the default value, and
 * inserting a member before the end renumbers every member after it.
 */
using CommonGuiCommands.commands.SelectPensCommands;
using CommonGuiCommands.commands.UndoRedoCommands;
using EldeVel.Model.Interface;
using EldeVel.Model;
using CommonGuiCommands.@base;
using CommonGuiCommands.commands;
using CommonGuiCommands.commands.RunToolsCommands;

namespace CommonGuiCommands.GuiCommandManager
{
    public enum CommandNames
    {
        About,
        AddNewPage,
        AddPageCopy,
        AttachmentsActivated,
        CaptureScreen,
        ClearCurrentPage,
        Cloner,
        Cut,
        Copy,
        DisplayAllShade,
        DualPageMode,
        DeleteBackground,
        DeleteCurrentPage,
        DeleteSelection,
        DownLoadLatest,
        EditText,
        Eraser,
        EntirePage,
        FileEdittoolBar,
        FileNew,
        FileOpen,
        FileSave,
        FileSaveAs,
        FileExit,
        FileInformation,
        FileExportToPicture,
        FileExportToHTML,
        FileExportToPDF,
        FilePrintPreview,
        FilePrint,
        FileExportImageSettings,            
        FileRecoverySettings,
        FitWidth,
        FormatFixAllowMoveAndRotate,
        FormatFixAllowMove,
        FormatFixLockInPlace,
        FormatFixUnlock,
        FormatFlipHorizontal,
        FormatFlipVertical,
        FormatShadeOff,
        FormatShadeOnShaded,
        FormatShadeOnUnshaded,
        FormatGroup,
        FormatUngroup,
        FormatLink,
        FormatOrderStepToBack,
        FormatOrderStepToFront,
        FormatOrderToBack,
        FormatOrderToFront,
        FormatProperties,
        FullscreenFileToolbar,
        FullscreenToolsToolbar,
        FullscreenViewToolbar,
        GalleryActivated,
        Highlighter,
        HighlighterCustomize,
        IconSettings,
        InsertMediaFile,
        InsertPictureFile,
        GoToPrevPage,
        GoToNextPage,
        Line,
        LineCustomize,
        MagnifierTool,
        MediaPlay,
        MediaPause,
        MediaStop,
        MediaBW,
        MediaFWD,
        MediaLoop,
        Paste,
        PageProperties,
        PageSorterActivated,
        PageToolBar,
        PinPage,
        /// <summary>
        /// Name of the command that selects a red pen profile and checks itself.
        /// </summary>
        PenRed,
        PenRedCustomize,
        PenBlue,
        PenBlueCustomize,
        PenBlack,
        PenBlackCustomize,
        PenGreen,
        PenGreenCustomize,
        /// <summary>
        /// Redo and Undo name the commands bound to Ctrl+Y and Ctrl+Z.
        /// </summary>
        Redo,
        ScreenKeyboard,
        ScreenShadeTool,
        SelectAll,
        Selection,
        ShowHelp,
        SinglePageMode,
        SpotLightTool,
        Shape,
        ShapeCustomize,
        ToolToolBar,
        Text,
        TextCustomize,
        Undo,
        ViewFullScreen,
        ZoomIn,
        ZoomOut,
        ZoomToolBar,
        Zoom300,
        Zoom200,
        Zoom150,
        Zoom125,
        Zoom100,
        Zoom75,
        Zoom50,
        /// <summary>
        /// None is not 0, so it is not what an unassigned CommandNames holds.
        /// </summary>
        None,
        /// <summary>
        /// EldeVel, Recorder, DocCamera, DrawingTool and MagnifierTool name the commands that
        /// start companion programs.
        /// </summary>
        EldeVel,
        Recorder,
        WhiteBackground,
        Settings,
        ClearAll,
        Redraw,
        PowerPoint,
        IconSize,
        Shrink,
        Expand,
        Print,
        DocCamera,
        DrawingTool,
        ToggleDisplayToolbar,
        SetPrevDrawingTool,
        CaptureScreenDT,
        AboutEliteBoard,
        ToggleDrawingToolDisplay,
        /// <summary>
        /// Its ToString() text is passed to RegisterWindowMessage, so renaming it changes the
        /// message name, and a receiving window must register the same string to get the same id.
        /// </summary>
        ToggleEldeVelDisplay,
        Calibrate,
        /// <summary>
        /// Adding members after this last one leaves all existing numbers unchanged.
        /// </summary>
        ToggleScreenKeyboard,
        // Read by the drawing tool's command manager.
        Laser,
        Ellipse,
        Rectangle
    }
}
