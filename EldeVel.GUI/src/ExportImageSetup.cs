namespace EldeVel.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using EldeVel.Configuration;
	using EldeVel.Localization;
	using EldeVel.Model;
	using EldeVel.Utility;

	/// <summary>
	/// ExportImageSetup 的摘要说明。
	/// </summary>
	public class ExportImageSetup : EldeVel.Model.EldeVelDialog
	{
		public double m_nCV1, m_nCV2;

		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;

		/// <summary>
		/// These defaults apply only until the caller assigns values before showing the dialog. The
		/// Default button uses 70, 100 and 800x600.
		/// </summary>
		public int m_nQuality = 1;
		public int m_nPACK;
		public int m_nScale = 1;
		public int m_nProp;
		public int m_nSizeMode;
		public Size m_nSize = new Size(80, 60);

		private System.Windows.Forms.GroupBox gbxImageFormat;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton rbtnPageScale;
		private System.Windows.Forms.RadioButton rbtnPageSize;
		private System.Windows.Forms.GroupBox gbxImageSize;
		private System.Windows.Forms.Button btnDefault;
		private System.Windows.Forms.Label lblQuality;
		private System.Windows.Forms.CheckBox checkBox2;
		private CtiNumericUpDown numericUpDown1;
		private CtiNumericUpDown numericUpDown2;
		private CtiNumericUpDown numericUpDown3;
		private CtiNumericUpDown numericUpDown4;
		private System.Windows.Forms.CheckBox cbxProportional;

		private bool isControlUpdating;

		public ExportImageSetup()
		{
			// The culture must be set before SetLocalization reads the Locale strings.
			Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			RTLUtility.SetRightToLeft(this);
			SetLocalization();
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportImageSetup));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.lblQuality = new System.Windows.Forms.Label();
			this.rbtnPageScale = new System.Windows.Forms.RadioButton();
			this.rbtnPageSize = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.gbxImageFormat = new System.Windows.Forms.GroupBox();
			this.numericUpDown1 = new EldeVel.GUI.CtiNumericUpDown();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.gbxImageSize = new System.Windows.Forms.GroupBox();
			this.numericUpDown4 = new EldeVel.GUI.CtiNumericUpDown();
			this.numericUpDown3 = new EldeVel.GUI.CtiNumericUpDown();
			this.numericUpDown2 = new EldeVel.GUI.CtiNumericUpDown();
			this.cbxProportional = new System.Windows.Forms.CheckBox();
			this.btnDefault = new System.Windows.Forms.Button();
			this.gbxImageFormat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.gbxImageSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(473, 240);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(96, 23);
			this.btnOk.TabIndex = 15;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.button1_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(585, 240);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 23);
			this.btnCancel.TabIndex = 16;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.button2_Click);
			// 
			// radioButton1
			// 
			this.radioButton1.Location = new System.Drawing.Point(24, -40);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(48, 40);
			this.radioButton1.TabIndex = 2;
			this.radioButton1.Text = "BMP";
			// 
			// lblQuality
			// 
			this.lblQuality.Location = new System.Drawing.Point(8, 64);
			this.lblQuality.Name = "lblQuality";
			this.lblQuality.Size = new System.Drawing.Size(160, 19);
			this.lblQuality.TabIndex = 2;
			this.lblQuality.Text = "JPEG Quality (1-100)";
			// 
			// rbtnPageScale
			// 
			this.rbtnPageScale.Location = new System.Drawing.Point(8, 32);
			this.rbtnPageScale.Name = "rbtnPageScale";
			this.rbtnPageScale.Size = new System.Drawing.Size(190, 32);
			this.rbtnPageScale.TabIndex = 5;
			this.rbtnPageScale.TabStop = true;
			this.rbtnPageScale.Text = "Page Scale";
			this.rbtnPageScale.CheckedChanged += new System.EventHandler(this.radioButton6_CheckedChanged);
			// 
			// rbtnPageSize
			// 
			this.rbtnPageSize.Location = new System.Drawing.Point(8, 104);
			this.rbtnPageSize.Name = "rbtnPageSize";
			this.rbtnPageSize.Size = new System.Drawing.Size(190, 40);
			this.rbtnPageSize.TabIndex = 8;
			this.rbtnPageSize.TabStop = true;
			this.rbtnPageSize.Text = "Page Size";
			this.rbtnPageSize.CheckedChanged += new System.EventHandler(this.radioButton7_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(143, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 32);
			this.label2.TabIndex = 6;
			this.label2.Text = "% (1-100)";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(140, 109);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(163, 32);
			this.label3.TabIndex = 9;
			this.label3.Text = "W (80-8000)";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(140, 149);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(163, 32);
			this.label4.TabIndex = 11;
			this.label4.Text = "H (60-6000)";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbxImageFormat
			// 
			this.gbxImageFormat.Controls.Add(this.numericUpDown1);
			this.gbxImageFormat.Controls.Add(this.checkBox2);
			this.gbxImageFormat.Controls.Add(this.radioButton1);
			this.gbxImageFormat.Controls.Add(this.lblQuality);
			this.gbxImageFormat.Location = new System.Drawing.Point(8, 8);
			this.gbxImageFormat.Name = "gbxImageFormat";
			this.gbxImageFormat.Size = new System.Drawing.Size(176, 216);
			this.gbxImageFormat.TabIndex = 0;
			this.gbxImageFormat.TabStop = false;
			this.gbxImageFormat.Text = "Image Format";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.AllowNullInput = false;
			this.numericUpDown1.Location = new System.Drawing.Point(8, 80);
			this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(160, 20);
			this.numericUpDown1.TabIndex = 3;
			this.numericUpDown1.Value = new decimal(new int[] {
            70,
            0,
            0,
            0});
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(8, 16);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(160, 32);
			this.checkBox2.TabIndex = 1;
			this.checkBox2.Text = "TIFF PACKBITS";
			// 
			// gbxImageSize
			// 
			this.gbxImageSize.Controls.Add(this.numericUpDown4);
			this.gbxImageSize.Controls.Add(this.numericUpDown3);
			this.gbxImageSize.Controls.Add(this.numericUpDown2);
			this.gbxImageSize.Controls.Add(this.label2);
			this.gbxImageSize.Controls.Add(this.label4);
			this.gbxImageSize.Controls.Add(this.label3);
			this.gbxImageSize.Controls.Add(this.cbxProportional);
			this.gbxImageSize.Controls.Add(this.rbtnPageSize);
			this.gbxImageSize.Controls.Add(this.rbtnPageScale);
			this.gbxImageSize.Location = new System.Drawing.Point(182, 8);
			this.gbxImageSize.Name = "gbxImageSize";
			this.gbxImageSize.Size = new System.Drawing.Size(505, 216);
			this.gbxImageSize.TabIndex = 4;
			this.gbxImageSize.TabStop = false;
			this.gbxImageSize.Text = "Image Size";
			// 
			// numericUpDown4
			// 
			this.numericUpDown4.AllowNullInput = false;
			this.numericUpDown4.Location = new System.Drawing.Point(311, 157);
			this.numericUpDown4.Maximum = new decimal(new int[] {
            6000,
            0,
            0,
            0});
			this.numericUpDown4.Minimum = new decimal(new int[] {
            60,
            0,
            0,
            0});
			this.numericUpDown4.Name = "numericUpDown4";
			this.numericUpDown4.Size = new System.Drawing.Size(188, 20);
			this.numericUpDown4.TabIndex = 12;
			this.numericUpDown4.Value = new decimal(new int[] {
            600,
            0,
            0,
            0});
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.AllowNullInput = false;
			this.numericUpDown3.Location = new System.Drawing.Point(311, 117);
			this.numericUpDown3.Maximum = new decimal(new int[] {
            8000,
            0,
            0,
            0});
			this.numericUpDown3.Minimum = new decimal(new int[] {
            80,
            0,
            0,
            0});
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(188, 20);
			this.numericUpDown3.TabIndex = 10;
			this.numericUpDown3.Value = new decimal(new int[] {
            800,
            0,
            0,
            0});
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.AllowNullInput = false;
			this.numericUpDown2.Location = new System.Drawing.Point(311, 40);
			this.numericUpDown2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(188, 20);
			this.numericUpDown2.TabIndex = 7;
			this.numericUpDown2.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
			// 
			// cbxProportional
			// 
			this.cbxProportional.Location = new System.Drawing.Point(234, 183);
			this.cbxProportional.Name = "cbxProportional";
			this.cbxProportional.Size = new System.Drawing.Size(265, 19);
			this.cbxProportional.TabIndex = 13;
			this.cbxProportional.Text = "Constrain Proportional";
			this.cbxProportional.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// btnDefault
			// 
			this.btnDefault.Location = new System.Drawing.Point(8, 240);
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Size = new System.Drawing.Size(122, 23);
			this.btnDefault.TabIndex = 14;
			this.btnDefault.Text = "Default";
			this.btnDefault.Click += new System.EventHandler(this.button11_Click);
			// 
			// ExportImageSetup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(699, 280);
			this.Controls.Add(this.gbxImageSize);
			this.Controls.Add(this.btnDefault);
			this.Controls.Add(this.gbxImageFormat);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportImageSetup";
			this.ShowInTaskbar = false;
			this.Text = "Export Image Setup";
			this.Load += new System.EventHandler(this.ExportImageSetup_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ExportImageSetup_Closing);
			this.gbxImageFormat.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.gbxImageSize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private void SetLocalization()
		{
			this.Text = Locale.FExportImageSetup;
			this.gbxImageFormat.Text = Locale.FImageFormat;
			this.gbxImageSize.Text = Locale.RemoveAmps(Locale.FImageSize);
			this.rbtnPageScale.Text = Locale.FpageScale;
			this.rbtnPageSize.Text = Locale.FPageSize;
			this.btnCancel.Text = Locale.Cancel;
			this.btnDefault.Text = Locale.Fdefault;
			this.btnOk.Text = Locale.Ok;
			this.lblQuality.Text = "JPEG " + Locale.Fquality + " (1-100)";
			this.cbxProportional.Text = Locale.FConstrainProportional;
			this.checkBox2.Text = Locale.FTiffComp;
			this.label3.Text = Locale.FW + " (80-8000)";
			this.label4.Text = Locale.FH + " (60-6000)";
			this.label2.Text = Locale.Fpercent;
		}


		private void button1_Click(object sender, System.EventArgs e)
		{
			OK();
		}

		/// <summary>
		/// Copies the controls into the public fields that the caller reads after the dialog
		/// closes. The fields keep their old values when the dialog is cancelled.
		/// </summary>
		protected override void OK()
		{
			m_nQuality = (int)numericUpDown1.Value;
			if (rbtnPageScale.Checked)
			{
				// 1 means scale by percentage, and 2 means use a fixed width and height.
				this.m_nSizeMode = 1;
			}
			if (rbtnPageSize.Checked)
			{
				this.m_nSizeMode = 2;
			}
			// m_nPACK and m_nProp are stored as 1 or 0 flags, not as bool.
			if (checkBox2.Checked)
			{
				m_nPACK = 1;
			}
			else
			{
				m_nPACK = 0;
			}

			if (cbxProportional.Checked)
			{
				m_nProp = 1;
			}
			else
			{
				m_nProp = 0;
			}

			// The percentage and the pixel size are both saved whichever mode is selected.
			m_nScale = (int)numericUpDown2.Value;
			m_nSize = new Size((int)numericUpDown3.Value, (int)numericUpDown4.Value);
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ExportImageSetup_Load(object sender, System.EventArgs e)
		{
			// Unticking first means the later assignment of true raises CheckedChanged, so the
			// lock ratio is captured from the width and height just loaded.
			cbxProportional.Checked = false;
			numericUpDown1.Value = m_nQuality;
			numericUpDown2.Value = m_nScale;
			numericUpDown3.Value = m_nSize.Width;
			numericUpDown4.Value = m_nSize.Height;
			if (m_nProp == 1)
			{
				cbxProportional.Checked = true;
			}
			else
			{
				cbxProportional.Checked = false;
			}
			if (m_nPACK == 1)
			{
				checkBox2.Checked = true;
			}
			else
			{
				checkBox2.Checked = false;
			}
			// Neither radio button is checked when m_nSizeMode is outside 1 and 2. The field
			// starts at 0 until OK or Default sets it.
			if (m_nSizeMode == 1)
			{
				rbtnPageScale.Checked = true;
			}
			if (m_nSizeMode == 2)
			{
				rbtnPageSize.Checked = true;
			}

			// These handlers are attached only after the stored values are loaded into the boxes,
			// so loading does not trigger proportional rescaling against stale lock values.
			numericUpDown4.ValueChanged += new EventHandler(numericUpDown4_ValueChanged);
			numericUpDown3.ValueChanged += new EventHandler(numericUpDown3_ValueChanged);
		}

		/// <summary>
		/// Page Scale mode enables only the percentage box. The pixel boxes and the lock are greyed
		/// out.
		/// </summary>
		private void radioButton6_CheckedChanged(object sender, System.EventArgs e)
		{
			numericUpDown3.Enabled = false;
			numericUpDown4.Enabled = false;
			label3.Enabled = false;
			label4.Enabled = false;
			numericUpDown2.Enabled = true;
			label2.Enabled = true;
			cbxProportional.Enabled = false;
		}

		/// <summary>
		/// Page Size mode enables the width, height and lock controls, and disables the percentage
		/// box.
		/// </summary>
		private void radioButton7_CheckedChanged(object sender, System.EventArgs e)
		{
			numericUpDown3.Enabled = true;
			numericUpDown4.Enabled = true;
			label3.Enabled = true;
			label4.Enabled = true;
			cbxProportional.Enabled = false;
			numericUpDown2.Enabled = false;
			label2.Enabled = false;
			cbxProportional.Enabled = true;
		}

		private void button11_Click(object sender, System.EventArgs e)
		{
			// Both handlers come off before the defaults are reloaded, because
			// ExportImageSetup_Load attaches them again. Without this, each press of Default would
			// add another subscription.
			numericUpDown4.ValueChanged -= new EventHandler(numericUpDown4_ValueChanged);
			numericUpDown3.ValueChanged -= new EventHandler(numericUpDown3_ValueChanged);
			m_nPACK = 0;
			m_nProp = 1;
			m_nQuality = 70;
			m_nScale = 100;
			m_nSizeMode = 1;
			m_nSize = new Size(800, 600);
			// The defaults are pushed to the controls by rerunning the load logic on the fields
			// just set.
			this.ExportImageSetup_Load(null, null);
		}

		private void ExportImageSetup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Each localized label's shortcut key selects the text of its matching number box.
		/// </summary>
		protected override void ProcessShortcutsKey(Keys key)
		{
			if (IsKeyEqualsToShortcut(key, Locale.Fquality))
			{
				this.numericUpDown1.Select(0, this.numericUpDown1.ToString().Length);
			}
			else if (IsKeyEqualsToShortcut(key, Locale.FW))
			{
				this.numericUpDown3.Select(0, this.numericUpDown3.ToString().Length);
			}
			else if (IsKeyEqualsToShortcut(key, Locale.FH))
			{
				this.numericUpDown4.Select(0, this.numericUpDown4.ToString().Length);
			}
			else if (IsKeyEqualsToShortcut(key, Locale.Fpercent))
			{
				this.numericUpDown2.Select(0, this.numericUpDown4.ToString().Length);
			}
		}

		/// <summary>
		/// The ratio is only captured when the lock is switched on. Later edits are rescaled
		/// against these values, not against the previous edit.
		/// </summary>
		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbxProportional.Checked)
			{
				m_nCV1 = (int)numericUpDown3.Value;
				m_nCV2 = (int)numericUpDown4.Value;
			}
		}

		private void numericUpDown3_ValueChanged(object sender, EventArgs e)
		{
			// Keeps the width within the control's 80-8000 range before any proportional work.
			if (numericUpDown3.Value < numericUpDown3.Minimum)
			{
				numericUpDown3.Value = (int)numericUpDown3.Minimum;
			}
			if (numericUpDown3.Value > numericUpDown3.Maximum)
			{
				numericUpDown3.Value = (int)numericUpDown3.Maximum;
			}

			if (isControlUpdating)
				return;

			if (cbxProportional.Checked)
			{
				// Rescales height by the width's change since the lock was set: with 800x600
				// locked, a width of 400 gives a rate of 0.5 and a height of Floor(600 * 0.5 +
				// 0.5) = 300. m_nCV1 and m_nCV2 are only captured when the lock box is ticked.
				double dblRate = Math.Abs((float)((double)numericUpDown3.Value / m_nCV1));
				int rhsVal = (int)(Math.Floor(m_nCV2 * dblRate + 0.5));
				if (rhsVal < numericUpDown4.Minimum)
				{
					rhsVal = (int)numericUpDown4.Minimum;
				}
				if (rhsVal > numericUpDown4.Maximum)
				{
					rhsVal = (int)numericUpDown4.Maximum;
				}

				// isControlUpdating stops numericUpDown4_ValueChanged from rescaling the width
				// again, so the two handlers do not bounce values between each other.
				isControlUpdating = true;
				numericUpDown4.Value = rhsVal;
				isControlUpdating = false;

				// When the height hits its minimum of 60, the width is derived again from the
				// height with the locked ratio. This handler stays detached meanwhile so the
				// assignment does not re-enter it.
				if (numericUpDown4.Value == numericUpDown4.Minimum)
				{
					// coe is width over height at lock time, for example 800 / 600 = 1.333, so a
					// height of 60 maps to a width of 80.
					double coe = m_nCV1 / m_nCV2;
					int mulVal = (int)((double)numericUpDown4.Value * coe);
					numericUpDown3.ValueChanged -= new EventHandler(numericUpDown3_ValueChanged);
					bool modifyValue = false;
					if (coe < 1 && mulVal < numericUpDown3.Minimum)
					{
						numericUpDown3.Value = (decimal)((double)numericUpDown4.Value / coe);
						modifyValue = true;
					}

					if (coe > 1 && mulVal > numericUpDown3.Maximum)
					{
						numericUpDown3.Value = (decimal)((double)numericUpDown4.Value * coe);
						modifyValue = true;
					}
					if (!modifyValue)
					{
						numericUpDown3.Value = mulVal;
					}
					numericUpDown3.ValueChanged += new EventHandler(numericUpDown3_ValueChanged);
				}
				// The same step for a height clamped to its maximum of 6000, where the ratio may
				// push the width past 8000.
				if (numericUpDown4.Value == numericUpDown4.Maximum)
				{
					double coe = m_nCV1 / m_nCV2;
					int mulVal = (int)((double)numericUpDown4.Value * coe);

					numericUpDown3.ValueChanged -= new EventHandler(numericUpDown3_ValueChanged);
					bool modifyValue = false;
					if (mulVal > numericUpDown3.Maximum)
					{
						modifyValue = true;
						if (coe < 1)
						{
							numericUpDown3.Value = (decimal)((double)numericUpDown4.Value * coe);
						}
						else
						{
							numericUpDown3.Value = (decimal)((double)numericUpDown4.Value / coe);
						}
					}
					if (mulVal < numericUpDown3.Minimum)
					{
						modifyValue = true;
						if (coe < 1)
						{
							numericUpDown3.Value = (decimal)((double)numericUpDown4.Value * coe);
						}
						else
						{
							numericUpDown3.Value = (decimal)((double)numericUpDown4.Value / coe);
						}
					}
					if (!modifyValue)
					{
						numericUpDown3.Value = mulVal;
					}
					numericUpDown3.ValueChanged += new EventHandler(numericUpDown3_ValueChanged);
				}
			}
		}

		private void numericUpDown4_ValueChanged(object sender, EventArgs e)
		{
			if (this.isControlUpdating)
				return;

			if (cbxProportional.Checked)
			{
				// The mirror of the width handler: the width follows the height's change since the
				// lock, rounded half up and clamped to 80-8000.
				double dblRate = Math.Abs((float)((double)numericUpDown4.Value / m_nCV2));
				int rhsVal = (int)(Math.Floor(m_nCV1 * dblRate + 0.5));
				if (rhsVal < numericUpDown3.Minimum)
				{
					rhsVal = (int)numericUpDown3.Minimum;
				}
				if (rhsVal > numericUpDown3.Maximum)
				{
					rhsVal = (int)numericUpDown3.Maximum;
				}

				isControlUpdating = true;
				numericUpDown3.Value = rhsVal;
				isControlUpdating = false;

				if (numericUpDown3.Value == numericUpDown3.Minimum)
				{
					double coe = m_nCV1 / m_nCV2;
					numericUpDown4.ValueChanged -= new EventHandler(numericUpDown4_ValueChanged);

					// With a 1:1 lock the height simply copies the clamped width, and the handler
					// is reattached before returning early.
					if (coe == 1 && numericUpDown3.Value > numericUpDown4.Minimum)
					{
						numericUpDown4.Value = numericUpDown3.Value;
						numericUpDown4.ValueChanged += new EventHandler(numericUpDown4_ValueChanged);
						return;
					}
					int mulVal = (int)((double)numericUpDown4.Value * coe);

					bool modifyValue = false;
					if (coe < 1 && mulVal < numericUpDown4.Minimum)
					{
						modifyValue = true;
						numericUpDown4.Value = (decimal)((double)numericUpDown3.Value / coe);
					}

					if (coe > 1 && mulVal > numericUpDown4.Maximum)
					{
						modifyValue = true;
						numericUpDown4.Value = (decimal)((double)numericUpDown3.Value * coe);
					}
					if (!modifyValue)
					{
						numericUpDown4.Value = mulVal;
					}
					numericUpDown4.ValueChanged += new EventHandler(numericUpDown4_ValueChanged);
				}
				if (numericUpDown3.Value == numericUpDown3.Maximum)
				{
					double coe = m_nCV1 / m_nCV2;
					int mulVal = (int)((double)numericUpDown4.Value * coe);

					numericUpDown4.ValueChanged -= new EventHandler(numericUpDown4_ValueChanged);

					if (mulVal > numericUpDown4.Maximum)
					{
						if (coe < 1)
						{
							numericUpDown4.Value = (decimal)((double)numericUpDown3.Value * coe);
						}
						else
						{
							numericUpDown4.Value = (decimal)((double)numericUpDown3.Value / coe);
						}

					}
					if (coe > 1 && mulVal < numericUpDown4.Minimum)
					{
						if (coe < 1)
						{
							numericUpDown4.Value = (decimal)((double)numericUpDown3.Value * coe);
						}
						else
						{
							numericUpDown4.Value = (decimal)((double)numericUpDown3.Value / coe);
						}
					}
					numericUpDown4.ValueChanged += new EventHandler(numericUpDown4_ValueChanged);
				}
			}
		}

		/// <summary>
		/// Keeps the JPEG quality within 1-100.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
		{
			if (numericUpDown1.Value > 100)
			{
				numericUpDown1.Value = 100;
			}
			if (numericUpDown1.Value < 1)
			{
				numericUpDown1.Value = 1;
			}
		}

		/// <summary>
		/// Keeps the percentage scale within 1-100.
		/// </summary>
		private void numericUpDown2_ValueChanged(object sender, System.EventArgs e)
		{
			if (numericUpDown2.Value > 100)
			{
				numericUpDown2.Value = 100;
			}
			if (numericUpDown2.Value < 1)
			{
				numericUpDown2.Value = 1;
			}
		}

		/// <summary>
		/// Reclamps both boxes to the ranges shown on their labels.
		/// </summary>
		private void numericUpDown3_Leave(object sender, System.EventArgs e)
		{
			if (numericUpDown3.Value > 8000)
			{
				numericUpDown3.Value = 8000;
			}
			if (numericUpDown3.Value < 80)
			{
				numericUpDown3.Value = 80;
			}
			if (numericUpDown4.Value > 6000)
			{
				numericUpDown4.Value = 6000;
			}
			if (numericUpDown4.Value < 60)
			{
				numericUpDown4.Value = 60;
			}
		}

		private void numericUpDown4_Leave(object sender, System.EventArgs e)
		{
			if (numericUpDown3.Value > 8000)
			{
				numericUpDown3.Value = 8000;
			}
			if (numericUpDown3.Value < 80)
			{
				numericUpDown3.Value = 80;
			}
			if (numericUpDown4.Value > 6000)
			{
				numericUpDown4.Value = 6000;
			}
			if (numericUpDown4.Value < 60)
			{
				numericUpDown4.Value = 60;
			}
		}
	}
}
