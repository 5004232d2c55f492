/*
 * Shows gallery images as 64 by 64 thumbnails in a virtual list view, and lets the user select
 * them by mouse, keyboard or code and drag them out. SetItems stores the item list and sets the
 * virtual size. The list view then asks GalleryRetrieveVirtualItem for each row, which builds the
 * thumbnail once and caches it on the item. Drawing happens both in the DrawItem handler and in
 * OnPaint, which calls the same OnDrawItem for every item whose rectangle meets the clip area.
 * Both read m_galleryItems through the bounds-checked GetGalleryItem.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Localization;

namespace EldeVel.components.SidePanel.Gallery
{
    /// <summary>
    ///   List view of gallery images
    /// </summary>
    internal sealed class GalleryListView : ImagesListView
    {
        /// <summary>
        /// Used as the image list size, which sets the tile spacing, as the thumbnail size, and as
        /// the centred drawing box.
        /// </summary>
        public static readonly Size PreviewImageSize = new Size(64, 64);

        /// <summary>
        /// Null until SetItems runs; until then every lookup returns null.
        /// </summary>
        private IList<GalleryItem> m_galleryItems;

        public int SelectedImageIndex
        {
            get { return SelectedItemIndex; }
        }

        public GalleryListView()
        {
            if (DesignMode)
            {
                return;
            }

            // Gives every tile room for one 64 by 64 preview.
            DummyImageList.ImageSize = PreviewImageSize;

            RetrieveVirtualItem += GalleryRetrieveVirtualItem;

            // In virtual mode items are not stored; each one is produced on demand through
            // RetrieveVirtualItem.
            VirtualMode = true;
        }


        public void SetItems(IList<GalleryItem> galleryItems)
        {
            // BeginUpdate and EndUpdate hold back redraws while the old items are cleared and the
            // new count is set.
            BeginUpdate();
            try
            {
                // Clear existing items (a virtual list's Items can't be cleared; its size is its content)
                VirtualListSize = 0;

                // Update item count
                VirtualListSize = galleryItems.Count;
                m_galleryItems = galleryItems;
            }
            finally
            {
                // The finally block runs even if the update throws, so redraws always resume. The
                // first item is then selected when the list is not empty.
                EndUpdate();

                // Ensure selection
                ResetSelection();
            }
        }

        /// <summary>
        ///   Selects last item in the list (if exists)
        /// </summary>
        public void SelectLastItem()
        {
            if (Items.Count <= 0)
            {
                return;
            }

            // Selection goes through the index setter, so the last item also becomes the focused
            // one.
            SelectedItemIndex = Items.Count - 1;
            EnsureVisible(SelectedItemIndex);
        }


        /// <summary>
        ///   Gets selected gallery item
        /// </summary>
        public GalleryItem GetSelectedGalleryItem()
        {
            // Gives -1 when nothing is selected, which GetGalleryItem turns into null.
            return GetGalleryItem(GetSelectedItemIndex());
        }

        public bool TrySelectItem(int index)
        {
            // Returns false for an index outside the list and leaves the selection as it was.
            return SetSelectedIndex(index);
        }
        

        /// <summary>
        ///   Adds item in virtual mode
        /// </summary>
        private void GalleryRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            var item = GetGalleryItem(e.ItemIndex);
            if (item == null)
            {
                return;
            }

            // The thumbnail is made on first request and then reused, so later requests skip the
            // scaling.
            if (item.Image == null)
            {
                // No thumbnail image - generate from original
                item.Image = item.GalleryImage.GetThumbnailImage(PreviewImageSize.Width, PreviewImageSize.Height);
                
                // In right-to-left locales the cached thumbnail is mirrored horizontally once,
                // when it is created.
                if (item.Image != null && Locale.IsRightToLeft)
                    item.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            // Only the caption goes into the list item; the image is painted by OnDrawItem.
            e.Item = new ListViewItem(item.Caption);
        }

        private GalleryItem GetGalleryItem(int itemIndex)
        {
            if (m_galleryItems == null)
            {
                return null;
            }

            // Any index outside 0 to Count - 1, including -1, gives null.
            return (itemIndex >= 0 && itemIndex < m_galleryItems.Count) ? m_galleryItems[itemIndex] : null;
        }

        private void ResetSelection()
        {
            if (Items.Count <= 0)
            {
                return;
            }

            // The first item is selected after each reload.
            SelectedItemIndex = 0;
        }


        #region Event overrides

        protected override void OnDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            var item = GetGalleryItem(e.ItemIndex);
            // Items whose thumbnail has not been built yet are skipped, so that tile stays undrawn
            // until it is requested.
            if (item == null || item.Image == null)
            {
                return;
            }

            var img = item.Image;

            // Centres the preview in the item bounds. For bounds at X 10 and 100 wide, X is 10 +
            // (100 - 64) / 2 = 28.
            Rectangle ima = new Rectangle(e.Bounds.X + (e.Bounds.Width - PreviewImageSize.Width) / 2, 
                e.Bounds.Y + (e.Bounds.Height - PreviewImageSize.Height) / 2, PreviewImageSize.Width, PreviewImageSize.Height);

            // The background is drawn in the control's own colour, so the selection shows only as
            // the frame drawn below. It is set only when it differs: under Mono each set redraws
            // the item, which would draw it again without end and starve every other paint.
            if (e.Item.BackColor != this.BackColor) e.Item.BackColor = this.BackColor;

            e.DrawBackground();

            // A white box sits under the image, so transparent parts show white.
            e.Graphics.FillRectangle(Brushes.White, ima);
            e.Graphics.DrawImageUnscaled(img, ima.X, ima.Y);

            // Draw selection rectangle if needed
            if (e.ItemIndex == SelectedItemIndex)
            {
                DrawSelectionRect(e.Graphics, ima);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Any move with the left button down starts a drag of the selected item, not of the
            // item under the cursor.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            var item = GetSelectedGalleryItem();
            if (item == null)
            {
                return;
            }

            var dataObject = new DataObject();
            // The drop carries the image path as a file list for targets that accept files. It
            // also carries the GalleryItem object itself, stored under its type name.
            dataObject.SetData(DataFormats.FileDrop, new[] { item.ImagePath });
            dataObject.SetData(item);
            DoDragDrop(dataObject, DragDropEffects.Copy);
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Not interested while user is selecting anything
            // The only exclusion is if right button is pressed and the list view has no selection 
            if (SelectedItemIndex >= 0)
            {
                return;
            }

            // Ensure selected image when right click is pressed
            if (e.Button == MouseButtons.Right)
            {
                // The nearest item is searched to the left, then up, right and down; the first hit
                // wins.
                var item = FindNearestItem(SearchDirectionHint.Left, e.Location) ??
                           FindNearestItem(SearchDirectionHint.Up, e.Location) ??
                           FindNearestItem(SearchDirectionHint.Right, e.Location) ??
                           FindNearestItem(SearchDirectionHint.Down, e.Location);

                var itemIndex = Items.IndexOf(item);
                // An index outside the list falls back to the first item.
                SelectedItemIndex = (itemIndex >= 0 && itemIndex < Items.Count) ? itemIndex : 0;

                if (SelectedItemIndex >= 0)
                {
                    EnsureVisible(SelectedItemIndex);
                }
            }
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The whole clipped area ends up filled with the dark control colour.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, e.ClipRectangle);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.ClipRectangle);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            // Repaints every item whose rectangle meets the clip area by calling OnDrawItem
            // directly. Only the selected index gets the Selected state.
            for (int i = 0; i < Items.Count; i++) {
                Rectangle ima = GetItemRect(i);
                var galleryItem = GetGalleryItem(i);
                var listViewItem = new ListViewItem(galleryItem.Caption);
                
                if(ima.IntersectsWith(e.ClipRectangle))
                {
                    if (SelectedImageIndex == i)
                    {
                        var drawEvent = new DrawListViewItemEventArgs(e.Graphics, listViewItem, ima, i, ListViewItemStates.Selected);
                        OnDrawItem(drawEvent);                  
                    }
                    else
                    {
                        var drawEvent = new DrawListViewItemEventArgs(e.Graphics, listViewItem, ima, i, ListViewItemStates.Default);
                        OnDrawItem(drawEvent);
                    }
                }
            }

        }

        protected override void WndProc(ref Message m)
        {
            const int WM_PAINT = 0xF;

            int msg = m.Msg;

            switch (msg)
            {
                case WM_PAINT:
                    // Each paint message first invalidates the whole control, so the default
                    // handling that follows repaints all of it.
                    Invalidate();
                    break;
            }

            base.WndProc(ref m);
        }
        #endregion
    }
}
