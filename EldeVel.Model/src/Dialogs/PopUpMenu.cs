/*
 * A user control that holds the font and size pickers and a toolbar of formatting buttons, and
 * owns a floating CharsPanel of special characters. A toolbar click on the "char" button shows the
 * panel under that button, and the "osk" button starts the on-screen keyboard. The press flag
 * records that the panel was opened, and WndProc or HideChar hide it later. On load, the panel is
 * tied to the parent form, and the keyboard button is disabled on 64-bit systems that lack a
 * Windows keyboard.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EldeVel.Utility;
using EldeVel.Localization;
using Win32Interop;

namespace EldeVel.Model.Dialogs
{
	public class PopUpMenu : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.ComboBox cmbFonts;
		public System.Windows.Forms.ComboBox cmbSize;
		public System.Windows.Forms.ToolBar toolBar1;
		public System.Windows.Forms.ToolBarButton tbnBold;
		public System.Windows.Forms.ToolBarButton tbnItalic;
		public System.Windows.Forms.ToolBarButton tbnUnder;
		public System.Windows.Forms.ToolBarButton tbnColor;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		public System.Windows.Forms.ToolBarButton tbnALeft;
		public System.Windows.Forms.ToolBarButton tbnACenter;
		public System.Windows.Forms.ToolBarButton tbnARight;
		public System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		public System.Windows.Forms.ToolBarButton tbnBullet;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		public System.Windows.Forms.ToolBarButton tbnLower;
		public System.Windows.Forms.ToolBarButton tbnUpper;
		private System.Windows.Forms.ToolBarButton tbnChar;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarOSK;
        private System.Windows.Forms.ImageList imageListSmallGrey;
        CharsPanel mCharPanel;
        /// <summary>
        /// Set true when the character panel is opened; WndProc clears it, and HideChar reads it
        /// without clearing it.
        /// </summary>
        bool press;
		public PopUpMenu()
		{
           InitializeComponent();
            RTLUtility.SetRightToLeft(this);
            mCharPanel = new CharsPanel();
            mCharPanel.Visible = false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void WndProc(ref Message m)
		{
			int rmsg=m.Msg;

			// Hides an opened panel when this message and parameter pair arrives.
			if(rmsg==0x0210 && (int)m.WParam == 0x201)
			{
				if(press)
				{
					mCharPanel.Hide();
				}

				press = false;
			}

			base.WndProc (ref m);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopUpMenu));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmbFonts = new System.Windows.Forms.ComboBox();
			this.cmbSize = new System.Windows.Forms.ComboBox();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.tbnColor = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.tbnBold = new System.Windows.Forms.ToolBarButton();
			this.tbnItalic = new System.Windows.Forms.ToolBarButton();
			this.tbnUnder = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.tbnALeft = new System.Windows.Forms.ToolBarButton();
			this.tbnACenter = new System.Windows.Forms.ToolBarButton();
			this.tbnARight = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.tbnBullet = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.tbnUpper = new System.Windows.Forms.ToolBarButton();
			this.tbnLower = new System.Windows.Forms.ToolBarButton();
			this.tbnChar = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.toolBarOSK = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageListSmallGrey = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmbFonts);
			this.panel1.Controls.Add(this.cmbSize);
			this.panel1.Controls.Add(this.toolBar1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(608, 40);
			this.panel1.TabIndex = 11;
			// 
			// cmbFonts
			// 
			this.cmbFonts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFonts.Location = new System.Drawing.Point(8, 8);
			this.cmbFonts.Name = "cmbFonts";
			this.cmbFonts.Size = new System.Drawing.Size(208, 21);
			this.cmbFonts.TabIndex = 0;
			// 
			// cmbSize
			// 
			this.cmbSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSize.Items.AddRange(new object[] {
														 "8",
														 "9",
														 "10",
														 "11",
														 "12",
														 "14",
														 "16",
														 "18",
														 "20",
														 "22",
														 "24",
														 "26",
														 "28",
														 "36",
														 "48",
														 "72"});
			this.cmbSize.Location = new System.Drawing.Point(232, 8);
			this.cmbSize.Name = "cmbSize";
			this.cmbSize.Size = new System.Drawing.Size(50, 21);
			this.cmbSize.TabIndex = 1;
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.AutoSize = false;
            if (EldeVel.Localization.Locale.IsRightToLeft)
            {
                this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																toolBarOSK,
																toolBarButton5,
																this.tbnUpper,
																this.tbnLower,
																this.tbnChar,
																this.toolBarButton4,
																this.tbnBullet,
																this.toolBarButton3,
																this.tbnALeft,
																this.tbnACenter,
																this.tbnARight,
																this.toolBarButton2,
																this.tbnUnder,
																this.tbnItalic,
																this.tbnBold,
																this.toolBarButton1,
																this.tbnColor});
            }
            else
            {
                this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																this.tbnColor,
																this.toolBarButton1,
																this.tbnBold,
																this.tbnItalic,
																this.tbnUnder,
																this.toolBarButton2,
																this.tbnALeft,
																this.tbnACenter,
																this.tbnARight,
																this.toolBarButton3,
																this.tbnBullet,
																this.toolBarButton4,
																this.tbnUpper,
																this.tbnLower,
																this.tbnChar,
																this.toolBarButton5,
																this.toolBarOSK});
            }
			this.toolBar1.Divider = false;
			this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(290, 6);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(310, 26);
			this.toolBar1.TabIndex = 12;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// tbnColor
			// 
			this.tbnColor.Name = "tbnColor";
			this.tbnColor.Tag = "color";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnBold
			// 
			this.tbnBold.ImageIndex = 0;
			this.tbnBold.Name = "tbnBold";
			this.tbnBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnBold.Tag = "bold";
			// 
			// tbnItalic
			// 
			this.tbnItalic.ImageIndex = 1;
			this.tbnItalic.Name = "tbnItalic";
			this.tbnItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnItalic.Tag = "italic";
			// 
			// tbnUnder
			// 
			this.tbnUnder.ImageIndex = 2;
			this.tbnUnder.Name = "tbnUnder";
			this.tbnUnder.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnUnder.Tag = "under";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnALeft
			// 
			this.tbnALeft.ImageIndex = 3;
			this.tbnALeft.Name = "tbnALeft";
			this.tbnALeft.Pushed = true;
			this.tbnALeft.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnALeft.Tag = "aleft";
			// 
			// tbnACenter
			// 
			this.tbnACenter.ImageIndex = 4;
			this.tbnACenter.Name = "tbnACenter";
			this.tbnACenter.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnACenter.Tag = "acenter";
			// 
			// tbnARight
			// 
			this.tbnARight.ImageIndex = 5;
			this.tbnARight.Name = "tbnARight";
			this.tbnARight.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnARight.Tag = "aright";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnBullet
			// 
			this.tbnBullet.ImageIndex = 6;
			this.tbnBullet.Name = "tbnBullet";
			this.tbnBullet.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnBullet.Tag = "bullet";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Name = "toolBarButton4";
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnUpper
			// 
			this.tbnUpper.ImageIndex = 7;
			this.tbnUpper.Name = "tbnUpper";
			this.tbnUpper.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnUpper.Tag = "upper";
			// 
			// tbnLower
			// 
			this.tbnLower.ImageIndex = 8;
			this.tbnLower.Name = "tbnLower";
			this.tbnLower.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbnLower.Tag = "lower";
			// 
			// tbnChar
			// 
			this.tbnChar.ImageIndex = 9;
			this.tbnChar.Name = "tbnChar";
			this.tbnChar.Tag = "char";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Name = "toolBarButton5";
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarOSK
			// 
			this.toolBarOSK.ImageIndex = 10;
			this.toolBarOSK.Name = "toolBarOSK";
			this.toolBarOSK.Tag = "osk";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			this.imageList1.Images.SetKeyName(7, "");
			this.imageList1.Images.SetKeyName(8, "");
			this.imageList1.Images.SetKeyName(9, "");
			this.imageList1.Images.SetKeyName(10, "");
			// 
			// imageListSmallGrey
			// 
			this.imageListSmallGrey.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallGrey.ImageStream")));
			this.imageListSmallGrey.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmallGrey.Images.SetKeyName(0, "keyb_sm_gr.ico");
			// 
			// PopUpMenu
			// 
			this.Controls.Add(this.panel1);
			this.Name = "PopUpMenu";
			this.Size = new System.Drawing.Size(608, 40);
			this.Load += new System.EventHandler(this.PopUpMenu_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Subscribers attach directly to the panel's event, so presses reach them without passing
        /// through this control.
        /// </summary>
        public event CharsPanel.CharPressDelegate CharPressed
        {
            add
            {
                mCharPanel.CharPressed += value;
            }
            remove
            {
                mCharPanel.CharPressed -= value;
            }
        }

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag.ToString()=="char")
			{
				press=true;
                // The panel is shown far away first, then moved, so its Width is ready when the
                // final position is worked out.
                mCharPanel.Location = new Point(10000, 10000);
                mCharPanel.Show();
                // This lines up the panel's right edge with the button's right edge, just below
                // the button. For example, a button at X=200 with width 23 and height 22, and a
                // panel 150 wide, gives toolbar point (73, 22), which is then turned into screen
                // coordinates.
                mCharPanel.Location = toolBar1.PointToScreen(new Point(e.Button.Rectangle.Width + e.Button.Rectangle.Location.X - mCharPanel.Width, e.Button.Rectangle.Location.Y + e.Button.Rectangle.Height));
				mCharPanel.TopMost=true;
				
			}			
			else if(e.Button.Tag.ToString()=="osk")
			{
				OnScreenKeyboard.StartOnScreenKeyboard();
			}
		}

		public void HideChar()
		{
			if(press)
				mCharPanel.Hide();
		}

		private void PopUpMenu_Load(object sender, System.EventArgs e)
		{
			// This needs a parent form, because a null ParentForm throws here.
			mCharPanel.Owner=this.ParentForm;
			mCharPanel.TopLevel=this.ParentForm.TopLevel;
			mCharPanel.TopMost=this.ParentForm.TopMost;


            if (OSVersion.Is64BitOperatingSystem() && !OnScreenKeyboard.IsWindowsKeyboardPresent())
            {
                // The grey list becomes the disabled image list, so index 0 shows its keyboard
                // icon while the button is disabled.
                User32.SendMessage(toolBar1.Handle, Win32Constants.Messages.TB_SETDISABLEDIMAGELIST, 0, imageListSmallGrey.Handle);
                toolBarOSK.Enabled = false;
                toolBarOSK.ImageIndex = 0;
            }
		}
	}
}
