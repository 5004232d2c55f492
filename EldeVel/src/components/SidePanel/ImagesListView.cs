/*
 * A base list view that owner-draws its items and keeps at most one of them selected, for
 * subclasses that paint image thumbnails. The constructor turns on owner drawing and routes
 * DrawItem to the abstract OnDrawItem, which each subclass implements. Selection goes through
 * SelectedItemIndex, which reads and writes the single selected index and moves focus and
 * scrolling with it. The spacebar steps that index forward in a loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EldeVel.components.SidePanel
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    ///   Very dumb implementation of list view of images
    /// </summary>
    public abstract class ImagesListView : ListView
    {
        /// <summary>
        ///   Placeholder for the embedded images list (some functions do not work without it)
        /// </summary>
        protected readonly ImageList DummyImageList;
        #region Construction and initialization

        protected ImagesListView()
        {
            // In the designer the control stays a plain list view, with no image list, owner
            // drawing or paint styles.
            if (DesignMode)
            {
                return;
            }


            MultiSelect = false;

            DummyImageList = new ImageList();
            // Subclasses size the tiles through this list's ImageSize; the gallery sets it to 64
            // by 64.
            LargeImageList = DummyImageList;

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, true);

            // With owner drawing on, items show only what OnDrawItem paints.
            OwnerDraw = true;
            DrawItem += OnDrawItem;
        }
        #endregion

        #region Derived classes

        protected abstract void OnDrawItem(object sender, DrawListViewItemEventArgs e);
        #endregion

        #region Selection

        /// <summary>
        ///   Selected item index
        /// </summary>
        protected int SelectedItemIndex
        {
            get
            {
                return GetSelectedItemIndex();
            }
            set
            {
                // Writing the index that is already selected does nothing. Other values go to
                // SetSelectedIndex, which ignores indexes outside the list.
                if (value == GetSelectedItemIndex())
                {
                    return;
                }
                SetSelectedIndex(value);
            }
        }

        /// <summary>
        ///   Gets index of the selected item, or -1 if nothing is selected
        /// </summary>
        protected int GetSelectedItemIndex()
        {
            // Both no selection and more than one selected item give -1.
            if (SelectedIndices.Count != 1)
            {
                return -1;
            }

            return SelectedIndices[0];
        }

        /// <summary>
        ///   Selects item at the position provided (if exists)
        /// </summary>
        /// <param name="index">
        ///   Item index
        /// </param>
        /// <returns>
        ///   True if the position provided is valid
        /// </returns>
        protected bool SetSelectedIndex(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return false;
            }

            // Clearing first leaves exactly one selected index.
            SelectedIndices.Clear();
            SelectedIndices.Add(index);

            SetFocusedItemByIndex(index);
            // True only when the list really holds this single index afterwards.
            return (SelectedIndices.Count == 1 && SelectedIndices[0] == index);
        }

        private void SetFocusedItemByIndex(int index)
        {
            if (index < 0 || index > Items.Count - 1)
            {
                return;
            }

            FocusedItem = Items[index];
            EnsureVisible(FocusedItem.Index);
        }
        
        /// <summary>
        ///   Selects next item
        /// </summary>
        private void SelectNextItem()
        {
            // Wraps around: with 5 items, index 4 goes to 0. With nothing selected the index is
            // -1, so the next item is index 0. On an empty list the write of 0 is rejected.
            if (SelectedItemIndex == Items.Count - 1)
            {
                SelectedItemIndex = 0;
                return;
            }

            SelectedItemIndex += 1;
        }
        #endregion

        /// <summary>
        ///   Displays selection rectangle
        /// </summary>
        protected void DrawSelectionRect(Graphics g, Rectangle rect)
        {
            const int strokeWidth = 3;
            // The 3-pixel pen is centred on the rectangle's edge, so the frame spreads past it on
            // both sides.
            using (var selectionPen = new Pen(SystemBrushes.Highlight, strokeWidth))
            {
                g.DrawRectangle(selectionPen, rect);
            }
        }


        #region Keyboard support

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Only the spacebar is taken; other keys keep the default list view handling.
            if (e.KeyChar != ' ')
            {
                return;
            }

            // Spacebar pressed - select next image
            SelectNextItem();
            e.Handled = true;
        }
        #endregion
    }
}
