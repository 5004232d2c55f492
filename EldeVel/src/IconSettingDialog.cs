/*
 * Lets the user choose toolbar icon size and whether button captions are shown, using two
 * drop-down lists that map to two bools. The Load handler turns the fields into list selections,
 * and OK turns the selections back into the fields. Both directions depend on index 0 and 1
 * keeping their meaning, which SetLocalization ensures by replacing items in place rather than
 * adding them. Cancel closes without touching the fields, so they keep whatever the caller set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Model;

namespace EldeVel
{
	/// <summary>
	/// Dialog for toolbar icon size and whether captions are shown; callers set BigIcons and
	/// TextShown before showing it and read them back after OK.
	/// </summary>
	public class IconSettingDialog : EldeVelDialog
    {
        private Label    lblSize;
        private Label    lblName;
        private GroupBox gbxIconSettings;
        private Button   btnCancel;
        private Button   btnOk;
        private ComboBox cbxName;
        private ComboBox cbxSize;

		/// <summary>
		/// Both fields start false, so a caller that sets nothing opens the dialog on small icons
		/// with captions hidden.
		/// </summary>
		private bool textShown;
		private bool bigIcons;

		#region Props

		/// <summary>
		/// Gets or sets a value indicating whether [text shown].
		/// </summary>
		/// <value><c>true</c> if [text shown]; otherwise, <c>false</c>.</value>
		public bool TextShown
		{
			get { return textShown; }
			set { textShown = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [big icons].
		/// </summary>
		/// <value><c>true</c> if [big icons]; otherwise, <c>false</c>.</value>
		public bool BigIcons
		{
			get { return bigIcons; }
			set { bigIcons = value; }
		}
		#endregion

        public IconSettingDialog()
        {
            InitializeComponent();
			RTLUtility.SetRightToLeft(this);
            // Must run after InitializeComponent, which creates the two items per list that
            // SetLocalization overwrites by index.
            SetLocalization();
        }

        private void SetLocalization()
        {
            this.Text = Locale.BIconSetting;
			gbxIconSettings.Text = Locale.BIconSetting;
			lblName.Text = Locale.ButtonName;
			lblSize.Text = Locale.Size;
			btnCancel.Text = Locale.Cancel;
			btnOk.Text = Locale.Ok;
			// Items are replaced in place, so index 0 and 1 keep their meaning in every language:
			// captions shown or hidden, small or large.
			cbxName.Items[0] = Locale.Display;
			cbxName.Items[1] = Locale.NoDisplay;
			cbxSize.Items[0] = Locale.ISSmall;
			cbxSize.Items[1] = Locale.ISLarge;
        }

        #region Overloads of EldeVelDialog

        /// <summary>
		/// Processes the shortcuts key.
		/// </summary>
		/// <param name="key">The key.</param>
		protected override void ProcessShortcutsKey(Keys key)
		{
            // A shortcut that matches the name label only focuses its combo box and stops there.
            if (IsKeyEqualsToShortcut(key, Locale.ButtonName))
			{
                cbxName.Focus();
                return;
			}
            // Reached only when the name shortcut did not match, so a key matching both labels
            // focuses the name list.
            if (IsKeyEqualsToShortcut(key, Locale.Size))
			{
				cbxSize.Focus();
			}
		}
        #endregion

        /// <summary>
		/// Stores the selected settings and closes the dialog.
		/// </summary>
		protected override void OK()
        {
            DialogResult = DialogResult.OK;
            // The second size item means large icons, and the first name item means captions are
            // shown.
            if(cbxSize.SelectedItem == cbxSize.Items[1])
			{
				bigIcons = true;
			}
			else
			{
				bigIcons = false;
			}

			// SelectedItem is compared by reference with the stored item; this works because the
			// lists are drop-down only, so the selection is always one of the stored items.
			if(cbxName.SelectedItem == cbxName.Items[0])
			{
				textShown = true;
			}
			else
			{
				textShown = false;
			}

			Close();
        }

		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(IconSettingDialog));
            this.lblSize = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.gbxIconSettings = new System.Windows.Forms.GroupBox();
            this.cbxName = new System.Windows.Forms.ComboBox();
            this.cbxSize = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.gbxIconSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSize
            // 
            this.lblSize.Location = new System.Drawing.Point(8, 24);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(80, 16);
            this.lblSize.TabIndex = 0;
            this.lblSize.Text = "Icon size:";
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(8, 52);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 16);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "Button name:";
            // 
            // gbxIconSettings
            // 
            this.gbxIconSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxIconSettings.Controls.Add(this.lblName);
            this.gbxIconSettings.Controls.Add(this.lblSize);
            this.gbxIconSettings.Controls.Add(this.cbxName);
            this.gbxIconSettings.Controls.Add(this.cbxSize);
            this.gbxIconSettings.Location = new System.Drawing.Point(8, 4);
            this.gbxIconSettings.Name = "gbxIconSettings";
            this.gbxIconSettings.Size = new System.Drawing.Size(308, 84);
            this.gbxIconSettings.TabIndex = 2;
            this.gbxIconSettings.TabStop = false;
            this.gbxIconSettings.Text = "Icon Settings";
            // 
            // cbxName
            // 
            this.cbxName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxName.Items.AddRange(new object[] {
            "display",
            "no-display"});
            this.cbxName.Location = new System.Drawing.Point(116, 48);
            this.cbxName.MaxDropDownItems = 2;
            this.cbxName.Name = "cbxName";
            this.cbxName.Size = new System.Drawing.Size(179, 21);
            this.cbxName.TabIndex = 3;
            // 
            // cbxSize
            // 
            this.cbxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSize.Items.AddRange(new object[] {
            "issmall",
            "isLarge"});
            this.cbxSize.Location = new System.Drawing.Point(116, 20);
            this.cbxSize.MaxDropDownItems = 2;
            this.cbxSize.Name = "cbxSize";
            this.cbxSize.Size = new System.Drawing.Size(179, 21);
            this.cbxSize.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(93, 29);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 104);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(93, 29);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // IconSettingDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 142);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbxIconSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IconSettingDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Icon Settings";
            this.Load += new System.EventHandler(this.IconSettingDialog_Load);
            this.gbxIconSettings.ResumeLayout(false);
            this.ResumeLayout(false);
		}


		private void btnOk_Click(object sender, EventArgs e)
        {
			OK();
		}
  
        private void btnCancel_Click(object sender, EventArgs e)
        {
			// The button's DialogResult of Cancel is what the caller sees after this close;
			// bigIcons and textShown stay as they were.
			Close();
        }     
        
        /// <summary>
        /// Load event handler
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">the event</param>
		private void IconSettingDialog_Load(object sender, EventArgs e)
		{
            //Initialize the comboboxes
            if(this.bigIcons)
            {
                this.cbxSize.SelectedItem = this.cbxSize.Items[1];
            }
            else
            {
                this.cbxSize.SelectedItem = this.cbxSize.Items[0];
            }
            // Captions shown selects item 0 and hidden selects item 1, the reverse order of the
            // size list.
            if(this.textShown)
            {
                this.cbxName.SelectedItem = this.cbxName.Items[0];
            }
            else
            {
                this.cbxName.SelectedItem = this.cbxName.Items[1];
            }
		}
	}
}
