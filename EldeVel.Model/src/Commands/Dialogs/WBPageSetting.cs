/*
 * Runs a modal dialog that edits one page's background colour and background image, then reports
 * whether to apply them to all pages or only the current one. The constructor seeds the state from
 * the page: the delete button's enabled state, the colour swatch and the image source. The click
 * handlers then change backGroundImageSource, pageSetColor and allPageSetFlg. Both apply buttons
 * close with DialogResult.OK, and the caller reads the result through the public getters.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Utility.dialogs;
using Point = System.Drawing.Point;

namespace EldeVel.Model.Commands.Dialogs
{
    /// <summary>
    /// WB tool シーン設定ダイアログ
    /// </summary>
    public sealed class WBPageSetting : EldeVelDialog
    {
        private GroupBox groupBoxTitle;
        private Button bgImageDelBtn;
        private Button bgImageSetBtn;
        private Button allPageSetBtn;
        private Button curPageSetBtn;
        private Button cancelBtn;
        private Button bgColorSetBtn;
        private Label colorLabel;
        private readonly Page page;
        private readonly IView view;
        private readonly string m_Filter;
        /// <summary>
        /// Static, so the last folder used is shared by every instance. Each constructor call
        /// overwrites it.
        /// </summary>
        private static string my_InitialDirectory;
        /// <summary>
        /// Defaults to true. It only matters once the dialog closes with OK.
        /// </summary>
        private bool allPageSetFlg = true;
        private Color pageSetColor = Color.Empty;
        /// <summary>
        /// Starts as the page's current source, is replaced only by a successful load, and becomes
        /// null after a delete.
        /// </summary>
        public ImageBlobSource backGroundImageSource;

        public WBPageSetting(Page page, IView view, string initialDirectory)
        {
            // Must run first because it creates the controls that setLocalization and the rest of
            // the constructor use; without it those lines would throw NullReferenceException.
            InitializeComponent();
            RTLUtility.SetRightToLeft(this);
            setLocalization();
            this.page = page;
            this.view = view;
            WBPageSetting.my_InitialDirectory = initialDirectory;
            // The delete button is usable only when the page already has a background image.
            if (this.page.BackgroundImage != null)
            {
                this.bgImageDelBtn.Enabled = true;
            }
            else
            {
                this.bgImageDelBtn.Enabled = false;
            }
            foreach (AbstractPropertyValue apv in page.Properties.Values)
            {
                ColorPropertyValue cpv = apv as ColorPropertyValue;
                if (cpv != null)
                {
                    // Takes the first colour property found, and the alpha is dropped. If there is
                    // none, pageSetColor stays Color.Empty.
                    this.pageSetColor = Color.FromArgb(cpv.Color.R, cpv.Color.G, cpv.Color.B);
                    break;
                }
            }
            // The swatch button shows the starting colour, so a page without a colour property
            // shows Color.Empty.
            this.bgColorSetBtn.BackColor = this.pageSetColor;
            this.bgColorSetBtn.ForeColor = Color.Black;
            this.backGroundImageSource = page.BackgroundImageSource;
            // The first filter entry combines every supported extension. The entries after it list
            // one format each.
            this.m_Filter = string.Format("{0}|*.BMP;*.JPG;*.GIF;*.JPEG;*.TIF;*.TIFF;*.PNG;*.WMF;*.EMF|{1}|*.emf|{2}|*.wmf|{3}|*.jpg;*.jpeg|{4}|*.png|{5}|*.bmp|{6}|*.gif|{7}|*.tiff;*.tif",
                Locale.Tpfimages, Locale.Tpfemf, Locale.Tpfwmf, Locale.Ttypeif_jpg, Locale.Ttypeif_png, Locale.Ttypeif_bmp, Locale.Ttypeif_gif, Locale.Ttypeif_tiff);
            // The initial focus goes to Cancel rather than to either apply button.
            this.cancelBtn.Select();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WBPageSetting));
            this.groupBoxTitle = new System.Windows.Forms.GroupBox();
            this.bgImageDelBtn = new System.Windows.Forms.Button();
            this.bgImageSetBtn = new System.Windows.Forms.Button();
            this.allPageSetBtn = new System.Windows.Forms.Button();
            this.curPageSetBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.bgColorSetBtn = new System.Windows.Forms.Button();
            this.colorLabel = new System.Windows.Forms.Label();
            this.groupBoxTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTitle
            // 
            this.groupBoxTitle.Controls.Add(this.bgImageDelBtn);
            this.groupBoxTitle.Controls.Add(this.bgImageSetBtn);
            this.groupBoxTitle.Location = new System.Drawing.Point(21, 54);
            this.groupBoxTitle.Name = "groupBoxTitle";
            this.groupBoxTitle.Size = new System.Drawing.Size(528, 65);
            this.groupBoxTitle.TabIndex = 1;
            this.groupBoxTitle.TabStop = false;
            this.groupBoxTitle.Text = "GroupBoxTitleText";
            // 
            // bgImageDelBtn
            // 
            this.bgImageDelBtn.Location = new System.Drawing.Point(231, 20);
            this.bgImageDelBtn.Name = "bgImageDelBtn";
            this.bgImageDelBtn.Size = new System.Drawing.Size(165, 32);
            this.bgImageDelBtn.TabIndex = 1;
            this.bgImageDelBtn.Text = "BgImageDelBtnText";
            this.bgImageDelBtn.UseVisualStyleBackColor = true;
            this.bgImageDelBtn.Click += new System.EventHandler(this.bgImageDelBtn_Click);
            // 
            // bgImageSetBtn
            // 
            this.bgImageSetBtn.Location = new System.Drawing.Point(21, 20);
            this.bgImageSetBtn.Name = "bgImageSetBtn";
            this.bgImageSetBtn.Size = new System.Drawing.Size(165, 32);
            this.bgImageSetBtn.TabIndex = 0;
            this.bgImageSetBtn.Text = "BgImageSetBtnText";
            this.bgImageSetBtn.UseVisualStyleBackColor = true;
            this.bgImageSetBtn.Click += new System.EventHandler(this.bgImageSetBtn_Click);
            // 
            // allPageSetBtn
            // 
            this.allPageSetBtn.Location = new System.Drawing.Point(42, 134);
            this.allPageSetBtn.Name = "allPageSetBtn";
            this.allPageSetBtn.Size = new System.Drawing.Size(180, 31);
            this.allPageSetBtn.TabIndex = 3;
            this.allPageSetBtn.Text = "AllPageSetBtnText";
            this.allPageSetBtn.UseVisualStyleBackColor = true;
            this.allPageSetBtn.Click += new System.EventHandler(this.allPageSetBtn_Click);
            // 
            // curPageSetBtn
            // 
            this.curPageSetBtn.Location = new System.Drawing.Point(252, 134);
            this.curPageSetBtn.Name = "curPageSetBtn";
            this.curPageSetBtn.Size = new System.Drawing.Size(180, 31);
            this.curPageSetBtn.TabIndex = 4;
            this.curPageSetBtn.Text = "CurPageSetBtnText";
            this.curPageSetBtn.UseVisualStyleBackColor = true;
            this.curPageSetBtn.Click += new System.EventHandler(this.curPageSetBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(460, 134);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(90, 31);
            this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "CancelBtnText";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // bgColorSetBtn
            // 
            this.bgColorSetBtn.BackColor = System.Drawing.SystemColors.Window;
            this.bgColorSetBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bgColorSetBtn.Location = new System.Drawing.Point(166, 16);
            this.bgColorSetBtn.Name = "bgColorSetBtn";
            this.bgColorSetBtn.Size = new System.Drawing.Size(24, 20);
            this.bgColorSetBtn.TabIndex = 7;
            this.bgColorSetBtn.UseVisualStyleBackColor = false;
            this.bgColorSetBtn.Click += new System.EventHandler(this.bgColorSetBtn_Click);
            // 
            // colorLabel
            // 
            this.colorLabel.Location = new System.Drawing.Point(27, 16);
            this.colorLabel.Name = "colorLabel";
            this.colorLabel.Size = new System.Drawing.Size(133, 24);
            this.colorLabel.TabIndex = 8;
            this.colorLabel.Text = "Color:";
            this.colorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WBPageSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 11F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 180);
            this.Controls.Add(this.colorLabel);
            this.Controls.Add(this.bgColorSetBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.curPageSetBtn);
            this.Controls.Add(this.allPageSetBtn);
            this.Controls.Add(this.groupBoxTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WBPageSetting";
            this.Text = "WBPageSetting";
            this.groupBoxTitle.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// After OK, null asks the caller to remove the image; otherwise this is the loaded or
        /// unchanged source.
        /// </summary>
        public ImageBlobSource BackGroundImageSource
        {
            get
            {
                return this.backGroundImageSource;
            }
        }
        /// <summary>
        /// After OK, true means apply to every page and false means apply to the current page only.
        /// </summary>
        public bool AllPageSetFlg
        {
            get
            {
                return allPageSetFlg;
            }
        }
        public Color PageSetColor
        {
            get
            {
                return pageSetColor;
            }
        }

        /// <summary>
        /// Exposes the shared last folder so the caller can keep it after a successful load.
        /// </summary>
        public string MyInitialDirectory
        {
            get
            {
                return my_InitialDirectory;
            }
        }

        /// <summary>
        /// Replaces the designer placeholder texts such as "CancelBtnText" with localised strings.
        /// </summary>
        private void setLocalization()
        {
            this.Text = Locale.PageProperties;//シーン設定
            this.cancelBtn.Text = Locale.Cancel;//取消し
            this.colorLabel.Text = Locale.Color;//色:
            this.bgImageDelBtn.Text = Locale.DeletePageBackground;
            this.groupBoxTitle.Text = Locale.BackgroundImage;//背景画像
            this.bgImageSetBtn.Text = Locale.AddBackgroundImage;
            this.allPageSetBtn.Text = Locale.ApplyAllPages;
            this.curPageSetBtn.Text = Locale.ApplyOnePage;
        }

        private void bgImageSetBtn_Click(object sender, EventArgs e)
        {
            // An empty or null result, as from a cancelled file dialog, skips loading and the
            // warning.
            string fName = OpenFile.ShowOpenDialog(string.Empty, this.m_Filter, my_InitialDirectory);
            if (!string.IsNullOrEmpty(fName))
            {
                bool isLoadSuccess = false;
                // Lower-casing makes the extension test case-insensitive, so ".PIC" is rejected
                // like ".pic".
                string extName = System.IO.Path.GetExtension(fName).ToLower();
                // .pic and .tmp files are never loaded, so they always fall through to the failure
                // warning.
                if (!(extName.Equals(".pic") || extName.Equals(".tmp")))
                {
                    try
                    {
                        // If the returned source isn't an ImageBlobSource, the cast throws
                        // InvalidCastException, which the catch below reports.
                        ImageBlobSource loadedSource = (ImageBlobSource)BLOBSourceManager.GetBlobSource(fName, true);
                        // The load only counts as a success if the source yields an image. A
                        // failure keeps the previous source.
                        isLoadSuccess = (loadedSource.Image != null);
                        if (isLoadSuccess)
                        {
                            this.backGroundImageSource = loadedSource;
                        }
                    }
                    catch (Exception ex)
                    {
                        // isLoadSuccess stays false here, so the failure warning is shown after
                        // the exception is handled.
                        ExceptionService.Instance.HandleException(string.Format("Unable to load background image '{0}'.", fName), ex);
                    }
                }
                if (isLoadSuccess)
                {
                    // The remembered folder only moves after a successful load.
                    my_InitialDirectory = System.IO.Path.GetDirectoryName(fName);
                    this.bgImageDelBtn.Enabled = true;
                }
                else
                {
                    EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailopen);
                }
            }
            // Runs on every path, including a cancelled file dialog, and keeps this dialog above
            // other windows.
            TopMost = true;
        }

        private void bgImageDelBtn_Click(object sender, EventArgs e)
        {
            // Disabled until a later successful load enables it again, since there is nothing left
            // to delete.
            this.bgImageDelBtn.Enabled = false;
            // A null source means the page background image is removed when the caller applies the
            // result.
            this.backGroundImageSource = null;
        }

        private void allPageSetBtn_Click(object sender, EventArgs e)
        {
            // Both apply handlers close with OK, and only this flag tells them apart.
            allPageSetFlg = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void curPageSetBtn_Click(object sender, EventArgs e)
        {
            allPageSetFlg = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Cancel returns DialogResult.No, so callers must test for OK rather than Cancel.
            DialogResult = DialogResult.No;
            Close();
        }

        private void bgColorSetBtn_Click(object sender, EventArgs e)
        {
            // The colour dialog starts on the current pageSetColor, which is Color.Empty if the
            // page had no colour property and none was chosen.
            ColorDialog cd = new ColorDialog();
            //カスタム作成ボタンを表示するかどうか
            cd.AllowFullOpen = true;
            //[カスタム作成]ボタンが押された時に拡張ダイアログを表示するかどうか
            cd.FullOpen = false;
            //ヘルプボタンを表示するかどうか
            cd.ShowHelp = false;
            //初期の色選択を設定
            cd.Color = this.pageSetColor;
            //ユーザー定義色を設定
            cd.CustomColors = customColors;
            //ダイアログを表示する
            if (cd.ShowDialog() == DialogResult.OK)
            {
                //フォームの色を変える
                this.bgColorSetBtn.BackColor = cd.Color;
                // Only an OK from the colour dialog updates the colour; cancelling it keeps the
                // previous value and swatch.
                pageSetColor = cd.Color;
                // Custom colours last only for this dialog instance.
                customColors = cd.CustomColors;
            }
        }
        /// <summary>
        /// null lets ColorDialog use its default custom colours.
        /// </summary>
        private int[] customColors = null;

        protected override void ProcessShortcutsKey(Keys key)
        {
            // A key matching the Color label's shortcut opens the colour dialog as a click would;
            // other keys are ignored here.
            if (this.IsKeyEqualsToShortcut(key, Locale.Color))
            {
                this.bgColorSetBtn.PerformClick();
            }
        }
    }
}
