/*
 * User control for choosing a file on disk and deciding whether a link attaches it as a copy
 * stored in the document or as a shortcut to its path. The browse button fills the path box, and
 * the Path property and the two radio buttons hold the current choice. Initialize must supply the
 * controller before Link is read, because reading Link registers a new attachment with the
 * controller's document. Setting Link loads an existing attachment into the controls and remembers
 * it, so a later read returns that same attachment if the user changed nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;


namespace EldeVel.Model
{
	public class ComputerFile : UserControl
	{
		private TextBox txtDirectory;
		private Label lblFile;
		private Button btnBrowse;
        private Label lblPasteAs;
        private Panel panel1;
        private RadioButton rbtnFileCopy;
        private RadioButton rbtnFileShortCut;
        private Label lblWarning;
        /// <summary>
        /// Set only by Initialize; the Link getter dereferences it without a null check.
        /// </summary>
        private IController m_Controller;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ComputerFile()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Runs after InitializeComponent so the localized texts replace the designer's fixed
            // captions.
            SetLocalization();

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtDirectory = new System.Windows.Forms.TextBox();
            this.lblFile = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblPasteAs = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbtnFileShortCut = new System.Windows.Forms.RadioButton();
            this.rbtnFileCopy = new System.Windows.Forms.RadioButton();
            this.lblWarning = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDirectory
            // 
            this.txtDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDirectory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDirectory.Location = new System.Drawing.Point(4, 16);
            this.txtDirectory.Name = "txtDirectory";
            this.txtDirectory.Size = new System.Drawing.Size(244, 20);
            this.txtDirectory.TabIndex = 0;
            this.txtDirectory.Text = "";
            // 
            // lblFile
            // 
            this.lblFile.Location = new System.Drawing.Point(4, 0);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(100, 16);
            this.lblFile.TabIndex = 1;
            this.lblFile.Text = "File:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(256, 16);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 22);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblPasteAs
            // 
            this.lblPasteAs.Location = new System.Drawing.Point(8, 4);
            this.lblPasteAs.Name = "lblPasteAs";
            this.lblPasteAs.Size = new System.Drawing.Size(100, 16);
            this.lblPasteAs.TabIndex = 3;
            this.lblPasteAs.Text = "Paste As:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbtnFileShortCut);
            this.panel1.Controls.Add(this.rbtnFileCopy);
            this.panel1.Controls.Add(this.lblPasteAs);
            this.panel1.Location = new System.Drawing.Point(4, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(276, 44);
            this.panel1.TabIndex = 4;
            // 
            // rbtnFileShortCut
            // 
            this.rbtnFileShortCut.Checked = true;
            this.rbtnFileShortCut.Location = new System.Drawing.Point(68, 20);
            this.rbtnFileShortCut.Name = "rbtnFileShortCut";
            this.rbtnFileShortCut.Size = new System.Drawing.Size(140, 20);
            this.rbtnFileShortCut.TabIndex = 5;
            this.rbtnFileShortCut.TabStop = true;
            this.rbtnFileShortCut.Text = "File Shortcut";
            // 
            // rbtnFileCopy
            // 
            this.rbtnFileCopy.Location = new System.Drawing.Point(8, 20);
            this.rbtnFileCopy.Name = "rbtnFileCopy";
            this.rbtnFileCopy.Size = new System.Drawing.Size(116, 20);
            this.rbtnFileCopy.TabIndex = 4;
            this.rbtnFileCopy.Text = "File Copy";
            // 
            // lblWarning
            // 
            this.lblWarning.Location = new System.Drawing.Point(8, 112);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(320, 48);
            this.lblWarning.TabIndex = 5;
            // 
            // ComputerFile
            // 
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtDirectory);
            this.Name = "ComputerFile";
            this.Size = new System.Drawing.Size(336, 264);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region localization
        private void SetLocalization()
        {
            this.lblFile.Text = Locale.File;
            this.lblPasteAs.Text = Locale.PasteAs;
            this.rbtnFileCopy.Text = Locale.FileCopy;
            this.rbtnFileShortCut.Text = Locale.FileShortcut;
            this.btnBrowse.Text = Locale.Fhtmlbrowse;
            this.lblWarning.Text = Locale.Nshortcutattach;
        }
        #endregion

        public string Path
        {
            get
            {
                return txtDirectory.Text; 
            }
            set 
            { 
                txtDirectory.Text = value;
            }
        }
        /// <summary>
        /// True when File Copy is selected; the designer starts with File Shortcut checked, so a
        /// fresh control reports false.
        /// </summary>
        public bool IsFileCopy()
        {
            if (this.rbtnFileCopy.Checked)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The document that the link's attachment is added to.
        /// </summary>
        public void Initialize(IController controller)
        {
            m_Controller = controller;
        }

        public bool IsFileValid()
        {
            // Checks only that a file exists at the typed path, so an empty path or a directory
            // gives false.
            return System.IO.File.Exists(Path);
        }

        /// <summary>
        /// The attachment of the link being edited, kept while its path and kind stay as they were.
        /// </summary>
        private Attachment m_EditedAttachment;

        /// <summary>
        /// Reading the link adds its attachment to the document: a copy of the file stored in the
        /// book, or a shortcut to its path. The edited link's own attachment is kept when its path
        /// and kind are unchanged.
        /// </summary>
        public Link Link
        {
            get
            {
                Attachment attachment = m_EditedAttachment;
                // Reuse needs both conditions: the stored kind matches the radio choice, and the
                // path box still holds what the setter showed, the BLOB name for a copy or the
                // file path for a shortcut. Example: opening a shortcut link and changing nothing
                // returns the same attachment without adding it again.
                if (attachment != null && (attachment.AttachmentType == AttachmentType.BLOB) == IsFileCopy()
                    && Path == (IsFileCopy() ? attachment.Source.GetBLOBName() : attachment.Path))
                    return new Link(LinkType.Attachment, attachment);
                if (IsFileCopy())
                {
                    // A copy reads the file through the BLOB source manager, and its display name
                    // is the file part of the BLOB name.
                    attachment = new Attachment(BLOBSourceManager.GetBlobSource(Path, true));
                    attachment.DisplayName = System.IO.Path.GetFileName(attachment.Source.GetBLOBName());
                    attachment.AttachmentType = AttachmentType.BLOB;
                }
                else
                {
                    attachment = new Attachment();
                    attachment.Path = Path;
                    attachment.AttachmentType = AttachmentType.LocalFile;
                }
                // Both new kinds are named after the file part of the typed path, and every read
                // that reaches this point adds another attachment to the document.
                attachment.Name = System.IO.Path.GetFileName(Path);
                m_Controller.GetDocument().AddAttachment(attachment);
                return new Link(LinkType.Attachment, attachment);
            }
            set
            {
                if (!CanEditLink(value))
                    return;
                // Remembered for the reuse check in the getter; a link that CanEditLink rejects
                // leaves the controls and this field unchanged.
                var attachment = m_EditedAttachment = (Attachment)value.LinkObject;
                bool copy = attachment.AttachmentType == AttachmentType.BLOB;
                Path = copy ? attachment.Source.GetBLOBName() : attachment.Path;
                rbtnFileCopy.Checked = copy;
                rbtnFileShortCut.Checked = !copy;
            }
        }

        /// <summary>
        /// True for a link to a file attachment, stored in the book or a shortcut.
        /// </summary>
        public bool CanEditLink(Link link)
        {
            var attachment = link == null ? null : link.LinkObject as Attachment;
            return link != null && link.LinkType == LinkType.Attachment && attachment != null
                   && (attachment.AttachmentType == AttachmentType.BLOB || attachment.AttachmentType == AttachmentType.File);
        }

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
            
            if(openFileDialog.ShowDialog() == DialogResult.OK)
            {
		        txtDirectory.Text = openFileDialog.FileName;  
            }
            }

        }
	}
}
