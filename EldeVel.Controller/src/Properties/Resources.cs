/*
 * Placeholder images: the controller's tool palettes and commands name these images, but the
 * first commit holds none of them, so each property returns a new blank bitmap.
 */
using System.Drawing;

namespace EldeVel.Controller.Properties
{
    internal static class Resources
    {
        private static Bitmap Blank
        {
            get { return new Bitmap(32, 32); }
        }

        internal static Bitmap PreviewFingerGeneral { get { return Blank; } }
        internal static Bitmap PreviewFingerGeneral_arabic { get { return Blank; } }
        internal static Bitmap PreviewFingerKid { get { return Blank; } }
        internal static Bitmap PreviewFingerKid_arabic { get { return Blank; } }
        internal static Bitmap PreviewPenGeneral { get { return Blank; } }
        internal static Bitmap PreviewPenGeneral_arabic { get { return Blank; } }
        internal static Bitmap PreviewPenKid { get { return Blank; } }
        internal static Bitmap PreviewPenKid_arabic { get { return Blank; } }
        internal static Bitmap appli_book { get { return Blank; } }
        internal static Bitmap appli_book_kid { get { return Blank; } }
        internal static Bitmap appli_book_s { get { return Blank; } }
        internal static Bitmap appli_book_s_kid { get { return Blank; } }
        internal static Bitmap bed_09 { get { return Blank; } }
        internal static Bitmap bed_09_kid { get { return Blank; } }
        internal static Bitmap bed_09_kid_s { get { return Blank; } }
        internal static Bitmap bed_09_s { get { return Blank; } }
        internal static Bitmap bed_18 { get { return Blank; } }
        internal static Bitmap bed_18_kid { get { return Blank; } }
        internal static Bitmap bed_18_kid_s { get { return Blank; } }
        internal static Bitmap bed_18_s { get { return Blank; } }
        internal static Bitmap bed_30 { get { return Blank; } }
        internal static Bitmap bed_30_kid { get { return Blank; } }
        internal static Bitmap bed_30_kid_s { get { return Blank; } }
        internal static Bitmap bed_30_s { get { return Blank; } }
        internal static Bitmap close { get { return Blank; } }
        internal static Bitmap close_kid { get { return Blank; } }
        internal static Bitmap close_s { get { return Blank; } }
        internal static Bitmap close_s_kid { get { return Blank; } }
        internal static Bitmap cursor { get { return Blank; } }
        internal static Bitmap cursor_kid { get { return Blank; } }
        internal static Bitmap cursor_s { get { return Blank; } }
        internal static Bitmap cursor_s_kid { get { return Blank; } }
        internal static Bitmap erase { get { return Blank; } }
        internal static Bitmap erase_all { get { return Blank; } }
        internal static Bitmap erase_all_kid { get { return Blank; } }
        internal static Bitmap erase_all_s { get { return Blank; } }
        internal static Bitmap erase_all_s_kid { get { return Blank; } }
        internal static Bitmap erase_kid { get { return Blank; } }
        internal static Bitmap erase_s { get { return Blank; } }
        internal static Bitmap erase_s_kid { get { return Blank; } }
        internal static Bitmap figure { get { return Blank; } }
        internal static Bitmap figure_kid { get { return Blank; } }
        internal static Bitmap figure_s { get { return Blank; } }
        internal static Bitmap figure_s_kid { get { return Blank; } }
        internal static Bitmap keyboard { get { return Blank; } }
        internal static Bitmap keyboard_kid { get { return Blank; } }
        internal static Bitmap keyboard_s { get { return Blank; } }
        internal static Bitmap keyboard_s_kid { get { return Blank; } }
        internal static Bitmap launcher { get { return Blank; } }
        internal static Bitmap launcher_kid { get { return Blank; } }
        internal static Bitmap launcher_s { get { return Blank; } }
        internal static Bitmap launcher_s_kid { get { return Blank; } }
        internal static Bitmap line { get { return Blank; } }
        internal static Bitmap line_kid { get { return Blank; } }
        internal static Bitmap line_s { get { return Blank; } }
        internal static Bitmap line_s_kid { get { return Blank; } }
        internal static Bitmap magnifier { get { return Blank; } }
        internal static Bitmap magnifier_kid { get { return Blank; } }
        internal static Bitmap magnifier_s { get { return Blank; } }
        internal static Bitmap magnifier_s_kid { get { return Blank; } }
        internal static Bitmap menu_18 { get { return Blank; } }
        internal static Bitmap menu_18_arabic { get { return Blank; } }
        internal static Bitmap menu_18_kid { get { return Blank; } }
        internal static Bitmap menu_18_kid_arabic { get { return Blank; } }
        internal static Bitmap menu_18_s { get { return Blank; } }
        internal static Bitmap menu_18_s_arabic { get { return Blank; } }
        internal static Bitmap menu_18_s_kid { get { return Blank; } }
        internal static Bitmap menu_18_s_kid_arabic { get { return Blank; } }
        internal static Bitmap menu_30 { get { return Blank; } }
        internal static Bitmap menu_30_arabic { get { return Blank; } }
        internal static Bitmap menu_30_kid { get { return Blank; } }
        internal static Bitmap menu_30_kid_arabic { get { return Blank; } }
        internal static Bitmap menu_30_s { get { return Blank; } }
        internal static Bitmap menu_30_s_arabic { get { return Blank; } }
        internal static Bitmap menu_30_s_kid { get { return Blank; } }
        internal static Bitmap menu_30_s_kid_arabic { get { return Blank; } }
        internal static Bitmap overheadcamera { get { return Blank; } }
        internal static Bitmap overheadcamera_kid { get { return Blank; } }
        internal static Bitmap overheadcamera_s { get { return Blank; } }
        internal static Bitmap overheadcamera_s_kid { get { return Blank; } }
        internal static Bitmap pen_black { get { return Blank; } }
        internal static Bitmap pen_black_kid { get { return Blank; } }
        internal static Bitmap pen_black_s { get { return Blank; } }
        internal static Bitmap pen_black_s_kid { get { return Blank; } }
        internal static Bitmap pen_blue { get { return Blank; } }
        internal static Bitmap pen_blue_kid { get { return Blank; } }
        internal static Bitmap pen_blue_s { get { return Blank; } }
        internal static Bitmap pen_blue_s_kid { get { return Blank; } }
        internal static Bitmap pen_fancy { get { return Blank; } }
        internal static Bitmap pen_fancy_kid { get { return Blank; } }
        internal static Bitmap pen_fancy_s { get { return Blank; } }
        internal static Bitmap pen_fancy_s_kid { get { return Blank; } }
        internal static Bitmap pen_green { get { return Blank; } }
        internal static Bitmap pen_green_kid { get { return Blank; } }
        internal static Bitmap pen_green_s { get { return Blank; } }
        internal static Bitmap pen_green_s_kid { get { return Blank; } }
        internal static Bitmap pen_highlighter { get { return Blank; } }
        internal static Bitmap pen_highlighter_kid { get { return Blank; } }
        internal static Bitmap pen_highlighter_s { get { return Blank; } }
        internal static Bitmap pen_highlighter_s_kid { get { return Blank; } }
        internal static Bitmap pen_red { get { return Blank; } }
        internal static Bitmap pen_red_kid { get { return Blank; } }
        internal static Bitmap pen_red_s { get { return Blank; } }
        internal static Bitmap pen_red_s_kid { get { return Blank; } }
        internal static Bitmap pen_select { get { return Blank; } }
        internal static Bitmap pen_select_kid { get { return Blank; } }
        internal static Bitmap pen_select_s { get { return Blank; } }
        internal static Bitmap pen_select_s_kid { get { return Blank; } }
        internal static Bitmap recog_character { get { return Blank; } }
        internal static Bitmap recog_character_kid { get { return Blank; } }
        internal static Bitmap recog_character_s { get { return Blank; } }
        internal static Bitmap recog_character_s_kid { get { return Blank; } }
        internal static Bitmap recog_figure { get { return Blank; } }
        internal static Bitmap recog_figure_kid { get { return Blank; } }
        internal static Bitmap recog_figure_s { get { return Blank; } }
        internal static Bitmap recog_figure_s_kid { get { return Blank; } }
        internal static Bitmap recorder { get { return Blank; } }
        internal static Bitmap recorder_kid { get { return Blank; } }
        internal static Bitmap recorder_s { get { return Blank; } }
        internal static Bitmap recorder_s_kid { get { return Blank; } }
        internal static Bitmap redo { get { return Blank; } }
        internal static Bitmap redo_kid { get { return Blank; } }
        internal static Bitmap redo_s { get { return Blank; } }
        internal static Bitmap redo_s_kid { get { return Blank; } }
        internal static Bitmap refresh { get { return Blank; } }
        internal static Bitmap refresh_kid { get { return Blank; } }
        internal static Bitmap refresh_s { get { return Blank; } }
        internal static Bitmap refresh_s_kid { get { return Blank; } }
        internal static Bitmap setting { get { return Blank; } }
        internal static Bitmap setting_kid { get { return Blank; } }
        internal static Bitmap setting_s { get { return Blank; } }
        internal static Bitmap setting_s_kid { get { return Blank; } }
        internal static Bitmap shade { get { return Blank; } }
        internal static Bitmap shade_kid { get { return Blank; } }
        internal static Bitmap shade_s { get { return Blank; } }
        internal static Bitmap shade_s_kid { get { return Blank; } }
        internal static Bitmap spotlight { get { return Blank; } }
        internal static Bitmap spotlight_kid { get { return Blank; } }
        internal static Bitmap spotlight_s { get { return Blank; } }
        internal static Bitmap spotlight_s_kid { get { return Blank; } }
        internal static Bitmap undo { get { return Blank; } }
        internal static Bitmap undo_kid { get { return Blank; } }
        internal static Bitmap undo_s { get { return Blank; } }
        internal static Bitmap undo_s_kid { get { return Blank; } }
        internal static Bitmap videoconference { get { return Blank; } }
        internal static Bitmap videoconference_kid { get { return Blank; } }
        internal static Bitmap videoconference_s { get { return Blank; } }
        internal static Bitmap videoconference_s_kid { get { return Blank; } }
        internal static Bitmap vote { get { return Blank; } }
        internal static Bitmap vote_kid { get { return Blank; } }
        internal static Bitmap vote_s { get { return Blank; } }
        internal static Bitmap vote_s_kid { get { return Blank; } }
    }
}
