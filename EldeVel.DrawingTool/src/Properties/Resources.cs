/*
 * Placeholder images: the drawing tool's commands and window name these images, but the first
 * commit holds none of them, so each property returns a new blank bitmap (AppIco a blank icon).
 */
using System.Drawing;

namespace EldeVel.DrawingTool.Properties
{
    internal static class Resources
    {
        private static Bitmap Blank
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Icon AppIco { get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); } }
        internal static Bitmap _new { get { return Blank; } }
        internal static Bitmap appli_ppt { get { return Blank; } }
        internal static Bitmap appli_ppt_kid { get { return Blank; } }
        internal static Bitmap appli_ppt_s { get { return Blank; } }
        internal static Bitmap appli_ppt_s_kid { get { return Blank; } }
        internal static Bitmap back { get { return Blank; } }
        internal static Bitmap capture { get { return Blank; } }
        internal static Bitmap capture_kid { get { return Blank; } }
        internal static Bitmap capture_s { get { return Blank; } }
        internal static Bitmap capture_s_kid { get { return Blank; } }
        internal static Bitmap copy { get { return Blank; } }
        internal static Bitmap copy_sm { get { return Blank; } }
        internal static Bitmap cut_big { get { return Blank; } }
        internal static Bitmap cut_sm { get { return Blank; } }
        internal static Bitmap delete_big { get { return Blank; } }
        internal static Bitmap delete_sm { get { return Blank; } }
        internal static Bitmap next { get { return Blank; } }
        internal static Bitmap nextPage_big { get { return Blank; } }
        internal static Bitmap open { get { return Blank; } }
        internal static Bitmap paste_big { get { return Blank; } }
        internal static Bitmap paste_sm { get { return Blank; } }
        internal static Bitmap prevPage_big { get { return Blank; } }
        internal static Bitmap print { get { return Blank; } }
        internal static Bitmap print_kid { get { return Blank; } }
        internal static Bitmap print_s { get { return Blank; } }
        internal static Bitmap print_s_kid { get { return Blank; } }
        internal static Bitmap save { get { return Blank; } }
        internal static Bitmap whiteboard { get { return Blank; } }
        internal static Bitmap whiteboard_kid { get { return Blank; } }
        internal static Bitmap whiteboard_s { get { return Blank; } }
        internal static Bitmap whiteboard_s_kid { get { return Blank; } }
    }
}
