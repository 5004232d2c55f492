/*
 * Edits the link of one object in a modal dialog that has four panes, for a web page, a page in
 * this file, a computer file and an attachment. A radio option chooses which pane is shown. Load
 * reads the object's current link to pick the starting option and the double-click mode. OK
 * validates the visible pane, closes the object's audio device, writes the pane's link to the
 * object and then sets the double-click flag. Delete writes an empty link instead. The panes must
 * be initialized in the constructor before Load reads them.
 */
using System;
using System.Windows.Forms;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using Locale = EldeVel.Localization.Locale;

namespace EldeVel.Model.Commands.Dialogs
{
    /// <summary>
    /// Dialog that edits the link on one object and whether double-click opens it; every change is
    /// written straight to that object, so Cancel only leaves untouched what was not yet assigned.
    /// </summary>
    public class LinkDialog : EldeVelDialog
    {
        /// <summary>
        /// The object whose Link is read on load and replaced on OK or delete; the dialog keeps no
        /// separate working copy, so each assignment changes the object itself.
        /// </summary>
        private readonly ObjectWithProperties m_object;

        #region Initialize

        /// <summary>
        /// Both arguments are required; the page and file panes need the controller, and the
        /// attachment pane gets a snapshot array of the document's attachments taken at
        /// construction.
        /// </summary>
        public LinkDialog(ObjectWithProperties obj, IController controller)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (controller == null)
                throw new ArgumentNullException("controller");

            m_object = obj;

            // Must come before the pane Initialize calls, because it creates the ctl fields those
            // calls use.
            InitializeComponent();

            ctlLinkToPage.Initialize(controller);
            ctlLinkToFile.Initialize(controller);
            ctlLinkToAttachment.Initialize(controller.GetDocument().Attachments.ToArray());

            // Runs after InitializeComponent so the localized texts overwrite the English defaults
            // set by the designer code.
            ApplyLocalization();
        }

        #endregion

        #region member styles 

        /// <summary>
        /// Called from the OK button after DialogResult is already OK, so an early return for an
        /// invalid entry resets it to None to keep the dialog open.
        /// </summary>
        protected override void OK()
        {
            // The radio options share one group box, so at most one branch applies. If the page
            // option is checked but no page is selected, no branch assigns a link and only the
            // double-click flag below changes.
            if (rbLinkToUrl.Checked)
            {
                if (ctlLinkToUrl.IsUrlValid())
                {
                    // The audio device is closed before the link is replaced, and only on branches
                    // that go on to assign a link.
                    m_object.CloseAudioDevice(false);
                    m_object.Link = ctlLinkToUrl.Link;
                }
                else
                {
                    var message = Locale.Ninvalidurl;
                    // For right-to-left locales the warning text is passed through the LRM helper
                    // before it is shown.
                    if (Locale.IsRightToLeft)
                        message = EldeVel.Localization.RTLUtility.StringReplaceLRM(message);
                    EldeVel.Utility.MessageBox.ShowOKWarning(message);
                    DialogResult = DialogResult.None;
                    return;
                }
            }
            else if (rbLinkToPage.Checked && ctlLinkToPage.IsPageSelected())
            {
                m_object.CloseAudioDevice(false);
                m_object.Link = ctlLinkToPage.Link;
            }
            else if (rbLinkToFile.Checked)
            {
                if (ctlLinkToFile.IsFileValid())
                {
                    m_object.CloseAudioDevice(false);
                    Link link = ctlLinkToFile.Link;

                    // A file link with no LinkObject cancels the whole dialog instead of showing
                    // an error, so the double-click mode below is not saved either.
                    if (link.LinkObject == null)
                    {
                        DialogResult = DialogResult.Cancel;
                        return;
                    }

                    m_object.Link = link;
                }
                else
                {
                    // The file branch keeps the dialog open the same way the URL branch does, by
                    // resetting DialogResult to None before returning.
                    EldeVel.Utility.MessageBox.ShowOKError(Locale.FileIsNoExist);
                    DialogResult = DialogResult.None;
                    return;
                }
            }
            else if (rbLinkToAttachment.Checked)
            {
                m_object.CloseAudioDevice(false);
                Link link = ctlLinkToAttachment.Link;
                // A null attachment link leaves the previous link in place, but the double-click
                // mode below is still applied to it.
                if (link != null)
                {
                    m_object.Link = link;
                }
            }
            // Runs for every branch that reaches here, so it assumes m_object.Link is never null.
            m_object.Link.IsDoubleClickAllowed = rbOpenLink.Checked;
            // Close ends the modal dialog with whatever DialogResult is set at this point, which
            // is OK when arriving from BtnOk_Click.
            Close();
        }

        #endregion

        #region private methods 

        /// <summary>
        /// Each text comes from Locale, so the literal strings in InitializeComponent are only seen
        /// if this method is not called.
        /// </summary>
        private void ApplyLocalization()
        {
            Text = Localization.Locale.PasteLink;
            rbLinkToUrl.Text = Localization.Locale.WebPage;
            rbLinkToPage.Text = Localization.Locale.PageInThisFile;
            rbLinkToFile.Text = Localization.Locale.ComputerFile;
            rbLinkToAttachment.Text = Localization.Locale.CurrentAttachments;
            gbxLaunchingKind.Text = Localization.Locale.ChooseDoubleClickMode;
            rbDefaultMode.Text = Localization.Locale.DefaultMode;
            rbOpenLink.Text = Localization.Locale.OpenLink;
            btnDeleteLink.Text = Localization.Locale.DeleteLink;
            btnCancel.Text = Localization.Locale.Cancel;
            btnOk.Text = Localization.Locale.Ok;
        }

        /// <summary>
        /// All four panes are docked to fill pnlContent, so hiding three and showing one leaves
        /// exactly one pane visible; the three sibling methods below follow the same pattern.
        /// </summary>
        private void ShowLinkToAttachmentSettings()
        {
            ctlLinkToUrl.Hide();
            ctlLinkToPage.Hide();
            ctlLinkToFile.Hide();
            ctlLinkToAttachment.Show();
        }

        private void ShowLinkToFileSettings()
        {
            ctlLinkToUrl.Hide();
            ctlLinkToPage.Hide();
            ctlLinkToAttachment.Hide();
            ctlLinkToFile.Show();
        }

        private void ShowLinkToPageSettings()
        {
            ctlLinkToUrl.Hide();
            ctlLinkToFile.Hide();
            ctlLinkToAttachment.Hide();
            ctlLinkToPage.Show();
        }

        private void ShowLinkToUrlSettings()
        {
            ctlLinkToPage.Hide();
            ctlLinkToFile.Hide();
            ctlLinkToAttachment.Hide();
            ctlLinkToUrl.Show();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Picks the first pane that can edit the current link, in the order URL, page, file,
        /// attachment; a link none of them accepts leaves no option checked.
        /// </summary>
        private void LinkDialog_Load(Object sender, EventArgs e)
        {
            // The delete button is disabled in the designer and is enabled here only when the
            // object already has a link.
            btnDeleteLink.Enabled = m_object.Link.LinkType != LinkType.None;
            if (m_object.Link.LinkType == LinkType.None)
            {
                // Checking an option raises its CheckedChanged handler, which shows the matching
                // pane, so no branch here calls a Show method directly.
                rbLinkToUrl.Checked = true;
            }
            else if (ctlLinkToUrl.CanEditLink(m_object.Link))
            {
                // The link is given to the pane before its option is checked, so the pane already
                // holds the link when it becomes visible.
                ctlLinkToUrl.Link = m_object.Link;
                rbLinkToUrl.Checked = true;
            }
            else if (ctlLinkToPage.CanEditLink(m_object.Link))
            {
                ctlLinkToPage.Link = m_object.Link;
                rbLinkToPage.Checked = true;
                // OK stays disabled until a page is selected; CtlLinkToPage_SelectedPageChanged
                // enables it again.
                btnOk.Enabled = ctlLinkToPage.IsPageSelected();
            }
            else if (ctlLinkToFile.CanEditLink(m_object.Link))
            {
                ctlLinkToFile.Link = m_object.Link;
                rbLinkToFile.Checked = true;
            }
            else if (ctlLinkToAttachment.CanEditLink(m_object.Link))
            {
                ctlLinkToAttachment.Link = m_object.Link;
                rbLinkToAttachment.Checked = true;
            }

            // The two mode buttons share gbxLaunchingKind, so checking one clears the other and
            // the choice mirrors the link's flag.
            if (m_object.Link.IsDoubleClickAllowed)
            {
                rbOpenLink.Checked = true;
            }
            else
            {
                rbDefaultMode.Checked = true;
            }

            // Right-to-left layout is applied last so it also covers the state set above.
            RTLUtility.SetRightToLeft(this);
        }

        private void BtnCancel_Click(Object sender, EventArgs e)
        {
            // Nothing writes to m_object before OK or Delete, so cancelling closes with the
            // object's link as it was at load.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Deleting replaces the link with an empty Link and closes with OK, bypassing OK() and the
        /// double-click setting.
        /// </summary>
        private void BtnDeleteLink_Click(Object sender, EventArgs e)
        {
            // As in OK, the audio device is closed before the link is replaced.
            m_object.CloseAudioDevice(false);
            m_object.Link = new Link();
            btnDeleteLink.Enabled = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnOk_Click(Object sender, EventArgs e)
        {
            // OK is set first; OK() may then change it to None, which keeps the dialog open, or to
            // Cancel for a file link without a LinkObject.
            DialogResult = DialogResult.OK;
            OK();
        }

        private void CtlLinkToPage_SelectedPageChanged(Object sender, EventArgs e)
        {
            // Any page change re-enables OK without checking IsPageSelected again.
            btnOk.Enabled = true;
        }

        /// <summary>
        /// Each option's handler fires for both checking and unchecking; showing the same pane
        /// twice is harmless because each method hides the other three panes.
        /// </summary>
        private void RbLinkToAttachment_CheckedChanged(Object sender, EventArgs e)
        {
            ShowLinkToAttachmentSettings();
        }

        private void RbLinkToFile_CheckedChanged(Object sender, EventArgs e)
        {
            ShowLinkToFileSettings();
        }

        private void RbLinkToPage_CheckedChanged(Object sender, EventArgs e)
        {
            ShowLinkToPageSettings();
            // For example, if the page option becomes checked with no page selected, the result is
            // false || false, so OK is disabled. If the page option is unchecked because another
            // option was chosen, !Checked is true, so OK is enabled again.
            btnOk.Enabled = !rbLinkToPage.Checked || ctlLinkToPage.IsPageSelected();
        }

        private void RbLinkToUrl_CheckedChanged(Object sender, EventArgs e)
        {
            ShowLinkToUrlSettings();
        }

        #endregion

        #region Controls definitions
        #region Controls Declaration

        /// <summary>
        /// Controls created by InitializeComponent. The four link options are mutually exclusive
        /// because they share gbxLinkKind, and rbOpenLink and rbDefaultMode are mutually exclusive
        /// because they share gbxLaunchingKind.
        /// </summary>
        private System.Windows.Forms.GroupBox gbxLinkKind;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDeleteLink;
        private EldeVel.Model.Dialogs.HighlighterRadioButton rbLinkToAttachment;
        private EldeVel.Model.Dialogs.HighlighterRadioButton rbLinkToFile;
        private EldeVel.Model.Dialogs.HighlighterRadioButton rbLinkToPage;
        private EldeVel.Model.Dialogs.HighlighterRadioButton rbLinkToUrl;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.GroupBox gbxLaunchingKind;
        /// <summary>
        /// The four panes are stacked in pnlContent at the same size; the Show*Settings methods
        /// decide which one is visible, and OK reads only the pane whose option is checked.
        /// </summary>
        private EldeVel.Model.Dialogs.ObjectAttachTab ctlLinkToAttachment;
        private ComputerFile ctlLinkToFile;
        private PageFilePane ctlLinkToPage;
        private WebPagePane ctlLinkToUrl;
        private System.Windows.Forms.RadioButton rbOpenLink;
        private System.Windows.Forms.RadioButton rbDefaultMode;

        #endregion

        /// <summary>
        /// this method initialize all controls components
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkDialog));
            this.gbxLinkKind = new System.Windows.Forms.GroupBox();
            this.rbLinkToAttachment = new EldeVel.Model.Dialogs.HighlighterRadioButton();
            this.rbLinkToFile = new EldeVel.Model.Dialogs.HighlighterRadioButton();
            this.rbLinkToPage = new EldeVel.Model.Dialogs.HighlighterRadioButton();
            this.rbLinkToUrl = new EldeVel.Model.Dialogs.HighlighterRadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDeleteLink = new System.Windows.Forms.Button();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.ctlLinkToUrl = new WebPagePane();
            this.ctlLinkToPage = new PageFilePane();
            this.ctlLinkToFile = new EldeVel.Model.ComputerFile();
            this.ctlLinkToAttachment = new EldeVel.Model.Dialogs.ObjectAttachTab();
            this.gbxLaunchingKind = new System.Windows.Forms.GroupBox();
            this.rbOpenLink = new System.Windows.Forms.RadioButton();
            this.rbDefaultMode = new System.Windows.Forms.RadioButton();
            this.gbxLinkKind.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.gbxLaunchingKind.SuspendLayout();
            this.SuspendLayout();

            // gbxLinkKind
            this.gbxLinkKind.Controls.Add(this.rbLinkToAttachment);
            this.gbxLinkKind.Controls.Add(this.rbLinkToFile);
            this.gbxLinkKind.Controls.Add(this.rbLinkToPage);
            this.gbxLinkKind.Controls.Add(this.rbLinkToUrl);
            this.gbxLinkKind.Location = new System.Drawing.Point(8, 4);
            this.gbxLinkKind.Name = "gbxLinkKind";
            this.gbxLinkKind.Size = new System.Drawing.Size(156, 233);
            this.gbxLinkKind.TabIndex = 4;
            this.gbxLinkKind.TabStop = false;

            // rbLinkToAttachment
            this.rbLinkToAttachment.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbLinkToAttachment.Image = ((System.Drawing.Image)(resources.GetObject("rbLinkToAttachment.Image")));
            this.rbLinkToAttachment.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rbLinkToAttachment.Location = new System.Drawing.Point(1, 174);
            this.rbLinkToAttachment.Name = "rbLinkToAttachment";
            this.rbLinkToAttachment.Size = new System.Drawing.Size(153, 58);
            this.rbLinkToAttachment.TabIndex = 3;
            this.rbLinkToAttachment.Text = "Current Attachments";
            this.rbLinkToAttachment.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.rbLinkToAttachment.CheckedChanged += new System.EventHandler(this.RbLinkToAttachment_CheckedChanged);

            // rbLinkToFile
            this.rbLinkToFile.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbLinkToFile.Image = ((System.Drawing.Image)(resources.GetObject("rbLinkToFile.Image")));
            this.rbLinkToFile.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rbLinkToFile.Location = new System.Drawing.Point(1, 118);
            this.rbLinkToFile.Name = "rbLinkToFile";
            this.rbLinkToFile.Size = new System.Drawing.Size(153, 56);
            this.rbLinkToFile.TabIndex = 2;
            this.rbLinkToFile.Text = "File on this Computer";
            this.rbLinkToFile.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.rbLinkToFile.CheckedChanged += new System.EventHandler(this.RbLinkToFile_CheckedChanged);

            // rbLinkToPage
            this.rbLinkToPage.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbLinkToPage.Image = ((System.Drawing.Image)(resources.GetObject("rbLinkToPage.Image")));
            this.rbLinkToPage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rbLinkToPage.Location = new System.Drawing.Point(1, 62);
            this.rbLinkToPage.Name = "rbLinkToPage";
            this.rbLinkToPage.Size = new System.Drawing.Size(153, 56);
            this.rbLinkToPage.TabIndex = 1;
            this.rbLinkToPage.Text = "Page in this File";
            this.rbLinkToPage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.rbLinkToPage.CheckedChanged += new System.EventHandler(this.RbLinkToPage_CheckedChanged);

            // rbLinkToUrl
            this.rbLinkToUrl.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbLinkToUrl.Image = ((System.Drawing.Image)(resources.GetObject("rbLinkToUrl.Image")));
            this.rbLinkToUrl.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.rbLinkToUrl.Location = new System.Drawing.Point(1, 6);
            this.rbLinkToUrl.Name = "rbLinkToUrl";
            this.rbLinkToUrl.Size = new System.Drawing.Size(153, 56);
            this.rbLinkToUrl.TabIndex = 0;
            this.rbLinkToUrl.Text = "Web Page";
            this.rbLinkToUrl.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.rbLinkToUrl.CheckedChanged += new System.EventHandler(this.RbLinkToUrl_CheckedChanged);

            // btnOk
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(411, 276);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 24);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);

            // btnCancel
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(495, 276);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);

            // btnDeleteLink
            this.btnDeleteLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteLink.Enabled = false;
            this.btnDeleteLink.Location = new System.Drawing.Point(8, 276);
            this.btnDeleteLink.Name = "btnDeleteLink";
            this.btnDeleteLink.Size = new System.Drawing.Size(156, 24);
            this.btnDeleteLink.TabIndex = 3;
            this.btnDeleteLink.Text = "Delete Link";
            this.btnDeleteLink.Click += new System.EventHandler(this.BtnDeleteLink_Click);

            // pnlContent
            this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContent.Controls.Add(this.ctlLinkToUrl);
            this.pnlContent.Controls.Add(this.ctlLinkToPage);
            this.pnlContent.Controls.Add(this.ctlLinkToFile);
            this.pnlContent.Controls.Add(this.ctlLinkToAttachment);
            this.pnlContent.Location = new System.Drawing.Point(168, 11);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(409, 188);
            this.pnlContent.TabIndex = 5;

            // ctlLinkToUrl
            this.ctlLinkToUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLinkToUrl.Location = new System.Drawing.Point(0, 0);
            this.ctlLinkToUrl.Name = "ctlLinkToUrl";
            this.ctlLinkToUrl.Size = new System.Drawing.Size(409, 188);
            this.ctlLinkToUrl.TabIndex = 0;

            // ctlLinkToPage
            this.ctlLinkToPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLinkToPage.Location = new System.Drawing.Point(0, 0);
            this.ctlLinkToPage.Name = "ctlLinkToPage";
            this.ctlLinkToPage.Size = new System.Drawing.Size(409, 188);
            this.ctlLinkToPage.TabIndex = 1;
            this.ctlLinkToPage.SelectedPageChanged += new System.EventHandler(this.CtlLinkToPage_SelectedPageChanged);

            // ctlLinkToFile
            this.ctlLinkToFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLinkToFile.Location = new System.Drawing.Point(0, 0);
            this.ctlLinkToFile.Name = "ctlLinkToFile";
            this.ctlLinkToFile.Size = new System.Drawing.Size(409, 188);
            this.ctlLinkToFile.TabIndex = 2;

            // ctlLinkToAttachment
            this.ctlLinkToAttachment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLinkToAttachment.Location = new System.Drawing.Point(0, 0);
            this.ctlLinkToAttachment.Name = "ctlLinkToAttachment";
            this.ctlLinkToAttachment.Size = new System.Drawing.Size(409, 188);
            this.ctlLinkToAttachment.TabIndex = 3;

            // gbxLaunchingKind
            this.gbxLaunchingKind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxLaunchingKind.Controls.Add(this.rbOpenLink);
            this.gbxLaunchingKind.Controls.Add(this.rbDefaultMode);
            this.gbxLaunchingKind.ForeColor = System.Drawing.Color.Black;
            this.gbxLaunchingKind.Location = new System.Drawing.Point(168, 205);
            this.gbxLaunchingKind.Name = "gbxLaunchingKind";
            this.gbxLaunchingKind.Size = new System.Drawing.Size(406, 65);
            this.gbxLaunchingKind.TabIndex = 8;
            this.gbxLaunchingKind.TabStop = false;
            this.gbxLaunchingKind.Text = "Choose a mode for double click";

            // rbOpenLink
            this.rbOpenLink.AutoSize = true;
            this.rbOpenLink.Location = new System.Drawing.Point(6, 42);
            this.rbOpenLink.Name = "rbOpenLink";
            this.rbOpenLink.Size = new System.Drawing.Size(70, 17);
            this.rbOpenLink.TabIndex = 1;
            this.rbOpenLink.TabStop = true;
            this.rbOpenLink.Text = "Open link";
            this.rbOpenLink.UseVisualStyleBackColor = true;

            // rbDefaultMode
            this.rbDefaultMode.AutoSize = true;
            this.rbDefaultMode.Location = new System.Drawing.Point(6, 19);
            this.rbDefaultMode.Name = "rbDefaultMode";
            this.rbDefaultMode.Size = new System.Drawing.Size(88, 17);
            this.rbDefaultMode.TabIndex = 0;
            this.rbDefaultMode.TabStop = true;
            this.rbDefaultMode.Text = "Default mode";
            this.rbDefaultMode.UseVisualStyleBackColor = true;

            // LinkDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(583, 309);
            this.Controls.Add(this.gbxLaunchingKind);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.btnDeleteLink);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbxLinkKind);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LinkDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Paste Link";
            this.Load += new System.EventHandler(this.LinkDialog_Load);
            this.gbxLinkKind.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.gbxLaunchingKind.ResumeLayout(false);
            this.gbxLaunchingKind.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
