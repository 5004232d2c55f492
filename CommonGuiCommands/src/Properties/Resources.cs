/*
 * Placeholder icons: the command manager names these icons, but the first commit holds none of
 * them, so each property returns a new blank icon.
 */
using System.Drawing;

namespace CommonGuiCommands.Properties
{
    internal static class Resources
    {
        private static Icon Blank
        {
            get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); }
        }

        internal static Icon Capture_smGR { get { return Blank; } }
        internal static Icon _024_smGR { get { return Blank; } }
        internal static Icon _025_bigGR { get { return Blank; } }
        internal static Icon _026_smGR { get { return Blank; } }
        internal static Icon _027_bigGR { get { return Blank; } }
        internal static Icon arrow_sm { get { return Blank; } }
        internal static Icon capture_sm { get { return Blank; } }
        internal static Icon capturescreen_big { get { return Blank; } }
        internal static Icon eraser_big { get { return Blank; } }
        internal static Icon eraser_sm { get { return Blank; } }
        internal static Icon keyb_big { get { return Blank; } }
        internal static Icon keyb_big_gr { get { return Blank; } }
        internal static Icon keyb_sm { get { return Blank; } }
        internal static Icon keyb_sm_gr { get { return Blank; } }
        internal static Icon magnifier_sm { get { return Blank; } }
        internal static Icon magnigier_big { get { return Blank; } }
        internal static Icon penbl_big { get { return Blank; } }
        internal static Icon penbl_sm { get { return Blank; } }
        internal static Icon penblue_big { get { return Blank; } }
        internal static Icon penblue_sm { get { return Blank; } }
        internal static Icon pengreen_big { get { return Blank; } }
        internal static Icon pengreen_sm { get { return Blank; } }
        internal static Icon penred_big { get { return Blank; } }
        internal static Icon penred_sm { get { return Blank; } }
        internal static Icon redo_big { get { return Blank; } }
        internal static Icon redo_sm { get { return Blank; } }
        internal static Icon selection_big { get { return Blank; } }
        internal static Icon shade_big { get { return Blank; } }
        internal static Icon shade_sm { get { return Blank; } }
        internal static Icon spotlight_big { get { return Blank; } }
        internal static Icon spotlight_sm { get { return Blank; } }
        internal static Icon undo_big { get { return Blank; } }
        internal static Icon undo_sm { get { return Blank; } }
    }
}
