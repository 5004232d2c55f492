/*
 * Hosts a page list that fills the control, and cancels a drag started in the list once the
 * pointer leaves it. QueryContinueDrag, raised on the drag source, records whether a list drag is
 * running. DragLeave then sets a flag, and the next query cancels the drag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.components.SidePanel.PagesList;

namespace EldeVel
{
    public class PageNavigatorPane : System.Windows.Forms.UserControl
    {
        #region Data
        public PageListView PageList;
        bool m_needToInterruptDrag = false;
        bool m_dragFromList = false;
        #endregion



        #region		Creation & Init

        public PageNavigatorPane()
        {
            InitializeComponent();
        }



        private void InitializeComponent()
        {
            this.PageList = new PageListView();
            this.SuspendLayout();
            // 
            // PageList
            // 
            this.PageList.AllowDrop = true;
            this.PageList.BackColor = System.Drawing.SystemColors.ControlDark;
            this.PageList.AllowDrop = true;
            this.PageList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageList.Location = new System.Drawing.Point(0, 0);
            this.PageList.Name = "PageList";
            this.PageList.Size = new System.Drawing.Size(312, 304);
            this.PageList.TabIndex = 0;
            this.PageList.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.PageList_QueryContinueDrag);
            this.PageList.DragLeave += new System.EventHandler(this.PageList_DragLeave);
            // 
            // PageNavigatorPane
            // 
            this.AllowDrop = true;
            this.Controls.Add(this.PageList);
            this.Name = "PageNavigatorPane";
            this.Size = new System.Drawing.Size(312, 304);
            this.ResumeLayout(false);

        }

        #endregion //Creation & Init

        private void PageList_DragLeave(object sender, System.EventArgs e)
        {
            if (m_dragFromList)
                m_needToInterruptDrag = true;
        }

        private void PageList_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
        {
            if (m_needToInterruptDrag == true)
            {
                e.Action = DragAction.Cancel;
                m_needToInterruptDrag = false;
            }
            // Drop or Cancel clears this, so leaving the list during a drag from elsewhere sets no
            // flag.
            m_dragFromList = e.Action == DragAction.Continue;
        }
    }
}
