using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591


namespace EldeVel.Model.Commands.Dialogs
{
    partial class PageFilePane
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Panel panel3;
        private TreeView treeViewPages;
        private ListBox lbxPreview;
        private Label lblPagePreview;
        private Label lblPages;
        private Panel panel1;
        private PictureBox pictureBox;
        private SplitContainer splitContainer1;
        private Panel panel2;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel3 = new System.Windows.Forms.Panel();
            this.treeViewPages = new System.Windows.Forms.TreeView();
            this.lbxPreview = new System.Windows.Forms.ListBox();
            this.lblPagePreview = new System.Windows.Forms.Label();
            this.lblPages = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            this.panel3.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblPages);
            this.panel3.Controls.Add(this.lblPagePreview);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(312, 32);
            this.panel3.TabIndex = 0;
            // 
            // treeViewPages
            // 
            this.treeViewPages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewPages.HideSelection = false;
            this.treeViewPages.ItemHeight = 14;
            this.treeViewPages.Location = new System.Drawing.Point(0, 0);
            this.treeViewPages.Name = "treeViewPages";
            this.treeViewPages.Size = new System.Drawing.Size(146, 301);
            this.treeViewPages.TabIndex = 1;
            this.treeViewPages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewPages_AfterSelect);
            // 
            // lbxPreview
            // 
            this.lbxPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbxPreview.Location = new System.Drawing.Point(4, 8);
            this.lbxPreview.Name = "lbxPreview";
            this.lbxPreview.Size = new System.Drawing.Size(152, 275);
            this.lbxPreview.TabIndex = 0;
            this.lbxPreview.TabStop = false;
            // 
            // lblPagePreview
            // 
            this.lblPagePreview.Location = new System.Drawing.Point(152, 0);
            this.lblPagePreview.Name = "lblPagePreview";
            this.lblPagePreview.Size = new System.Drawing.Size(160, 32);
            this.lblPagePreview.TabIndex = 0;
            this.lblPagePreview.Text = "Page preview:";
            this.lblPagePreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPages
            // 
            this.lblPages.Location = new System.Drawing.Point(0, 0);
            this.lblPages.Name = "lblPages";
            this.lblPages.Size = new System.Drawing.Size(152, 32);
            this.lblPages.TabIndex = 0;
            this.lblPages.Text = "Select Page:";
            this.lblPages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox);
            this.panel1.Controls.Add(this.lbxPreview);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(162, 301);
            this.panel1.TabIndex = 2;
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(162, 301);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewPages);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(312, 301);
            this.splitContainer1.SplitterDistance = 146;
            this.splitContainer1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Location = new System.Drawing.Point(0, 35);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(312, 301);
            this.panel2.TabIndex = 4;
            // 
            // PageFilePane
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.panel3.ResumeLayout(false);
            this.Name = "PageFilePane";
            this.Size = new System.Drawing.Size(312, 336);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
