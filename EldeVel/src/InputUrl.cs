/*
 * A dialog that asks for a hyperlink address and its display name. The constructor builds the
 * controls, applies right-to-left layout, then replaces the designer texts with localized ones. OK
 * validates the address and closes only when it passes, while Cancel clears both fields before
 * closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model;

namespace EldeVel
{
	/// <summary>
	/// Dialog for entering a hyperlink address and its display name.
	/// </summary>
	public class InputURL : EldeVelDialog
	{
		private TextBox URLText;
		private Button OKButt;
		private Button CancelButt;
		private Label lblURL;
		private TextBox txtName;
		private Label lblName;
	    
		public InputURL()
		{
			InitializeComponent();

            RTLUtility.SetRightToLeft(this);

            SetLocalization();
		}

        public String URL
        {
            get
            {
                return URLText.Text;
            }
        }

        public String DisplayName
        {
            get
            {
                return txtName.Text;   
            }
        }


		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputURL));
			this.URLText = new TextBox();
			this.lblURL = new Label();
			this.OKButt = new Button();
			this.CancelButt = new Button();
			this.txtName = new TextBox();
			this.lblName = new Label();
			this.SuspendLayout();
			// 
			// URLText
			// 
			this.URLText.Location = new Point(8, 40);
			this.URLText.Name = "URLText";
			this.URLText.Size = new Size(280, 20);
			this.URLText.TabIndex = 2;
			this.URLText.Text = "http://";
			// 
			// lblURL
			// 
			this.lblURL.Location = new Point(8, 16);
			this.lblURL.Name = "lblURL";
			this.lblURL.Size = new Size(280, 16);
			this.lblURL.TabIndex = 1;
			this.lblURL.Text = "URL:";
			// 
			// OKButt
			// 
			this.OKButt.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.OKButt.Location = new Point(94, 152);
			this.OKButt.Name = "OKButt";
			this.OKButt.Size = new Size(94, 29);
			this.OKButt.TabIndex = 5;
			this.OKButt.Text = "OK";
			this.OKButt.Click += new System.EventHandler(this.OKButt_Click);
			// 
			// CancelButt
			// 
			this.CancelButt.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.CancelButt.DialogResult = DialogResult.Cancel;
			this.CancelButt.Location = new Point(194, 152);
			this.CancelButt.Name = "CancelButt";
			this.CancelButt.Size = new Size(94, 29);
			this.CancelButt.TabIndex = 6;
			this.CancelButt.Text = "Cancel";
			this.CancelButt.Click += new System.EventHandler(this.CancelButt_Click);
			// 
			// txtName
			// 
			this.txtName.Location = new Point(8, 104);
			this.txtName.Name = "txtName";
			this.txtName.Size = new Size(280, 20);
			this.txtName.TabIndex = 4;
			// 
			// lblName
			// 
			this.lblName.Location = new Point(8, 80);
			this.lblName.Name = "lblName";
			this.lblName.Size = new Size(280, 16);
			this.lblName.TabIndex = 3;
			this.lblName.Text = "Name";
			// 
			// InputURL
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new Size(298, 184);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.URLText);
			this.Controls.Add(this.CancelButt);
			this.Controls.Add(this.OKButt);
			this.Controls.Add(this.lblURL);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputURL";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Input URL";
			this.ResumeLayout(false);
			this.PerformLayout();
		}


        private void SetLocalization()
        {
            this.Text = Locale.InsertHyperlink;
            this.lblURL.Text = Locale.URL;
            this.OKButt.Text = Locale.Ok;
            this.CancelButt.Text = Locale.Cancel;
            this.lblName.Text = Locale.Hname;
        }

		#region OK
		private void OKButt_Click(object sender, EventArgs e)
		{
			OK();
		}

		protected override void OK()
		{
            if (!(URLText.Text.StartsWith("http://") || URLText.Text.StartsWith("https://")) ||
                URLText.Text == "http://" || URLText.Text == "https://" || URLText.Text.Replace(" ", String.Empty) == "http://" ||
                URLText.Text.EndsWith("."))
            {
                // Right-to-left locales need right alignment and reading order
                MessageBoxOptions options = 0;
                string contents = Locale.Ninvalidurl;
                if (Locale.IsRightToLeft)
                {
                    options = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
                    contents = RTLUtility.StringReplaceLRM(Locale.Ninvalidurl);
                }

                MessageBox.Show(contents, Locale.Ntitleerror,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, options);
            }
            else
            {
                // Only a valid address sets OK; otherwise the dialog stays open.
                DialogResult = DialogResult.OK;
                Close();
            }
            
        }
		#endregion

		#region Cancel
		private void CancelButt_Click(object sender, EventArgs e)
		{
            DialogResult = DialogResult.Cancel;
            // Cleared so that URL and DisplayName read empty after a cancel.
            URLText.Text = "";
            txtName.Text = "";
			Close();
		}
		#endregion
	}
}
