/*
 * A modal Windows Forms dialog that edits one page's name, size, background color and background
 * image. The constructor checks its arguments, builds and localizes the controls, clones the page,
 * copies link types onto the clone and then fills the controls from it. Each handler writes one
 * change into the clone and calls UpdateUserInterface, which reloads every control and the
 * thumbnail from the clone under a re-entry guard. The apply buttons set ApplyChangesToAllPages
 * and close with OK, while cancel re-clones the original. The caller reads the result from the
 * Page* properties after the dialog closes.
 */
namespace EldeVel.Model.Commands.Dialogs {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Windows.Forms;
  using EldeVel.Configuration;
  using EldeVel.InteractionControls;
  using EldeVel.Localization;
  using EldeVel.Model.Abstractions;
  using EldeVel.Model.Drawn;
  using EldeVel.Model.Interface;
  using EldeVel.Utility;
  using EldeVel.Utility.dialogs;
  using DialogResult = System.Windows.Forms.DialogResult;
  using MessageBox = EldeVel.Utility.MessageBox;

  /// <summary>
  /// Edits a clone of the page, so the page passed in stays untouched; callers read the result
  /// through the Page* properties after the dialog closes.
  /// </summary>
  public sealed class PageSetting : EldeVelDialog {
    /// <summary>
    /// Width and height move together on one track bar: each tick adds 250 to the width and 187.5
    /// to the height, keeping a 4:3 ratio. With the TrackBar default range of 0 to 10, tick 0 gives
    /// 300 x 225 and tick 10 gives 2800 x 2100.
    /// </summary>
    private const float HeightTick = 187.5f;
    /// <summary>
    /// The two maximums only feed the range labels. The track bar's own Minimum and Maximum are
    /// what actually bound the size.
    /// </summary>
    private const float MaxHeight = 2100;
    private const float MaxWidth = 2800;
    private const float MinHeight = 225;
    private const float MinWidth = 300;
    private const float WidthTick = 250;
    /// <summary>
    /// Built once in the constructor as alternating label and pattern pairs. The first pair matches
    /// every supported extension at once.
    /// </summary>
    private readonly string m_backgroundImageFilter;
    /// <summary>
    /// The dialog's own code only reads this page, as the source of both clones and of the link
    /// types.
    /// </summary>
    private readonly Page m_page;
    private readonly IView m_view;
    /// <summary>
    /// Static, so the last folder an image was loaded from is shared by every instance of this
    /// dialog in the process.
    /// </summary>
    private static string m_lastBackgroundDirectory;
    /// <summary>
    /// Every edit lands here. It is replaced by a fresh clone on cancel.
    /// </summary>
    private Page m_clonedPage;
    private bool m_updatingInterface;
    private Button btnApplyOnePage;
    private Button btnCancel;
    private GroupBox gbxPageSize;
    private TextBox txtPageName;
    private TrackBar tbWidth;
    private ColorDialog colorDialog;
    private Label lblCurrentWidth;
    private Button btnColor;
    private Label lblCurrentHeight;
    private Label lblMinHeight;
    private Label lblMinWidth;
    private Label lblMaxHeight;
    private Label lblMaxWidth;
    private Label lblCurHeight;
    private Label lblCurWidth;
    private Label lblHeightValue;
    private Label lblWidthValue;
    private Panel pnlThumbnail;
    private PictureBox pbxImage;
    private Button btnDefault;
    private Label lblPageName;
    private Label lblColor;
    private GroupBox gbBackgroundImage;
    private Button btnDeleteBackground;
    private Button btnAddBackground;
    private Button btnApplyAllPages;

    /// <summary>
    /// Order matters here: the controls must exist before Localize, and both m_view and the clone
    /// must be set before UpdateUserInterface, which renders the thumbnail from them.
    /// </summary>
    public PageSetting(Page page, IView view) {
      if (page == null) {
        throw new ArgumentNullException("page");
      }

      if (view == null) {
        throw new ArgumentNullException("view");
      }

      this.InitializeComponent();
      RTLUtility.SetRightToLeft(this);
      Localize();
      this.m_updatingInterface = false;
      this.m_backgroundImageFilter = string.Format(
          "{0}|*.BMP;*.JPG;*.GIF;*.JPEG;*.TIF;*.TIFF;*.PNG;*.WMF;*.EMF|{1}|*.emf|{2}|*.wmf|{3}|*.jpg;*.jpeg|{4}|*.png|{5}|*.bmp|"
          + "{6}|*.gif|{7}|*.tiff;*.tif", Locale.Tpfimages, Locale.Tpfemf, Locale.Tpfwmf, Locale.Ttypeif_jpg, Locale.Ttypeif_png, 
          Locale.Ttypeif_bmp, Locale.Ttypeif_gif, Locale.Ttypeif_tiff);
      this.m_view = view;
      this.m_page = page;
      // CopyLinkType pairs objects by index, so it relies on the clone having the same count and
      // order as the source.
      this.m_clonedPage = this.m_page.Clone();
      this.CopyLinkType(this.m_page, this.m_clonedPage);
      this.lblMinHeight.Text = MinHeight.ToString();
      this.lblMaxHeight.Text = MaxHeight.ToString();
      this.lblMinWidth.Text = MinWidth.ToString();
      this.lblMaxWidth.Text = MaxWidth.ToString();
      this.colorDialog.CustomColors = GlobalSettings.SettingsColor;

      // If the page's width is not on tick 2, setting the track bar here fires ValueChanged, which
      // snaps the clone's frame to a tick.
      this.UpdateUserInterface();
    }

    /// <summary>
    /// Stays false unless the all-pages button closed the dialog.
    /// </summary>
    public bool ApplyChangesToAllPages { get; private set; }

    /// <summary>
    /// Returns the original page, not the edited clone.
    /// </summary>
    public Page Page {
      get { return this.m_page; }
    }

    public Color PageColor {
      get { return this.m_clonedPage.BackgroundColor; }
    }

    public ImageBlobSource PageImageSource {
      get { return this.m_clonedPage.BackgroundImageSource; }
    }

    public string PageName {
      get { return this.m_clonedPage.Caption; }
    }

    /// <summary>
    /// Truncates the frame's far corner to whole units. The frame always starts at the origin, so
    /// this corner is the size.
    /// </summary>
    public Size PageSize {
      get {
        return new Size((int)this.m_clonedPage.Frame.Point2.X, (int)this.m_clonedPage.Frame.Point2.Y);
      }
    }

    /// <summary>
    /// Cancel never comes through here. It closes with the DialogResult set on btnCancel.
    /// </summary>
    protected override void OK() {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// Keys that match neither shortcut are ignored here.
    /// </summary>
    protected override void ProcessShortcutsKey(Keys key) {
      if (this.IsKeyEqualsToShortcut(key, Locale.Name)) {
        this.txtPageName.Focus();
        return;
      }

      if (this.IsKeyEqualsToShortcut(key, Locale.Color)) {
        this.btnColor.PerformClick();
      }
    }

    /// <summary>
    /// Walks both pages in step by index. Group members are flattened and also paired by position.
    /// Link types are copied onto clone objects that do not compare equal to their source.
    /// </summary>
    private void CopyLinkType(Page src, Page dest) {
      // The source is indexed with the destination's count, so it must hold at least as many
      // objects.
      for (int i = 0; i < dest.Count; i++) {
        if (dest[i] is Group && src[i] is Group) {
          List<ObjectWithProperties> srcObjects = new List<ObjectWithProperties>();
          List<ObjectWithProperties> destObjects = new List<ObjectWithProperties>();
          List<ObjectWithProperties> ds = new List<ObjectWithProperties>(new ObjectWithProperties[] { dest[i] });
          List<ObjectWithProperties> ss = new List<ObjectWithProperties>(new ObjectWithProperties[] { src[i] });
          Utility.GetUngroupedObjects(ds, destObjects, true);
          Utility.GetUngroupedObjects(ss, srcObjects, true);

          // srcObjects is indexed by dest's count, so the flattened source group must be at least
          // as long.
          for (int j = 0; j < destObjects.Count; j++) {
            if (!destObjects[j].Equals(srcObjects[j])) {
              destObjects[j].Link.LinkType = srcObjects[j].Link.LinkType;
            }
          }
        }

        // A group also reaches this check after its members, so the group object gets its own link
        // type as well.
        if (!dest[i].Equals(src[i])) {
          dest[i].Link.LinkType = src[i].Link.LinkType;
        }
      }
    }

    /// <summary>
    /// Tries the last used folder, then the gallery folder, then My Pictures. The last one is
    /// returned without being checked.
    /// </summary>
    private string GetDialogInitialDirectory() {
      // Null on first use in the process, which IsFolderUsable rejects.
      string initialDirectory = m_lastBackgroundDirectory;

      if (!this.IsFolderUsable(initialDirectory)) {
        initialDirectory = GlobalSettings.GetGalleryDirectory();
        if (!this.IsFolderUsable(initialDirectory)) {
          initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }
      }

      return initialDirectory;
    }

    /// <summary>
    /// Listing the folder checks that it can actually be read, not just that it exists. Any
    /// SystemException, such as a denied access, counts as unusable.
    /// </summary>
    private bool IsFolderUsable(string folderName) {
      try {
        if (!string.IsNullOrEmpty(folderName)) {
          DirectoryInfo folder = new DirectoryInfo(folderName);
          if (folder.Exists) {
            // The listing result is discarded. The call is made only for the exception it may
            // throw.
            folder.GetFileSystemInfos();
            return true;
          }
        }
      }
      catch (SystemException) {
      }

      return false;
    }

    private void Localize() {
      this.Text = Locale.PageProperties;
      this.gbxPageSize.Text = Locale.PageSize;
      this.lblCurHeight.Text = Locale.RemoveAmps(Locale.FH);
      this.lblCurWidth.Text = Locale.RemoveAmps(Locale.FW);
      this.lblHeightValue.Text = Locale.HeightOfPage;
      this.lblWidthValue.Text = Locale.WidthOfPage;
      this.lblPageName.Text = Locale.Name;
      this.lblColor.Text = Locale.Color;
      this.gbBackgroundImage.Text = Locale.BackgroundImage;
      this.btnAddBackground.Text = Locale.AddBackgroundImage;
      this.btnDeleteBackground.Text = Locale.DeletePageBackground;
      this.btnDefault.Text = Locale.Fdefault;
      this.btnApplyAllPages.Text = Locale.ApplyAllPages;
      this.btnApplyOnePage.Text = Locale.ApplyOnePage;
      this.btnCancel.Text = Locale.Cancel;
    }

    private void ResetPageSettings() {
      // An empty caption clears the name box on the next refresh.
      this.m_clonedPage.Caption = string.Empty;
      // 800 x 600 is tick 2 on the size bar, which matches the designer defaults.
      this.m_clonedPage.Frame = new AbstractRectangle(PointF.Empty, new PointF(800f, 600f));
      this.m_clonedPage.BackgroundColor = Color.White;
      this.m_clonedPage.BackgroundImageSource = null;
    }

    /// <summary>
    /// The guard stops re-entry. Setting the track bar value or the name text raises events whose
    /// handlers call back into this method.
    /// </summary>
    private void UpdateUserInterface() {
      if (!this.m_updatingInterface) {
        this.m_updatingInterface = true;
        try {
          // Delete is offered only while the clone has a background image.
          this.btnDeleteBackground.Enabled = this.PageImageSource != null;
          this.lblCurrentWidth.Text = this.PageSize.Width.ToString();
          this.lblCurrentHeight.Text = this.PageSize.Height.ToString();
          // Sizes that fall between ticks are truncated to the lower tick. For example, width 1000
          // gives (1000 - 300) / 250 = 2.8, so tick 2. If this changes the value, the ValueChanged
          // handler still runs and writes the snapped size into the frame.
          this.tbWidth.Value = Math.Max(this.tbWidth.Minimum,
              Math.Min(this.tbWidth.Maximum, (int)((this.PageSize.Width - MinWidth) / WidthTick)));
          this.btnColor.BackColor = this.PageColor;
          this.txtPageName.Text = this.PageName;
          // The old thumbnail is disposed only when a different image replaced it, so the image
          // still on screen is never disposed.
          Image previousImage = this.pbxImage.Image;
          this.pbxImage.Image = this.m_view.GetThumbnailImage(this.m_clonedPage, this.pbxImage.Size.Width,
              this.pbxImage.Size.Height, true, false, true);
          if (previousImage != null && !ReferenceEquals(previousImage, this.pbxImage.Image)) {
            previousImage.Dispose();
          }
        }
        finally {
          this.m_updatingInterface = false;
        }
      }
    }

    #region Event Handling

    private void BtnAddBackground_Click(object sender, EventArgs e) {
      string fileName = OpenFile.ShowOpenDialog(string.Empty, this.m_backgroundImageFilter, this.GetDialogInitialDirectory());
      if (!string.IsNullOrEmpty(fileName)) {
        ImageBlobSource source = null;
        bool imageOK = false;
        // Files with a .pic or .tmp extension are never loaded. They fall through to the failure
        // warning, as do load errors and blobs without an image.
        string extension = Path.GetExtension(fileName).ToLower();
        if (!extension.Equals(".pic") && !extension.Equals(".tmp")) {
          try {
            // If the returned source is null or of another type, the cast or the Image read throws
            // and the catch below reports it.
            source = (ImageBlobSource)BLOBSourceManager.GetBlobSource(fileName, true);
            imageOK = source.Image != null;
          }
          catch (Exception ex) {
            // After the exception is handled, imageOK is still false, so the warning below also
            // appears.
            ExceptionService.Instance.HandleException(string.Format("Unable to load background image '{0}'.", fileName), ex);
          }
        }

        if (imageOK) {
          this.m_clonedPage.BackgroundImageSource = source;
          // Only a successful load updates the remembered folder.
          m_lastBackgroundDirectory = Path.GetDirectoryName(fileName);
        } else {
          MessageBox.ShowOKWarning(Locale.Ffailopen);
        }
      }

      // This also runs when the open dialog is cancelled and the file name is empty.
      this.UpdateUserInterface();
    }

    private void BtnApplyAllPages_Click(object sender, EventArgs e) {
      // Set before OK so the caller can read it once ShowDialog returns.
      this.ApplyChangesToAllPages = true;
      this.OK();
    }

    private void BtnApplyOnePage_Click(object sender, EventArgs e) {
      this.ApplyChangesToAllPages = false;
      this.OK();
    }

    private void BtnCancel_Click(object sender, EventArgs e) {
      // Re-cloning makes the Page* properties report the original values after a cancel.
      this.m_clonedPage = this.m_page.Clone();
      // DialogResult is already Cancel from the button, so no result is set here.
      this.Close();
    }

    private void BtnColor_Click(object sender, EventArgs e) {
      // Opens with the current background color preselected.
      this.colorDialog.Color = this.m_clonedPage.BackgroundColor;
      if (this.colorDialog.ShowDialog() != DialogResult.Cancel) {
        // The alpha channel is dropped, so the background is always opaque.
        this.m_clonedPage.BackgroundColor = Color.FromArgb(
            this.colorDialog.Color.R, this.colorDialog.Color.G, this.colorDialog.Color.B);
        this.UpdateUserInterface();
      }
    }

    private void BtnDefault_Click(object sender, EventArgs e) {
      this.ResetPageSettings();
      this.UpdateUserInterface();
    }

    private void BtnDeleteBackground_Click(object sender, EventArgs e) {
      this.m_clonedPage.BackgroundImageSource = null;
      this.UpdateUserInterface();
    }

    private void PageSetting_FormClosed(object sender, FormClosedEventArgs e) {
      // Custom colors are saved however the dialog closes, including on cancel.
      GlobalSettings.SettingsColor = this.colorDialog.CustomColors;
    }

    private void TbWidth_ValueChanged(object sender, EventArgs e) {
      // Worked example for tick 4: width 300 + 4 × 250 = 1300, height 225 + 4 × 187.5 = 975.
      float width = MinWidth + this.tbWidth.Value * WidthTick;
      // Rounded because the half-unit height step gives fractions on odd ticks. For example, tick
      // 1 gives 225 + 187.5 = 412.5, which rounds to 412 under banker's rounding.
      float height = (float)Math.Round(MinHeight + this.tbWidth.Value * HeightTick);
      // The frame always starts at the origin, which PageSize relies on.
      this.m_clonedPage.Frame = new AbstractRectangle(PointF.Empty, new PointF(width, height));
      this.UpdateUserInterface();
    }

    private void TxtPageName_TextChanged(object sender, EventArgs e) {
      // Runs on every keystroke. When UpdateUserInterface writes the same text back, the guard
      // stops the loop.
      this.m_clonedPage.Caption = this.txtPageName.Text;
      this.UpdateUserInterface();
    }

    #endregion Event Handling

    /// <summary>
    /// Layout for the dialog. The track bar value and the name box are given their starting state
    /// before their change handlers are attached, so no handler runs before the clone exists.
    /// AcceptButton makes Enter apply to this page only, and CancelButton makes Escape go through
    /// BtnCancel_Click.
    /// </summary>
    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PageSetting));
      this.btnApplyOnePage = new Button();
      this.btnCancel = new Button();
      this.gbxPageSize = new GroupBox();
      this.lblHeightValue = new Label();
      this.lblWidthValue = new Label();
      this.lblMinHeight = new Label();
      this.lblMinWidth = new Label();
      this.lblMaxHeight = new Label();
      this.lblMaxWidth = new Label();
      this.lblCurrentHeight = new Label();
      this.lblCurHeight = new Label();
      this.lblCurWidth = new Label();
      this.lblCurrentWidth = new Label();
      this.tbWidth = new TrackBar();
      this.txtPageName = new TextBox();
      this.colorDialog = new ColorDialog();
      this.btnColor = new Button();
      this.pnlThumbnail = new Panel();
      this.pbxImage = new PictureBox();
      this.btnDefault = new Button();
      this.lblPageName = new Label();
      this.lblColor = new Label();
      this.gbBackgroundImage = new GroupBox();
      this.btnDeleteBackground = new Button();
      this.btnAddBackground = new Button();
      this.btnApplyAllPages = new Button();
      this.gbxPageSize.SuspendLayout();
      ((ISupportInitialize)this.tbWidth).BeginInit();
      this.pnlThumbnail.SuspendLayout();
      ((ISupportInitialize)this.pbxImage).BeginInit();
      this.gbBackgroundImage.SuspendLayout();
      this.SuspendLayout();

      this.btnApplyOnePage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnApplyOnePage.Location = new Point(489, 363);
      this.btnApplyOnePage.Name = "btnApplyOnePage";
      this.btnApplyOnePage.Size = new Size(140, 32);
      this.btnApplyOnePage.TabIndex = 9;
      this.btnApplyOnePage.Text = "Apply to this page";
      this.btnApplyOnePage.Click += new EventHandler(this.BtnApplyOnePage_Click);

      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(635, 363);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 32);
      this.btnCancel.TabIndex = 10;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new EventHandler(this.BtnCancel_Click);

      this.gbxPageSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.gbxPageSize.Controls.Add(this.lblHeightValue);
      this.gbxPageSize.Controls.Add(this.lblWidthValue);
      this.gbxPageSize.Controls.Add(this.lblMinHeight);
      this.gbxPageSize.Controls.Add(this.lblMinWidth);
      this.gbxPageSize.Controls.Add(this.lblMaxHeight);
      this.gbxPageSize.Controls.Add(this.lblMaxWidth);
      this.gbxPageSize.Controls.Add(this.lblCurrentHeight);
      this.gbxPageSize.Controls.Add(this.lblCurHeight);
      this.gbxPageSize.Controls.Add(this.lblCurWidth);
      this.gbxPageSize.Controls.Add(this.lblCurrentWidth);
      this.gbxPageSize.Controls.Add(this.tbWidth);
      this.gbxPageSize.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      this.gbxPageSize.Location = new Point(4, 8);
      this.gbxPageSize.Name = "gbxPageSize";
      this.gbxPageSize.Size = new Size(324, 192);
      this.gbxPageSize.TabIndex = 1;
      this.gbxPageSize.TabStop = false;
      this.gbxPageSize.Text = "Page Size";

      this.lblHeightValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lblHeightValue.Location = new Point(84, 92);
      this.lblHeightValue.Name = "lblHeightValue";
      this.lblHeightValue.Size = new Size(163, 16);
      this.lblHeightValue.TabIndex = 5;
      this.lblHeightValue.Text = "height";
      this.lblHeightValue.TextAlign = ContentAlignment.MiddleCenter;

      this.lblWidthValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lblWidthValue.Location = new Point(84, 20);
      this.lblWidthValue.Name = "lblWidthValue";
      this.lblWidthValue.Size = new Size(163, 16);
      this.lblWidthValue.TabIndex = 1;
      this.lblWidthValue.Text = "width";
      this.lblWidthValue.TextAlign = ContentAlignment.MiddleCenter;

      this.lblMinHeight.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      this.lblMinHeight.Location = new Point(8, 92);
      this.lblMinHeight.Name = "lblMinHeight";
      this.lblMinHeight.Size = new Size(72, 16);
      this.lblMinHeight.TabIndex = 4;
      this.lblMinHeight.Text = "225";

      this.lblMinWidth.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      this.lblMinWidth.Location = new Point(8, 20);
      this.lblMinWidth.Name = "lblMinWidth";
      this.lblMinWidth.Size = new Size(72, 16);
      this.lblMinWidth.TabIndex = 0;
      this.lblMinWidth.Text = "300";

      this.lblMaxHeight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.lblMaxHeight.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      this.lblMaxHeight.Location = new Point(287, 92);
      this.lblMaxHeight.Name = "lblMaxHeight";
      this.lblMaxHeight.Size = new Size(31, 16);
      this.lblMaxHeight.TabIndex = 6;
      this.lblMaxHeight.Text = "2100";

      this.lblMaxWidth.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.lblMaxWidth.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
      this.lblMaxWidth.Location = new Point(287, 20);
      this.lblMaxWidth.Name = "lblMaxWidth";
      this.lblMaxWidth.Size = new Size(31, 16);
      this.lblMaxWidth.TabIndex = 2;
      this.lblMaxWidth.Text = "2800";

      this.lblCurrentHeight.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.lblCurrentHeight.Location = new Point(116, 160);
      this.lblCurrentHeight.Name = "lblCurrentHeight";
      this.lblCurrentHeight.Size = new Size(68, 20);
      this.lblCurrentHeight.TabIndex = 10;
      this.lblCurrentHeight.Text = "600";
      this.lblCurrentHeight.TextAlign = ContentAlignment.MiddleLeft;

      this.lblCurHeight.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.lblCurHeight.Location = new Point(8, 156);
      this.lblCurHeight.Name = "lblCurHeight";
      this.lblCurHeight.Size = new Size(104, 28);
      this.lblCurHeight.TabIndex = 9;
      this.lblCurHeight.Text = "Height:";
      this.lblCurHeight.TextAlign = ContentAlignment.MiddleLeft;

      this.lblCurWidth.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.lblCurWidth.Location = new Point(8, 124);
      this.lblCurWidth.Name = "lblCurWidth";
      this.lblCurWidth.Size = new Size(104, 28);
      this.lblCurWidth.TabIndex = 7;
      this.lblCurWidth.Text = "Width:";
      this.lblCurWidth.TextAlign = ContentAlignment.MiddleLeft;

      this.lblCurrentWidth.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.lblCurrentWidth.Location = new Point(116, 128);
      this.lblCurrentWidth.Name = "lblCurrentWidth";
      this.lblCurrentWidth.Size = new Size(68, 20);
      this.lblCurrentWidth.TabIndex = 8;
      this.lblCurrentWidth.Text = "800";
      this.lblCurrentWidth.TextAlign = ContentAlignment.MiddleLeft;

      this.tbWidth.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.tbWidth.Location = new Point(8, 40);
      this.tbWidth.Name = "tbWidth";
      this.tbWidth.Size = new Size(310, 45);
      this.tbWidth.TabIndex = 3;
      this.tbWidth.Value = 2;
      this.tbWidth.ValueChanged += new EventHandler(this.TbWidth_ValueChanged);

      this.txtPageName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.txtPageName.BorderStyle = BorderStyle.FixedSingle;
      this.txtPageName.Location = new Point(149, 224);
      this.txtPageName.MaxLength = 255;
      this.txtPageName.Name = "txtPageName";
      this.txtPageName.Size = new Size(179, 20);
      this.txtPageName.TabIndex = 3;
      this.txtPageName.TextChanged += new EventHandler(this.TxtPageName_TextChanged);

      this.btnColor.BackColor = SystemColors.Window;
      this.btnColor.FlatStyle = FlatStyle.Flat;
      this.btnColor.Location = new Point(149, 268);
      this.btnColor.Name = "btnColor";
      this.btnColor.Size = new Size(24, 24);
      this.btnColor.TabIndex = 5;
      this.btnColor.UseVisualStyleBackColor = false;
      this.btnColor.Click += new EventHandler(this.BtnColor_Click);

      this.pnlThumbnail.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.pnlThumbnail.BorderStyle = BorderStyle.FixedSingle;
      this.pnlThumbnail.Controls.Add(this.pbxImage);
      this.pnlThumbnail.Location = new Point(332, 12);
      this.pnlThumbnail.Name = "pnlThumbnail";
      this.pnlThumbnail.Size = new Size(384, 288);
      this.pnlThumbnail.TabIndex = 0;

      this.pbxImage.Location = new Point(0, 0);
      this.pbxImage.Name = "pbxImage";
      this.pbxImage.Size = new Size(382, 286);
      this.pbxImage.TabIndex = 0;
      this.pbxImage.TabStop = false;

      this.btnDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.btnDefault.Location = new Point(12, 363);
      this.btnDefault.Name = "btnDefault";
      this.btnDefault.Size = new Size(120, 32);
      this.btnDefault.TabIndex = 7;
      this.btnDefault.Text = "Default";
      this.btnDefault.Click += new EventHandler(this.BtnDefault_Click);

      this.lblPageName.Location = new Point(12, 218);
      this.lblPageName.Name = "lblPageName";
      this.lblPageName.Size = new Size(131, 28);
      this.lblPageName.TabIndex = 2;
      this.lblPageName.Text = "Page Name:";
      this.lblPageName.TextAlign = ContentAlignment.MiddleLeft;

      this.lblColor.Location = new Point(12, 264);
      this.lblColor.Name = "lblColor";
      this.lblColor.Size = new Size(133, 28);
      this.lblColor.TabIndex = 4;
      this.lblColor.Text = "Color:";
      this.lblColor.TextAlign = ContentAlignment.MiddleLeft;

      this.gbBackgroundImage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.gbBackgroundImage.Controls.Add(this.btnDeleteBackground);
      this.gbBackgroundImage.Controls.Add(this.btnAddBackground);
      this.gbBackgroundImage.Location = new Point(4, 303);
      this.gbBackgroundImage.Name = "gbBackgroundImage";
      this.gbBackgroundImage.Size = new Size(344, 54);
      this.gbBackgroundImage.TabIndex = 6;
      this.gbBackgroundImage.TabStop = false;
      this.gbBackgroundImage.Text = "Background Image";

      this.btnDeleteBackground.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnDeleteBackground.Location = new Point(178, 19);
      this.btnDeleteBackground.Name = "btnDeleteBackground";
      this.btnDeleteBackground.Size = new Size(160, 29);
      this.btnDeleteBackground.TabIndex = 1;
      this.btnDeleteBackground.Text = "Delete Background";
      this.btnDeleteBackground.Click += new EventHandler(this.BtnDeleteBackground_Click);

      this.btnAddBackground.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.btnAddBackground.Location = new Point(6, 19);
      this.btnAddBackground.Name = "btnAddBackground";
      this.btnAddBackground.Size = new Size(160, 29);
      this.btnAddBackground.TabIndex = 0;
      this.btnAddBackground.Text = "Add Background...";
      this.btnAddBackground.Click += new EventHandler(this.BtnAddBackground_Click);

      this.btnApplyAllPages.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnApplyAllPages.Location = new Point(343, 363);
      this.btnApplyAllPages.Name = "btnApplyAllPages";
      this.btnApplyAllPages.Size = new Size(140, 32);
      this.btnApplyAllPages.TabIndex = 8;
      this.btnApplyAllPages.Text = "Apply to all pages";
      this.btnApplyAllPages.Click += new EventHandler(this.BtnApplyAllPages_Click);

      this.AcceptButton = this.btnApplyOnePage;
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.CancelButton = this.btnCancel;
      this.ClientSize = new Size(722, 401);
      this.Controls.Add(this.btnApplyAllPages);
      this.Controls.Add(this.gbBackgroundImage);
      this.Controls.Add(this.btnDefault);
      this.Controls.Add(this.pnlThumbnail);
      this.Controls.Add(this.btnColor);
      this.Controls.Add(this.txtPageName);
      this.Controls.Add(this.gbxPageSize);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.lblColor);
      this.Controls.Add(this.lblPageName);
      this.Controls.Add(this.btnApplyOnePage);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Icon = (Icon)resources.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PageSetting";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Page Settings";
      this.FormClosed += new FormClosedEventHandler(this.PageSetting_FormClosed);
      this.gbxPageSize.ResumeLayout(false);
      this.gbxPageSize.PerformLayout();
      ((ISupportInitialize)this.tbWidth).EndInit();
      this.pnlThumbnail.ResumeLayout(false);
      ((ISupportInitialize)this.pbxImage).EndInit();
      this.gbBackgroundImage.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
