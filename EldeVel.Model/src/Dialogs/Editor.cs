/*
 * Hosts a rich-text editor with a formatting toolbar. It pairs a RichTextBox50 with font, size,
 * style, script, bullet, alignment and colour controls, which sit either on the embedded
 * popUpMenu1 or on a separate PopUpTool window. The constructor sets up the text box, but the
 * toolbar fields stay null until Renovate binds them and hooks their events, so Renovate must run
 * before any formatting. Toolbar, key and combo handlers push formats into the native control
 * through mFont and the CharFormat and ParaFormat properties. rtbText_SelectionChanged works the
 * other way, reading the selection's format back into the buttons and combos, and the shared
 * IsSuspend flag keeps the two directions from re-triggering each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Win32Interop;
using System.Text.RegularExpressions;

using EldeVel.Localization;


using EldeVel.Utility;
using EldeVel.Configuration;
using EldeVel.Model.Interface;

namespace EldeVel.Model.Dialogs
{
    /// <summary>
    /// Summary description for Editor.
    /// </summary>
    public class Editor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Character format mask bit that marks the style bits as valid.
        /// </summary>
        private const uint CFM_STYLE = 0x00080000;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Working font for the current selection. Bold, Italic and Under toggle bits of its Style
        /// with XOR; SelectionChanged, the font combo and SetTextStyle replace it, and
        /// Editor_AfterFontChange applies it to the selection.
        /// </summary>
        private System.Drawing.Font mFont;//Current font
        /// <summary>
        /// Colour shown in the toolbar swatch and preset in the colour dialog; SelectionChanged
        /// keeps it in step with the selection's text colour.
        /// </summary>
        private Color mColor;//Current color
        private System.Windows.Forms.ColorDialog colorDialog1;
        public RichTextBox50 rtbText;
        /// <summary>
        /// Re-entry guard shared by the toolbar, font combo and selection handlers. Each one sets
        /// it while it changes button states or combo indexes, so the events those changes raise
        /// return at once instead of re-applying formats. Every early return in such a handler must
        /// clear it again, or the editor stops reacting to the user.
        /// </summary>
        private bool IsSuspend = false;
        /// <summary>
        /// Number of images in the toolbar's image list before any colour swatch is added. Renovate
        /// captures it, and DrawColorIco compares against it to tell whether a previous swatch sits
        /// at the end of the list.
        /// </summary>
        private int m_iCount = 0;
        /// <summary>
        /// Chooses where Renovate binds the toolbar: false uses the embedded popUpMenu1, true hides
        /// it and builds a separate PopUpTool. It has to be set before Renovate runs.
        /// </summary>
        public bool IsPopUp = false;
        /// <summary>
        /// When true, rtbText_ContentsResized leaves the parent ResizeBox height alone.
        /// </summary>
        public bool IsHoldSize = false;

        public delegate void fontChangeDelegate(object sender, System.EventArgs e);
        public event fontChangeDelegate AfterFontChange;
        private System.Windows.Forms.ComboBox cmbFonts;
        private System.Windows.Forms.ComboBox cmbSize;
        private System.Windows.Forms.ToolBarButton chbBold;
        private System.Windows.Forms.ToolBarButton chbItalic;
        private System.Windows.Forms.ToolBarButton chbUpper;
        private System.Windows.Forms.ToolBarButton chbLower;
        private System.Windows.Forms.ToolBarButton chbBullet;
        private System.Windows.Forms.ToolBarButton chbALeft;
        private System.Windows.Forms.ToolBarButton chbACenter;
        private System.Windows.Forms.ToolBarButton chbARight;
        private System.Windows.Forms.ToolBarButton tbnColor;
        private System.Windows.Forms.ImageList imageList;
        private PopUpMenu popUpMenu1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolBarButton chbUnder;
        private System.Windows.Forms.ToolBar toolbar;
        /// <summary>
        /// The alignment button currently shown pressed. The alignment handlers release it before
        /// pressing another, and Renovate starts it at the left-align button.
        /// </summary>
        private System.Windows.Forms.ToolBarButton lastAlign = null;
        /// <summary>
        /// Alignment last mirrored into the buttons; SelectionChanged touches the alignment buttons
        /// only when the selection's alignment differs from it.
        /// </summary>
        private System.Windows.Forms.HorizontalAlignment lastStringAlign;
        /// <summary>
        /// Receives a DoHolder snapshot from UnDoPush before each tracked edit.
        /// </summary>
        private Stack undoStack = new Stack();
        private Stack redoStack = new Stack();
        /// <summary>
        /// Separate toolbar window, created by Renovate only when IsPopUp is true and null
        /// otherwise. When it is present, the colour dialog uses it as its owner.
        /// </summary>
        public PopUpTool PopUpTool = null;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem mniCut;
        private System.Windows.Forms.MenuItem mniCopy;
        private System.Windows.Forms.MenuItem mniPaste;
        private System.Windows.Forms.MenuItem mniUndo;
        private System.Windows.Forms.MenuItem mniRedo;
        /// <summary>
        /// Gets or sets the text is all.
        /// </summary>
        /// <value><c>true</c> if all text; otherwise, <c>false</c>.</value>
        bool _IsAllText = false;
        private IController m_Presenter = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="Editor"/> class.
        /// </summary>
        public Editor()
        {
            // The toolbar fields such as cmbFonts and chbBold are still null after this; only
            // Renovate assigns them, so nothing in the constructor may touch them.
            InitializeComponent();

           
            RTLUtility.SetRightToLeft(this);

            SetLocalization();
             // Lines are not wrapped, so long lines scroll sideways instead of reflowing; both
             // scroll bars are shown for that reason.
             this.rtbText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.rtbText.WordWrap = false;
            // MouseDown hides the character panel of the pop-up tool, and SizeChanged reapplies
            // WYSIWYG mode after each resize.
            this.rtbText.Click += new System.EventHandler(this.Editor_Click);
            this.rtbText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtbText_MouseDown);
          
            this.rtbText.SizeChanged += new System.EventHandler(this.rtbText_SizeChanged);
            this.rtbText.DetectUrls = false;

            // SetIndent goes through ParaFormat, which sends a message to rtbText.Handle. The
            // native control therefore exists once the constructor returns, and the first
            // paragraph already carries the fixed indents.
            SetIndent();
        }
        
        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <value>The presenter.</value>
        public IController Presenter
        {
            get
            {
                return m_Presenter;
            }
            set
            {
                // Only the colour case of toolbar_ButtonClick uses the presenter, pausing and
                // resuming the current page media around the modal colour dialog; when it is null,
                // both calls are skipped.
                m_Presenter = value;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.rtbText = new RichTextBox50();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.mniCut = new System.Windows.Forms.MenuItem();
            this.mniCopy = new System.Windows.Forms.MenuItem();
            this.mniPaste = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mniUndo = new System.Windows.Forms.MenuItem();
            this.mniRedo = new System.Windows.Forms.MenuItem();
            this.popUpMenu1 = new EldeVel.Model.Dialogs.PopUpMenu();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbText
            // 
            this.rtbText.AutoSize = true;
            this.rtbText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbText.ContextMenu = this.contextMenu1;
            this.rtbText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbText.HideSelection = false;
            this.rtbText.Location = new System.Drawing.Point(0, 0);
            this.rtbText.Name = "rtbText";
            this.rtbText.Size = new System.Drawing.Size(630, 334);
            this.rtbText.TabIndex = 9;
            this.rtbText.Text = "";
            this.rtbText.WordWrap = false;
            this.rtbText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rtbText_KeyDown);
            this.rtbText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rtbText_KeyPress);
            this.rtbText.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.rtbText_ContentsResized);
            this.rtbText.SelectionChanged += new System.EventHandler(this.rtbText_SelectionChanged);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mniCut,
            this.mniCopy,
            this.mniPaste,
            this.menuItem4,
            this.mniUndo,
            this.mniRedo});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // mniCut
            // 
            this.mniCut.Index = 0;
            this.mniCut.Text = "Cut";
            this.mniCut.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // mniCopy
            // 
            this.mniCopy.Index = 1;
            this.mniCopy.Text = "Copy";
            this.mniCopy.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // mniPaste
            // 
            this.mniPaste.Index = 2;
            this.mniPaste.Text = "Paste";
            this.mniPaste.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "-";
            // 
            // mniUndo
            // 
            this.mniUndo.Index = 4;
            this.mniUndo.Text = "Undo";
            this.mniUndo.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // mniRedo
            // 
            this.mniRedo.Index = 5;
            this.mniRedo.Text = "Redo";
            this.mniRedo.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // popUpMenu1
            // 
            this.popUpMenu1.Dock = System.Windows.Forms.DockStyle.Top;
            this.popUpMenu1.Location = new System.Drawing.Point(0, 0);
            this.popUpMenu1.Name = "popUpMenu1";
            this.popUpMenu1.Size = new System.Drawing.Size(632, 40);
            this.popUpMenu1.TabIndex = 10;

            
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rtbText);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(632, 336);
            this.panel1.TabIndex = 11;
            // 
            // Editor
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.popUpMenu1);
            this.Name = "Editor";
            this.Size = new System.Drawing.Size(632, 376);
            this.Load += new System.EventHandler(this.Editor_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Sets the localization.
        /// </summary>
        private void SetLocalization()
        {
            // Replaces the designer's fixed English captions with Locale texts passed through
            // Locale.RemoveAmps. The item order from InitializeComponent is kept, and
            // contextMenu1_Popup addresses the items by that position.
            mniCut.Text = Locale.RemoveAmps(Locale.Cut);
            mniCopy.Text = Locale.RemoveAmps(Locale.Copy);
            mniPaste.Text = Locale.RemoveAmps(Locale.Paste);
            mniUndo.Text = Locale.RemoveAmps(Locale.Undo);
            mniRedo.Text = Locale.RemoveAmps(Locale.Redo);
        }

        #region FontEnumeration
        /// <summary>
        /// Gets the names of the supported system fonts.
        /// </summary>
        /// <returns></returns>
        public static IList<string> GetSupportedFontNames()
        {
            // Collects the family name of every installed font in the order
            // InstalledFontCollection reports them; no filtering by style is done here.
            List<string> fontlist = new List<string>();
            System.Drawing.Text.InstalledFontCollection collection = new System.Drawing.Text.InstalledFontCollection();

            foreach (FontFamily ff in collection.Families)
            {
                fontlist.Add(ff.Name);
            }

            return fontlist;
        }

        /// <summary>
        /// Enumerates all supported system fonts adding them as items to a ComboBox.
        /// </summary>
        /// <returns></returns>
        public static ComboBox EnumerateSupportedFonts()
        {
            // The ComboBox is created without a parent and serves as an item list. Renovate stores
            // it once in GlobalSettings.SupportedFonts and copies its items into each editor's
            // font combo.
            ComboBox cb = new ComboBox();

            IList<string> names = GetSupportedFontNames();

            foreach (string name in names)
            {
                cb.Items.Add(name);
            }
            return cb;
        }
        #endregion
        /// <summary>
        /// Renovates this instance.
        /// </summary>
        public void Renovate()
        {
            // Held for the whole setup so that filling cmbFonts and assigning fonts do not run the
            // selection and combo handlers against half-bound fields.
            IsSuspend = true;

            // Both branches bind the same fields; they differ only in which PopUpMenu instance
            // supplies the buttons, combos and image list.
            if (!IsPopUp)
            {
                this.tbnColor = popUpMenu1.tbnColor;
                this.imageList = popUpMenu1.imageList1;
                this.cmbFonts = popUpMenu1.cmbFonts;
                this.cmbSize = popUpMenu1.cmbSize;
                this.chbBold = popUpMenu1.tbnBold;
                this.chbItalic = popUpMenu1.tbnItalic;
                this.chbUnder = popUpMenu1.tbnUnder;
                this.chbLower = popUpMenu1.tbnLower;
                this.chbUpper = popUpMenu1.tbnUpper;
                this.chbBullet = popUpMenu1.tbnBullet;
                this.toolbar = popUpMenu1.toolBar1;
                this.lastAlign = popUpMenu1.tbnALeft;
                this.chbALeft = popUpMenu1.tbnALeft;
                this.chbARight = popUpMenu1.tbnARight;
                this.chbACenter = popUpMenu1.tbnACenter;
            }
            else
            {
                popUpMenu1.Visible = false;
                // The tool window is owned by ParentForm, so the editor should already be on a
                // form when Renovate runs; otherwise the owner is null.
                this.PopUpTool = new PopUpTool();
                PopUpTool.Owner = this.ParentForm;

                this.tbnColor = PopUpTool.popUpMenu1.tbnColor;
                this.imageList = PopUpTool.popUpMenu1.imageList1;
                this.cmbFonts = PopUpTool.popUpMenu1.cmbFonts;
                this.cmbSize = PopUpTool.popUpMenu1.cmbSize;
                this.chbBold = PopUpTool.popUpMenu1.tbnBold;
                this.chbItalic = PopUpTool.popUpMenu1.tbnItalic;
                this.chbUnder = PopUpTool.popUpMenu1.tbnUnder;
                this.chbLower = PopUpTool.popUpMenu1.tbnLower;
                this.chbUpper = PopUpTool.popUpMenu1.tbnUpper;
                this.chbBullet = PopUpTool.popUpMenu1.tbnBullet;
                this.toolbar = PopUpTool.popUpMenu1.toolBar1;
                this.lastAlign = PopUpTool.popUpMenu1.tbnALeft;
                this.chbALeft = PopUpTool.popUpMenu1.tbnALeft;
                this.chbARight = PopUpTool.popUpMenu1.tbnARight;
                this.chbACenter = PopUpTool.popUpMenu1.tbnACenter;



                // Characters picked in the pop-up tool's panel are written into the selection by
                // popUpMenu1_CharPressed; the embedded menu gets no such handler here.
                PopUpTool.popUpMenu1.CharPressed += new EldeVel.Model.Dialogs.CharsPanel.CharPressDelegate(popUpMenu1_CharPressed);
                RTLUtility.SetRightToLeft(PopUpTool);
            }
            
            // Handlers are attached only after the fields are bound, and they go to whichever
            // toolbar was chosen above.
            this.cmbFonts.SelectedIndexChanged += new System.EventHandler(this.cmbFonts_SelectedIndexChanged);
            this.cmbFonts.DropDown += new System.EventHandler(this.cmbFonts_DropDown);
            this.cmbSize.SelectedIndexChanged += new System.EventHandler(this.cmbSize_SelectedIndexChanged);
            this.cmbSize.DropDown += new System.EventHandler(this.cmbSize_DropDown);
            toolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolbar_ButtonClick);



            // Every editor starts in black 16-point Courier New; Editor_Load sets the same font
            // again and selects the matching combo entries.
            this.mFont = this.rtbText.Font = new System.Drawing.Font("Courier New", 16F);
            this.mColor = Color.Black;
            // m_iCount must be taken before DrawColorIco adds the first swatch, so that it counts
            // only the toolbar's own images.
            this.m_iCount = imageList.Images.Count;
            DrawColorIco(mColor);

            // The installed-font list is built once and cached globally; later editors reuse it
            // instead of enumerating fonts again.
            if (GlobalSettings.SupportedFonts == null)
                GlobalSettings.SupportedFonts = Editor.EnumerateSupportedFonts();

            cmbFonts.Items.Clear();
            for (int cnt = 0; cnt < GlobalSettings.SupportedFonts.Items.Count; cnt++)
                this.cmbFonts.Items.Add(GlobalSettings.SupportedFonts.Items[cnt]);

            this.AfterFontChange += new Editor.fontChangeDelegate(this.Editor_AfterFontChange);

            // Cleared before Focus, so a selection change raised by focusing is synced into the
            // toolbar normally.
            IsSuspend = false;

            rtbText.Focus();



           
        }
        /// <summary>
        /// Sets the zoom.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        public void SetZoom(float zoom)
        {
            // Sends the zoom as a ratio of two integers with 100000 as the denominator. For zoom
            // 1.5 the arguments are 150000 and 100000; fractions finer than 1/100000 are truncated
            // by the cast.
            User32.SendMessage(this.rtbText.Handle, 1249, (uint)(zoom * 100000), 100000);
        }

        /// <summary>
        /// Load handler. Set mFont.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Editor_Load(object sender, EventArgs e)
        {
            // Load can run before Renovate or without it. In that case only the font is reset, and
            // the combos, still null, are skipped.
            this.mFont = this.rtbText.Font = new System.Drawing.Font("Courier New", 16F);
            if(cmbFonts == null)
                return;
            // IndexOf returns -1 when Courier New or "16" is missing from the lists, which leaves
            // that combo with no selection.
            cmbFonts.SelectedIndex = cmbFonts.Items.IndexOf(rtbText.Font.Name);
            cmbSize.SelectedIndex = cmbSize.Items.IndexOf("16");

            rtbText.SetWYSIWYGMode();
        }

        /// <summary>
        /// Toggles bold on the current font.
        /// </summary>
        private void Bold()
        {
            // XOR flips only the bold bit: Regular becomes Bold, and Bold|Italic becomes Italic.
            // SetFontProp may still fall back to another style if the family lacks the result, but
            // the format flags below follow tStyle, not the fallback.
            FontStyle tStyle = (mFont.Style) ^ FontStyle.Bold;
            mFont = SetFontProp(mFont, "", -1, (int)tStyle);

            // Starts from the selection's current format, so fields not named in dwMask are
            // ignored when it is written back.
            Win32Types.CHARFORMAT cf = this.CharFormat;


            // Each style present in tStyle adds its mask bit and effect bit. The mask tells the
            // control which effects to apply, so styles absent from tStyle are left unmasked and
            // keep their current state on the text.
            if ((tStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                cf.sStyle |= (short)CFE.CFE_BOLD;
                cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_BOLD;
            }
            if ((tStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                cf.sStyle |= (short)CFE.CFE_ITALIC;
                cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_ITALIC;
            }
            if ((tStyle & FontStyle.Underline) == FontStyle.Underline)
            {
                cf.sStyle |= (short)CFE.CFE_UNDERLINE;
                cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_UNDERLINE;
            }
            // Removing bold needs its own step: masking CFM_BOLD with CFE_BOLD cleared tells the
            // control to remove bold, whereas leaving it unmasked would keep it.
            if ((tStyle & FontStyle.Bold) != FontStyle.Bold)
            {
                cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                cf.dwEffects &= ~CharFormatEffect.CFE_BOLD;
            }

            this.CharFormat = cf;
        }

        /// <summary>
        /// Sets the italic.
        /// </summary>
        public void  SetItalic()
        {
            // Flips the button first because Italic does not touch any button; the toolbar path
            // calls Italic directly without this step.
            this.chbItalic.Pushed = !this.chbItalic.Pushed;
            Italic();
        }


        /// <summary>
        /// Italics this instance.
        /// </summary>
        private void Italic()
        {
            // Same pattern as Bold with the italic bit toggled. For example, Bold|Italic becomes
            // Bold, and the last block then masks CFM_ITALIC with its effect cleared so italic is
            // removed.
            FontStyle tStyle = (mFont.Style) ^ FontStyle.Italic;
            mFont = SetFontProp(mFont, "", -1, (int)tStyle);

            Win32Types.CHARFORMAT cf = this.CharFormat;
            if ((tStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                cf.sStyle |= (short)CFE.CFE_BOLD;
                cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_BOLD;
            }
            if ((tStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                cf.sStyle |= (short)CFE.CFE_ITALIC;
                cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_ITALIC;
            }
            if ((tStyle & FontStyle.Underline) == FontStyle.Underline)
            {
                cf.sStyle |= (short)CFE.CFE_UNDERLINE;
                cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_UNDERLINE;
            }
            if ((tStyle & FontStyle.Italic) != FontStyle.Italic)
            {
                cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                cf.dwEffects &= ~CharFormatEffect.CFE_ITALIC;
            }
            this.CharFormat = cf;
        }


        /// <summary>
        /// Unders this instance.
        /// </summary>
        private void Under()
        {
            // Same pattern as Bold with the underline bit. For example, Regular becomes Underline,
            // and turning it off masks CFM_UNDERLINE with the effect cleared.
            FontStyle tStyle = (mFont.Style) ^ FontStyle.Underline;
            mFont = SetFontProp(mFont, "", -1, (int)tStyle);

            Win32Types.CHARFORMAT cf = this.CharFormat;
            if ((tStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                cf.sStyle |= (short)CFE.CFE_BOLD;
                cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_BOLD;
            }
            if ((tStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                cf.sStyle |= (short)CFE.CFE_ITALIC;
                cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_ITALIC;
            }
            if ((tStyle & FontStyle.Underline) == FontStyle.Underline)
            {
                cf.sStyle |= (short)CFE.CFE_UNDERLINE;
                cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_UNDERLINE;
            }
            if ((tStyle & FontStyle.Underline) != FontStyle.Underline)
            {
                cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                cf.dwEffects &= ~CharFormatEffect.CFE_UNDERLINE;
            }
            this.CharFormat = cf;
        }

        /// <summary>
        /// Gets the char set from font.
        /// </summary>
        /// <param name="font_name">Name of the font.</param>
        /// <returns></returns>
        public static byte GetCharSetFromFont(string font_name)
        {
            // Reads the character set by building a 24-point font in the family's first available
            // style and converting it to a LOGFONT. A read value of 1 is mapped to 0. Any failure
            // also falls back to 1 and therefore also returns 0, so callers cannot tell that case
            // from an error.
            byte default_CS_ANSI = 1;
            byte default_sharedCSId = 0;
            byte byCharSet;

            try
            {
                // Using the first available style avoids constructing a font in a style the family
                // does not have.
                FontStyle[] allowedStyles = RTF.AvaliableStyles(font_name);
                System.Drawing.Font font = new System.Drawing.Font(font_name, 24, allowedStyles[0]);

                Win32Types.LOGFONT lf = new Win32Types.LOGFONT();
                font.ToLogFont(lf);
                byCharSet = lf.lfCharSet;
            }
            catch (Exception excp)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", excp);
                byCharSet = default_CS_ANSI;
            }
            if (byCharSet == default_CS_ANSI)
            {
                byCharSet = default_sharedCSId;
            }
            return byCharSet;
        }

        /// <summary>
        /// The change handler. Reassign mFont.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void cmbFonts_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Skips selection changes made by SelectionChanged, SetTextStyle under the guard, or
            // Renovate, which set IsSuspend before touching the combo.
            if (IsSuspend)
                return;

            IsSuspend = true;

            // Each style button is enabled only if the chosen family has that style.
            if (!RTF.IsStyleAvaliable(cmbFonts.Text, FontStyle.Bold))
            {
                chbBold.Enabled = false;
            }
            else
            {
                chbBold.Enabled = true;
            }
            if (!RTF.IsStyleAvaliable(cmbFonts.Text, FontStyle.Italic))
            {
                chbItalic.Enabled = false;
            }
            else
            {
                chbItalic.Enabled = true;
            }
            if (!RTF.IsStyleAvaliable(cmbFonts.Text, FontStyle.Underline))
            {
                chbUnder.Enabled = false;
            }
            else
            {
                chbUnder.Enabled = true;
            }
            FontStyle[] styles = RTF.AvaliableStyles(cmbFonts.Text);
            // For a family without a regular face, mFont switches to that family's first available
            // style, and the button for that style is pressed.
            if (!RTF.IsStyleAvaliable(cmbFonts.Text, FontStyle.Regular) && styles.Length > 0)
            {
                mFont = new Font(cmbFonts.Text, mFont.SizeInPoints, styles[0]);
                switch (styles[0])
                {
                    case FontStyle.Bold:
                        this.chbBold.Pushed = true;
                        break;
                    case FontStyle.Italic:
                        this.chbItalic.Pushed = true;
                        break;
                    case FontStyle.Underline:
                        this.chbUnder.Pushed = true;
                        break;
                }
            }
            // Only the family changes here; -1 keeps mFont's size and style. With an empty name,
            // the current family is kept and the handler stops just below.
            mFont = SetFontProp(mFont, cmbFonts.Text, -1, -1);

            if (cmbFonts.Text == "")
            {
                IsSuspend = false;
                return;
            }
            try
            {
                // Constructing a FontFamily is the validity check. A name that is not an installed
                // family throws, and the handler reports it and stops without changing the text.
                new FontFamily(cmbFonts.Text);
            }
            catch (Exception e2)
            {
                ExceptionService.Instance.HandleException("Unrecognized font or Font family", e2);
                IsSuspend = false;
                return;
            }
            // The selection is saved because the format and font calls below can move it; it is
            // restored at the end.
            int selStart = rtbText.SelectionStart;
            int selLength = rtbText.SelectionLength;
            Win32Types.CHARFORMAT cf = this.CharFormat;

            // The first write carries only the character set, with pitch and family bytes filled
            // alongside it.
            cf.dwMask = (uint)CFM.CFM_CHARSET;

            byte FF_ROMAN = (byte)(1 << 4);
            byte FIXED_PITCH = 1;
            byte CS_SHIFTJIS = 128;

            cf.bPitchAndFamily = (byte)(FF_ROMAN | FIXED_PITCH);
            cf.bCharSet = GetCharSetFromFont(cmbFonts.Text);

            // Only when the set reads as 128 is the character set written on its own before the
            // face name; other sets are written together with the face below.
            if (cf.bCharSet == CS_SHIFTJIS)
            {
                this.CharFormat = cf;
            }


            // Round-tripping mFont through a LOGFONT rebuilds it from GDI values; if that fails,
            // mFont keeps its earlier value.
            try
            {
                Win32Types.LOGFONT lf = new Win32Types.LOGFONT();
                mFont.ToLogFont(lf);
                mFont = Font.FromLogFont(lf);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }

            // The main write sets face and character set together, replacing the mask used by the
            // first write.
            cf.dwMask = (uint)(CFM.CFM_FACE | CFM.CFM_CHARSET);
            cf.szFaceName = cmbFonts.Text;
            // For a family with no regular face, the style bits are reset and the first available
            // style is written. dwEffects is assigned rather than OR-ed, so the effects become
            // exactly that one style.
            if (!RTF.IsStyleAvaliable(cmbFonts.Text, FontStyle.Regular))
            {
                cf.sStyle &= 0;
                FontStyle[] avStyles = RTF.AvaliableStyles(cmbFonts.Text);
                if (avStyles.Length > 0)
                {
                    mFont = new Font(mFont, avStyles[0]);
                    switch (avStyles[0])
                    {
                        case FontStyle.Bold:
                            chbBold.Pushed = true;
                            cf.sStyle |= (short)CFE.CFE_BOLD;
                            cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                            cf.dwEffects = CharFormatEffect.CFE_BOLD;
                            break;
                        case FontStyle.Italic:
                            chbItalic.Pushed = true;
                            cf.sStyle |= (short)CFE.CFE_ITALIC;
                            cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                            cf.dwEffects = CharFormatEffect.CFE_ITALIC;
                            break;
                        case FontStyle.Underline:
                            chbUnder.Pushed = true;
                            cf.sStyle |= (short)CFE.CFE_UNDERLINE;
                            cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                            cf.dwEffects = CharFormatEffect.CFE_UNDERLINE;
                            break;
                    }
                }
            }

            // When SelectedRtf is empty, mFont is also set as SelectionFont so that text typed
            // next uses the new font.
            if (rtbText.SelectedRtf.Length == 0)
            {
                rtbText.SelectionFont = mFont;
            }
            this.CharFormat = cf;
            // Collapsing the selection and then re-applying the saved start and length puts the
            // caret and highlight back where the user had them.
            rtbText.SelectionStart = selStart;
            rtbText.SelectionLength = 0;
            rtbText.SelectionStart = selStart;
            rtbText.SelectionLength = selLength;
            rtbText.Focus();	//Keep the cursor in the RTF so format can be continued, dialog doesn't lose focus!

            IsSuspend = false;
        }

        /// <summary>
        /// The change handler. Reassign mFont.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void cmbSize_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // This handler checks IsSuspend but does not set it. Caret moves below therefore raise
            // SelectionChanged, which runs normally; any size change it makes returns here at once
            // because it runs with the guard set.
            if (IsSuspend)
                return;

            // With an empty box, the whole control font is set to mFont first, so the new size
            // applies to the first typed text on top of the current face.
            if (rtbText.TextLength == 0)
            {
                rtbText.Font = mFont;
            }

            //Size operation
            int selStart = rtbText.SelectionStart;
            int selLen = rtbText.SelectionLength;
            string srtf = rtbText.SelectedRtf;

            // Finds each \fsN size word in the selected RTF together with the one character before
            // it. That character must not be a backslash, so an escaped backslash followed by fs
            // in the text is not matched. Group 1 keeps the character in the replacement.
            Regex p = new Regex(@"([^\\])(\\fs[0-9]{1,3})", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            MatchCollection mc = p.Matches(srtf);

            // cmbSize.Text must parse as an integer; an empty or non-numeric entry makes int.Parse
            // throw.
            int fSizeInt = int.Parse(cmbSize.Text);


            // RTF sizes are in half-points, so 12 becomes \fs24. Matches are rewritten from last
            // to first because a replacement can change length, as in \fs8 to \fs24. That shifts
            // the positions of later text but never of earlier matches.
            if (mc.Count > 0)
            {
                for (int i = mc.Count - 1; i >= 0; i--)
                {
                    Match m = mc[i];
                    srtf = srtf.Remove(m.Index, m.Length);
                    srtf = srtf.Insert(m.Index, m.Result(@"$1\fs" + ((fSizeInt) * 2)));
                }
                // The snapshot is taken before SelectedRtf is replaced, so it holds the document
                // before the size change. No snapshot is taken when the selection has no \fs word.
                UnDoPush(DoType.Font);
            }
            // Writing SelectedRtf replaces the selection, so the saved start and length are
            // applied again afterwards.
            rtbText.SelectedRtf = srtf;



            rtbText.SelectionStart = selStart;
            rtbText.SelectionLength = selLen;

            // yHeight is in twips, 20 per point, so size 12 gives 240. This also sizes an empty
            // selection, where no \fs word existed to rewrite.
            Win32Types.CHARFORMAT cf = this.CharFormat;
            cf.yHeight = fSizeInt * 20;
            this.CharFormat = cf;

            rtbText.Focus();	//Keep the cursor in the RTF so format can be continued, dialog doesn't lose focus!
        }
        /// <summary>
        /// Gets the actual size of the text.
        /// </summary>
        /// <value>The size of the actual text.</value>
        public Size ActualTextSize
        {
            get
            {
                // Measured by RTF.ActualSize on the inner text box, not on this control.
                return RTF.ActualSize(rtbText);
            }
        }

        /// <summary>
        /// Sets the font prop.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="family">The family.</param>
        /// <param name="size">The size.</param>
        /// <param name="style">The style.</param>
        /// <returns></returns>
        static private Font SetFontProp(Font font, string family, float size, int style)
        {
            Font rFont;
            // -1 for size or style, and an empty family, mean "keep the value from font". The
            // family name must be installed, or the FontFamily constructor throws.
            float fSize = size != -1 ? size : font.SizeInPoints;
            string fName = family != "" ? family : font.FontFamily.Name;
            FontStyle fontStyle = style != -1 ? (FontStyle)style : font.Style;
            FontFamily ffamily = new FontFamily(fName);
            // If the family lacks the requested style, the first available of Regular, Italic,
            // Bold, Underline and Strikeout is used instead. For example, a bold-only family asked
            // for Italic yields Bold. If none of these is available, the requested style is kept.
            if (ffamily.IsStyleAvailable(fontStyle))
            {
                return new Font(fName, fSize, fontStyle);
            }
            if (ffamily.IsStyleAvailable(FontStyle.Regular))
            {
                fontStyle = FontStyle.Regular;
            }
            else if (ffamily.IsStyleAvailable(FontStyle.Italic))
            {
                fontStyle = FontStyle.Italic;
            }
            else if (ffamily.IsStyleAvailable(FontStyle.Bold))
            {
                fontStyle = FontStyle.Bold;
            }
            else if (ffamily.IsStyleAvailable(FontStyle.Underline))
            {
                fontStyle = FontStyle.Underline;
            }
            else if (ffamily.IsStyleAvailable(FontStyle.Strikeout))
            {
                fontStyle = FontStyle.Strikeout;
            }
            rFont = new Font(fName, fSize, fontStyle);
            return rFont;
        }


        /// <summary>
        /// Checks and sets the appropriate font properties: bold, underline, italic.
        /// </summary>
        /// <param name="sender">The richtextbox.</param>
        /// <param name="e">Event arguments.</param>
        private void rtbText_SelectionChanged(object sender, System.EventArgs e)
        {
            // Runs for user caret moves; caret moves made inside other handlers while IsSuspend is
            // set are skipped.
            if (IsSuspend)
                return;

            IsSuspend = true;
            Win32Types.CHARFORMAT cf = this.CharFormat;
            Font font;
            FontFamily fFamily;
            try
            {
                // If the selection's face name is not an installed family, the font combo is
                // cleared and no other control is synced.
                fFamily = new FontFamily(cf.szFaceName);
            }
            catch (Exception e2)
            {
                ExceptionService.Instance.HandleException("Unrecognized font or Font family", e2);
                cmbFonts.SelectedIndex = -1;
                IsSuspend = false;
                return;
            }
            // Effects are read from dwEffects, and each style is kept only if the family has it,
            // so a bold flag on a family without bold is dropped.
            FontStyle fs = FontStyle.Regular;
            if ((cf.dwEffects & (uint)CharFormatEffect.CFE_BOLD) == (uint)CharFormatEffect.CFE_BOLD
                && fFamily.IsStyleAvailable(FontStyle.Bold))
                fs |= FontStyle.Bold;
            if ((cf.dwEffects & (uint)CharFormatEffect.CFE_UNDERLINE) == (uint)CharFormatEffect.CFE_UNDERLINE
                && fFamily.IsStyleAvailable(FontStyle.Underline))
                fs |= FontStyle.Underline;
            if ((cf.dwEffects & (uint)CharFormatEffect.CFE_ITALIC) == (uint)CharFormatEffect.CFE_ITALIC
                && fFamily.IsStyleAvailable(FontStyle.Italic))
                fs |= FontStyle.Italic;

            // A family without a regular face falls back to its first listed style when no effect
            // is set.
            if (!fFamily.IsStyleAvailable(FontStyle.Regular) && fs.Equals(FontStyle.Regular))
            {
                FontStyle[] possibleStyles = RTF.AvaliableStyles(cf.szFaceName);
                fs = possibleStyles[0];
            }
            // yHeight is in twips, so 240 gives 12 points.
            font = new Font(cf.szFaceName, cf.yHeight / 20f, fs);
            try
            {
                // Passing through a LOGFONT lets the selection's character set be placed on the
                // font.
                Win32Types.LOGFONT lf = new Win32Types.LOGFONT();
                font.ToLogFont(lf);
                lf.lfCharSet = cf.bCharSet;
                font = Font.FromLogFont(lf);
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }
            if (font != null)
            {

                // Pushed is written only when it differs, so unchanged buttons are left alone.
                if (chbBold.Pushed != font.Bold)
                {
                    chbBold.Pushed = font.Bold;
                }
                if (chbItalic.Pushed != font.Italic)
                {
                    chbItalic.Pushed = font.Italic;
                }
                if (chbUnder.Pushed != font.Underline)
                {
                    chbUnder.Pushed = font.Underline;
                }
                // Rounding to whole points and splitting at a comma or period gives an integer
                // string in any culture, so 11.25 points becomes "11". A size not yet in the list
                // is added so that it can be selected.
                double size =
                    Math.Round(font.SizeInPoints, 0);		//it is possible to use another sizes, because of cf.yHeight
                string[] result = size.ToString().Split(new char[] { ',', '.' }, 2);
                if (cmbSize.Items.IndexOf(result[0]) == -1)
                    cmbSize.Items.Add(result[0]);
                if (result.Length > 0 && cmbSize.SelectedIndex != cmbSize.Items.IndexOf(result[0]))
                {
                    cmbSize.SelectedIndex = cmbSize.Items.IndexOf(result[0]);
                }
                {
                    // A face missing from the list gives index -1, which clears the font combo.
                    if (cmbFonts.SelectedIndex != cmbFonts.Items.IndexOf(cf.szFaceName))
                    {
                        cmbFonts.SelectedIndex = cmbFonts.Items.IndexOf(cf.szFaceName);
                    }
                }
                // crTextColor is a COLORREF with red in the low byte (0x00BBGGRR). Its bytes are
                // reordered into blue, green, red and an alpha of 255, so ToInt32 yields
                // 0xAARRGGBB for Color.FromArgb. For example, red 0x000000FF becomes 0xFFFF0000.
                // The swatch is redrawn only when the colour changes.
                Win32Types.CHARFORMAT f2 = this.CharFormat;
                byte[] array = BitConverter.GetBytes(f2.crTextColor);
                int mColort = BitConverter.ToInt32(new byte[] { array[2], array[1], array[0], (byte)255 }, 0);
                if (mColor != Color.FromArgb(mColort))
                {
                    mColor = Color.FromArgb(mColort);

                    DrawColorIco(mColor);
                    toolbar.Invalidate();
                }
                mFont = font;
                if (chbBullet.Pushed != rtbText.SelectionBullet)
                {
                    chbBullet.Pushed = rtbText.SelectionBullet;
                }
                // On a read, a mask bit means the attribute is the same across the whole
                // selection. Superscript is therefore shown pressed only when the whole selection
                // is superscript, and the subscript test below works the same way.
                if ((f2.dwEffects & (uint)CharFormatEffect.CFE_SUPERSCRIPT) == (uint)CharFormatEffect.CFE_SUPERSCRIPT
                    && (f2.dwMask & (uint)(CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT)) ==
                   (uint)(CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT))
                {
                    chbUpper.Pushed = true;
                    chbLower.Pushed = false;
                }
                else
                {
                    chbUpper.Pushed = false;
                }

                if ((f2.dwEffects & (uint)CharFormatEffect.CFE_SUBSCRIPT) == (uint)CharFormatEffect.CFE_SUBSCRIPT
                    && (f2.dwMask & (uint)(CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT)) ==
                   (uint)(CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT))
                {
                    chbLower.Pushed = true;
                    chbUpper.Pushed = false;
                }
                else
                {
                    chbLower.Pushed = false;
                }
                // The alignment buttons are refreshed only when the selection's alignment differs
                // from the last one mirrored; the previously pressed button is released first.
                if (rtbText.SelectionAlignment != lastStringAlign)
                {

                    lastAlign.Pushed = false;
                    switch (rtbText.SelectionAlignment)
                    {
                        case HorizontalAlignment.Left:
                            chbALeft.Pushed = true;
                            lastAlign = chbALeft;
                            break;
                        case HorizontalAlignment.Center:
                            chbACenter.Pushed = true;
                            lastAlign = chbACenter;
                            break;
                        case HorizontalAlignment.Right:
                            chbARight.Pushed = true;
                            lastAlign = chbARight;
                            break;
                    }
                    lastStringAlign = rtbText.SelectionAlignment;
                }

            }
            else
            {
                chbBold.Pushed = false;
                chbItalic.Pushed = false;
                chbUnder.Pushed = false;
                if (cmbFonts.Items.IndexOf("") == -1)
                {
                    cmbFonts.Items.Add("");
                    cmbFonts.SelectedIndex = cmbFonts.Items.IndexOf("");
                }
                else
                {
                    cmbFonts.SelectedIndex = cmbFonts.Items.IndexOf("");
                }

                if (cmbSize.Items.IndexOf("") == -1)
                {
                    cmbSize.Items.Add("");
                    cmbSize.SelectedIndex = cmbSize.Items.IndexOf("");
                }
                else
                {
                    cmbSize.SelectedIndex = cmbSize.Items.IndexOf("");
                }
            }

            // Checks for mixed alignment by loading the selected RTF into a temporary box and
            // stepping the caret through every character, so the cost grows with selection length.
            // At the first character whose alignment differs from the selection's, all three
            // buttons are released.
            RichTextBox50 tmp = new RichTextBox50();
            tmp.Rtf = rtbText.SelectedRtf;
            HorizontalAlignment align = rtbText.SelectionAlignment;
            for (int cnt = 0; cnt < tmp.TextLength; cnt++)
            {
                tmp.SelectionStart = cnt;
                if (tmp.SelectionAlignment != align)
                {
                    chbALeft.Pushed = false;
                    chbACenter.Pushed = false;
                    chbARight.Pushed = false;
                    // 78 matches none of Left, Center or Right, so the next selection always
                    // differs from lastStringAlign and refreshes the buttons.
                    lastStringAlign = (HorizontalAlignment)78;
                    break;
                }
            }
            tmp.Dispose();
            // Enablement follows mFont's family, as in the font combo handler.
            chbBold.Enabled = RTF.IsStyleAvaliable(mFont, FontStyle.Bold);
            chbItalic.Enabled = RTF.IsStyleAvaliable(mFont, FontStyle.Italic);
            chbUnder.Enabled = RTF.IsStyleAvaliable(mFont, FontStyle.Underline);

            // Mirrors the no-regular-face rule from the font combo: mFont takes the family's first
            // style and its button is pressed.
            if (!RTF.IsStyleAvaliable(mFont, FontStyle.Regular))
            {
                FontStyle[] styles = RTF.AvaliableStyles(mFont.Name);
                if (styles.Length > 0)
                {
                    mFont = new Font(mFont, styles[0]);
                    switch (styles[0])
                    {
                        case FontStyle.Bold:
                            chbBold.Pushed = true;
                            break;
                        case FontStyle.Italic:
                            chbItalic.Pushed = true;
                            break;
                        case FontStyle.Underline:
                            chbUnder.Pushed = true;
                            break;
                    }
                }
            }
            // Each selection change reapplies the fixed indents to the paragraph under the
            // selection.
            SetIndent();
            IsSuspend = false;
        }

        /// <summary>
        /// Respond to a global font change.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void Editor_AfterFontChange(object sender, System.EventArgs e)
        {
            // The snapshot is taken first, so it holds the text before the font is applied.
            UnDoPush(DoType.Font);
            rtbText.SelectionFont = mFont;
        }

        /// <summary>
        /// On key press within the RTF block, switch the
        /// language options of the box to automatic font selection.
        /// </summary>
        /// <param name="sender">The keypress event dispatcher.</param>
        /// <param name="e">The keypress event.</param>
        private void rtbText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            User32.SendMessage(rtbText.Handle, 0x0478, 0, 2);
            // base.OnKeyPress raises this control's own KeyPress event with the same arguments, so
            // subscribers on the Editor see keys typed in rtbText.
            base.OnKeyPress(e);
        }

        private bool PasteFromClipboard()
        {
            // Pastes only when the clipboard offers RTF, plain text or Unicode text; other data,
            // such as a lone image, is ignored. It always returns true, so the key handlers mark
            // the key handled and the control's own paste does not run.
            if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Rtf, true) ||
                Clipboard.GetDataObject().GetDataPresent(DataFormats.Text, true) ||
                Clipboard.GetDataObject().GetDataPresent(DataFormats.UnicodeText, true))
            {
                UnDoPush(DoType.Paste);
                if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Rtf, true))
                {
                    // For RTF, RTFFormater.RemovePict is applied and the result is put back on the
                    // clipboard as its only format before Paste, so the control reads the
                    // processed RTF. The clipboard keeps this version afterwards.
                    string strRtf = (string)Clipboard.GetDataObject().GetData(DataFormats.Rtf, true);
                    // A null RTF payload ends the paste after the snapshot was already taken, so
                    // nothing is inserted.
                    if (strRtf == null)
                        return true;
                    strRtf = RTFFormater.RemovePict(strRtf);
                    IDataObject clip = new System.Windows.Forms.DataObject(DataFormats.Rtf, strRtf);
                    Clipboard.SetDataObject(clip,false);
                    rtbText.Paste();

                }
                else
                {
                    rtbText.Paste();
                }
            }
            return true;
        }

        private void rtbText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+Z and Ctrl+Y go to the control's own Undo and Redo and are marked handled.
            if ((e.KeyCode == Keys.Z) && (e.Modifiers == Keys.Control))
            {
                e.Handled = true;
                UnDo();
                return;
            }
            if ((e.KeyCode == Keys.Y) && (e.Modifiers == Keys.Control))
            {
                e.Handled = true;
                ReDo();
                return;
            }
            // For Backspace without Ctrl and with no selection, the character before the caret is
            // selected first, so a snapshot is taken only when something will be deleted. The key
            // is then left unhandled and the control deletes that selected character. At position
            // 0 nothing is selected, and no snapshot is taken.
            if ((e.KeyCode == Keys.Back) && (e.Modifiers != Keys.Control))
            {
                if (rtbText.SelectionLength == 0)
                {
                    int chIndex = rtbText.SelectionStart;
                    if (chIndex > 0)
                    {
                        chIndex--;
                        rtbText.Select(chIndex, 1);
                    }
                }
                if (rtbText.SelectionLength > 0)
                {
                    UnDoPush(DoType.Back);
                }

                return;
            }
            //insert
            if ((e.KeyCode == Keys.V) && (e.Modifiers == Keys.Control))
            {
                e.Handled = PasteFromClipboard();
                return;
            }
            // Delete works the same way with the character after the caret; at the end of the text
            // there is nothing to select, so no snapshot is taken.
            if (e.KeyCode == Keys.Delete)
            {
                if (rtbText.SelectionLength == 0)
                {
                    int chIndex = rtbText.SelectionStart;
                    if (chIndex >= 0)
                    {
                        rtbText.Select(chIndex, 1);
                    }
                }
                if (rtbText.SelectionLength > 0)
                {
                    UnDoPush(DoType.Back);
                }
                return;
            }

            // Shift+Insert takes the same path as Ctrl+V.
            if ((e.KeyCode == Keys.Insert) && (e.Modifiers == Keys.Shift))
            {
                e.Handled = PasteFromClipboard();
                return;
            }
            if ((e.KeyCode == Keys.B) && (e.Modifiers == Keys.Control))
            {
                this.chbBold.Pushed = !this.chbBold.Pushed;
                Bold();
                e.Handled = true;
                return;
            }
            if ((e.KeyCode == Keys.I) && (e.Modifiers == Keys.Control))
            {
                e.Handled = false;
                return;
            }
            if ((e.KeyCode == Keys.U) && (e.Modifiers == Keys.Control))
            {
                this.chbUnder.Pushed = !this.chbUnder.Pushed;
                Under();
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        private void toolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Ignores clicks while another handler holds IsSuspend, and holds it itself so that
            // button and combo changes made here do not re-enter.
            if (IsSuspend)
                return;
            IsSuspend = true;
            // Buttons are told apart by their Tag text; a tag that matches no case only refocuses
            // the text.
            switch (e.Button.Tag.ToString())
            {
                case "bold":
                    Bold();
                    break;
                case "italic":
                    Italic();
                    break;
                case "under":
                    Under();
                    break;
                case "aleft":
                    // Snapshot before the alignment changes. The previous alignment button is
                    // released, and in right-to-left mode the other two are released as well; then
                    // the clicked one is pressed and recorded.
                    UnDoPush(DoType.Align);
                    if (lastAlign != null && lastAlign != e.Button)
                        lastAlign.Pushed = false;

                    // In right-to-left mode the other alignment buttons on the active toolbar are
                    // also released.
                    if (EldeVel.Localization.Locale.IsRightToLeft)
                    {
                        this.chbACenter.Pushed = false;
                        this.chbARight.Pushed = false;
                    }

                    lastAlign = e.Button;
                    {
                        rtbText.SelectionAlignment = HorizontalAlignment.Left;
                    }
                    if (lastAlign == e.Button)
                    {
                        e.Button.Pushed = true;
                    }
                    break;
                case "aright":
                    UnDoPush(DoType.Align);
                    if (lastAlign != null && lastAlign != e.Button)
                        lastAlign.Pushed = false;

                    if (EldeVel.Localization.Locale.IsRightToLeft)
                    {
                        this.chbALeft.Pushed = false;
                        this.chbACenter.Pushed = false;
                    }

                    lastAlign = e.Button;
                    {
                        rtbText.SelectionAlignment = HorizontalAlignment.Right;
                    }
                    if (lastAlign == e.Button)
                    {
                        e.Button.Pushed = true;
                    }
                    break;
                case "acenter":
                    UnDoPush(DoType.Align);
                    if (lastAlign != null && lastAlign != e.Button)
                        lastAlign.Pushed = false;

                    if (EldeVel.Localization.Locale.IsRightToLeft)
                    {
                        this.chbALeft.Pushed = false;
                        this.chbARight.Pushed = false;
                    }

                    lastAlign = e.Button;
                    {
                        rtbText.SelectionAlignment = HorizontalAlignment.Center;
                    }
                    if (lastAlign == e.Button)
                    {
                        e.Button.Pushed = true;
                    }
                    break;
                case "bullet":
                    UnDoPush(DoType.Font);
                    // The button's Pushed state is copied to SelectionBullet for the selected
                    // paragraphs.
                    if (e.Button.Pushed)
                    {
                        rtbText.SelectionBullet = true;
                    }
                    else
                    {
                        rtbText.SelectionBullet = false;
                    }
                    break;
                case "upper":
                    UnDoPush(DoType.SubSupper);
                    // Superscript and subscript exclude each other: pressing one releases the
                    // other button and clears its effect before setting its own.
                    if (e.Button.Pushed)
                    {
                        chbLower.Pushed = false;
                        SetSubScript(false);
                        SetSuperScript(true);
                    }
                    else
                    {
                        SetSuperScript(false);
                    }
                    break;
                case "lower":
                    UnDoPush(DoType.SubSupper);
                    if (e.Button.Pushed)
                    {
                        chbUpper.Pushed = false;
                        SetSuperScript(false);
                        SetSubScript(true);
                    }
                    else
                    {
                        SetSubScript(false);
                    }
                    break;
                case "color":
                    // The dialog starts on the current colour and on the custom colours shared
                    // through GlobalSettings. On OK the custom colours are stored back, so later
                    // dialogs in any editor see them.
                    this.colorDialog1.Color = this.mColor;
                    if (EldeVel.Configuration.GlobalSettings.SettingsColor != null)
                    {
                        this.colorDialog1.CustomColors = EldeVel.Configuration.GlobalSettings.SettingsColor;
                    }

                    // Page media is paused while the modal dialog is open and resumed after it
                    // closes, whatever the result.
                    if (m_Presenter != null)
                        m_Presenter.StopCurPageMedia();

                   
                    // The dialog is owned by the pop-up tool window when there is one, otherwise
                    // by the form holding the editor.
                    if (this.colorDialog1.ShowDialog(this.PopUpTool == null ? this.ParentForm : this.PopUpTool) == DialogResult.OK)
                    {
                        EldeVel.Configuration.GlobalSettings.SettingsColor = colorDialog1.CustomColors;
                        this.mColor = this.colorDialog1.Color;
                        DrawColorIco(mColor);
                        rtbText.SelectionColor = mColor;
                        tbnColor.Parent.Refresh();
                    }

                    if (m_Presenter != null)
                        m_Presenter.ResumeCurPageMedia();
                    break;
            }
            IsSuspend = false;
            rtbText.Focus();
        }

        /// <summary>
        /// Draw the current color in the ToolBar. 
        /// To do that, the current bitmap which is acting as
        /// image for color ToolBarButton is updated.
        /// </summary>
        private void DrawColorIco(Color color)
        {
            Bitmap bBitmap;
            Graphics g;

            // The swatch is one pixel smaller than the button in each direction, so a 24x22 button
            // gives a 23x21 bitmap.
            Size size = toolbar.ButtonSize;
            bBitmap = new Bitmap(size.Width - 1, this.toolbar.ButtonSize.Height - 1);
            using (g = Graphics.FromImage(bBitmap))
            {
                SolidBrush br = new SolidBrush(color);
                g.DrawRectangle(Pens.Black, 0, 0, bBitmap.Width, bBitmap.Height);
                g.FillRectangle(br, 0, 0, bBitmap.Width, bBitmap.Height);
                br.Dispose();
            }
            
            // If the list holds more than m_iCount images, the last one is the previous swatch; it
            // is removed and disposed so that repeated colour changes do not grow the list. The
            // new swatch then takes the last index, and tbnColor points at it.
            if (imageList.Images.Count > m_iCount)
            {
                Image image = imageList.Images[imageList.Images.Count - 1];
                imageList.Images.RemoveAt(imageList.Images.Count - 1);
                image.Dispose();
            }
            
            imageList.Images.Add(bBitmap);
            tbnColor.ImageIndex = imageList.Images.Count - 1;
        }

        private void contextMenu1_Popup(object sender, System.EventArgs e)
        {
            // Items are addressed by position: 0 Cut, 1 Copy, 2 Paste, 3 separator, 4 Undo, 5
            // Redo, as InitializeComponent adds them. Changing that order would enable the wrong
            // items. Cut and Copy need a selection.
            if (rtbText.SelectionLength == 0)
            {
                contextMenu1.MenuItems[0].Enabled = false;
                contextMenu1.MenuItems[1].Enabled = false;
            }
            else
            {
                contextMenu1.MenuItems[0].Enabled = true;
                contextMenu1.MenuItems[1].Enabled = true;

            }

            // Paste is enabled when the clipboard holds text or RTF; PasteFromClipboard also
            // accepts Unicode text.
            if (!Clipboard.GetDataObject().GetDataPresent(DataFormats.Text) &&
                !Clipboard.GetDataObject().GetDataPresent(DataFormats.Rtf))
            {
                contextMenu1.MenuItems[2].Enabled = false;
            }
            else
            {
                contextMenu1.MenuItems[2].Enabled = true;
            }


            // Undo and Redo follow the control's own history, not the snapshot stack.
            if (!rtbText.CanUndo)
            {
                contextMenu1.MenuItems[4].Enabled = false;
            }
            else
            {
                contextMenu1.MenuItems[4].Enabled = true;
            }

            if (!rtbText.CanRedo)
            {
                contextMenu1.MenuItems[5].Enabled = false;
            }
            else
            {
                contextMenu1.MenuItems[5].Enabled = true;
            }




        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            // Copies first, then snapshots, then clears the selection, so the snapshot holds the
            // text from before the cut.
            rtbText.Copy();
            UnDoPush(DoType.Paste);
            rtbText.SelectedRtf = "";
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            rtbText.Copy();
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            // Goes through the same RTF processing as Ctrl+V.
            PasteFromClipboard();
        }

        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            UnDo();
        }

        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            ReDo();
        }

        private void UnDo()
        {
            // Both directions use the control's own history.
            rtbText.Undo();
        }

        private void ReDo()
        {
            rtbText.Redo();
        }

        private void UnDoPush(EldeVel.Utility.DoType type)
        {
            // Each snapshot stores the selection and the RTF of the whole document, so memory
            // grows with document size times the number of edits. Alignment snapshots also keep
            // the selection's alignment, and script snapshots keep its character offset.
            DoHolder dh = new DoHolder(rtbText.SelectionStart, rtbText.SelectionLength,
                rtbText.Rtf, type);
            if (type == DoType.Align)
            {
                dh.Alignment = rtbText.SelectionAlignment;
            }
            if (type == DoType.SubSupper)
            {
                dh.CharOffset = rtbText.SelectionCharOffset;

            }

            undoStack.Push(dh);
        }


        /// <summary>
        /// Sets the super script.
        /// </summary>
        /// <param name="bSet">if set to <c>true</c> [b set].</param>
        public void SetSuperScript(bool bSet)
        {
            // Both script bits are masked in either branch. Setting assigns dwEffects to
            // superscript alone, which also clears subscript; because only these two bits are
            // masked, other attributes of the text are untouched. Clearing removes just the
            // superscript bit.
            Win32Types.CHARFORMAT chf = CharFormat;
            if (bSet)
            {

                chf.dwMask = CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT;
                chf.dwEffects = CharFormatEffect.CFE_SUPERSCRIPT;

            }
            else
            {
                chf.dwMask = CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT;
                chf.dwEffects &= ~CharFormatEffect.CFE_SUPERSCRIPT;
            }
            CharFormat = chf;
        }
        /// <summary>
        /// Sets the sub script.
        /// </summary>
        /// <param name="bSet">if set to <c>true</c> [b set].</param>
        public void SetSubScript(bool bSet)
        {
            // Mirror of SetSuperScript: setting makes subscript the only script effect, and
            // clearing removes just the subscript bit.
            Win32Types.CHARFORMAT chf = CharFormat;
            if (bSet)
            {

                chf.dwMask = CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT;
                chf.dwEffects = CharFormatEffect.CFE_SUBSCRIPT;

            }
            else
            {
                chf.dwMask = CFM.CFM_SUPERSCRIPT | CFM.CFM_SUBSCRIPT;
                chf.dwEffects &= ~CharFormatEffect.CFE_SUBSCRIPT;
            }
            CharFormat = chf;
        }



        /// <summary>
        /// Gets or sets the char format.
        /// </summary>
        /// <value>The char format.</value>
        public Win32Types.CHARFORMAT CharFormat
        {
            get
            {
                // cbSize must hold the struct's size before sending. The second argument is 4
                // while _IsAllText is set and 1 otherwise, and SetTextStyle raises that flag only
                // for an empty box. Every access reads the native control directly; nothing is
                // cached.
                Win32Types.CHARFORMAT chf = new Win32Types.CHARFORMAT();
                chf.cbSize = Marshal.SizeOf(chf);
                User32.SendMessage(rtbText.Handle, (int)EditMessages.EM_GETCHARFORMAT, _IsAllText ? 4 : 1, ref chf);
                return chf;
            }
            set
            {
                Win32Types.CHARFORMAT chf = value;
                // cbSize is filled here too, so callers may pass a struct they built themselves.
                chf.cbSize = Marshal.SizeOf(chf);
                User32.SendMessage(rtbText.Handle, (int)EditMessages.EM_SETCHARFORMAT, _IsAllText ? 4 : 1, ref chf);
            }
        }



        /// <summary>
        /// Gets or sets the par format.
        /// </summary>
        /// <value>The par format.</value>
        public Win32Types.PARAFORMAT ParaFormat
        {
            get
            {
                // Reads and writes the paragraph format of the current selection, with cbSize set
                // in both directions.
                Win32Types.PARAFORMAT pf = new Win32Types.PARAFORMAT();
                pf.cbSize = Marshal.SizeOf(pf);
                User32.SendMessage(rtbText.Handle, (int)EditMessages.EM_GETPARAFORMAT, 0, ref pf);
                return pf;
            }
            set
            {
                Win32Types.PARAFORMAT pf = value;
                pf.cbSize = Marshal.SizeOf(pf);
                User32.SendMessage(rtbText.Handle, (int)EditMessages.EM_SETPARAFORMAT, 0, ref pf);
            }
        }


        /// <summary>
        /// Handles the ContentsResized event of the rtbText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ContentsResizedEventArgs"/> instance containing the event data.</param>
        private void rtbText_ContentsResized(object sender, System.Windows.Forms.ContentsResizedEventArgs e)
        {

            // Grows the parent ResizeBox to fit the content and never shrinks it; the target is
            // the box height plus the amount by which the content exceeds rtbText. Example: box
            // 200, content 400 and text box 198 give 402; with zoom 1 and border 3 the cap is
            // 5000+6=5006, so the box becomes 402.
            int shLimit = 5000;
            ResizeBox rBox = this.Parent as ResizeBox;
            // Nothing happens unless the direct parent is a ResizeBox and IsHoldSize is false.
            if (rBox != null && !IsHoldSize)
            {
                int hLimitTemp = rBox.Height + e.NewRectangle.Height - rtbText.Size.Height;
                if (hLimitTemp > shLimit * rtbText.ZoomFactor + rBox.BorderWidth * 2)
                {
                    hLimitTemp = (int)(shLimit * rtbText.ZoomFactor + rBox.BorderWidth * 2);
                }



                if (rBox.Height < (hLimitTemp))
                {
                    rBox.Height = hLimitTemp;
                    rBox.Refresh();
                }
            }
        }

       

        /// <summary>
        /// Applies a TextStyle in blocks chosen by its EventType flags, building nFont step by step
        /// and mirroring it into the combos and buttons. It then writes face, size, character set
        /// and style bits to the selection through CharFormat. Setting SelectedIndex here can raise
        /// the combo handlers, which run unless IsSuspend is already set.
        /// </summary>
        public void SetTextStyle(TextStyle style)
        {
            Font nFont = this.rtbText.Font;
            int tInd;

            // Point block
            if ((style.EventType & EventType.FontSize) == EventType.FontSize)
            {
                // The size block builds the font from style.FontName, FontSize and Style. A size
                // not in the list is added and selected, and a size of 0 or less leaves the size
                // combo unselected.
                nFont = new Font(style.FontName, style.FontSize, style.Style);
                tInd = this.cmbSize.Items.IndexOf(style.FontSize.ToString());
                if (tInd >= 0)
                {
                    cmbSize.SelectedIndex = tInd;
                }
                else
                {
                    cmbSize.SelectedText = "";
                }
                if (style.FontSize > 0 && tInd < 0)
                {
                    tInd = cmbSize.Items.Add(style.FontSize.ToString());
                    cmbSize.SelectedIndex = tInd;
                }
            }
            //font family block
            if ((style.EventType & EventType.FontName) == EventType.FontName)
            {
                FontFamily ffTemp;
                // An unknown family name is reported and replaced by the selection's font, or by
                // Times New Roman when the selection has none; the fallback branch below uses that
                // replacement.
                try
                {
                    ffTemp = new FontFamily(style.FontName);
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Unrecognized font or Font family", e);
                    if (rtbText.SelectionFont != null)
                    {
                        ffTemp = new FontFamily(rtbText.SelectionFont.Name);
                    }
                    else
                    {
                        ffTemp = new FontFamily("Times New Roman");
                    }
                }
                // If the family has the requested style, it is used as is; otherwise the family's
                // first available style is chosen and that button pressed. nFont keeps the size
                // from the previous block or from rtbText.Font.
                if (RTF.IsStyleAvaliable(style.FontName, style.Style))
                {
                    nFont = new Font(style.FontName, nFont.SizeInPoints, style.Style);
                    this.cmbFonts.SelectedIndex = this.cmbFonts.Items.IndexOf(style.FontName);
                }
                else
                {
                    FontStyle[] styles = RTF.AvaliableStyles(style.FontName);
                    if (styles.Length > 0)
                    {
                        nFont = new Font(ffTemp.Name, nFont.SizeInPoints, styles[0]);
                        this.cmbFonts.SelectedIndex = this.cmbFonts.Items.IndexOf(style.FontName);
                        switch (styles[0])
                        {
                            case FontStyle.Bold:
                                this.chbBold.Pushed = true;
                                break;
                            case FontStyle.Italic:
                                this.chbItalic.Pushed = true;
                                break;
                            case FontStyle.Underline:
                                this.chbUnder.Pushed = true;
                                break;
                        }
                    }
                }
            }
            //style block
            if ((style.EventType & EventType.FontStyle) == EventType.FontStyle)
            {
                // The requested style is applied only if nFont's family has it, and the buttons
                // then mirror it exactly. Otherwise, for a family with a regular face, the
                // family's first listed style is used instead.
                if (RTF.IsStyleAvaliable(nFont, style.Style))
                {
                    nFont = new Font(nFont, style.Style);
                    this.chbBold.Pushed = (style.Style & FontStyle.Bold) == FontStyle.Bold;
                    this.chbItalic.Pushed = (style.Style & FontStyle.Italic) == FontStyle.Italic;
                    this.chbUnder.Pushed = (style.Style & FontStyle.Underline) == FontStyle.Underline;
                }
                else if (RTF.IsStyleAvaliable(nFont, FontStyle.Regular))
                {
                    FontStyle[] avStyles = RTF.AvaliableStyles(style.FontName);
                    if (avStyles.Length > 0)
                    {
                        nFont = new Font(nFont, avStyles[0]);
                        switch (avStyles[0])
                        {
                            case FontStyle.Bold:
                                this.chbBold.Pushed = true;
                                break;
                            case FontStyle.Italic:
                                this.chbItalic.Pushed = true;
                                break;
                            case FontStyle.Underline:
                                this.chbUnder.Pushed = true;
                                break;
                        }
                    }
                }
            }
            //TextColor block
            if ((style.EventType & EventType.Color) == EventType.Color)
            {
                // ForeColor colours the whole control. A transparent colour is kept as black in
                // mColor, but the swatch is drawn from style.Color.
                this.rtbText.ForeColor = style.Color;
                this.mColor = style.Color;
                if (this.mColor.Equals(Color.Transparent))
                {
                    this.mColor = Color.Black;
                }
                DrawColorIco(style.Color);
            }
            //Alignment block
            if ((style.EventType & EventType.Alignment) == EventType.Alignment)
            {
                // Exactly one alignment button ends up pressed for Left, Right or Center.
                this.rtbText.SelectionAlignment = style.Alignment;
                switch (style.Alignment)
                {
                    case HorizontalAlignment.Left:
                        this.chbALeft.Pushed = true;
                        this.chbARight.Pushed = false;
                        this.chbACenter.Pushed = false;
                        break;
                    case HorizontalAlignment.Right:
                        this.chbARight.Pushed = true;
                        this.chbALeft.Pushed = false;
                        this.chbACenter.Pushed = false;
                        break;
                    case HorizontalAlignment.Center:
                        this.chbACenter.Pushed = true;
                        this.chbALeft.Pushed = false;
                        this.chbARight.Pushed = false;
                        break;
                }
            }

            // Enablement and mFont follow the final nFont.
            this.chbBold.Enabled = RTF.IsStyleAvaliable(nFont, FontStyle.Bold);
            this.chbItalic.Enabled = RTF.IsStyleAvaliable(nFont, FontStyle.Italic);
            this.chbUnder.Enabled = RTF.IsStyleAvaliable(nFont, FontStyle.Underline);
            mFont = nFont;
            Win32Types.CHARFORMAT cf = this.CharFormat;
            // Only face, size and character set are masked, plus the bits of the styles present in
            // style.Style. Styles it lacks are not masked, so such effects already on the
            // selection stay.
            cf.dwMask = (uint)(CFM.CFM_FACE | CFM.CFM_SIZE | CFM.CFM_CHARSET);
            cf.szFaceName = style.FontName;
            cf.bCharSet = GetCharSetFromFont(style.FontName);
            if ((style.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                cf.sStyle |= (short)CFE.CFE_BOLD;
                cf.dwMask |= CFM.CFM_BOLD | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_BOLD;
            }
            if ((style.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                cf.sStyle |= (short)CFE.CFE_ITALIC;
                cf.dwMask |= CFM.CFM_ITALIC | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_ITALIC;
            }
            if ((style.Style & FontStyle.Underline) == FontStyle.Underline)
            {
                cf.sStyle |= (short)CFE.CFE_UNDERLINE;
                cf.dwMask |= CFM.CFM_UNDERLINE | CFM_STYLE;
                cf.dwEffects |= CharFormatEffect.CFE_UNDERLINE;
            }
            // The size is truncated to whole points before conversion to twips, so 10.5 gives 10
            // and a yHeight of 200.
            cf.yHeight = ((int)this.mFont.SizeInPoints) * 20;

            CharFormat = cf;

            // With an empty box, the format is also written with _IsAllText set and the control
            // font is replaced, so the first typed text takes the style. The flag is cleared right
            // after so that later calls act on the selection only.
            if (this.rtbText.TextLength == 0)
            {
                _IsAllText = true;
                this.rtbText.Font = this.mFont;
                this.CharFormat = cf;
                _IsAllText = false;
            }
            SetIndent();
            User32.SendMessage(rtbText.Handle, 0x452, 0, 0);
            User32.SendMessage(rtbText.Handle, 0x452, 100, 0);
        }


     


        /// <summary>
        /// Sets the indent.
        /// </summary>
        private void SetIndent()
        {
            // Fixed paragraph layout in twips: a start indent of 200 (10 points), no hanging
            // offset or right indent, and 80 (4 points) of space before each paragraph. Only these
            // four masked fields are written.
            Win32Types.PARAFORMAT pf = this.ParaFormat;
            pf.dwMask = PFM.PFM_STARTINDENT | PFM.PFM_OFFSET | PFM.PFM_RIGHTINDENT
                | PFM.PFM_SPACEBEFORE;
            pf.dxStartIndent = 200;
            pf.dxOffset = 0;
            pf.dxRightIndent = 0;
            pf.dySpaceBefore = 80;

            this.ParaFormat = pf;
        }

        private void popUpMenu1_CharPressed(string rtf)
        {
            // The string is inserted through SelectedText, replacing the current selection as
            // plain text.
            rtbText.SelectedText = rtf;
        }

        private void Editor_Click(object sender, System.EventArgs e)
        {
           
        }


        private void rtbText_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the pop-up tool has a character panel to hide; in embedded mode PopUpTool is
            // null and this step is skipped.
            if (IsPopUp)
            {
                this.PopUpTool.popUpMenu1.HideChar();
            }
        }

       
        private void cmbSize_DropDown(object sender, EventArgs e)
        {
            // Removes a blank entry, if there is one, before the list opens so it cannot be
            // picked; Remove does nothing when there is none.
            cmbSize.Items.Remove("");
        }

        private void cmbFonts_DropDown(object sender, EventArgs e)
        {
            // Same as for the size list: a blank entry is dropped before the font list opens.
            cmbFonts.Items.Remove("");
        }

        private void rtbText_SizeChanged(object sender, EventArgs e)
        {
            // Re-applies WYSIWYG mode whenever the text box is resized.
            rtbText.SetWYSIWYGMode();
        }

    }
}
