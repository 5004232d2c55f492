/*
 * These enums mirror PowerPoint's PpSelectionType and PpViewType numbering, so integers read
 * through late-bound COM calls can be cast to them directly.
 */
using System.Reflection;

namespace EldeVel.DrawingTool.PowerPoint.Wrappers
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    internal enum PpSelectionType
    {
        ppSelectionNone = 0,
        ppSelectionSlides = 1,
        ppSelectionShapes = 2,
        ppSelectionText = 3
    }

    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    internal enum PpViewType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 names no member.
        /// </summary>
        ppViewSlide = 1,
        ppViewSlideMaster = 2,
        ppViewNotesPage = 3,
        ppViewHandoutMaster = 4,
        ppViewNotesMaster = 5,
        ppViewOutline = 6,
        ppViewSlideSorter = 7,
        ppViewTitleMaster = 8,
        ppViewNormal = 9,
        ppViewPrintPreview = 10,
        ppViewThumbnails = 11,
        ppViewMasterThumbnails = 12
    }
}
