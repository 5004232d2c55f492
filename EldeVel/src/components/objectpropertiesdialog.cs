/*
 * Edits the presets of one drawing tool (line, four coloured pens, highlighter, shape, text or
 * fancy pen), chosen by the type string passed to the constructor. The constructor shows only the
 * control groups that type uses. Load fills the combos and then ShowProfilesList clones the mouse
 * person's profile into temporaryProfile and fills the preset list with preview images. Selecting
 * a preset pushes its values into the controls through the SetCurrent methods. Each control
 * handler writes its value into the clone with ChangeProfile and redraws that row through
 * ShowCurrentProfile. OK copies the clone into the stored profile, saves the configuration and
 * runs the tool command with the chosen index, and every close redraws the tool's menu icons.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using EldeVel.Model;
using EldeVel.Model.Property;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Abstractions;
using EldeVel.Graphics;
using EldeVel.GUI;
using EldeVel.Utility;
using EldeVel.Configuration;
using CommonConfiguration;
using EldeVel.Model.Profiler;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Model.Interface;
using EldeVel.Localization;
using SingletonRepository = EldeVel.Model.SingletonRepository;

#endregion

namespace EldeVel.components
{
	/// <summary>
	/// Overrides ProcessShortcutsKey and OK from EldeVelDialog. All edits go to temporaryProfile,
	/// indexed by lbxProfiles.SelectedIndex, until OK copies them into the person's profile.
	/// </summary>
	public sealed class ObjectPropertiesDialog : EldeVelDialog
	{
		#region Designer handled controls
		/// <summary>
		/// Starts hidden, together with the chooser inside it. The visible transparency control is
		/// scrollTrans.
		/// </summary>
		private Panel m_TransparencyPanel;

		private LineStyleComboBox cmbLineStyle;
		private LineBeginComboBox cmbLineStart;
		private LineEndComboBox cmbLineEnd;
		/// <summary>
		/// One preview image per preset. Its SelectedIndex is the preset index that every handler
		/// reads and writes in temporaryProfile, and -1 means no preset is selected.
		/// </summary>
		private ImageListBox lbxProfiles;
		/// <summary>
		/// Holds the six weight radio buttons and starts hidden. The line weight is set through
		/// scrollWeight.
		/// </summary>
		private Panel panel1;

		private HighlighterRadioButton rbtnWeight1;
		private HighlighterRadioButton rbtnWeight2;
		private HighlighterRadioButton rbtnWeight3;
		private HighlighterRadioButton rbtnWeight4;
		private HighlighterRadioButton rbtnWeight5;
		private HighlighterRadioButton rbtnWeight6;
		private TransparencyChooser transparencyChooser;
		private PictureBox pictureBox;
		private Button btnOk;
		private Button btnCancel;
		private RTFToolBar textEditor;
		private Button btnDefault;
		private Label lblLine;
		private Label lblLineColor;
		private Button btnColor;
		private Label lblDashed;
		private Label lblWidth;
		private Label lblTransparency;
		/// <summary>
		/// Its range is 2 to 13 from InitializeComponent, and the constructor widens it to 13 to 39
		/// for the fancy pen.
		/// </summary>
		private HScrollBar scrollWeight;
		private Label lblTransLittle;
		private Label lblTransBig;
		private Label lblWeightLittle;
		private Label lblWeightBig;
		private GroupBox gbxLine;
		private GroupBox gbxTrans;
		/// <summary>
		/// Range 0 to 299 with a step of 50. Its value is stored unchanged as the preset's
		/// Transparency.
		/// </summary>
		private HScrollBar scrollTrans;
		private Label lblFill;
		private GroupBox gbxFill;
		private Label lblFont;
		private GroupBox gbxFont;
		private Button btnBackColor;
		private ColorDialog colorDialogLine;
		private ColorDialog colorDialogBack;
		private Label lblColorBack;
		/// <summary>
		/// Shown only for shapes. When checked, the preset has no BackColor property at all.
		/// </summary>
		private CheckBox cbxNoColor;
		private GroupBox gbxButtons;
		private Label lblLineStart;
		/// <summary>
		/// Shown only for the fancy pen. Its six items map to six LineStyle values in
		/// cmbLinePattern_SelectedIndexChanged.
		/// </summary>
		private LinePatternComboBox cmbLinePattern;
		private Label lblLineEnd;
        /// <summary>
        /// Shown only for the four coloured pens. When checked, the preset's IsFaderPen property is
        /// true; when unchecked, the property is absent.
        /// </summary>
        private CheckBox cbFaderPen;
        private GroupBox gbxFade;
        private Label lblFade;

		#endregion

		/// <summary>
		/// Set only in the fancypen branch of the constructor and null for every other type.
		/// lbxProfiles_SelectedIndexChanged calls SetCurrentLinePattern, which reads this field,
		/// only for the fancy pen.
		/// </summary>
		FancyPenProfile m_fancyFenDefaultProfile;

		/// <summary>
		/// Chooses the layout in the constructor, the profile cloned in ShowProfilesList, the save
		/// target in OK and the menu redraw in ObjectPropertiesDialog_Closing.
		/// </summary>
		private readonly string objectType;

		/// <summary>
		/// Renders every preview bitmap. Assigned only by the four-argument constructor.
		/// </summary>
		private readonly IEngine m_Engine;

		/// <summary>
		/// Clone of one tool profile from the mouse person. Indexing it by preset position gives
		/// that preset's AbstractPropertySet.
		/// </summary>
		private AbstractProfiler temporaryProfile;

		/// <summary>
		/// Preset index selected when the list is first filled in Load.
		/// </summary>
		private readonly int startProfile;

		private readonly IController m_Controller;

		private FontStyle m_currStyle;

		/// <summary>
		/// Last font family received from the text toolbar. While it is empty, textEditor_Changed
		/// skips the check for fonts without a regular face.
		/// </summary>
		private string m_currFont = "";


		#region Construtor

		/// <summary>
		/// Builds and localizes the controls only. No object type, engine or start preset is set,
		/// and the loading steps in Load need all three from the four-argument constructor.
		/// </summary>
		public ObjectPropertiesDialog()
		{
			// Must run before SetLocalization, which writes into the controls created here.
			InitializeComponent();
			SetLocalization();
			// Runs after localization, once the texts and layout are in place.
			RTLUtility.SetRightToLeft(this);
		}

		/// <summary>
		/// Creates, positions and wires the controls. The weight radio panel, transparency panel,
		/// picture box, No color box, pattern combo and fade label start hidden, and the
		/// constructor shows the ones a type needs. Because the combo and check box events are
		/// wired here, setting SelectedIndex or Checked later from code runs their handlers too.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectPropertiesDialog));
			this.lblTransparency = new System.Windows.Forms.Label();
			this.m_TransparencyPanel = new System.Windows.Forms.Panel();
			this.transparencyChooser = new EldeVel.GUI.TransparencyChooser();
            this.pictureBox = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rbtnWeight6 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.rbtnWeight5 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.rbtnWeight4 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.rbtnWeight3 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.rbtnWeight2 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.rbtnWeight1 = new EldeVel.Model.Dialogs.HighlighterRadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnDefault = new System.Windows.Forms.Button();
			this.lblLine = new System.Windows.Forms.Label();
			this.lblLineColor = new System.Windows.Forms.Label();
			this.btnColor = new System.Windows.Forms.Button();
			this.lblDashed = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.scrollWeight = new System.Windows.Forms.HScrollBar();
			this.scrollTrans = new System.Windows.Forms.HScrollBar();
			this.lblTransLittle = new System.Windows.Forms.Label();
			this.lblTransBig = new System.Windows.Forms.Label();
			this.lblWeightLittle = new System.Windows.Forms.Label();
			this.lblWeightBig = new System.Windows.Forms.Label();
			this.gbxLine = new System.Windows.Forms.GroupBox();
			this.gbxTrans = new System.Windows.Forms.GroupBox();
			this.colorDialogLine = new System.Windows.Forms.ColorDialog();
			this.lblFill = new System.Windows.Forms.Label();
			this.gbxFill = new System.Windows.Forms.GroupBox();
            this.gbxFade = new System.Windows.Forms.GroupBox();
			this.lblColorBack = new System.Windows.Forms.Label();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.lblFont = new System.Windows.Forms.Label();
			this.gbxFont = new System.Windows.Forms.GroupBox();
			this.colorDialogBack = new System.Windows.Forms.ColorDialog();
			this.cbxNoColor = new System.Windows.Forms.CheckBox();
			this.gbxButtons = new System.Windows.Forms.GroupBox();
			this.cmbLineStyle = new LineStyleComboBox();
			this.cmbLineEnd = new LineEndComboBox();
			this.cmbLineStart = new LineBeginComboBox();
			this.textEditor = new RTFToolBar();
			this.lblLineStart = new System.Windows.Forms.Label();
			this.lblLineEnd = new System.Windows.Forms.Label();
			this.cmbLinePattern = new LinePatternComboBox();
            this.cbFaderPen = new System.Windows.Forms.CheckBox();
            this.lblFade = new System.Windows.Forms.Label();
			this.lbxProfiles = new ImageListBox();
			this.m_TransparencyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTransparency
			// 
			this.lblTransparency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTransparency.Location = new System.Drawing.Point(288, 192);
			this.lblTransparency.Name = "lblTransparency";
			this.lblTransparency.Size = new System.Drawing.Size(124, 16);
			this.lblTransparency.TabIndex = 18;
			this.lblTransparency.Text = "Transparency";
			// 
			// m_TransparencyPanel
			// 
			this.m_TransparencyPanel.Controls.Add(this.transparencyChooser);
			this.m_TransparencyPanel.Location = new System.Drawing.Point(883, 256);
			this.m_TransparencyPanel.Name = "m_TransparencyPanel";
			this.m_TransparencyPanel.Size = new System.Drawing.Size(404, 104);
			this.m_TransparencyPanel.TabIndex = 8;
			this.m_TransparencyPanel.Visible = false;
			// 
			// transparencyChooser
			// 
			this.transparencyChooser.Location = new System.Drawing.Point(16, 24);
			this.transparencyChooser.Name = "transparencyChooser";
			this.transparencyChooser.Size = new System.Drawing.Size(392, 72);
			this.transparencyChooser.TabIndex = 4;
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.Color.White;
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Location = new System.Drawing.Point(957, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(72, 440);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox.TabIndex = 16;
			this.pictureBox.TabStop = false;
			this.pictureBox.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbtnWeight6);
			this.panel1.Controls.Add(this.rbtnWeight5);
			this.panel1.Controls.Add(this.rbtnWeight4);
			this.panel1.Controls.Add(this.rbtnWeight3);
			this.panel1.Controls.Add(this.rbtnWeight2);
			this.panel1.Controls.Add(this.rbtnWeight1);
			this.panel1.Location = new System.Drawing.Point(883, 180);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(404, 60);
			this.panel1.TabIndex = 17;
			this.panel1.Visible = false;
			// 
			// rbtnWeight6
			// 
			this.rbtnWeight6.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight6.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight6.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight6.Image")));
			this.rbtnWeight6.Location = new System.Drawing.Point(336, 4);
			this.rbtnWeight6.Name = "rbtnWeight6";
			this.rbtnWeight6.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight6.TabIndex = 5;
			// 
			// rbtnWeight5
			// 
			this.rbtnWeight5.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight5.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight5.Image")));
			this.rbtnWeight5.Location = new System.Drawing.Point(272, 4);
			this.rbtnWeight5.Name = "rbtnWeight5";
			this.rbtnWeight5.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight5.TabIndex = 4;
			// 
			// rbtnWeight4
			// 
			this.rbtnWeight4.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight4.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight4.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight4.Image")));
			this.rbtnWeight4.Location = new System.Drawing.Point(208, 4);
			this.rbtnWeight4.Name = "rbtnWeight4";
			this.rbtnWeight4.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight4.TabIndex = 3;
			// 
			// rbtnWeight3
			// 
			this.rbtnWeight3.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight3.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight3.Image")));
			this.rbtnWeight3.Location = new System.Drawing.Point(144, 4);
			this.rbtnWeight3.Name = "rbtnWeight3";
			this.rbtnWeight3.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight3.TabIndex = 2;
			// 
			// rbtnWeight2
			// 
			this.rbtnWeight2.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight2.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight2.Image")));
			this.rbtnWeight2.Location = new System.Drawing.Point(80, 4);
			this.rbtnWeight2.Name = "rbtnWeight2";
			this.rbtnWeight2.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight2.TabIndex = 1;
			// 
			// rbtnWeight1
			// 
			this.rbtnWeight1.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnWeight1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbtnWeight1.Image = ((System.Drawing.Image)(resources.GetObject("rbtnWeight1.Image")));
			this.rbtnWeight1.Location = new System.Drawing.Point(16, 4);
			this.rbtnWeight1.Name = "rbtnWeight1";
			this.rbtnWeight1.Size = new System.Drawing.Size(50, 50);
			this.rbtnWeight1.TabIndex = 0;
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(683, 336);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(94, 29);
			this.btnOk.TabIndex = 26;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(783, 336);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(94, 29);
			this.btnCancel.TabIndex = 27;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnDefault
			// 
			this.btnDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDefault.Location = new System.Drawing.Point(8, 336);
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Size = new System.Drawing.Size(153, 29);
			this.btnDefault.TabIndex = 25;
			this.btnDefault.Text = "Reset All";
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			// 
			// lblLine
			// 
			this.lblLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblLine.Location = new System.Drawing.Point(288, 64);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(92, 16);
			this.lblLine.TabIndex = 6;
			this.lblLine.Text = "Line";
			// 
			// lblLineColor
			// 
			this.lblLineColor.Location = new System.Drawing.Point(292, 84);
			this.lblLineColor.Name = "lblLineColor";
			this.lblLineColor.Size = new System.Drawing.Size(144, 36);
			this.lblLineColor.TabIndex = 8;
			this.lblLineColor.Text = "Color:";
			this.lblLineColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnColor
			// 
			this.btnColor.BackColor = System.Drawing.Color.White;
			this.btnColor.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnColor.Location = new System.Drawing.Point(442, 92);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(120, 20);
			this.btnColor.TabIndex = 9;
			this.btnColor.UseVisualStyleBackColor = false;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// lblDashed
			// 
			this.lblDashed.Location = new System.Drawing.Point(607, 84);
			this.lblDashed.Name = "lblDashed";
			this.lblDashed.Size = new System.Drawing.Size(116, 36);
			this.lblDashed.TabIndex = 10;
			this.lblDashed.Text = "Dashed:";
			this.lblDashed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblWidth
			// 
			this.lblWidth.Location = new System.Drawing.Point(292, 120);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(144, 36);
			this.lblWidth.TabIndex = 12;
			this.lblWidth.Text = "Weight:";
			this.lblWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// scrollWeight
			// 
			this.scrollWeight.LargeChange = 2;
			this.scrollWeight.Location = new System.Drawing.Point(484, 124);
			this.scrollWeight.Maximum = 13;
			this.scrollWeight.Minimum = 2;
			this.scrollWeight.Name = "scrollWeight";
			this.scrollWeight.Size = new System.Drawing.Size(327, 24);
			this.scrollWeight.SmallChange = 2;
			this.scrollWeight.TabIndex = 13;
			this.scrollWeight.TabStop = true;
			this.scrollWeight.Value = 2;
			this.scrollWeight.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scrollWeight_Scroll);
			// 
			// scrollTrans
			// 
			this.scrollTrans.LargeChange = 50;
			this.scrollTrans.Location = new System.Drawing.Point(484, 224);
			this.scrollTrans.Maximum = 299;
			this.scrollTrans.Name = "scrollTrans";
			this.scrollTrans.Size = new System.Drawing.Size(327, 24);
			this.scrollTrans.SmallChange = 50;
			this.scrollTrans.TabIndex = 20;
			this.scrollTrans.TabStop = true;
			this.scrollTrans.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scrollTrans_Scroll);
			// 
			// lblTransLittle
			// 
			this.lblTransLittle.Image = ((System.Drawing.Image)(resources.GetObject("lblTransLittle.Image")));
			this.lblTransLittle.Location = new System.Drawing.Point(450, 224);
			this.lblTransLittle.Name = "lblTransLittle";
			this.lblTransLittle.Size = new System.Drawing.Size(25, 25);
			this.lblTransLittle.TabIndex = 32;
			// 
			// lblTransBig
			// 
			this.lblTransBig.Image = ((System.Drawing.Image)(resources.GetObject("lblTransBig.Image")));
			this.lblTransBig.Location = new System.Drawing.Point(826, 224);
			this.lblTransBig.Name = "lblTransBig";
			this.lblTransBig.Size = new System.Drawing.Size(25, 25);
			this.lblTransBig.TabIndex = 33;
			// 
			// lblWeightLittle
			// 
			this.lblWeightLittle.Image = ((System.Drawing.Image)(resources.GetObject("lblWeightLittle.Image")));
			this.lblWeightLittle.Location = new System.Drawing.Point(450, 126);
			this.lblWeightLittle.Name = "lblWeightLittle";
			this.lblWeightLittle.Size = new System.Drawing.Size(28, 20);
			this.lblWeightLittle.TabIndex = 34;
			// 
			// lblWeightBig
			// 
			this.lblWeightBig.Image = ((System.Drawing.Image)(resources.GetObject("lblWeightBig.Image")));
			this.lblWeightBig.Location = new System.Drawing.Point(827, 124);
			this.lblWeightBig.Name = "lblWeightBig";
			this.lblWeightBig.Size = new System.Drawing.Size(24, 24);
			this.lblWeightBig.TabIndex = 35;
			// 
			// gbxLine
			// 
			this.gbxLine.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxLine.Location = new System.Drawing.Point(384, 68);
			this.gbxLine.Name = "gbxLine";
			this.gbxLine.Size = new System.Drawing.Size(493, 4);
			this.gbxLine.TabIndex = 7;
			this.gbxLine.TabStop = false;
			// 
			// gbxTrans
			// 
			this.gbxTrans.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxTrans.Location = new System.Drawing.Point(416, 196);
			this.gbxTrans.Name = "gbxTrans";
			this.gbxTrans.Size = new System.Drawing.Size(461, 4);
			this.gbxTrans.TabIndex = 19;
			this.gbxTrans.TabStop = false;
			// 
			// colorDialogLine
			// 
			this.colorDialogLine.Color = System.Drawing.Color.White;
			// 
			// lblFill
			// 
			this.lblFill.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblFill.Location = new System.Drawing.Point(288, 8);
			this.lblFill.Name = "lblFill";
			this.lblFill.Size = new System.Drawing.Size(92, 16);
			this.lblFill.TabIndex = 1;
			this.lblFill.Text = "Fill";
			// 
			// gbxFill
			// 
			this.gbxFill.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxFill.Location = new System.Drawing.Point(384, 12);
			this.gbxFill.Name = "gbxFill";
			this.gbxFill.Size = new System.Drawing.Size(493, 4);
			this.gbxFill.TabIndex = 2;
			this.gbxFill.TabStop = false;
            this.gbxFade.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxFade.Location = new System.Drawing.Point(382, 260);
            this.gbxFade.Name = "gbxFade";
            this.gbxFade.Size = new System.Drawing.Size(493, 4);
            this.gbxFade.TabIndex = 3;
            this.gbxFade.TabStop = false;
			
			// 
			// lblColorBack
			// 
			this.lblColorBack.Location = new System.Drawing.Point(292, 24);
			this.lblColorBack.Name = "lblColorBack";
			this.lblColorBack.Size = new System.Drawing.Size(150, 36);
			this.lblColorBack.TabIndex = 3;
			this.lblColorBack.Text = "Color:";
			this.lblColorBack.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnBackColor
			// 
			this.btnBackColor.BackColor = System.Drawing.Color.White;
			this.btnBackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBackColor.Location = new System.Drawing.Point(448, 32);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(84, 20);
			this.btnBackColor.TabIndex = 4;
			this.btnBackColor.UseVisualStyleBackColor = false;
			this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
			// 
			// lblFont
			// 
			this.lblFont.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblFont.Location = new System.Drawing.Point(292, 256);
			this.lblFont.Name = "lblFont";
			this.lblFont.Size = new System.Drawing.Size(92, 16);
			this.lblFont.TabIndex = 21;
			this.lblFont.Text = "Font";
			// 
			// gbxFont
			// 
			this.gbxFont.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxFont.Location = new System.Drawing.Point(384, 260);
			this.gbxFont.Name = "gbxFont";
			this.gbxFont.Size = new System.Drawing.Size(493, 4);
			this.gbxFont.TabIndex = 22;
			this.gbxFont.TabStop = false;
			// 
			// colorDialogBack
			// 
			this.colorDialogBack.Color = System.Drawing.Color.White;
			// 
			// cbxNoColor
			// 
			this.cbxNoColor.Location = new System.Drawing.Point(544, 31);
			this.cbxNoColor.Name = "cbxNoColor";
			this.cbxNoColor.Size = new System.Drawing.Size(331, 24);
			this.cbxNoColor.TabIndex = 5;
			this.cbxNoColor.Text = "No color";
			this.cbxNoColor.Visible = false;
			this.cbxNoColor.CheckedChanged += new System.EventHandler(this.cbxNoColor_CheckedChanged);
			// 
			// gbxButtons
			// 
			this.gbxButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbxButtons.Location = new System.Drawing.Point(8, 324);
			this.gbxButtons.Name = "gbxButtons";
			this.gbxButtons.Size = new System.Drawing.Size(869, 4);
			this.gbxButtons.TabIndex = 24;
			this.gbxButtons.TabStop = false;
			// 
			// cmbLineStyle
			// 
			this.cmbLineStyle.AllowDrop = true;
			this.cmbLineStyle.BackColor = System.Drawing.SystemColors.Control;
			this.cmbLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cmbLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineStyle.ImageWidth = 18;
			this.cmbLineStyle.ItemHeight = 15;
			this.cmbLineStyle.Location = new System.Drawing.Point(731, 92);
			this.cmbLineStyle.Name = "cmbLineStyle";
			this.cmbLineStyle.Size = new System.Drawing.Size(120, 21);
			this.cmbLineStyle.TabIndex = 11;
			this.cmbLineStyle.SelectedIndexChanged += new System.EventHandler(this.cmbLineStyle_SelectedIndexChanged);
			// 
			// cmbLineEnd
			// 
			this.cmbLineEnd.AllowDrop = true;
			this.cmbLineEnd.BackColor = System.Drawing.SystemColors.Control;
			this.cmbLineEnd.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cmbLineEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineEnd.ImageWidth = 20;
			this.cmbLineEnd.ItemHeight = 20;
			this.cmbLineEnd.Location = new System.Drawing.Point(731, 160);
			this.cmbLineEnd.Name = "cmbLineEnd";
			this.cmbLineEnd.Size = new System.Drawing.Size(120, 26);
			this.cmbLineEnd.TabIndex = 17;
			this.cmbLineEnd.SelectedIndexChanged += new System.EventHandler(this.cmbLineEnd_SelectedIndexChanged);
			// 
			// cmbLineStart
			// 
			this.cmbLineStart.AllowDrop = true;
			this.cmbLineStart.BackColor = System.Drawing.SystemColors.Control;
			this.cmbLineStart.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cmbLineStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLineStart.ImageWidth = 20;
			this.cmbLineStart.ItemHeight = 20;
			this.cmbLineStart.Location = new System.Drawing.Point(442, 160);
			this.cmbLineStart.Name = "cmbLineStart";
			this.cmbLineStart.Size = new System.Drawing.Size(120, 26);
			this.cmbLineStart.TabIndex = 15;
			this.cmbLineStart.SelectedIndexChanged += new System.EventHandler(this.cmbLineStart_SelectedIndexChanged);
			// 
			// textEditor
			// 
			this.textEditor.Location = new System.Drawing.Point(384, 280);
			this.textEditor.Name = "textEditor";
			this.textEditor.Size = new System.Drawing.Size(467, 26);
			this.textEditor.TabIndex = 23;
			this.textEditor.Changed += new EldeVel.GUI.RTFToolBar.ChangedDelegate(this.textEditor_Changed);
			// 
			// lblLineStart
			// 
			this.lblLineStart.Location = new System.Drawing.Point(292, 154);
			this.lblLineStart.Name = "lblLineStart";
			this.lblLineStart.Size = new System.Drawing.Size(144, 36);
			this.lblLineStart.TabIndex = 14;
			this.lblLineStart.Text = "Line Start:";
			this.lblLineStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLineEnd
			// 
			this.lblLineEnd.Location = new System.Drawing.Point(568, 154);
			this.lblLineEnd.Name = "lblLineEnd";
			this.lblLineEnd.Size = new System.Drawing.Size(155, 39);
			this.lblLineEnd.TabIndex = 16;
			this.lblLineEnd.Text = "End Style:";
			this.lblLineEnd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cmbLinePattern
			// 
			this.cmbLinePattern.AllowDrop = true;
			this.cmbLinePattern.BackColor = System.Drawing.SystemColors.Control;
			this.cmbLinePattern.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.cmbLinePattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLinePattern.DropDownWidth = 135;
			this.cmbLinePattern.FormattingEnabled = true;
			this.cmbLinePattern.ImageWidth = 18;
			this.cmbLinePattern.ItemHeight = 30;
			this.cmbLinePattern.Location = new System.Drawing.Point(731, 31);
			this.cmbLinePattern.Name = "cmbLinePattern";
			this.cmbLinePattern.Size = new System.Drawing.Size(200, 36);
			this.cmbLinePattern.TabIndex = 36;
			this.cmbLinePattern.Visible = false;
			this.cmbLinePattern.SelectedIndexChanged += new System.EventHandler(this.cmbLinePattern_SelectedIndexChanged);
			// 
            // cbFaderPen
            // 
            this.cbFaderPen.AutoSize = true;
            this.cbFaderPen.Location = new System.Drawing.Point(442, 279);
            this.cbFaderPen.Name = "cbFaderPen";
            this.cbFaderPen.Size = new System.Drawing.Size(50, 17);
            this.cbFaderPen.TabIndex = 21;
            this.cbFaderPen.Text = "Fade";
            this.cbFaderPen.UseVisualStyleBackColor = true;
            this.cbFaderPen.CheckedChanged += new System.EventHandler(this.cbFaderPen_CheckedChanged);
            // 
			// lblFade
			// 
            this.lblFade.BackColor = System.Drawing.SystemColors.Control;
            this.lblFade.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblFade.Location = new System.Drawing.Point(292, 256);
			this.lblFade.Name = "lblFade";
            this.lblFade.Size = new System.Drawing.Size(92, 16);
			this.lblFade.TabIndex = 37;
            this.lblFade.Text = "Fade";
            this.lblFade.Visible = false;
            // 
            // lbxProfiles
            // 
            this.lbxProfiles.AllowDrop = true;
            this.lbxProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.lbxProfiles.BackColor = System.Drawing.Color.White;
			this.lbxProfiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbxProfiles.CanDragDrop = false;
			this.lbxProfiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.lbxProfiles.EraseBackground = true;
			this.lbxProfiles.ImageWidth = 32;
			this.lbxProfiles.ItemHeight = 64;
			this.lbxProfiles.LikeHasText = false;
			this.lbxProfiles.Location = new System.Drawing.Point(8, 8);
			this.lbxProfiles.Name = "lbxProfiles";
			this.lbxProfiles.ShowIndexes = false;
			this.lbxProfiles.SelectedIndexChanged += new System.EventHandler(this.lbxProfiles_SelectedIndexChanged);
			this.lbxProfiles.ShowMenuIcon = false;
			this.lbxProfiles.Size = new System.Drawing.Size(272, 310);
			this.lbxProfiles.TabIndex = 4;
			this.lbxProfiles.UseOffset = false;
			this.lbxProfiles.UseViewRectangle = false;
			this.lbxProfiles.ViewRectangle = new System.Drawing.Rectangle(0, 0, 64, 64);
			// 
			// ObjectPropertiesDialog
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(887, 368);
            this.Controls.Add(this.gbxFade);
            this.Controls.Add(this.lblFade);
            this.Controls.Add(this.cbFaderPen);
			this.Controls.Add(this.cmbLinePattern);
			this.Controls.Add(this.cbxNoColor);
			this.Controls.Add(this.gbxFont);
			this.Controls.Add(this.lblFont);
			this.Controls.Add(this.btnBackColor);
			this.Controls.Add(this.gbxFill);
			this.Controls.Add(this.lblFill);
			this.Controls.Add(this.gbxButtons);
			this.Controls.Add(this.gbxTrans);
			this.Controls.Add(this.gbxLine);
			this.Controls.Add(this.lblWeightBig);
			this.Controls.Add(this.lblWeightLittle);
			this.Controls.Add(this.lblTransBig);
			this.Controls.Add(this.lblTransLittle);
			this.Controls.Add(this.scrollTrans);
			this.Controls.Add(this.scrollWeight);
			this.Controls.Add(this.lblLineStart);
			this.Controls.Add(this.lblWidth);
			this.Controls.Add(this.lblLineEnd);
			this.Controls.Add(this.lblDashed);
			this.Controls.Add(this.btnColor);
			this.Controls.Add(this.lblLineColor);
			this.Controls.Add(this.lblLine);
			this.Controls.Add(this.btnDefault);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.lbxProfiles);
			this.Controls.Add(this.cmbLineStyle);
			this.Controls.Add(this.cmbLineEnd);
			this.Controls.Add(this.cmbLineStart);
			this.Controls.Add(this.m_TransparencyPanel);
			this.Controls.Add(this.textEditor);
			this.Controls.Add(this.lblTransparency);
			this.Controls.Add(this.lblColorBack);
            this.Load += new System.EventHandler(this.ObjectPropertiesDialog_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ObjectPropertiesDialog_Closing);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ObjectPropertiesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.m_TransparencyPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Construtor

		#region Public Methods
		/// <summary>
		/// ProcessShortcutsKey matches keys against several of these same Locale strings, so a
		/// label and its shortcut come from one text.
		/// </summary>
		private void SetLocalization()
		{
			lblLineColor.Text = Locale.OutlineColor;
			lblColorBack.Text = Locale.BackColor;
			// Drops the last character of the localized transparency string for the label. An
			// empty string here would throw.
			lblTransparency.Text = Locale.Transparency.Remove(Locale.Transparency.Length - 1, 1);
			lblLineStart.Text = Locale.LineStart;
			lblDashed.Text = Locale.LineStyle;
			lblLineEnd.Text = Locale.LineEnd;
			lblWidth.Text = Locale.LineThickness;
			btnCancel.Text = Locale.Cancel;
			btnOk.Text = Locale.Ok;
			Text = Locale.ObjectProperties;
			btnDefault.Text = Locale.ResetAll;
			// Section headings go through Locale.RemoveAmps. The field labels above are assigned
			// unchanged.
			lblLine.Text = Locale.RemoveAmps(Locale.Line);
			lblFill.Text = Locale.Fill;
			cbxNoColor.Text = Locale.NoColor;
			lblFont.Text = Locale.RemoveAmps(Locale.Font);
            // The check box gets the raw fade text, while the heading below gets the text stripped
            // by RemoveAmps.
            cbFaderPen.Text = Locale.FadeLabelText;
            lblFade.Text = Locale.RemoveAmps(Locale.FadeLabelText);
		}

		/// <summary>
		/// Each shortcut moves focus only when its control is visible and enabled, because the
		/// constructor hides whole groups per object type. The else-if chain means only the first
		/// matching shortcut is handled.
		/// </summary>
		protected override void ProcessShortcutsKey(Keys key)
		{
			if (IsKeyEqualsToShortcut(key, Locale.OutlineColor))
			{
				if (btnColor.Visible && btnColor.Enabled)
				{
					btnColor.Focus();
				}
			}
			else if (IsKeyEqualsToShortcut(key, Locale.BackColor))
			{
				if (btnBackColor.Visible && btnBackColor.Enabled)
				{
					btnBackColor.Focus();
				}
			}
			else if (IsKeyEqualsToShortcut(key, Locale.LineStyle))
			{
				if (cmbLineStyle.Visible && cmbLineStyle.Enabled)
				{
					cmbLineStyle.Focus();
				}
			}
			else if (IsKeyEqualsToShortcut(key, Locale.LineStart))
			{
				if (cmbLineStart.Visible && cmbLineStart.Enabled)
				{
					cmbLineStart.Focus();
				}
			}
			else if (IsKeyEqualsToShortcut(key, Locale.LineEnd))
			{
				if (cmbLineEnd.Visible && cmbLineEnd.Enabled)
				{
					cmbLineEnd.Focus();
				}
			}
		}

		/// <summary>
		/// The engine and controller are stored before InitializeComponent, and the object type and
		/// start preset after it. Everything is in place before Load runs.
		/// </summary>
		public ObjectPropertiesDialog(string objectType, IEngine engine, int startProfile, IController controller)
		{
			m_Controller = controller;
			m_Engine = engine;
			InitializeComponent();
			SetLocalization();

			this.objectType = objectType;
			this.startProfile = startProfile;
			RTLUtility.SetRightToLeft(this);

			// The object type decides which control groups are shown. The same strings pick the
			// profile in ShowProfilesList, the save target in OK and the menu redraw on closing,
			// so a new type has to be added in all four places.
			if (objectType == "line" || objectType == "blackpen" || objectType == "bluepen" ||
				objectType == "redpen" || objectType == "greenpen")
			{
				// Lines and pens draw no fill and no text, so those groups go. The line start and
				// end combos are shown.
				MakeBackColorControlsInvisible();
				MakeFontInvisible();
				this.cmbLineEnd.Visible = true;
				this.cmbLineStart.Visible = true;
				this.lblLineStart.Visible = true;
				this.lblLineEnd.Visible = true;
                // Only the four coloured pens show the fade option. "line" shares this layout but
                // has no fade setting, which matches the skip in lbxProfiles_SelectedIndexChanged.
                bool isPen = objectType == "blackpen" || objectType == "bluepen" ||
                    objectType == "redpen" || objectType == "greenpen";
                gbxFade.Visible = isPen;
                cbFaderPen.Visible = isPen;
                lblFade.Visible = isPen;
			}
			else if (objectType == "highlighter")
			{
				MakeBackColorControlsInvisible();

				MakeFontInvisible();
				this.cmbLineEnd.Visible = false;
				this.cmbLineStart.Visible = false;
				this.lblLineStart.Visible = false;
				this.lblLineEnd.Visible = false;
				this.lblDashed.Visible = false;
				this.cmbLineStyle.Visible = false;

				this.lblTransparency.Visible = false;
				this.gbxTrans.Visible = false;
				this.scrollTrans.Visible = false;
				this.lblTransBig.Visible = false;
				this.lblTransLittle.Visible = false;
                gbxFade.Visible = false;
                cbFaderPen.Visible = false;
			}
			else if (objectType == "shape")
			{
				MakeFontInvisible();
				this.cmbLineEnd.Visible = false;
				this.cmbLineStart.Visible = false;
				this.lblLineStart.Visible = false;
				this.lblLineEnd.Visible = false;
				this.cbxNoColor.Visible = true;
                gbxFade.Visible = false;
                cbFaderPen.Visible = false;
			}
			else if (objectType == "text")
			{
				// remove unneccesary controls
				MakeBackColorControlsInvisible();
				// Text keeps the transparency row and the font toolbar. The fill and line groups
				// are hidden.
				MakeLineBlockInvisible();
                gbxFade.Visible = false;
                cbFaderPen.Visible = false;
			}
			else if (objectType == "fancypen")
			{
				// fancyfen
				MakeBackColorControlsInvisible();
				// The fancy pen keeps only the weight row and a pattern picker. Colour, style,
				// ends and transparency are hidden.
				MakeFontInvisible();
				this.cmbLineEnd.Visible = false;
				this.cmbLineStart.Visible = false;
				this.lblLineStart.Visible = false;
				this.lblLineEnd.Visible = false;
				this.lblTransparency.Visible = false;
				this.gbxTrans.Visible = false;
				this.scrollTrans.Visible = false;
				this.lblTransBig.Visible = false;
				this.lblTransLittle.Visible = false;
				this.lblLineColor.Visible = false;
				this.btnColor.Visible = false;
				this.lblDashed.Visible = false;
				this.cmbLineStyle.Visible = false;
				// The fancy pen uses its own weight range of 13 to 39 instead of the designer's 2
				// to 13. Maximum is set before Minimum, so the range is never inverted while the
				// current Value of 2 is below both limits.
				this.scrollWeight.Maximum = 39;
				this.scrollWeight.Minimum = 13;
				this.cmbLinePattern.Visible = true;
				// Moves the pattern combo into the column where the fill colour button would sit,
				// since that button is hidden for this type.
				this.cmbLinePattern.Location = new Point(this.btnBackColor.Location.X,
					this.cmbLinePattern.Location.Y - 7);
				// The high tab indexes place the pattern label and combo after the
				// designer-numbered controls.
				this.cmbLinePattern.TabIndex = 1001;
				// The fill heading was just hidden by MakeBackColorControlsInvisible. It is shown
				// again and relabelled as the fancy pen section, and the fill colour label becomes
				// the pattern label.
				this.gbxFill.Visible = true;
				this.lblFill.Text = Locale.RemoveAccelerationKeys(Locale.FancyPen);
				this.lblFill.Visible = true;
				this.lblColorBack.Text = Locale.FancyPenPattern;
				this.lblColorBack.Visible = true;
				this.lblColorBack.TabIndex = 1000;

				// A defaults-only copy of the fancy pen presets. SetCurrentLinePattern uses its
				// order to map a stored line style back to a combo index, so it must follow the
				// combo items and cmbLinePattern_SelectedIndexChanged.
				m_fancyFenDefaultProfile = new FancyPenProfile();
				// Loads the factory presets into the new profile, so its entries do not depend on
				// what the user has saved.
				m_fancyFenDefaultProfile.SetProfiles(
					m_fancyFenDefaultProfile.GetDefaultValues());
                gbxFade.Visible = false;
                cbFaderPen.Visible = false;
			}
		}

		/// <summary>
		/// Hides the fill heading, its separator, the colour label and the colour button. The No
		/// color box is handled separately by the shape branch.
		/// </summary>
		private void MakeBackColorControlsInvisible()
		{
			lblColorBack.Visible = false;
			gbxFill.Visible = false;
			lblFill.Visible = false;
			btnBackColor.Visible = false;
		}
		/// <summary>
		/// Hides every control of the line section, for text objects.
		/// </summary>
		private void MakeLineBlockInvisible()
		{
			lblLine.Visible = false;
			gbxLine.Visible = false;
			lblWidth.Visible = false;
			lblWeightBig.Visible = false;
			lblWeightLittle.Visible = false;
			scrollWeight.Visible = false;
			lblLineColor.Visible = false;
			btnColor.Visible = false;
			cmbLineEnd.Visible = false;
			cmbLineStart.Visible = false;
			lblLineStart.Visible = false;
			lblLineEnd.Visible = false;
			lblDashed.Visible = false;
			cmbLineStyle.Visible = false;
		}
		/// <summary>
		/// Hides the font heading, its separator and the text toolbar.
		/// </summary>
		private void MakeFontInvisible()
		{
			lblFont.Visible = false;
			gbxFont.Visible = false;
			textEditor.Visible = false;
		}
		#endregion Public Methods

		#region Private Methods

		private void ObjectPropertiesDialog_Load(object sender, EventArgs e)
		{
			// Line Style ComboBox Customization
			cmbLineStyle.Items.Add(new ImageItem(String.Empty, null));
			// Five line style entries, for indexes 0 to 4, matching the cases in
			// cmbLineStyle_SelectedIndexChanged and SetCurrentLineStyle.
			cmbLineStyle.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStyle.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStyle.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStyle.Items.Add(new ImageItem(String.Empty, null));
			// Selecting item 0 raises cmbLineStyle_SelectedIndexChanged. The preset list has no
			// items yet, so its SelectedIndex is -1 and nothing is written.
			cmbLineStyle.SelectedItem = cmbLineStyle.Items[0];

			// Line Begin Style ComboBox Customization
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			// Six entries, for indexes 0 to 5: None, Square, Round, Diamond, Arrow and LargeArrow,
			// as mapped by cmbLineStart_SelectedIndexChanged.
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStart.Items.Add(new ImageItem(String.Empty, null));
			cmbLineStart.SelectedItem = cmbLineStart.Items[0];

			// Line End Style ComboBox Customization
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			// The end combo uses the same six-value order as the start combo.
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			cmbLineEnd.Items.Add(new ImageItem(String.Empty, null));
			cmbLineEnd.SelectedItem = cmbLineEnd.Items[0];

			// Line Pattern ComboBox Customization
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			// Six pattern entries, matching the six cases in cmbLinePattern_SelectedIndexChanged.
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			cmbLinePattern.Items.Add(new ImageItem(String.Empty, null));
			cmbLinePattern.SelectedItem = cmbLinePattern.Items[0];


			// Runs after the combos have items, because selecting a profile sets their
			// SelectedIndex.
			ShowProfilesList();
		}

		/// <summary>
		/// Works on a clone of the person's profile, so edits stay local until OK copies them back.
		/// Cancel or closing simply drops the clone.
		/// </summary>
		private void ShowProfilesList()
		{
			// The mouse person's profile is the source of the clone. The stored profile stays
			// unchanged until OK.
			IPersonProfile mousePersonProfile =
				SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().Profile;

			if (objectType == "line")
			{
				// Clone() returns a copy that is cast back to the concrete profile type. That type
				// later drives the type tests in ShowProfiles and ShowCurrentProfile.
				temporaryProfile = (LineProfile)(mousePersonProfile.LineProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "blackpen")
			{
				temporaryProfile =
					(BlackPenProfile)(mousePersonProfile.BlackPenProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "bluepen")
			{
				temporaryProfile =
					(BluePenProfile)(mousePersonProfile.BluePenProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "redpen")
			{
				temporaryProfile =
					(RedPenProfile)(mousePersonProfile.RedPenProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "greenpen")
			{
				temporaryProfile =
					(GreenPenProfile)(mousePersonProfile.GreenPenProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "highlighter")
			{
				temporaryProfile =
					(HighlighterProfile)(mousePersonProfile.HighlighterProfile.Clone());
				ShowProfiles(temporaryProfile, startProfile);
			}
			else if (objectType == "shape")
			{
				temporaryProfile =
					(ShapeProfile)(mousePersonProfile.ShapeProfile.Clone());
				// ShowProfiles reads this argument only for its type test. Shape and text preview
				// images are built from temporaryProfile.
				ShowProfiles(mousePersonProfile.ShapeProfile, startProfile);
			}
			else if (objectType == "text")
			{
				temporaryProfile =
					(TextProfile)(mousePersonProfile.TextProfile.Clone());
				ShowProfiles(mousePersonProfile.TextProfile, startProfile);
			}
			else if (objectType == "fancypen")
			{
				temporaryProfile =
					(FancyPenProfile)(mousePersonProfile.FancyPenProfile.Clone());
				// Previews for the fancy pen are drawn directly from the clone inside
				// ShowProfiles.
				ShowProfiles(temporaryProfile, startProfile);
			}
			else
				throw new InvalidOperationException("Unknow objectType: " + objectType);
		}

		/// <summary>
		/// Fills the preset list with one preview image per preset. Shape and text presets use
		/// their own builders and return early.
		/// </summary>
		private void ShowProfiles(object profileType, int selection)
		{
			// Clearing leaves SelectedIndex at -1, so the selection set at the end always differs
			// from -1 and the controls reload. btnDefault_Click relies on this to show the reset
			// values.
			lbxProfiles.Items.Clear();
			AbstractPropertySet propertySet = new AbstractPropertySet();
			// White page background so the preview strokes read the same as on a blank board.
			propertySet.Add(PropertyTypes.BackColor, new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
			// One 230x60 page is reused for every fancy pen preview in the loop below.
			Page page = new Page(230, 60, propertySet);
			int count = 0;
			IPersonProfile mousePersonProfile =
				SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().Profile;
			// The type test is on the argument. Here that is the clone for every type except shape
			// and text, which get the stored profile.
			if (profileType is LineProfile)
			{
				// The preset count comes from the person's stored profile, not the clone. Both
				// hold the same number of presets because the clone is made from it.
				count = mousePersonProfile.LineProfile.Count;
			}
			else if (profileType is BlackPenProfile)
			{
				count = mousePersonProfile.BlackPenProfile.Count;
			}
			else if (profileType is BluePenProfile)
			{
				count = mousePersonProfile.BluePenProfile.Count;
			}
			else if (profileType is RedPenProfile)
			{
				count = mousePersonProfile.RedPenProfile.Count;
			}
			else if (profileType is GreenPenProfile)
			{
				count = mousePersonProfile.GreenPenProfile.Count;
			}
			else if (profileType is HighlighterProfile)
			{
				count = mousePersonProfile.HighlighterProfile.Count;
			}
			else if (profileType is ShapeProfile)
			{
				// Shape and text build their lists in their own methods. The early return skips
				// the loop and the selection step at its end.
				ShowShapeProfiles(selection);
				return;
			}
			else if (profileType is TextProfile)
			{
				ShowTextProfiles(selection);
				return;
			}
			else if (profileType is FancyPenProfile)
			{
				count = mousePersonProfile.FancyPenProfile.Count;
			}
			// count stays 0 when no type test matched, and the list is then left empty.
			for (int i = 0; i < count; i++)
			{
				// Fancy pen presets have no variant images, so each preview is rendered here from
				// the preset's property set.
				if (profileType is FancyPenProfile)
				{
					// Each fancy pen preview is drawn fresh onto a 230x60 bitmap. The page is
					// cleared after each one so the previews do not stack.
					page.Add(FancyPenProfile.GetPreviewFancyPen(230, 60, 60, temporaryProfile[i]));
					// The bitmap becomes the list item's image. ShowCurrentProfile disposes it
					// when the row is redrawn.
					Bitmap tempImage = new Bitmap(230, 60);
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tempImage))
					{
						// Renders the full 230x60 page into the bitmap of the same size.
						m_Engine.ToImage(page, g, 230, 60, 230, 60, true);
					}
					ImageItem item = new ImageItem(String.Empty, tempImage);
					// Row height 60 matches the 60-pixel preview height.
					lbxProfiles.ItemHeight = 60;
					lbxProfiles.Items.Add(item);
					// Empties the page so the next preset draws onto a blank page.
					page.Clear();
				}
				else if (temporaryProfile is HighlighterProfile || temporaryProfile is LineProfile)
				{
					// The meaning of the size array is defined by InitToolVariantImages.
					// Highlighter and line presets pass four values, pens pass three.
					temporaryProfile.InitToolVariantImages(m_Engine, new int[] { 230, 60, 70, 60 });
					ImageItem item = new ImageItem(String.Empty,
						temporaryProfile.ToolVariantImages[i]);
					lbxProfiles.ItemHeight = 60;
					lbxProfiles.Items.Add(item);
				}
				else
				{
					// Pens use a three-value size array. Each pass rebuilds the whole image list
					// and takes entry i.
					temporaryProfile.InitToolVariantImages(m_Engine, new int[] { 60, 230, 70 });
					ImageItem item = new ImageItem(String.Empty,
						temporaryProfile.ToolVariantImages[i]);
					lbxProfiles.ItemHeight = 60;
					lbxProfiles.Items.Add(item);
				}
			}
			// Setting SelectedIndex raises lbxProfiles_SelectedIndexChanged, which loads the
			// controls for that preset. The guard avoids a second reload when the index is already
			// set.
			if (lbxProfiles.SelectedIndex != selection)
				lbxProfiles.SelectedIndex = selection;
		}

		/// <summary>
		/// Set current profile to name with index selection
		/// </summary>
		/// <param name="profileType"></param>
		/// <param name="selection"></param>
		private void ShowCurrentProfile(object profileType, int selection)
		{
			// Shape is tested on the argument's exact type. Text and fancy pen are tested on the
			// dialog state.
			if (profileType.GetType() == typeof(ShapeProfile))
			{
				ShowCurrentShape(selection);
				return;
			}
			if (objectType == "text")
			{
				ShowCurrentText(selection);
				return;
			}
			else if (temporaryProfile is FancyPenProfile)
			{
				AbstractPropertySet propertySet = new AbstractPropertySet();
				propertySet.Add(PropertyTypes.BackColor, new ColorPropertyValue(Color.White));
				Page page = new Page(230, 60, propertySet);
				// Renders only the selected preset, with the same 230x60 setup as the list
				// previews, so the row keeps its size.
				page.Add(FancyPenProfile.GetPreviewFancyPen(230, 60, 60, temporaryProfile[selection]));
				Bitmap tempImage = new Bitmap(230, 60);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tempImage))
				{
					m_Engine.ToImage(page, g, 230, 60, 230, 60, true);
				}
				// Replaces the image of the existing list item rather than rebuilding the list, so
				// the selection and scroll position stay put. Invalidate then repaints only that
				// row.
				ImageItem item = (ImageItem)lbxProfiles.Items[selection];
				System.Drawing.Image oldImage = item.Image;
				item.Image = tempImage;
				if (oldImage != null)
					oldImage.Dispose();
			}
			else if (temporaryProfile is HighlighterProfile || temporaryProfile is LineProfile)
			{
				// The highlighter and the line rebuild every variant image and then take the
				// selected one for this row.
				ImageItem item = (ImageItem)lbxProfiles.Items[selection];
				temporaryProfile.InitToolVariantImages(m_Engine, new int[] { 230, 60, 70, 60 });
				item.Image = temporaryProfile.ToolVariantImages[selection];
			}
			else
			{
				ImageItem item = (ImageItem)lbxProfiles.Items[selection];
				temporaryProfile.InitToolVariantImages(m_Engine, new int[] { 60, 230, 70 });
				item.Image = temporaryProfile.ToolVariantImages[selection];
			}
			// Repaints only the changed row, with its background erased.
			lbxProfiles.Invalidate(lbxProfiles.GetItemRectangle(selection), true);
		}

		/// <summary>
		/// Renders a text preset as a preview of at least 230x80. Text larger than that keeps its
		/// measured size and is scaled into the bitmap.
		/// </summary>
		private Bitmap GetTextImg(AbstractPropertySet propertySet)
		{
			// Each call builds a new textual object, so every preview starts from the default RTF
			// text before the preset's properties are applied.
			AbstractTextualObject textualObject = new AbstractTextualObject();
			SetTextualObjectToText(textualObject, propertySet);
			// Measures the formatted text before the frame is sized, so a large font widens or
			// heightens the frame.
			Size s = EldeVel.Utility.RTF.ActualSize(textualObject.RTFText, false, false, 0);

			// Example: measured text of 150x120 gives a frame of 230x120.
			int width = s.Width > 230 ? s.Width : 230;
			int height = s.Height > 80 ? s.Height : 80;

			// Point1 and Point2 centre the text box on the origin, which is the text's Position.
			textualObject.Point1 = new PointF(-width / 2f, -height / 2f);
			textualObject.Point2 = new PointF(width / 2f, height / 2f);
			EldeVel.Model.Drawn.Text tempText = new EldeVel.Model.Drawn.Text();
			tempText.Position = new PointF(0, 0);
			tempText.Properties = propertySet;
			// The text's frame and the page frame both span width by height, so the whole text box
			// is rendered.
			tempText.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(width, height));
			tempText.AbstractTextualObject = textualObject;

			AbstractPropertySet defaultProperty = new AbstractPropertySet();
			defaultProperty.Add(PropertyTypes.BackColor,
				new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
			// The page is nominally 230x80, matching the bitmap and the list row height set in
			// ShowTextProfiles.
			Page page = new Page(230, 80, defaultProperty);
			page.Add(tempText);
			page.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(width, height));
			Bitmap tempImage = new Bitmap(230, 80);
			// The Graphics is disposed after rendering. The returned bitmap belongs to the caller,
			// usually a list item.
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tempImage);
			m_Engine.ToImage(page, g, 230, 80, width, height, true);
			g.Dispose();
			return tempImage;
		}

		/// <summary>
		/// GetTextImg returns a new bitmap on each call, so the replaced image is disposed here
		/// after the swap.
		/// </summary>
		private void ShowCurrentText(int selection)
		{
			ImageItem item = (ImageItem)lbxProfiles.Items[selection];
			System.Drawing.Image oldImage = item.Image;
			item.Image = GetTextImg(temporaryProfile[selection]);
			if (oldImage != null)
				oldImage.Dispose();
			lbxProfiles.Invalidate(lbxProfiles.GetItemRectangle(selection), true);
		}

		/// <summary>
		/// Rebuilds all shape variant images and then uses the one at the selected index.
		/// </summary>
		private void ShowCurrentShape(int selection)
		{
			// Uses the thumbnail sizes, the same ones as ShowShapeProfiles, so the redrawn row
			// matches the others.
			temporaryProfile.InitToolVariantImages(m_Engine,
				new int[] { 100, 100, 230, 60, 460, 120 });
			ImageItem item = (ImageItem)lbxProfiles.Items[selection];
			item.Image = temporaryProfile.ToolVariantImages[selection];
			lbxProfiles.Invalidate(lbxProfiles.GetItemRectangle(selection), true);
		}

		/// <summary>
		/// The item count comes from the number of generated images, not from the profile's Count.
		/// </summary>
		private void ShowShapeProfiles(int selection)
		{
			lbxProfiles.Items.Clear();
			temporaryProfile.InitToolVariantImages(m_Engine,
				new int[] { 100, 100, 230, 60, 460, 120 });
			// All shape images are generated once, before the loop, and reused by index.
			List<Bitmap> images = temporaryProfile.ToolVariantImages;
			int count = images.Count;
			for (int i = 0; i < count; i++)
			{
				ImageItem item = new ImageItem(String.Empty, images[i]);
				lbxProfiles.ItemHeight = 60;
				lbxProfiles.Items.Add(item);
			}
			// No equality guard is needed: clearing has left SelectedIndex at -1, so the change
			// always raises lbxProfiles_SelectedIndexChanged when selection is 0 or more.
			lbxProfiles.SelectedIndex = selection;
		}

		private void ShowTextProfiles(int selection)
		{
			lbxProfiles.Items.Clear();
			// Row height 80 matches the 230x80 bitmaps from GetTextImg.
			lbxProfiles.ItemHeight = 80;

			// The count is read from the stored text profile, while the images are built from the
			// clone. Both have the same number of presets.
			int count = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().Profile.TextProfile.Count;
			for (int i = 0; i < count; i++)
			{
				lbxProfiles.Items.Add(new ImageItem(String.Empty, GetTextImg(temporaryProfile[i])));
			}

			if (lbxProfiles.SelectedIndex != selection)
				lbxProfiles.SelectedIndex = selection;
		}

		/// <summary>
		/// Builds the large preview of the selected text preset for the picture box and syncs the
		/// font toolbar with that preset.
		/// </summary>
		private void ShowSelectedText()
		{
			AbstractPropertySet defaultProperty = new AbstractPropertySet();
			defaultProperty.Add(PropertyTypes.BackColor,
				new ColorPropertyValue(Color.FromArgb(255, 255, 255)));
			EldeVel.Model.Drawn.Text tempText = new EldeVel.Model.Drawn.Text();
			tempText.Position = new PointF(0, 0);
			// The selected index must be valid here. Callers only reach this after checking that
			// SelectedIndex is at least 0.
			AbstractPropertySet properties = temporaryProfile[lbxProfiles.SelectedIndex];
			tempText.Properties = properties;
			AbstractTextualObject textualObject = new AbstractTextualObject();
			SetTextualObjectToText(textualObject, properties);
			// Unlike GetTextImg, no minimum size applies. Example: text measuring 150x40 gives a
			// 150x40 page.
			Size s = EldeVel.Utility.RTF.ActualSize(textualObject.RTFText, false, false, 0);
			textualObject.Point1 = new PointF(-s.Width / 2f, -s.Height / 2f);
			textualObject.Point2 = new PointF(s.Width / 2f, s.Height / 2f);
            tempText.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(s.Width, s.Height));
			tempText.AbstractTextualObject = textualObject;

			// The page is sized to the text. The call below renders a 230x400 area into a 230x460
			// bitmap.
			Page page = new Page((uint)s.Width, (uint)s.Height, defaultProperty);
			page.Add(tempText);

			// Syncs the font toolbar with the preset so it shows the preset's current style.
			EldeVel.Utility.TextStyle tS = RTFFormater.GetTextStyle(textualObject.RTFText);
			textEditor.SetTextStyle(tS);
			const int temporaryPageWidth = 230;
			const int temporaryPageHeight = 460;

			// The bitmap is taller than the rendered area, leaving rows below the text unfilled.
			Bitmap tempImage = new Bitmap(temporaryPageWidth, temporaryPageHeight);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(tempImage);
			m_Engine.ToImage(page, g, 230, 400, 230, 400, true);
			g.Dispose();
            

			// Display the image
			System.Drawing.Image oldImage = pictureBox.Image;
			pictureBox.Image = tempImage;
			if (oldImage != null)
				oldImage.Dispose();
		}

		/// <summary>
		/// Applies each font property of the preset to the RTF text in turn. Margins are listed but
		/// change nothing.
		/// </summary>
		private static void SetTextualObjectToText(AbstractTextualObject textualObject, AbstractPropertySet properties)
		{
			// Each RTFFormater call returns new RTF text, which becomes the input of the next
			// property. The preset's properties therefore build up one after another on the same
			// text.
			foreach (KeyValuePair<PropertyTypes, AbstractPropertyValue> pair in properties)
			{
				switch (pair.Key)
				{
					case PropertyTypes.FontFamily:
						try
						{
							// The family name comes straight from the preset. If setting it
							// throws, the fallback below is used.
							textualObject.RTFText = RTFFormater.SetFontName(((FontFamilyPropertyValue)pair.Value).Family,
								textualObject.RTFText);
						}
						catch (Exception ex)
						{
							// An unusable font family falls back to Times New Roman so the preview
							// can still render.
							ExceptionService.Instance.HandleException("TODO: change message here", ex);

							textualObject.RTFText = RTFFormater.SetFontName("Times New Roman",
								textualObject.RTFText);
						}
						break;
					case PropertyTypes.FontSize:
						// The cast to int truncates a fractional size. Example: 10.5 becomes 10.
						textualObject.RTFText = RTFFormater.SetFontSize((int)((FontSizePropertyValue)pair.Value).Size, textualObject.RTFText);
						break;
					case PropertyTypes.FontBold:
						textualObject.RTFText = RTFFormater.SetFontBold(((FontBoldPropertyValue)pair.Value).Bold, textualObject.RTFText);
						break;
					case PropertyTypes.FontItalic:
						textualObject.RTFText = RTFFormater.SetFontItalic(((FontItalicPropertyValue)pair.Value).Italic,
							textualObject.RTFText);
						break;
					case PropertyTypes.FontUnderline:
						textualObject.RTFText = RTFFormater.SetFontUnderline(((FontUnderlinePropertyValue)pair.Value).Underline, textualObject.RTFText);
						break;
					case PropertyTypes.Color:
						Color col = ((ColorPropertyValue)pair.Value).Color;
						// Alpha is dropped because the RTF font colour is opaque. Transparency is
						// held as a separate property.
						Color c = Color.FromArgb(col.R, col.G, col.B);
						textualObject.RTFText = RTFFormater.SetFontColor(c, textualObject.RTFText);
						break;

					case PropertyTypes.FontAlignment:
						// Left is the result when Align matches none of the three cases below.
						HorizontalAlignment a = HorizontalAlignment.Left;
						FontAlignmentPropertyValue fa = (FontAlignmentPropertyValue)pair.Value;
						switch (fa.Align)
						{
							// In right-to-left locales, left and right are swapped so the stored
							// alignment follows reading direction.
							case FontAlignmentPropertyValues.Left:
								if (Locale.IsRightToLeft)
									a = HorizontalAlignment.Right;
								else
									a = HorizontalAlignment.Left;
								break;
							case FontAlignmentPropertyValues.Center:
								a = HorizontalAlignment.Center;
								break;
							case FontAlignmentPropertyValues.Right:
								if (Locale.IsRightToLeft)
									a = HorizontalAlignment.Left;
								else
									a = HorizontalAlignment.Right;
								break;
						}
						textualObject.RTFText = RTFFormater.SetParagrafAlignment(a, textualObject.RTFText);
						break;

					case PropertyTypes.FontMarginLeft:
						break;

					case PropertyTypes.FontMarginRight:
						break;
				}
			}
		}

		/// <summary>
		/// Larger preview of the selected shape for the picture box. These sizes differ from the
		/// list thumbnails.
		/// </summary>
		private void ShowSelectedShape()
		{
			// Rebuilds all variant images at the picture box size. The selected index must be 0 or
			// more, which the caller checks.
			temporaryProfile.InitToolVariantImages(m_Engine, new int[] { 200, 200, 230, 230, 230, 230 });

			pictureBox.Image =
				temporaryProfile.ToolVariantImages[lbxProfiles.SelectedIndex];
		}
		#endregion Private Methods

		#region Event Handlers

		private void cmbLineStart_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Example: selecting index 4 stores Arrow as the preset's LineBeginStyle. Start and
			// end share the LineEndPropertyValues enum.
			int selIndex = cmbLineStart.SelectedIndex;
			// The index-to-value order must match SetCurrentStartLine. Otherwise reselecting a
			// preset shows a different line end than the one stored.
			LineEndPropertyValues lineEndPropertyValue = LineEndPropertyValues.None;
			// Also fires while the preset list is empty or unselected. Without a selection nothing
			// is written.
			if (lbxProfiles.SelectedIndex >= 0)
			{
				switch (selIndex)
				{
					case 0: lineEndPropertyValue = LineEndPropertyValues.None; break;
					case 1: lineEndPropertyValue = LineEndPropertyValues.Square; break;
					case 2: lineEndPropertyValue = LineEndPropertyValues.Round; break;
					case 3: lineEndPropertyValue = LineEndPropertyValues.Diamond; break;
					case 4: lineEndPropertyValue = LineEndPropertyValues.Arrow; break;
					case 5: lineEndPropertyValue = LineEndPropertyValues.LargeArrow; break;
				}
				// Writes the value into the clone only. Only the selected row's preview is
				// redrawn.
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.LineBeginStyle, lineEndPropertyValue);
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		private void cmbLineStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index order must match SetCurrentLineStyle.
			int selIndex = cmbLineStyle.SelectedIndex;
			// Solid is also the value kept when selIndex matches no case.
			LineStylePropertyValues lineStylePropertyValue = LineStylePropertyValues.Solid;
			if (lbxProfiles.SelectedIndex >= 0)
			{
				switch (selIndex)
				{
					// Five cases, for the five items added in Load. Straight is never written
					// here, although SetCurrentLineStyle shows it as index 0.
					case 0: lineStylePropertyValue = LineStylePropertyValues.Solid; break;
					case 1: lineStylePropertyValue = LineStylePropertyValues.Round; break;
					case 2: lineStylePropertyValue = LineStylePropertyValues.Square; break;
					case 3: lineStylePropertyValue = LineStylePropertyValues.LongDash; break;
					case 4: lineStylePropertyValue = LineStylePropertyValues.Dashed; break;
				}
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.LineStyle, lineStylePropertyValue);
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		private void cmbLineEnd_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index order must match SetCurrentEndLine.
			int selIndex = cmbLineEnd.SelectedIndex;
			// Same mapping as the start combo, but stored under LineEndStyle.
			LineEndPropertyValues lineEndPropertyValue = LineEndPropertyValues.None;
			if (lbxProfiles.SelectedIndex >= 0)
			{
				switch (selIndex)
				{
					case 0: lineEndPropertyValue = LineEndPropertyValues.None; break;
					case 1: lineEndPropertyValue = LineEndPropertyValues.Square; break;
					case 2: lineEndPropertyValue = LineEndPropertyValues.Round; break;
					case 3: lineEndPropertyValue = LineEndPropertyValues.Diamond; break;
					case 4: lineEndPropertyValue = LineEndPropertyValues.Arrow; break;
					case 5: lineEndPropertyValue = LineEndPropertyValues.LargeArrow; break;
				}
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.LineEndStyle, lineEndPropertyValue);
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}


		private void cmbLinePattern_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index order must match the order of the fancy pen default presets used in
			// SetCurrentLinePattern.
			int selIndex = cmbLinePattern.SelectedIndex;
			// ReversedH is the value kept when selIndex matches no case. Example: index 3 stores
			// Horizontal.
			LineStylePropertyValues lineStylePropertyValue =
				LineStylePropertyValues.ReversedH;
			if (lbxProfiles.SelectedIndex >= 0)
			{
				switch (selIndex)
				{
					case 0: lineStylePropertyValue = LineStylePropertyValues.ReversedH; break;
					case 1: lineStylePropertyValue = LineStylePropertyValues.ReversedV; break;
					case 2: lineStylePropertyValue = LineStylePropertyValues.Standart; break;
					case 3: lineStylePropertyValue = LineStylePropertyValues.Horizontal; break;
					case 4: lineStylePropertyValue = LineStylePropertyValues.Vertical; break;
					case 5: lineStylePropertyValue = LineStylePropertyValues.Random; break;
				}
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.LineStyle,
					lineStylePropertyValue);
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		/// <summary>
		/// Redraws the tool's menu icons on every close, whether by OK or Cancel, so they reflect
		/// the saved presets. The engine is disposed when the redraw is done.
		/// </summary>
		private void ObjectPropertiesDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Runs on every close: after OK, which calls Close, after Cancel and when the window
			// is closed directly.
			MenuController mc = MenuController.GetInstance();

			// A new GDIEngine2 is used for the menu icons instead of m_Engine, and the using block
			// disposes it when the redraw ends.
			using (IEngine engine = new GDIEngine2())
			{
				if (objectType == "line")
				{
					mc.DrawLineMenu(engine);
				}
				else if (objectType == "blackpen")
				{
					mc.DrawBlackPenMenu(engine);
				}
				else if (objectType == "bluepen")
				{
					mc.DrawBluePenMenu(engine);
				}
				else if (objectType == "redpen")
				{
					mc.DrawRedPenMenu(engine);
				}
				else if (objectType == "greenpen")
				{
					mc.DrawGreenPenMenu(engine);
				}
				else if (objectType == "highlighter")
				{
					mc.DrawHighlighterMenu(engine);
				}
				else if (objectType == "shape")
				{
					mc.DrawShapeMenu(engine);
				}
				else if (objectType == "text")
				{
					mc.DrawTextMenu(engine);
				}
				else if (objectType == "eraser")
				{
					mc.DrawEraserMenu(engine);

				}
				else if (objectType == "fancypen")
				{
					mc.DrawFancyPenMenu(engine);
				}
			}
		}

		/// <summary>
		/// Loads the selected preset's values into the controls. -1 means no selection and is
		/// ignored.
		/// </summary>
		private void lbxProfiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// -1 arrives after Items.Clear and whenever the selection is removed.
			if (lbxProfiles.SelectedIndex != -1)
			{
				int i = lbxProfiles.SelectedIndex;
				// A null property set is skipped, leaving the controls as they were.
				AbstractPropertySet temp = temporaryProfile[i];
				if (temp != null)
				{
					// Stroke-based tools share transparency and weight. Whether the style, ends,
					// fade or pattern apply depends on the type below.
					if (objectType == "line" || objectType == "blackpen" ||
						objectType == "bluepen" || objectType == "redpen" || objectType == "greenpen" ||
						objectType == "highlighter" || objectType == "fancypen")
					{
						// Setting control values in code does not raise Scroll. For the combos,
						// SelectedIndexChanged may write the same value back into the preset.
						SetCurrentTransparency(temp[PropertyTypes.Transparency]);
						SetCurrentWeight(temp[PropertyTypes.LineThickness]);
						// The fancy pen has no ends or style, only a pattern. The line has ends
						// and style but no fade.
						if (objectType != "fancypen")
						{
                            if(objectType != "line")
                            {
                                SetCurrentFade(temp[PropertyTypes.IsFaderPen]);
                            }
							// Each of these sets a combo's SelectedIndex. When the index changes,
							// the combo's handler writes the same value back into the preset and
							// redraws the row.
							SetCurrentEndLine(temp[PropertyTypes.LineEndStyle]);
							SetCurrentStartLine(temp[PropertyTypes.LineBeginStyle]);
							SetCurrentLineStyle(temp[PropertyTypes.LineStyle]);
						}
						else
							SetCurrentLinePattern(temp[PropertyTypes.LineStyle]);
						if (lbxProfiles.SelectedIndex >= 0)
						{
							ShowCurrentProfile(temp, lbxProfiles.SelectedIndex);
						}
					}
					else if (objectType == "shape")
					{
						// Shapes show transparency, weight and line style but no line ends.
						SetCurrentTransparency(temp[PropertyTypes.Transparency]);
						SetCurrentWeight(temp[PropertyTypes.LineThickness]);
						SetCurrentLineStyle(temp[PropertyTypes.LineStyle]);
						if (lbxProfiles.SelectedIndex >= 0)
						{
							ColorPropertyValue pv =
								(ColorPropertyValue)temp[PropertyTypes.BackColor];
							if (pv != null)
							{
								// The button colour is set before Checked. Changing Checked raises
								// cbxNoColor_CheckedChanged, which then writes back this same
								// colour or removes a BackColor that is already absent.
								btnBackColor.BackColor = pv.Color;
								cbxNoColor.Checked = false;
							}
							else
							{
								btnBackColor.BackColor = Color.White;
								cbxNoColor.Checked = true;
							}
							// First the row thumbnail is redrawn, then the large preview in the
							// picture box.
							ShowCurrentShape(lbxProfiles.SelectedIndex);
							ShowSelectedShape();
						}
					}
					else if (objectType == "text")
					{
						// For text only transparency is loaded here. The font settings come from
						// the preset when ShowSelectedText syncs the toolbar.
						SetCurrentTransparency(temp[PropertyTypes.Transparency]);
						if (lbxProfiles.SelectedIndex >= 0)
						{
							ShowCurrentProfile(temp, lbxProfiles.SelectedIndex);
							ShowSelectedText();
						}
					}

					// Runs for every type, including text, where btnColor is hidden.
					SetCurrentColor(temp[PropertyTypes.Color]);
				}
			}
		}

		/// <summary>
		/// Setting Checked raises cbFaderPen_CheckedChanged when the value changes, which writes
		/// the same state back into the preset.
		/// </summary>
		private void SetCurrentFade(AbstractPropertyValue property)
		{
			// An absent fade property means the fade is off, which matches the removal in
			// cbFaderPen_CheckedChanged.
			if (property == null)
				cbFaderPen.Checked = false;
			else
				cbFaderPen.Checked = ((IsFaderPenPropertyValue)property).IsFaderPen;
		}

		/// <summary>
		/// The line colour button shows the preset's colour. btnColor_Click then starts the colour
		/// dialog from it.
		/// </summary>
		private void SetCurrentColor(AbstractPropertyValue propertyValue)
		{
			// An absent colour shows as Color.Empty on the button.
			btnColor.BackColor = propertyValue == null ? Color.Empty :
				((ColorPropertyValue)propertyValue).Color;
		}

		private void SetCurrentTransparency(AbstractPropertyValue propertyValue)
		{
			// ScrollBar.Value outside Minimum..Maximum throws. The scroll bar's range is 0 to 299,
			// but with LargeChange 50 the user can only reach 299 - 50 + 1 = 250.
			scrollTrans.Value = propertyValue == null ? 0 :
				(int)((TransparencyPropertyValue)propertyValue).Transparency;
		}

		private void SetCurrentWeight(AbstractPropertyValue propertyValue)
		{
			// An absent weight maps to 0, which is below every Minimum here (2, or 13 for the
			// fancy pen). It throws and falls back to Minimum, as does any stored weight out of
			// range. Example: weight 40 on the fancy pen becomes 13.
			try
			{
				scrollWeight.Value = propertyValue == null ? 0 :
					(int)((LineWeightPropertyValue)propertyValue).Weight;
			}
			catch
			{
				scrollWeight.Value = scrollWeight.Minimum;
			}
		}

		private void SetCurrentStartLine(AbstractPropertyValue propertyValue)
		{
			// An absent value shows as no line end.
			LineEndPropertyValues start = propertyValue == null ? LineEndPropertyValues.None
				: ((LineEndPropertyValue)propertyValue).End;

			// Reverse of the mapping in cmbLineStart_SelectedIndexChanged. Example: a stored
			// Diamond selects index 3.
			switch (start)
			{
				case LineEndPropertyValues.None:
					this.cmbLineStart.SelectedIndex = 0;
					break;
				case LineEndPropertyValues.Square:
					this.cmbLineStart.SelectedIndex = 1;
					break;
				case LineEndPropertyValues.Round:
					this.cmbLineStart.SelectedIndex = 2;
					break;
				case LineEndPropertyValues.Diamond:
					this.cmbLineStart.SelectedIndex = 3;
					break;
				case LineEndPropertyValues.Arrow:
					this.cmbLineStart.SelectedIndex = 4;
					break;
				case LineEndPropertyValues.LargeArrow:
					this.cmbLineStart.SelectedIndex = 5;
					break;

				// Any enum value without a combo entry stops here rather than showing a wrong
				// item.
				default:
					throw new InvalidOperationException("Unhandeled case branch: start = " +
						Enum.GetName(typeof(LineEndPropertyValues), start));

			}
		}

		private void SetCurrentEndLine(AbstractPropertyValue propertyValue)
		{
			// Same mapping as SetCurrentStartLine, applied to the end combo. An absent value shows
			// as None.
			LineEndPropertyValues end = propertyValue == null ? LineEndPropertyValues.None
				: ((LineEndPropertyValue)propertyValue).End;

			switch (end)
			{
				case LineEndPropertyValues.None:
					this.cmbLineEnd.SelectedIndex = 0;
					break;
				case LineEndPropertyValues.Square:
					this.cmbLineEnd.SelectedIndex = 1;
					break;
				case LineEndPropertyValues.Round:
					this.cmbLineEnd.SelectedIndex = 2;
					break;
				case LineEndPropertyValues.Diamond:
					this.cmbLineEnd.SelectedIndex = 3;
					break;
				case LineEndPropertyValues.Arrow:
					this.cmbLineEnd.SelectedIndex = 4;
					break;
				case LineEndPropertyValues.LargeArrow:
					this.cmbLineEnd.SelectedIndex = 5;
					break;

				default:
					throw new InvalidOperationException("Unhandeled case branch: end = " +
						Enum.GetName(typeof(LineEndPropertyValues), end));
			}
		}

		private void SetCurrentLineStyle(AbstractPropertyValue propertyValue)
		{
			// An absent line style maps to None, which has no combo entry and reaches the throw.
			LineStylePropertyValues lineStyle = propertyValue == null ? LineStylePropertyValues.None
				: ((LineStylePropertyValue)propertyValue).Style;

			// Both Solid and Straight show as index 0.
			switch (lineStyle)
			{
				case LineStylePropertyValues.Solid:
				case LineStylePropertyValues.Straight:
					this.cmbLineStyle.SelectedIndex = 0;
					break;
				case LineStylePropertyValues.Round:
					this.cmbLineStyle.SelectedIndex = 1;
					break;
				case LineStylePropertyValues.Square:
					this.cmbLineStyle.SelectedIndex = 2;
					break;
				case LineStylePropertyValues.LongDash:
					this.cmbLineStyle.SelectedIndex = 3;
					break;
				case LineStylePropertyValues.Dashed:
					this.cmbLineStyle.SelectedIndex = 4;
					break;

				default:
					throw new InvalidOperationException("Unhandeled case branch: style = " +
						Enum.GetName(typeof(LineStylePropertyValues), lineStyle));
			}
		}

		private void SetCurrentLinePattern(AbstractPropertyValue propertyValue)
		{
			// An absent pattern becomes None, which the loop below compares against each default
			// preset.
			LineStylePropertyValues lineStyle = propertyValue == null ?
				LineStylePropertyValues.None : ((LineStylePropertyValue)propertyValue).Style;

			// Picks the first default preset with the same style. If no preset matches, the combo
			// keeps its previous selection.
			for (int i = 0; i < m_fancyFenDefaultProfile.Count; i++)
			{
				// Each default preset's LineStyle is cast to the enum and compared with the stored
				// style. Index i is used as the combo index.
				if (((LineStylePropertyValues)m_fancyFenDefaultProfile[i][PropertyTypes.LineStyle].Value)
					== lineStyle)
				{
					this.cmbLinePattern.SelectedIndex = i;
					return;
				}
			}
		}

		#region Process OK Press
		private void btnOk_Click(object sender, EventArgs e)
		{
			// The OK button goes through OK, the same path as the base dialog's OK.
			OK();
		}

		/// <summary>
		/// Commits the edited clone to the person's profile, records the chosen preset, saves the
		/// configuration and switches the tool to that preset.
		/// </summary>
		protected override void OK()
		{
			// The person's GuiCommandManager gives the tool command that is executed after saving.
			IPerson mousePerson = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
			IGuiCommandManager commandManager = mousePerson.GuiCommandManager;

			IPersonProfile mousePersonProfile = mousePerson.Profile;
			GuiCommandType cmdType;
			if (objectType == "line")
			{
				mousePersonProfile.LineProfile.SetProfiles(temporaryProfile);
				// SetProfiles copies the edited presets into the stored profile. RenewIndex then
				// records the preset selected in the list.
				mousePersonProfile.LineProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.LinePen;
			}
			else if (objectType == "blackpen")
			{
				mousePersonProfile.BlackPenProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.BlackPenProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.BlackPen;
			}
			else if (objectType == "bluepen")
			{
				mousePersonProfile.BluePenProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.BluePenProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.BluePen;
			}
			else if (objectType == "redpen")
			{
				mousePersonProfile.RedPenProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.RedPenProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.RedPen;
			}
			else if (objectType == "greenpen")
			{
				mousePersonProfile.GreenPenProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.GreenPenProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.GreenPen;
			}
			else if (objectType == "highlighter")
			{
				mousePersonProfile.HighlighterProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.HighlighterProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.Highlighter;
			}
			else if (objectType == "text")
			{
				mousePersonProfile.TextProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.TextProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.Text;
			}
			else if (objectType == "shape")
			{
				mousePersonProfile.ShapeProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.ShapeProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.Shape;
			}
			else if (objectType == "fancypen")
			{
				mousePersonProfile.FancyPenProfile.SetProfiles(temporaryProfile);
				mousePersonProfile.FancyPenProfile.RenewIndex(lbxProfiles.SelectedIndex);
				cmdType = GuiCommandType.FancyPen;
			}
			else
			{
				throw new InvalidOperationException("Unknow objectType: " + objectType);
			}

			// The profile is written into the configuration first and then saved, so the saved
			// file includes the new presets.
			EBConfigManager.Instance().SetPersonProfile(SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson());
			EBConfigManager.Instance().SaveConfig();
			// The command for each tool type is expected to be a multivariant tool command. The
			// cast throws otherwise.
			AbstractGuiMultivariantToolCommand command = (AbstractGuiMultivariantToolCommand)commandManager.GetCommand(cmdType);
			// Executing the command with the chosen index switches the active tool to that preset.
			command.SelectedIndex = lbxProfiles.SelectedIndex;
			command.Execute();
			// Close raises ObjectPropertiesDialog_Closing, which redraws the menu icons after the
			// profile has been updated.
			this.Close();
		}
		#endregion Process OK Press

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Closing without OK leaves the stored profile as it was. The clone with its edits is
			// dropped with the dialog.
			this.Close();
		}

		private void textEditor_Changed(object sender, TextStyle e)
		{
			// Each toolbar event writes one property to the selected text preset. The previews are
			// refreshed at the end.
			switch (e.EventType)
			{
				case EldeVel.Utility.EventType.NewTextFamily:
					// The family is remembered so the no-regular-face check below can run on later
					// events too.
					m_currFont = e.FontName;
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
						PropertyTypes.FontFamily, e.FontName);
					break;
				case EldeVel.Utility.EventType.NewTextSize:
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
						PropertyTypes.FontSize, e.FontSize);

					break;
				case EldeVel.Utility.EventType.NewTextStyle:
					// Bold, italic and underline arrive one at a time. Each is stored as its own
					// property below.
					if (e.SetFontStyle)
						m_currStyle &= e.Style;
					else
						m_currStyle = m_currStyle & ~e.Style;
					// Only a single style value matches one of the cases. A combined value changes
					// no property here.
					switch (e.Style)
					{
						case FontStyle.Bold:
							temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontBold, e.SetFontStyle);
							break;
						case FontStyle.Italic:
							temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontItalic, e.SetFontStyle);
							break;
						case FontStyle.Underline:
							temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontUnderline, e.SetFontStyle);
							break;
					}
					break;
				case EldeVel.Utility.EventType.NewTextColor:
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
						PropertyTypes.Color, e.Color);
					break;

				case EldeVel.Utility.EventType.NewParagrafAlignment:
					// The alignment is stored as the toolbar reports it. SetTextualObjectToText
					// swaps left and right for right-to-left locales when it renders.
					HorizontalAlignment align = e.Alignment;
					FontAlignmentPropertyValues align2;
					switch (align)
					{
						case HorizontalAlignment.Center:
							align2 = FontAlignmentPropertyValues.Center;
							break;
						case HorizontalAlignment.Left:
							align2 = FontAlignmentPropertyValues.Left;
							break;
						case HorizontalAlignment.Right:
							align2 = FontAlignmentPropertyValues.Right;
							break;
						default:
							throw new InvalidOperationException("Unhandeled value: " + Enum.GetName(typeof(HorizontalAlignment), align));
					}
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontAlignment, align2);
					break;
			}

			// For a font that has no regular face, one style it does support is forced on, so the
			// preview can render it. Italic is tried first, then bold, then underline.
			if (m_currFont.Length != 0)
			{
				// The FontFamily is disposed at the end of the using statement, after the style
				// checks.
				using (FontFamily font = new FontFamily(m_currFont))
				if (!font.IsStyleAvailable(FontStyle.Regular))
				{
					if (font.IsStyleAvailable(FontStyle.Italic))
					{
						temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontItalic, true);
					}
					else if (font.IsStyleAvailable(FontStyle.Bold))
					{
						temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontBold, true);
					}
					else if (font.IsStyleAvailable(FontStyle.Underline))
					{
						temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.FontUnderline, true);
					}
				}
			}

			// After any toolbar change, the row thumbnail and the large text preview are
			// refreshed.
			int j = lbxProfiles.SelectedIndex;
			// The preset is read again after the changes above, so the transparency row and both
			// previews show the updated values.
			AbstractPropertySet temp = temporaryProfile[j];
			SetCurrentTransparency(temp[PropertyTypes.Transparency]);
			if (lbxProfiles.SelectedIndex >= 0)
			{
				ShowCurrentProfile(temp, lbxProfiles.SelectedIndex);
				ShowSelectedText();
			}
		}

		/// <summary>
		/// ReplaceProfilesByDefault gets the object type and the clone. The list index is read
		/// before ShowProfiles clears the list, so the previous selection is passed in.
		/// </summary>
		private void btnDefault_Click(object sender, EventArgs e)
		{
			// Overwrites the presets in the clone only. The defaults reach the saved profile only
			// through OK.
			EBConfigManager.Instance().ReplaceProfilesByDefault(objectType, temporaryProfile, true);
			// Rebuilds the list and keeps the same preset selected.
			ShowProfiles(temporaryProfile, lbxProfiles.SelectedIndex);
		}

		private void scrollWeight_Scroll(object sender, ScrollEventArgs e)
		{
			// Scroll fires only on user action, so loading a preset through SetCurrentWeight never
			// writes the weight back.
			if (lbxProfiles.SelectedIndex >= 0)
			{
				// The current scroll value is stored as the preset's LineThickness. Example: value
				// 7 stores 7.
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
					PropertyTypes.LineThickness,
					Convert.ToInt32(scrollWeight.Value));
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		private void btnColor_Click(object sender, EventArgs e)
		{
			// The dialog opens on the colour currently shown on the button.
			colorDialogLine.Color = btnColor.BackColor;
			// Custom colours are shared between both colour dialogs through GlobalSettings.
			if (GlobalSettings.SettingsColor != null)
				colorDialogLine.CustomColors = GlobalSettings.SettingsColor;
			// Custom colours are kept only when the dialog is confirmed. On Cancel the dialog's
			// Color stays as set above, so the preset gets its current colour back.
			if (colorDialogLine.ShowDialog(Owner) != DialogResult.Cancel)
				GlobalSettings.SettingsColor = colorDialogLine.CustomColors;
			// The button takes the dialog's colour whether or not it was confirmed.
			btnColor.BackColor = colorDialogLine.Color;
			// The colour is written to the clone only when a preset is selected.
			if (lbxProfiles.SelectedIndex >= 0)
			{
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
					PropertyTypes.Color, colorDialogLine.Color);
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		private void btnBackColor_Click(object sender, EventArgs e)
		{
			// The fill dialog starts from the fill button's colour, which is white when the preset
			// has no fill.
			colorDialogBack.Color = btnBackColor.BackColor;
			if (GlobalSettings.SettingsColor != null)
				colorDialogBack.CustomColors = GlobalSettings.SettingsColor;
			// Only an OK result changes anything. Other results leave the preset and the button as
			// they were.
			DialogResult result = colorDialogBack.ShowDialog(Owner);
			// The fill colour changes only on OK. Choosing a colour also clears "No color".
			if (result == DialogResult.OK)
			{
				btnBackColor.BackColor = colorDialogBack.Color;
				if (lbxProfiles.SelectedIndex >= 0)
				{
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
						PropertyTypes.BackColor, colorDialogBack.Color);
					ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
				}
				// The dialog's custom colours are kept for both colour dialogs.
				GlobalSettings.SettingsColor = colorDialogBack.CustomColors;
				cbxNoColor.Checked = false;
			}
		}

		private void scrollTrans_Scroll(object sender, ScrollEventArgs e)
		{
			if (lbxProfiles.SelectedIndex >= 0)
			{
				// Text has an extra large preview that must be redrawn as well.
				if (objectType == "text")
				{
					// The transparency value is stored unchanged. Example: scroll value 150 stores
					// Transparency 150.
					temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
						PropertyTypes.Transparency,
						Convert.ToInt32(scrollTrans.Value));
					ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
					ShowSelectedText();
					return;
				}

				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
					PropertyTypes.Transparency,
					Convert.ToInt32(scrollTrans.Value));
				ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
			}
		}

		private void cbxNoColor_CheckedChanged(object sender, EventArgs e)
		{
			if (cbxNoColor.Checked)
			{
				// The index is used without checking it. Unchecking runs only after a shape preset
				// has loaded.
				int i = lbxProfiles.SelectedIndex;
				// No fill is stored as an absent BackColor, which lbxProfiles_SelectedIndexChanged
				// reads back as "No color" checked. The button turns white only for display.
				temporaryProfile[i].Remove(PropertyTypes.BackColor);
				// Removal leaves the button white, so unchecking later stores white as the fill.
				btnBackColor.BackColor = Color.White;
			}
			else
			{
				// Unchecking restores the colour shown on the button, which is white after a
				// removal.
				temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex,
					PropertyTypes.BackColor, btnBackColor.BackColor);
			}
			// Redraws the row for both states, so the thumbnail shows the fill or its absence.
			ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
		}

        private void cbFaderPen_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checking stores IsFaderPen as true. Unchecking removes the property instead of
            // storing false.
            if (cbFaderPen.Checked)
            {
                // Uses the selected preset index directly. The check box is visible only for pens,
                // after a preset has loaded.
                temporaryProfile.ChangeProfile(lbxProfiles.SelectedIndex, PropertyTypes.IsFaderPen, true);
            }
            else
            {
                // Off is stored by removing the property, and SetCurrentFade reads an absent
                // property as unchecked.
                temporaryProfile[lbxProfiles.SelectedIndex].Remove(PropertyTypes.IsFaderPen);
            }    
            // Redraws the row so the thumbnail reflects the fade setting.
            ShowCurrentProfile(temporaryProfile, lbxProfiles.SelectedIndex);
        }


		#endregion Event Handlers
	}
}
