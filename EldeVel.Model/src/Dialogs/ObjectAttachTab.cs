/*
 * Shows a list of attachments in a single-select details list and turns the user's pick into a
 * Link. Initialize fills the list with one row per attachment. Clicks and selection changes record
 * the chosen attachment, and the Link getter builds a link from it, choosing the link type from
 * the attachment kind and file type. The Link setter works the other way, selecting the row that
 * holds the attachment of an editable link, and column widths are split evenly on load and on
 * resize.
 */
using System;
using System.Windows.Forms;

using EldeVel.Model.Abstractions;
using EldeVel.Utility;
using EldeVel.Localization;
using System.ComponentModel;

namespace EldeVel.Model.Dialogs
{
    internal class ObjectAttachTab : UserControl
    {
        #region Controls Definition
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.ColumnHeader columnFileName;
        private System.Windows.Forms.ColumnHeader columnFileSize;
        private System.Windows.Forms.ListView listViewAttachments;
        #endregion
        #region Private Member

        /// <summary>
        /// Last attachment picked in the list. It is null until a single row is selected, and it
        /// keeps its value when the selection is cleared or the list is refilled.
        /// </summary>
        private Attachment m_selectedAttachment = null;
        #endregion

        #region constructor

        public ObjectAttachTab()
            : base()
        {
            InitializeComponent();
            ApplyLocalization();
        }
        #endregion

        #region public property

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Link Link
        {
            get
            {
                if (m_selectedAttachment != null)
                {
                    // URL attachments, and file attachments whose name is not a supported audio
                    // file, become AttachmentObject links; only a non-URL supported audio file
                    // becomes a MediaObject link.
                    LinkType linkType = m_selectedAttachment.AttachmentType == AttachmentType.URL || !FileUtilities.IsSupportedAudiofile(m_selectedAttachment.Name) ?
                        LinkType.AttachmentObject : LinkType.MediaObject;
                    return new Link(linkType, m_selectedAttachment);
                }
                return null;
            }
            set
            {
                if (CanEditLink(value))
                {
                    // CanEditLink accepts an AttachmentObject link whatever it holds, so this cast
                    // can yield null, and then nothing is selected.
                    Attachment attachment = value.LinkObject as Attachment;
                    if (attachment != null)
                    {
                        foreach (AttachmentItem attachmentItem in listViewAttachments.Items)
                        {
                            // Rows are compared with the == operator against the link's
                            // attachment. The setter does not write m_selectedAttachment itself;
                            // that is left to the selection event handlers.
                            if (attachmentItem.Attachment == attachment)
                            {
                                attachmentItem.Selected = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// AttachmentObject links are editable whatever object they hold, while MediaObject and
        /// StickyNote links are editable only when their object is an Attachment. Null and every
        /// other link type are rejected.
        /// </summary>
        public bool CanEditLink(Link link)
        {
            if (link == null)
                return false;

            if (link.LinkType == LinkType.AttachmentObject)
            {
                return true;
            }
            else if (link.LinkType == LinkType.MediaObject && link.LinkObject is Attachment)
            {
                return true;
            }
            else if (link.LinkType == LinkType.StickyNote && link.LinkObject is Attachment)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces all rows; a null array leaves the list empty.
        /// </summary>
        public void Initialize(params Attachment[] attachments)
        {
            listViewAttachments.Items.Clear();
            if (attachments != null)
            {
                foreach (Attachment attachment in attachments)
                {
                    listViewAttachments.Items.Add(new AttachmentItem(attachment));
                }
            }
        }
        #endregion


        #region private helpers

        private void ApplyLocalization()
        {
            // Runs after InitializeComponent, so both columns already exist, and replaces the
            // designer's header texts with localized ones.
            listViewAttachments.Columns[0].Text = Locale.RemoveAmps(Locale.Name);
            listViewAttachments.Columns[1].Text = Locale.Note;
        }

        private void SetColumnWidth()
        {
            // Integer division splits the width evenly and drops the remainder. Example: a
            // 336-pixel list with two columns gives 168 each, replacing the designer widths of 175
            // and 100.
            int nColumWidth = listViewAttachments.Width / listViewAttachments.Columns.Count;
            foreach (ColumnHeader column in listViewAttachments.Columns)
            {
                column.Width = nColumWidth;
            }
        }

        private void SetSelectedAttachment()
        {
            // Acts only when exactly one row is selected; with none selected the previous
            // attachment stays recorded.
            if (listViewAttachments.SelectedItems.Count == 1)
            {
                AttachmentItem item = listViewAttachments.SelectedItems[0] as AttachmentItem;
                if (item != null)
                {
                    m_selectedAttachment = item.Attachment;
                }
            }
        }
        #endregion

        #region events
        private void ObjectAttachTab_Load(object sender, EventArgs e)
        {
            SetColumnWidth();
        }

        private void ListViewAttachments_Click(object sender, EventArgs e)
        {
            SetSelectedAttachment();
        }

        private void ListViewAttachments_Resize(object sender, EventArgs e)
        {
            SetColumnWidth();
        }

        private void ListViewAttachments_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedAttachment();
        }
        #endregion

        #region Dispose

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
        #endregion
        #region Designer generated code

        private void InitializeComponent()
        {
            this.listViewAttachments = new System.Windows.Forms.ListView();
            columnFileName = new ColumnHeader();
            columnFileSize = new ColumnHeader();

            this.SuspendLayout();

            this.listViewAttachments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewAttachments.Columns.AddRange(new ColumnHeader[] { columnFileName, columnFileSize });

            this.listViewAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewAttachments.FullRowSelect = true;
            this.listViewAttachments.HideSelection = false;
            this.listViewAttachments.Location = new System.Drawing.Point(0, 0);
            this.listViewAttachments.MultiSelect = false;
            this.listViewAttachments.Name = "listViewAttachments";
            this.listViewAttachments.Size = new System.Drawing.Size(336, 240);
            this.listViewAttachments.TabIndex = 0;
            this.listViewAttachments.UseCompatibleStateImageBehavior = false;
            this.listViewAttachments.View = System.Windows.Forms.View.Details;
            this.listViewAttachments.Resize += new EventHandler(ListViewAttachments_Resize);
            this.listViewAttachments.SelectedIndexChanged += new System.EventHandler(ListViewAttachments_SelectedIndexChanged);
            this.listViewAttachments.Click += new EventHandler(ListViewAttachments_Click);
     
            columnFileName.Text = "File Name";
            columnFileName.Width = 175;

            columnFileSize.Text = "Size";
            columnFileSize.Width = 100;
            
            this.Controls.Add(this.listViewAttachments);
            this.Name = "ObjectAttachTab";
            this.Size = new System.Drawing.Size(336, 240);
            this.Load += new System.EventHandler(ObjectAttachTab_Load);

            this.ResumeLayout(false);
        }
        #endregion    

        #region internal class AttachmentItem
        /// <summary>
        /// List row that keeps a reference to its Attachment. The first column shows the display
        /// name, or the name when the display name is null or empty. The second column shows the
        /// byte size for stored attachments, a fixed label for shortcuts and URLs, and nothing for
        /// any other type.
        /// </summary>
        private class AttachmentItem : ListViewItem
        {
            private readonly Attachment m_attachment;

            public AttachmentItem(Attachment attachment)
            {
                this.m_attachment = attachment;

                this.Text = string.IsNullOrEmpty(attachment.DisplayName) ? attachment.Name : attachment.DisplayName;

                string Type = String.Empty;
                switch (attachment.AttachmentType)
                {
                    case AttachmentType.Attachment:
                        // The size comes from the attachment's stored stream and is followed by
                        // the localized word for bytes.
                        Type = String.Format("{0} {1}", attachment.Source.GetBLOBStreamSize(),
                            Locale.Bytes);
                        break;

                    case AttachmentType.Shortcut:
                        Type = "ShortCut";
                        break;

                    case AttachmentType.URL:
                        Type = "URL";
                        break;
                }
                this.SubItems.Add(new ListViewSubItem(this, Type));
            }

            public Attachment Attachment
            {
                get
                {
                    return m_attachment;
                }
            }
        }
        #endregion
    }
}
