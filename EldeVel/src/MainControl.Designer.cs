namespace EldeVel
{
    partial class MainControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainControl));
            this.panelPages = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelLeftBorder = new System.Windows.Forms.Panel();
            this.graphicsViewLeft = new EldeVel.View.GraphicsView();
            this.menuWithoutSelection = new System.Windows.Forms.ContextMenu();
            this.menuItemPasteWS = new IconMenuItem();
            this.menuSeparator3 = new System.Windows.Forms.MenuItem();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelRightBorder = new System.Windows.Forms.Panel();
            this.graphicsViewRight = new EldeVel.View.GraphicsView();
            this.panelPages.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.panelLeftBorder.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.panelRightBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPages
            // 
            this.panelPages.Controls.Add(this.splitContainer);
            this.panelPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPages.Location = new System.Drawing.Point(0, 0);
            this.panelPages.Name = "panelPages";
            this.panelPages.Size = new System.Drawing.Size(691, 602);
            this.panelPages.TabIndex = 1;
            this.panelPages.SizeChanged += new System.EventHandler(this.panelPages_SizeChanged);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Enabled = true;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Size = new System.Drawing.Size(3, 602);
            this.splitContainer.TabIndex = 0;
            this.splitContainer.TabStop = false;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.panelLeft);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.panelRight);
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.SplitterWidth = 1;
            this.splitContainer.Panel2Collapsed = true;
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelLeft.Controls.Add(this.panelLeftBorder);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Padding = new System.Windows.Forms.Padding(3);
            this.panelLeft.Size = new System.Drawing.Size(333, 602);
            this.panelLeft.TabIndex = 2;
            this.panelLeft.Click += new System.EventHandler(this.panelLeft_Click);
            // 
            // panelLeftBorder
            // 
            this.panelLeftBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelLeftBorder.Controls.Add(this.graphicsViewLeft);
            this.panelLeftBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLeftBorder.Location = new System.Drawing.Point(5, 5);
            this.panelLeftBorder.Name = "panelLeftBorder";
            this.panelLeftBorder.Size = new System.Drawing.Size(319, 588);
            this.panelLeftBorder.TabIndex = 1;
            this.panelLeftBorder.Click += new System.EventHandler(this.panelLeftBorder_Click);
            this.panelLeftBorder.Enter += new System.EventHandler(this.panelLeftBorder_Enter);
            // 
            // graphicsViewLeft
            // 
            this.graphicsViewLeft.AllowDrop = true;
            this.graphicsViewLeft.BackColor = System.Drawing.Color.White;
            this.graphicsViewLeft.CanFocusOnChangeLocation = true;
            this.graphicsViewLeft.IsPinned = false;
            this.graphicsViewLeft.Location = new System.Drawing.Point(0, 0);
            this.graphicsViewLeft.Name = "graphicsViewLeft";
            this.graphicsViewLeft.PageMenu = this.menuWithoutSelection;
            this.graphicsViewLeft.Size = new System.Drawing.Size(275, 267);
            this.graphicsViewLeft.TabIndex = 0;
            // 
            // menuSeparator3
            // 
            this.menuSeparator3.Index = 8;
            this.menuSeparator3.Text = "-";
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRight.Controls.Add(this.panelRightBorder);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(333, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Padding = new System.Windows.Forms.Padding(3);
            this.panelRight.Size = new System.Drawing.Size(358, 602);
            this.panelRight.TabIndex = 1;
            this.panelRight.Click += new System.EventHandler(this.panelRight_Click);
            // 
            // panelRightBorder
            // 
            this.panelRightBorder.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelRightBorder.Controls.Add(this.graphicsViewRight);
            this.panelRightBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRightBorder.Location = new System.Drawing.Point(5, 5);
            this.panelRightBorder.Name = "panelRightBorder";
            this.panelRightBorder.Size = new System.Drawing.Size(344, 588);
            this.panelRightBorder.TabIndex = 2;
            this.panelRightBorder.Click += new System.EventHandler(this.panelRightBorder_Click);
            this.panelRightBorder.Enter += new System.EventHandler(this.panelRightBorder_Enter);
            // 
            // graphicsViewRight
            // 
            this.graphicsViewRight.AllowDrop = true;
            this.graphicsViewRight.BackColor = System.Drawing.Color.White;
            this.graphicsViewRight.CanFocusOnChangeLocation = true;
            this.graphicsViewRight.IsPinned = false;
            this.graphicsViewRight.Location = new System.Drawing.Point(0, 0);
            this.graphicsViewRight.Name = "graphicsViewRight";
            this.graphicsViewRight.PageMenu = this.menuWithoutSelection;
            this.graphicsViewRight.Size = new System.Drawing.Size(215, 267);
            this.graphicsViewRight.TabIndex = 0;
            // 
            // MainControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelPages);
            this.Name = "MainControl";
            this.Size = new System.Drawing.Size(700, 602);
            this.Load += new System.EventHandler(this.MainControl_Load);
            this.panelPages.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.panelLeftBorder.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRightBorder.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
