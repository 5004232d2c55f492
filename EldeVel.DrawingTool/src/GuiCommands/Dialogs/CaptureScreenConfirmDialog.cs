/*
 * Dialog that tells the user which folder and file a screen capture went to, with a checkbox to
 * stop showing it again. The parameterless constructor builds the controls and then applies
 * right-to-left layout and localized texts. The FileName and FolderName setters fill the labels
 * and widen the form when the text does not fit. After the dialog closes, the caller reads the
 * checkbox through CanShowAgain.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.DrawingTool.GuiCommands.Dialogs
{
    sealed class CaptureScreenConfirmDialog : Form
    {
        private string m_FileName;
        private string m_FolderName;
        private IContainer components;
        private PictureBox pbInfo;
        private Label lblFolder;
        private Label lblFile;
        private CheckBox chbNotShowAgain;
        private Button btnOk;
        private Button btnCancel;


        public CaptureScreenConfirmDialog()
        {
            // This must run first, because the lines below set properties on controls that
            // InitializeComponent creates.
            InitializeComponent();

            RTLUtility.SetRightToLeft(this);

            pbInfo.Image =
                SystemIcons.Information.ToBitmap();

            btnOk.Text = Locale.Ok;
            btnCancel.Text = Locale.Cancel;
            chbNotShowAgain.Text = Locale.DontShowThisMessageNextTime;


            Text = Locale.CaptureScreenConfirmDialogTitle;
        }


        /// <summary>
        /// Chains to the parameterless constructor so the labels exist before the setters write to
        /// them.
        /// </summary>
        public CaptureScreenConfirmDialog(string pFileName, string pFolderName)
            : this()
        {

            FileName = pFileName;
            FolderName = pFolderName;
        }


        public string FileName
        {
            get { return m_FileName; }
            set
            {
                m_FileName = value;
                // This setter only ever grows the form, using the label's width after the new text
                // is set. For example, with the label at X 75 and a text 260 pixels wide, 335
                // exceeds the client width of 286, so the client area widens to 335. A shorter
                // name leaves the size as it is.
                lblFile.Text = string.Format(Locale.FileNameMsgTmpl, value);
                int widthNeed = lblFile.Width + lblFile.Location.X;
                if (ClientSize.Width < widthNeed)
                    ClientSize = new Size(widthNeed, ClientSize.Height);
            }
        }

        public string FolderName
        {
            get { return m_FolderName; }
            set
            {
                m_FolderName = value;
                lblFolder.Text = string.Format(Locale.FolderNameMsgTmpl, value);
                // Unlike FileName, this compares against the outer Width, which includes the
                // border, and adds a 25-pixel margin.
                int widthNeed = lblFolder.Width + lblFolder.Location.X + 25;
                if (Width < widthNeed)
                    Width = widthNeed;
            }
        }

        public bool CanShowAgain
        {
            // True when the checkbox is left unchecked.
            get { return !chbNotShowAgain.Checked; }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pbInfo = new PictureBox();
            lblFolder = new Label();
            lblFile = new Label();
            chbNotShowAgain = new CheckBox();
            btnOk = new Button();
            btnCancel = new Button();
            ((ISupportInitialize)(pbInfo)).BeginInit();
            SuspendLayout();
            // 
            // pbInfo
            // 
            pbInfo.Location = new Point(12, 12);
            pbInfo.Name = "pbInfo";
            pbInfo.Size = new Size(32, 32);
            pbInfo.TabIndex = 0;
            pbInfo.TabStop = false;
            // 
            // lblFolder
            // 
            lblFolder.AutoSize = true;
            lblFolder.Location = new Point(75, 16);
            lblFolder.Name = "lblFolder";
            lblFolder.Size = new Size(80, 15);
            lblFolder.TabIndex = 3;
            lblFolder.Text = "Folder name:";
            // 
            // lblFile
            // 
            lblFile.AutoSize = true;
            lblFile.Location = new Point(75, 37);
            lblFile.Name = "lblFile";
            lblFile.Size = new Size(62, 15);
            lblFile.TabIndex = 4;
            lblFile.Text = "File name";
            // 
            // chbNotShowAgain
            // 
            chbNotShowAgain.AutoSize = true;
            chbNotShowAgain.Location = new Point(27, 68);
            chbNotShowAgain.Name = "chbNotShowAgain";
            chbNotShowAgain.Size = new Size(208, 19);
            chbNotShowAgain.TabIndex = 2;
            chbNotShowAgain.Text = "Do not show this message again";
            chbNotShowAgain.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(83, 100);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(88, 23);
            btnOk.TabIndex = 0;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(180, 100);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(88, 23);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // CaptureScreenConfirmDialog
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(286, 137);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(chbNotShowAgain);
            Controls.Add(lblFile);
            Controls.Add(lblFolder);
            Controls.Add(pbInfo);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CaptureScreenConfirmDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Image, obtained by the capture";
            ((ISupportInitialize)(pbInfo)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
