/*
 * A page-picker control that edits page links. A tree holds four fixed nodes for relative jumps,
 * whose tags are LinkType values. It also holds a parent node whose children are the document's
 * pages, tagged with the page ID and compared as Guid. Initialize must run first because it builds
 * every node, and the Link property and the index lookups read those nodes. Selecting a node,
 * whether by the user or through the Link setter, runs the AfterSelect handler. That handler
 * refreshes a thumbnail preview and raises SelectedPageChanged when the node maps to a page index.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Localization;
using EldeVel.Model.Abstractions;


namespace EldeVel.Model.Commands.Dialogs
{
    internal partial class PageFilePane : UserControl
    {
        /// <summary>
        /// Occurs when the <see cref="PageFilePane.Link"/> property value changes.
        /// </summary>
        public event EventHandler SelectedPageChanged;

        /// <summary>
        /// This is used for the page list, page counts, the current index and thumbnails. It is set
        /// only by Initialize.
        /// </summary>
        private IController m_controller;
        private TreeNode m_firstPageNode;
        private TreeNode m_lastPageNode;
        private TreeNode m_nextPageNode;
        /// <summary>
        /// This is the parent of the page nodes. It has no target of its own, so selecting it
        /// counts as no page selected.
        /// </summary>
        private TreeNode m_pagesParentNode;
        private TreeNode m_previousPageNode;

        public PageFilePane()
        {
            InitializeComponent();
            // The localized label texts replace the texts set by the designer.
            ApplyLocalization();
        }

        /// <summary>
        /// Returns a <see cref="Link"/> object constructed by the current state of control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Link Link
        {
            get
            {
                // The getter builds a new Link from the tree on every read. The setter only moves
                // the selection.
                return this.CreateLinkBySelectedNode();
            }
            set
            {
                this.SelectNodeByLink(value);
            }
        }

        /// <summary>
        /// Gets value indicating whether <see cref="Link"/> can be edited in the page file pane.
        /// </summary>
        public bool CanEditLink(Link link)
        {
            if (link == null)
                return false;

            // Only the five page-navigation link types can be edited here. Any other type, or
            // null, returns false.
            return link.LinkType == LinkType.eGoToPage ||
                   link.LinkType == LinkType.eGoToFirstPage ||
                   link.LinkType == LinkType.eGoToLastPage ||
                   link.LinkType == LinkType.eGoToNextPage ||
                   link.LinkType == LinkType.eGoToPreviousPage;
        }

        public void Initialize(IController controller)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");

            this.m_controller = controller;

            this.m_firstPageNode = new TreeNode(Locale.FirstPage);
            this.m_firstPageNode.Tag = LinkType.eGoToFirstPage;
            this.m_lastPageNode = new TreeNode(Locale.LastPage);
            this.m_lastPageNode.Tag = LinkType.eGoToLastPage;
            this.m_nextPageNode = new TreeNode(Locale.NextPage);
            this.m_nextPageNode.Tag = LinkType.eGoToNextPage;
            this.m_previousPageNode = new TreeNode(Locale.PreviousPage);
            this.m_previousPageNode.Tag = LinkType.eGoToPreviousPage;
            this.m_pagesParentNode = new TreeNode(Locale.PageTitles);
            this.m_pagesParentNode.Tag = LinkType.eGoToPage;
            // Clearing first means a repeated Initialize rebuilds the tree instead of appending to
            // it.
            this.treeViewPages.Nodes.Clear();
            this.treeViewPages.Nodes.AddRange(new TreeNode[]
            {
                this.m_firstPageNode,
                this.m_lastPageNode,
                this.m_nextPageNode,
                this.m_previousPageNode,
                this.m_pagesParentNode
            });

            int num = 0;
            string str;
            TreeNode node;

            foreach (Page page in this.m_controller.GetCurrentPage().Document.Pages)
            {
                // Page nodes are numbered from 1 in document order, so the first page reads "1:"
                // followed by its caption.
                str = string.Format("{0}:{1}", ++num, page.Caption);
                node = new TreeNode(str);
                node.Tag = page.ID;
                this.m_pagesParentNode.Nodes.Add(node);
            }

            // The first page node is indexed directly, so the document must have at least one page
            // here.
            this.treeViewPages.SelectedNode = this.m_pagesParentNode.Nodes[0];
            this.UpdatePagePreview();
            this.treeViewPages.Focus();
        }

        public bool IsPageSelected()
        {
            // Assumes a node is selected. Initialize always selects one.
            object tag = this.treeViewPages.SelectedNode.Tag;

            if (tag is Guid)
                return true;

            // A LinkType tag counts as selected unless it is the parent node's eGoToPage.
            return (LinkType)tag != LinkType.eGoToPage;
        }

        private void ApplyLocalization()
        {
            this.lblPages.Text = Locale.SelectPage;
            this.lblPagePreview.Text = Locale.Preview;
        }

        private Link CreateLinkBySelectedNode()
        {
            // When the parent node is selected, the result is an empty Link.
            if (!IsPageSelected())
                return new Link();

            object tag = this.treeViewPages.SelectedNode.Tag;
            LinkType type = LinkType.eGoToPage;

            // A fixed node copies its own LinkType into the link type. A page node keeps
            // eGoToPage. In both cases the tag itself becomes the link object.
            if (tag is LinkType)
            {
                switch ((LinkType)tag)
                {
                    case LinkType.eGoToFirstPage:
                        type = LinkType.eGoToFirstPage;
                        break;
                    case LinkType.eGoToLastPage:
                        type = LinkType.eGoToLastPage;
                        break;
                    case LinkType.eGoToNextPage:
                        type = LinkType.eGoToNextPage;
                        break;
                    case LinkType.eGoToPreviousPage:
                        type = LinkType.eGoToPreviousPage;
                        break;
                }
            }

            return new Link(type, tag);
        }

        /// <summary>
        /// Gets an index of the page which corresponds to the current state of control.
        /// </summary>
        private int GetSelectedPageIndex()
        {
            int num = -1;
            object tag = this.treeViewPages.SelectedNode.Tag;

            if (tag is Guid)
            {
                // A page node's position under the parent matches the document page order, because
                // Initialize added the nodes in that order.
                num = this.treeViewPages.SelectedNode.Index;
            }
            else if (tag is LinkType)
            {
                switch ((LinkType)tag)
                {
                    // The parent node keeps −1, which means no page.
                    case LinkType.eGoToPage:
                        break;
                    case LinkType.eGoToFirstPage:
                        num = 0;
                        break;
                    case LinkType.eGoToLastPage:
                        num = this.m_controller.GetPagesCount() - 1;
                        break;
                    case LinkType.eGoToNextPage:
                        // The index is clamped to the last page. With 5 pages and current index 4,
                        // the result stays 4.
                        num = this.m_controller.GetCurrentPageIndex();
                        if (num < (this.m_controller.GetPagesCount() - 1))
                            num++;
                        break;
                    case LinkType.eGoToPreviousPage:
                        // The index is clamped to the first page, so a current index of 0 stays 0.
                        num = this.m_controller.GetCurrentPageIndex();
                        if (num > 0)
                            num--;
                        break;
                }
            }

            return num;
        }

        private void InvokeSelectedPageChanged()
        {
            // The handler is copied to a local first, so a handler removed between the check and
            // the call is not invoked as null.
            EventHandler handler = this.SelectedPageChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Selects the tree node corresponding to the <see cref="Link"/> object.
        /// </summary>
        private void SelectNodeByLink(Link link)
        {
            if (link == null)
                return;

            switch (link.LinkType)
            {
                case LinkType.eGoToFirstPage:
                    // Setting SelectedNode raises the AfterSelect handler, which updates the
                    // preview and the event.
                    this.treeViewPages.SelectedNode = this.m_firstPageNode;
                    return;

                case LinkType.eGoToLastPage:
                    this.treeViewPages.SelectedNode = this.m_lastPageNode;
                    return;

                case LinkType.eGoToNextPage:
                    this.treeViewPages.SelectedNode = this.m_nextPageNode;
                    return;

                case LinkType.eGoToPreviousPage:
                    this.treeViewPages.SelectedNode = this.m_previousPageNode;
                    return;

                case LinkType.eGoToPage:
                    if (link.LinkObject != null)
                    {
                        if (link.LinkObject is Guid)
                        {
                            Guid id = (Guid)link.LinkObject;

                            // The page nodes are searched for a tag equal to the link's page ID.
                            // When nothing matches, the current selection is left unchanged.
                            foreach (TreeNode node in this.m_pagesParentNode.Nodes)
                            {
                                if ((Guid)node.Tag == id)
                                {
                                    this.treeViewPages.SelectedNode = node;
                                    break;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        private void UpdatePagePreview()
        {
            int pageIndex = GetSelectedPageIndex();

            if (pageIndex == -1)
            {
                this.pictureBox.Image = null;
                return;
            }

            // Requests a 140×105 thumbnail of the resolved page. For relative nodes this is the
            // page the jump would reach from the current page.
            this.pictureBox.Image = m_controller.GetThumbnailImage(pageIndex, 140, 105, true, true);
        }


        #region Event handlers

        private void TreeViewPages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdatePagePreview();

            // Selecting the parent node clears the preview but does not raise SelectedPageChanged.
            if (this.GetSelectedPageIndex() != -1)
                InvokeSelectedPageChanged();
        }

        #endregion // Event handlers

    }
}
