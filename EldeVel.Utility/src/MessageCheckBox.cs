/*
 * Shows a message with an OK button and a check box in a fixed, topmost dialog. The caller sets
 * its texts and, optionally, its size, shows it, then reads Checked after OK closes it.
 */
using EldeVel.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EldeVel.Utility
{
	public class MessageCheckBox : Form
	{
		private Button button1;
		private Container components;
		private CheckBox checkBox;
		private Label label1;

		public bool Checked
		{
			get { return checkBox.Checked; }
		}

		public MessageCheckBox()
		{
			InitializeComponent();
		}

		public void SetSize(int nWidth, int nHeight)
		{
			// Sizes at or below 84 by 78 are ignored. A 300 by 200 size puts the button at
			// (108,130) and the check box at (16,162), and makes the label 272 by 122.
			if((nWidth>84) && (nHeight>78))
			{
				button1.Location = new Point((nWidth-84)/2,nHeight-70);
				checkBox.Location = new Point(16,nHeight-38);
				label1.Size = new Size(nWidth-28,nHeight-78);
				ClientSize = new Size(nWidth, nHeight);
			}
		}

		public void SetText(string strCaption, string strMessage, string strDontShow, string strOK)
		{
			button1.Text = strOK;
			checkBox.Text = strDontShow;
			label1.Text = strMessage;
			Text = strCaption;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.checkBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(104, 112);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// checkBox
			// 
			this.checkBox.Location = new System.Drawing.Point(16, 144);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(264, 24);
			this.checkBox.TabIndex = 1;
			this.checkBox.Text = "Don\'t show this message next time";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 80);
			this.label1.TabIndex = 2;
			this.label1.Text = "label1";
			// 
			// MessageCheckBox
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 182);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBox);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageCheckBox";
			this.ShowInTaskbar = false;
			this.Text = "Title";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		private void button1_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
