using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace EldeVel.Model.Dialogs
{
    /// <summary>
    /// مسؤل عن عرض خانات الحروف للضغط اللقطي
    /// </summary>
    public class CharsPanel : Form
    {
        private Button mBtnSq;
        private Button mBtnDash;
        private Button button5;
        private Button button6;
        private Button button7;
        private Button button8;
        private Button button9;
        private Button button10;
        private Button button14;
        private Button button15;
        private ImageList imageList1;
        private IContainer components;

        public event CharPressDelegate CharPressed;

        public CharsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            components = new Container();
            ResourceManager resources = new ResourceManager(typeof (CharsPanel));
            mBtnSq = new Button();
            imageList1 = new ImageList(components);
            mBtnDash = new Button();
            button5 = new Button();
            button6 = new Button();
            button7 = new Button();
            button8 = new Button();
            button9 = new Button();
            button10 = new Button();
            button14 = new Button();
            button15 = new Button();
            SuspendLayout();
            //
            //mBtnSq
            //
            mBtnSq.FlatStyle = FlatStyle.Flat;
            mBtnSq.ImageIndex = 10;
            mBtnSq.ImageList = imageList1;
            mBtnSq.Location = new Point(4, 32);
            mBtnSq.Name = "mBtnSq";
            mBtnSq.Size = new Size(24, 24);
            mBtnSq.TabIndex = 0;
            mBtnSq.Tag = "1";
            mBtnSq.Click += Button_Click;
            //
            //imageList1
            //
            imageList1.ImageSize = new Size(16, 16);
            imageList1.ImageStream = ((ImageListStreamer) (resources.GetObject("imageList1.ImageStream")));
            imageList1.TransparentColor = Color.White;
            //
            //mBtnDash
            //
            mBtnDash.FlatStyle = FlatStyle.Flat;
            mBtnDash.ImageIndex = 0;
            mBtnDash.ImageList = imageList1;
            mBtnDash.Location = new Point(32, 4);
            mBtnDash.Name = "mBtnDash";
            mBtnDash.Size = new Size(24, 24);
            mBtnDash.TabIndex = 2;
            mBtnDash.Tag = "3";
            mBtnDash.Click += Button_Click;
            //
            //button5
            //
            button5.FlatStyle = FlatStyle.Flat;
            button5.ImageIndex = 4;
            button5.ImageList = imageList1;
            button5.Location = new Point(60, 32);
            button5.Name = "button5";
            button5.Size = new Size(24, 24);
            button5.TabIndex = 4;
            button5.Tag = "5";
            button5.Click += Button_Click;
            //
            //button6
            //
            button6.FlatStyle = FlatStyle.Flat;
            button6.ImageIndex = 1;
            button6.ImageList = imageList1;
            button6.Location = new Point(88, 4);
            button6.Name = "button6";
            button6.Size = new Size(24, 24);
            button6.TabIndex = 9;
            button6.Tag = "10";
            button6.Click += Button_Click;
            //
            //button7
            //
            button7.FlatStyle = FlatStyle.Flat;
            button7.ImageIndex = 5;
            button7.ImageList = imageList1;
            button7.Location = new Point(60, 4);
            button7.Name = "button7";
            button7.Size = new Size(24, 24);
            button7.TabIndex = 8;
            button7.Tag = "9";
            button7.Click += Button_Click;
            //
            //button8
            //
            button8.FlatStyle = FlatStyle.Flat;
            button8.ImageIndex = 7;
            button8.ImageList = imageList1;
            button8.Location = new Point(88, 32);
            button8.Name = "button8";
            button8.Size = new Size(24, 24);
            button8.TabIndex = 7;
            button8.Tag = "8";
            button8.Click += Button_Click;
            //
            //button9
            //
            button9.FlatStyle = FlatStyle.Flat;
            button9.ImageIndex = 2;
            button9.ImageList = imageList1;
            button9.Location = new Point(116, 4);
            button9.Name = "button9";
            button9.Size = new Size(24, 24);
            button9.TabIndex = 6;
            button9.Tag = "7";
            button9.Click += Button_Click;
            //
            //button10
            //
            button10.FlatStyle = FlatStyle.Flat;
            button10.ImageIndex = 8;
            button10.ImageList = imageList1;
            button10.Location = new Point(32, 32);
            button10.Name = "button10";
            button10.Size = new Size(24, 24);
            button10.TabIndex = 5;
            button10.Tag = "6";
            button10.Click += Button_Click;
            //
            //button14
            //
            button14.Enabled = false;
            button14.FlatStyle = FlatStyle.Flat;
            button14.Location = new Point(116, 32);
            button14.Name = "button14";
            button14.Size = new Size(24, 24);
            button14.TabIndex = 11;
            //
            //button15
            //
            button15.FlatStyle = FlatStyle.Flat;
            button15.ImageIndex = 6;
            button15.ImageList = imageList1;
            button15.Location = new Point(4, 4);
            button15.Name = "button15";
            button15.Size = new Size(24, 24);
            button15.TabIndex = 10;
            button15.Tag = "11";
            button15.Click += Button_Click;
            //
            //CharsPanel
            //
            AutoScaleBaseSize = new Size(5, 13);
            BackColor = SystemColors.Control;
            ClientSize = new Size(144, 60);
            Controls.Add(button14);
            Controls.Add(button15);
            Controls.Add(button6);
            Controls.Add(button7);
            Controls.Add(button8);
            Controls.Add(button9);
            Controls.Add(button10);
            Controls.Add(button5);
            Controls.Add(mBtnDash);
            Controls.Add(mBtnSq);
            FormBorderStyle = FormBorderStyle.None;
            Name = "CharsPanel";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ResumeLayout(false);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            Button btn = (Button) sender;
            if ((btn.Tag != null) && (btn.Tag.ToString() != ""))
            {
                int id = int.Parse(btn.Tag.ToString());
                switch (id)
                {
                    case 1:
                        if (CharPressed != null)
                            CharPressed.Invoke(Convert.ToChar(8730).ToString());
                        break;
                    case 2:
                        if (CharPressed != null)
                            CharPressed.Invoke(@"\u8805?");
                        break;
                    case 3:
                        if (CharPressed != null)
                            CharPressed.Invoke("-");

                        break;
                    case 4:
                        if (CharPressed != null)
                            CharPressed.Invoke(@"\u8804?");
                        break;
                    case 5:
                        if (CharPressed != null)
                            CharPressed.Invoke(">");
                        break;
                    case 6:
                        if (CharPressed != null)
                            CharPressed.Invoke("<");
                        break;
                    case 7:
                        if (CharPressed != null)
                            CharPressed.Invoke("=");
                        break;
                    case 8:
                        if (CharPressed != null)
                            CharPressed.Invoke(Convert.ToChar(177).ToString());
                        break;
                    case 9:
                        if (CharPressed != null)
                            CharPressed.Invoke(Convert.ToChar(215).ToString());
                        break;
                    case 10:
                        if (CharPressed != null)
                            CharPressed.Invoke(Convert.ToChar(247).ToString());
                        break;
                    case 11:
                        if (CharPressed != null)
                            CharPressed.Invoke("+");
                        break;
                }
            }
        }
        public delegate void CharPressDelegate(string rtf);

    }
}
