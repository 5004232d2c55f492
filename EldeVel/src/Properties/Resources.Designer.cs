namespace EldeVel.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EldeVel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap _040a_sm {
            get {
                object obj = ResourceManager.GetObject("_040a_sm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _040b_sm {
            get {
                object obj = ResourceManager.GetObject("_040b_sm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon _040b_sm1 {
            get {
                object obj = ResourceManager.GetObject("_040b_sm1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _041a_big {
            get {
                object obj = ResourceManager.GetObject("_041a_big", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _041b_big {
            get {
                object obj = ResourceManager.GetObject("_041b_big", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon _041b_big1 {
            get {
                object obj = ResourceManager.GetObject("_041b_big1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _048a_sm {
            get {
                object obj = ResourceManager.GetObject("_048a_sm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _048b_sm {
            get {
                object obj = ResourceManager.GetObject("_048b_sm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon _048b_sm1 {
            get {
                object obj = ResourceManager.GetObject("_048b_sm1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _049a_big {
            get {
                object obj = ResourceManager.GetObject("_049a_big", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _049b_big {
            get {
                object obj = ResourceManager.GetObject("_049b_big", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon _049b_big1 {
            get {
                object obj = ResourceManager.GetObject("_049b_big1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon addpage_big {
            get {
                object obj = ResourceManager.GetObject("addpage_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon addpage_sm {
            get {
                object obj = ResourceManager.GetObject("addpage_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon arrow_sm {
            get {
                object obj = ResourceManager.GetObject("arrow_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap attach {
            get {
                object obj = ResourceManager.GetObject("attach", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap attachments {
            get {
                object obj = ResourceManager.GetObject("attachments", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Back_big {
            get {
                object obj = ResourceManager.GetObject("Back_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Back_sm {
            get {
                object obj = ResourceManager.GetObject("Back_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon capture_sm {
            get {
                object obj = ResourceManager.GetObject("capture_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon capturescreen_big {
            get {
                object obj = ResourceManager.GetObject("capturescreen_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon clone_big {
            get {
                object obj = ResourceManager.GetObject("clone_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon clone_sm {
            get {
                object obj = ResourceManager.GetObject("clone_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon copy {
            get {
                object obj = ResourceManager.GetObject("copy", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon copy_sm {
            get {
                object obj = ResourceManager.GetObject("copy_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon cut_big {
            get {
                object obj = ResourceManager.GetObject("cut_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon cut_sm {
            get {
                object obj = ResourceManager.GetObject("cut_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon delete_big {
            get {
                object obj = ResourceManager.GetObject("delete_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon delete_sm {
            get {
                object obj = ResourceManager.GetObject("delete_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon DocCamera_big {
            get {
                object obj = ResourceManager.GetObject("DocCamera_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon DocCamera_sm {
            get {
                object obj = ResourceManager.GetObject("DocCamera_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Dot {
            get {
                object obj = ResourceManager.GetObject("Dot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon E1 {
            get {
                object obj = ResourceManager.GetObject("E1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon E2 {
            get {
                object obj = ResourceManager.GetObject("E2", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon E3 {
            get {
                object obj = ResourceManager.GetObject("E3", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon eraser_big {
            get {
                object obj = ResourceManager.GetObject("eraser_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon eraser_sm {
            get {
                object obj = ResourceManager.GetObject("eraser_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon exitfullscreen_sm {
            get {
                object obj = ResourceManager.GetObject("exitfullscreen_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon FrontColor_big {
            get {
                object obj = ResourceManager.GetObject("FrontColor_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon FrontColor_sm {
            get {
                object obj = ResourceManager.GetObject("FrontColor_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon fullscr_sm {
            get {
                object obj = ResourceManager.GetObject("fullscr_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon fullscreen_big {
            get {
                object obj = ResourceManager.GetObject("fullscreen_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon fullscreenIn_big {
            get {
                object obj = ResourceManager.GetObject("fullscreenIn_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon fullscreenOut_smGR {
            get {
                object obj = ResourceManager.GetObject("fullscreenOut_smGR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap gallery {
            get {
                object obj = ResourceManager.GetObject("gallery", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon highlighter_sm {
            get {
                object obj = ResourceManager.GetObject("highlighter_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon highliter_big {
            get {
                object obj = ResourceManager.GetObject("highliter_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon keyb_big {
            get {
                object obj = ResourceManager.GetObject("keyb_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon keyb_sm {
            get {
                object obj = ResourceManager.GetObject("keyb_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon line_big {
            get {
                object obj = ResourceManager.GetObject("line_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon line_sm {
            get {
                object obj = ResourceManager.GetObject("line_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon linestyle_big {
            get {
                object obj = ResourceManager.GetObject("linestyle_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon linestyle_sm {
            get {
                object obj = ResourceManager.GetObject("linestyle_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon magnifier_sm {
            get {
                object obj = ResourceManager.GetObject("magnifier_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon magnigier_big {
            get {
                object obj = ResourceManager.GetObject("magnigier_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap menuItemBlackMarker {
            get {
                object obj = ResourceManager.GetObject("menuItemBlackMarker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap menuItemBlueMarker {
            get {
                object obj = ResourceManager.GetObject("menuItemBlueMarker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap menuItemGreenMarker {
            get {
                object obj = ResourceManager.GetObject("menuItemGreenMarker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap menuItemHighlighter {
            get {
                object obj = ResourceManager.GetObject("menuItemHighlighter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap menuItemRedMarker {
            get {
                object obj = ResourceManager.GetObject("menuItemRedMarker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon menumarker {
            get {
                object obj = ResourceManager.GetObject("menumarker", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon new_big {
            get {
                object obj = ResourceManager.GetObject("new_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon newDoc_sm {
            get {
                object obj = ResourceManager.GetObject("newDoc_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon nextpage_big {
            get {
                object obj = ResourceManager.GetObject("nextpage_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon nextpage_sm {
            get {
                object obj = ResourceManager.GetObject("nextpage_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon normscreen_big {
            get {
                object obj = ResourceManager.GetObject("normscreen_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon open_big {
            get {
                object obj = ResourceManager.GetObject("open_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon openFile_sm {
            get {
                object obj = ResourceManager.GetObject("openFile_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pagesorter {
            get {
                object obj = ResourceManager.GetObject("pagesorter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon paste_big {
            get {
                object obj = ResourceManager.GetObject("paste_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon paste_sm {
            get {
                object obj = ResourceManager.GetObject("paste_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pen_fancy_16 {
            get {
                object obj = ResourceManager.GetObject("pen_fancy_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pen_fancy_24 {
            get {
                object obj = ResourceManager.GetObject("pen_fancy_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon penbl_big {
            get {
                object obj = ResourceManager.GetObject("penbl_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon penbl_sm {
            get {
                object obj = ResourceManager.GetObject("penbl_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon penblue_big {
            get {
                object obj = ResourceManager.GetObject("penblue_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon penblue_sm {
            get {
                object obj = ResourceManager.GetObject("penblue_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon pengreen_big {
            get {
                object obj = ResourceManager.GetObject("pengreen_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon pengreen_sm {
            get {
                object obj = ResourceManager.GetObject("pengreen_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon penred_big {
            get {
                object obj = ResourceManager.GetObject("penred_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon penred_sm {
            get {
                object obj = ResourceManager.GetObject("penred_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon prevpage_big {
            get {
                object obj = ResourceManager.GetObject("prevpage_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon prevpage_sm {
            get {
                object obj = ResourceManager.GetObject("prevpage_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon R1 {
            get {
                object obj = ResourceManager.GetObject("R1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon R2 {
            get {
                object obj = ResourceManager.GetObject("R2", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon R3 {
            get {
                object obj = ResourceManager.GetObject("R3", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon recog_shape_16 {
            get {
                object obj = ResourceManager.GetObject("recog_shape_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon recog_shape_24 {
            get {
                object obj = ResourceManager.GetObject("recog_shape_24", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon redo_big {
            get {
                object obj = ResourceManager.GetObject("redo_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon redo_sm {
            get {
                object obj = ResourceManager.GetObject("redo_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon save_big {
            get {
                object obj = ResourceManager.GetObject("save_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon save_sm {
            get {
                object obj = ResourceManager.GetObject("save_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon select_bigGR {
            get {
                object obj = ResourceManager.GetObject("select_bigGR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon select_smGR {
            get {
                object obj = ResourceManager.GetObject("select_smGR", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon selection_big {
            get {
                object obj = ResourceManager.GetObject("selection_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon shade_big {
            get {
                object obj = ResourceManager.GetObject("shade_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon shade_sm {
            get {
                object obj = ResourceManager.GetObject("shade_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon shapes_big {
            get {
                object obj = ResourceManager.GetObject("shapes_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon shapes_sm {
            get {
                object obj = ResourceManager.GetObject("shapes_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShiftDown {
            get {
                object obj = ResourceManager.GetObject("ShiftDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ShiftUp {
            get {
                object obj = ResourceManager.GetObject("ShiftUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon spotlight_big {
            get {
                object obj = ResourceManager.GetObject("spotlight_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon spotlight_sm {
            get {
                object obj = ResourceManager.GetObject("spotlight_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon text_big {
            get {
                object obj = ResourceManager.GetObject("text_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon text_sm {
            get {
                object obj = ResourceManager.GetObject("text_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon toolbars_big {
            get {
                object obj = ResourceManager.GetObject("toolbars_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon tran_big {
            get {
                object obj = ResourceManager.GetObject("tran_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon tran_sm {
            get {
                object obj = ResourceManager.GetObject("tran_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon undo_big {
            get {
                object obj = ResourceManager.GetObject("undo_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon undo_sm {
            get {
                object obj = ResourceManager.GetObject("undo_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoom_big {
            get {
                object obj = ResourceManager.GetObject("zoom_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoom_sm {
            get {
                object obj = ResourceManager.GetObject("zoom_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoomIn_big {
            get {
                object obj = ResourceManager.GetObject("zoomIn_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoomIn_sm {
            get {
                object obj = ResourceManager.GetObject("zoomIn_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoomOut_big {
            get {
                object obj = ResourceManager.GetObject("zoomOut_big", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon zoomOut_sm {
            get {
                object obj = ResourceManager.GetObject("zoomOut_sm", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
