/*
 * Shows pages as a thumbnail list in which the user picks the active page, drags pages to reorder
 * them, and moves or resizes a view rectangle drawn over the active page's thumbnail. The nested
 * rectangle calculator lays out each item, and the instance kept in m_widgets holds the active
 * item's geometry, which painting writes and the mouse handlers read for hit tests. Mouse down
 * captures an item and possibly a handle. Mouse move then either edits the view rectangle in
 * relative 0..1 coordinates or starts a drag-drop, whose handlers draw an insertion line and end
 * in MovePage. Results reach callers through the events, and BeginUpdate and EndUpdate are meant
 * to be paired around bulk item changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Win32Interop;
using EldeVel.Localization;
using EldeVel.Model.Dialogs;
using EldeVel.Model;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Properties;
using EldeVel.Utility;
using SingletonRepository = EldeVel.Model.SingletonRepository;
using Resources = EldeVel.Properties.Resources;

namespace EldeVel.components.SidePanel.PagesList
{
    using Graphics = System.Drawing.Graphics;
    public sealed class PageListView : ImagesListView
    {
        private enum ScrollDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Orders items by their current Index, so a sort keeps the collection's present order.
        /// Null or non-item arguments count as -1 and sort first.
        /// </summary>
        private sealed class ListViewItemSorterByIndex : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                var item1 = x as ListViewItem;
                var item2 = y as ListViewItem;

                int index1 = item1 == null ? -1 : item1.Index;
                int index2 = item2 == null ? -1 : item2.Index;

                return index1.CompareTo(index2);
            }

            #endregion
        }

        /// <summary>
        /// Works out the pixel layout of one item: the preview thumbnail, the page-number area to
        /// its left and the caption below it. For the active item it also works out the view
        /// rectangle, its resize handle and the menu icon. CalculateCommon or CalculateActiveItem
        /// has to run before the properties are read.
        /// </summary>
        private sealed class PageItemRectangles
        {
            private Rectangle ItemRect { get; set; }
            public Rectangle PreviewRect { get; private set; }
            public Rectangle NumberRect { get; private set; }
            public Rectangle CaptionRect { get; private set; }

            public Rectangle ViewRect { get; private set; }
            public Rectangle ViewRectCanvas { get; private set; }
            public Rectangle MenuIconRect { get; private set; }
            public Rectangle MenuIconClickRect { get; private set; }
            public Rectangle ScaleViewRect { get; private set; }
            public Rectangle ScaleViewClickRect { get; private set; }

            private Size m_menuItemSize;
            private Size m_previewSize;

            /// <summary>
            /// Copies the static sizes when it is built, so m_MenuIconSize must already be set (the
            /// control's constructor does this) for the menu icon rectangle to have a size.
            /// </summary>
            public PageItemRectangles()
            {
                m_previewSize = PageListView.PreviewSize;
                m_menuItemSize = PageListView.m_MenuIconSize;
            }

            /// <summary>
            /// Centres the preview horizontally and then shifts it 10 px right, 5 px below the item
            /// top. Example: an item at X=0 with width 120 gives preview X = (120-80)/2+10 = 30.
            /// </summary>
            private void CalculatePreviewRect(Rectangle itemRect)
            {
                ItemRect = itemRect;
                PreviewRect = new Rectangle(
                    ItemRect.X + ((ItemRect.Width - m_previewSize.Width) / 2) + 10,
                    ItemRect.Y + 5,
                    m_previewSize.Width,
                    m_previewSize.Height);
            }

            public void CalculateCommon(Rectangle itemRect) {
                CalculatePreviewRect(itemRect);

                // The number area runs from the item's left edge up to the preview and is as tall
                // as the preview, so DrawPageNumber right-aligns the number next to the thumbnail.
                NumberRect = new Rectangle(
                    ItemRect.X,
                    PreviewRect.Y,
                    PreviewRect.X - ItemRect.X,
                    PreviewRect.Height);

                // The caption starts 2 px under the preview, 10 px in from the item edge. It is as
                // wide as the whole item, and DrawPageCaption trims the text to that width.
                CaptionRect = new Rectangle(
                    ItemRect.X + 10,
                    PreviewRect.Bottom + 2,
                    ItemRect.Width,
                    ItemRect.Height);
            }
            public void CalculateActiveItem(Rectangle itemRect, RectangleF viewRectRelative)
            {
                CalculatePreviewRect(itemRect);

                // The canvas is the preview inset by 2 px on each side (76x60 becomes 76x56 here),
                // and all relative view-rectangle coordinates are taken against it.
                ViewRectCanvas = new Rectangle(PreviewRect.Left + 2,
                                               PreviewRect.Top + 2,
                                               m_previewSize.Width - 4,
                                               m_previewSize.Height - 4);

                ViewRect = PageListView.ConvertToRealRect(viewRectRelative, ViewRectCanvas);

                // A 6x6 dot centred on the view rectangle's bottom-right corner, drawn as the
                // resize handle.
                ScaleViewRect = new Rectangle(
                    ViewRect.Right - 3,
                    ViewRect.Bottom - 3,
                    6,
                    6);

                // A 16x16 hit area centred on the same corner, wider than the visible dot so the
                // handle is easier to grab.
                ScaleViewClickRect = new Rectangle(
                    ViewRect.Right - 8,
                    ViewRect.Bottom - 8,
                    16,
                    16);

                // The menu icon sits in the preview's top-right corner, at its bitmap's own size.
                MenuIconRect = new Rectangle(
                    PreviewRect.Right - m_menuItemSize.Width,
                    PreviewRect.Top,
                    m_menuItemSize.Width,
                    m_menuItemSize.Height);

                MenuIconClickRect = MenuIconRect;
            }
        }

        public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;
        public event EventHandler<PageListViewEventArgs> ActivePageChanged;
        public event EventHandler<PageListViewEventArgs> ViewRectangleChanged;
        public event EventHandler<PageListViewEventArgs> ViewRectangleMoved;
        public event EventHandler PageDoubleClick;

        /// <summary>
        /// -1 means no active page.
        /// </summary>
        private int m_activePageIndex = -1;

        /// <summary>
        /// The active page is the one whose view rectangle is drawn and edited. It is kept apart
        /// from the list selection, though the setter keeps the two in step.
        /// </summary>
        public int ActivePageIndex
        {
            get
            {
                return m_activePageIndex;
            }
            set
            {
                // When the value already matches the selected index, only the field is stored and
                // no selection change is made. Other values are applied only if they lie in
                // 0..Items.Count-1, and out-of-range values are ignored without error.
                if (value == SelectedItemIndex)
                {
                    m_activePageIndex = value;
                }
                else if (value >= 0 && value < Items.Count)
                {
                    m_activePageIndex = value;
                    SetSelectedIndex(value);
                }
            }
        }

        /// <summary>
        /// Thickness in pixels of the band that holds the insertion line and its end dots.
        /// </summary>
        private const int InsertionLineWidth = 8;
        /// <summary>
        /// Minimum gap in milliseconds between two automatic scrolls during a drag, compared
        /// against Environment.TickCount.
        /// </summary>
        private const int ScrollInterval = 500;

        private static readonly Color InsertionLineColor = Color.Red;
        public static readonly Size PreviewSize = new Size(80, 60);
        private static Size m_MenuIconSize;

        /// <summary>
        /// Bitmap drawn on the active thumbnail. Its size sets the menu icon hit area.
        /// </summary>
        private readonly Bitmap m_menuIcon;
        /// <summary>
        /// Current view rectangle in fractions of the preview canvas, where 0..1 spans the whole
        /// thumbnail.
        /// </summary>
        private RectangleF m_viewRectF;
        /// <summary>
        /// Holds the geometry of the active or selected item. OnDrawItem, UpdateMouseCursor and the
        /// ActivePageChanged handler overwrite it, and the mouse handlers hit-test against whatever
        /// it last held.
        /// </summary>
        private readonly PageItemRectangles m_widgets;
        private int m_lastScrollTime;

        /// <summary>
        /// Item under the pointer at mouse down. The drag handlers read it as the page being moved,
        /// and AbortDrag clears it.
        /// </summary>
        private ListViewItem m_capturedItem;
        private Point m_lastMousePosition;
        /// <summary>
        /// Rectangle.Empty means no insertion line is on screen.
        /// </summary>
        private Rectangle m_insertionLineLastPosition;
        private bool m_isScaleRectCapturedForScaleView;
        private bool m_isViewRectCapturedForMove;
        private Point m_moveStartMousePos;
        private RectangleF m_moveStartViewRect;
        /// <summary>
        /// Set only through SetViewRectangle. It serves as the aspect-ratio model when scaling and
        /// is reported as OldViewRectangle.
        /// </summary>
        private RectangleF m_originalViewRectangle;

        /// <summary>
        /// Tells a single-column layout from a grid by where the second item sits. Example: item 0
        /// at Left=0, Width=100, and item 1 at Left=0 (the next row) gives 0 &lt;= 50, so single
        /// column. Item 1 at Left=100 gives 100 &lt;= 50, false. One item counts as single column,
        /// and an empty list does not.
        /// </summary>
        private bool IsSingleColumn
        {
            get
            {
                if (Items.Count < 2)
                {
                    return Items.Count == 1;
                }

                var item0 = Items[0];
                var item1 = Items[1];

                var rect = item0.Bounds;

                return item1.Bounds.Left - rect.Left <= rect.Width / 2;
            }
        }

        public PageListView()
        {
            // In the designer the constructor stops here, so the icon, m_widgets and the sorter
            // stay unset.
            if (DesignMode)
            {
                return;
            }

            DummyImageList.ImageSize = PreviewSize;

            m_menuIcon = Resources.menumarker.ToBitmap();
            // Set before m_widgets is built, because PageItemRectangles copies this static size in
            // its constructor.
            m_MenuIconSize = m_menuIcon.Size;

            m_widgets = new PageItemRectangles();

            ListViewItemSorter = new ListViewItemSorterByIndex();

            // This handler is subscribed first, so it runs before any handler added later and
            // m_widgets already matches the new active page when those handlers run.
            ActivePageChanged += PageListViewActivePageChanged;
        }

        private void PageListViewActivePageChanged(object sender, PageListViewEventArgs e)
        {
            // Indices outside the item range leave m_widgets unchanged.
            var item = (e.ActivePage >= 0 && e.ActivePage < Items.Count) ? Items[e.ActivePage] : null;

            if (item == null)
            {
                return;
            }

            m_widgets.CalculateActiveItem(item.Bounds, e.ViewRectangle);
        }

        /// <summary>
        /// Invalidates only the active item's area, which is enough after the view rectangle
        /// changes. An index outside the item range does nothing.
        /// </summary>
        public void RedrawActivePage()
        {
            if (ActivePageIndex < 0 || ActivePageIndex >= Items.Count)
            {
                return;
            }

            Rectangle rect = GetItemRect(ActivePageIndex);
            Invalidate(rect);
        }

        public void RedrawPage(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return;
            }

            Rectangle rect = GetItemRect(index);
            Invalidate(rect);
        }

        /// <summary>
        /// Sets both the live rectangle and the reference one, so later scaling keeps this
        /// rectangle's aspect ratio.
        /// </summary>
        public void SetViewRectangle(RectangleF value)
        {
            m_viewRectF = value;
            m_originalViewRectangle = value;
        }

        public void AddPageItem(ImageItem imageItem)
        {
            AddImageItem(imageItem);
        }

        private void DrawInsertionLine(Rectangle position)
        {
            int insertionLineWidth = 2;
            // Works out to 2 + (2 + 8) % 2 = 2, so the pen is 2 px wide inside the 8 px band.
            insertionLineWidth += (insertionLineWidth + InsertionLineWidth) % 2;

            // Draws straight onto the window instead of during a paint pass, so the line
            // disappears at the next repaint of that area; OnDragOver redraws it when needed.
            using (Graphics g = CreateGraphics())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                using (var inLinePen = new Pen(InsertionLineColor, insertionLineWidth))
                using (var inLineBrush = new SolidBrush(InsertionLineColor))
                {
                    // A band wider than it is tall is a horizontal line between rows of a
                    // single-column list. Otherwise it is a vertical line between grid cells.
                    // Either way the line is inset by half the band, with a dot at each end.
                    if (position.Width > position.Height)
                    {
                        int line_y = position.Y + InsertionLineWidth / 2;
                        var a = new Point(position.X + InsertionLineWidth / 2, line_y);
                        var b = new Point(position.Right - InsertionLineWidth / 2, line_y);

                        g.DrawLine(inLinePen, a, b);

                        g.FillEllipse(
                            inLineBrush,
                            new Rectangle(position.X, position.Y, InsertionLineWidth, InsertionLineWidth));

                        g.FillEllipse(
                            inLineBrush,
                            new Rectangle(position.Right - InsertionLineWidth, position.Y, InsertionLineWidth, InsertionLineWidth));
                    }
                    else
                    {
                        int line_x = position.X + InsertionLineWidth / 2;
                        var a = new Point(line_x, position.Y + InsertionLineWidth / 2);
                        var b = new Point(line_x, position.Bottom - InsertionLineWidth / 2);

                        g.DrawLine(inLinePen, a, b);

                        g.FillEllipse(
                            inLineBrush,
                            new Rectangle(position.X, position.Y, InsertionLineWidth, InsertionLineWidth));

                        g.FillEllipse(
                            inLineBrush,
                            new Rectangle(position.X, position.Bottom - InsertionLineWidth, InsertionLineWidth, InsertionLineWidth));
                    }
                }
            }
        }
        /// <summary>
        /// Paints background over the line at once, 1 px wider on every side to cover anti-aliased
        /// edges, and then invalidates that area so the items under it are repainted.
        /// </summary>
        private void EraseInsertionLine(Rectangle rect)
        {
            using (Graphics g = CreateGraphics())
            {
                using (var bgBrush = new SolidBrush(BackColor))
                {
                    Rectangle r = rect;
                    r.Inflate(1, 1);
                    g.FillRectangle(bgBrush, r);
                    Invalidate(r);
                }
            }
        }

        private void DrawPageNumber(int pageNumber, Rectangle bounds, Graphics g)
        {
            // Right-aligned 2 px from the right edge of the number area, which ends where the
            // preview begins.
            string text = pageNumber.ToString();
            var textSize = g.MeasureString(text, Font);

            var r = new Rectangle(
                bounds.X + bounds.Width - (int)textSize.Width - 2,
                bounds.Y,
                (int)(textSize.Width) + 1,
                (int)(textSize.Height));

            TextRenderer.DrawText(g, text, Font, r, SystemColors.ActiveCaptionText, TextFormatFlags.Default);
        }

        private void DrawPageCaption(string sourceString, Rectangle bounds, Graphics g)
        {
            // Null or empty captions draw nothing.
            if (string.IsNullOrEmpty(sourceString))
            {
                return;
            }

            string resultString = sourceString;
            string deployedString = sourceString;
            var textSize = g.MeasureString(deployedString, Font);

            // Removes one character at a time and adds "..." until the text fits the width. If
            // every character is removed, only "..." is drawn, even if it is still too wide.
            while (textSize.Width > bounds.Width && resultString.Length > 0)
            {
                resultString = resultString.Remove(resultString.Length - 1);
                deployedString = resultString + @"...";
                textSize = g.MeasureString(deployedString, Font);
            }

            // Centred horizontally in the caption area, using the width of the text after
            // trimming.
            Rectangle r = new Rectangle(
                bounds.X + (bounds.Width - (int)textSize.Width) / 2,
                bounds.Y,
                (int)(textSize.Width) + 1,
                (int)(textSize.Height));

            TextRenderer.DrawText(g, deployedString, Font, r, SystemColors.ControlText, TextFormatFlags.Default);
        }

        private int GetVerticalScroll()
        {
            return User32.GetScrollPos(Handle, 1);
        }
        /// <summary>
        /// Scrolls back toward a saved position by sending message 0x1014 with the difference as
        /// the last parameter. If the current position is already past the saved one (a negative
        /// difference), nothing is sent.
        /// </summary>
        private void SetVerticalScroll(int oldScrollValue)
        {
            int diff = oldScrollValue - GetVerticalScroll();

            if (diff < 0)
            {
                return;
            }

            User32.SendMessage(Handle, 0x1014, (uint)0, (uint)diff);
        }

        /// <summary>
        /// Scroll position saved by BeginUpdate and restored by EndUpdate.
        /// </summary>
        private int m_lastVericalScrollPosition;
        /// <summary>
        /// While true, OnDrawItem draws nothing, so no half-updated list is painted.
        /// </summary>
        private bool m_noNeedToDrawItems;

        /// <summary>
        /// Saves the scroll position and turns off item drawing and the sorter, so the inserts and
        /// removals that follow do not re-sort or repaint one by one. It must be paired with
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            m_lastVericalScrollPosition = GetVerticalScroll();
            m_noNeedToDrawItems = true;

            ListViewItemSorter = null;
            base.BeginUpdate();
        }

        public void EndUpdate()
        {
            // Window updates stay locked while the base update ends and the scroll is restored, so
            // the jump to the top and back does not show. The finally block always unlocks, turns
            // drawing back on and reinstalls the sorter.
            User32.LockWindowUpdate(Handle);

            try
            {
                base.EndUpdate();
                SetVerticalScroll(m_lastVericalScrollPosition);
            }
            finally
            {
                User32.LockWindowUpdate(IntPtr.Zero);

                m_noNeedToDrawItems = false;
                ListViewItemSorter = new ListViewItemSorterByIndex();
            }
        }

        /// <summary>
        /// Moves the insertion line: erases the previous one if there was one and draws the new one
        /// unless it is Empty. Returns false when the position did not change, which tells
        /// OnDragOver to decide for itself whether to repaint.
        /// </summary>
        private bool RedrawInsertionLine(Rectangle position)
        {
            if (position == m_insertionLineLastPosition)
            {
                return false;
            }

            if (m_insertionLineLastPosition != position && !m_insertionLineLastPosition.IsEmpty)
            {
                EraseInsertionLine(m_insertionLineLastPosition);
            }

            if (!position.IsEmpty)
            {
                DrawInsertionLine(position);
            }

            m_insertionLineLastPosition = position;

            return true;
        }
        /// <summary>
        /// Scrolls an item into view during a drag, at most once per ScrollInterval. It returns
        /// false for a null item, for an item whose preview is already fully inside the client
        /// area, or when the last scroll was less than 500 ms ago. The insertion line is hidden
        /// first, because scrolling would move its pixels.
        /// </summary>
        private bool SmartEnsureVisible(ListViewItem item)
        {
            int nowTicks = Environment.TickCount;

            if (nowTicks - m_lastScrollTime < ScrollInterval ||
                item == null ||
                ClientRectangle.Contains(GetItemVisibleRect(item)))
            {
                return false;
            }

            RedrawInsertionLine(Rectangle.Empty);

            EnsureVisible(item.Index);
            m_lastScrollTime = nowTicks;

            return true;
        }
        /// <summary>
        /// Sends WM_VSCROLL with 0 for Up and 1 for Down. Any other enum value throws
        /// ArgumentException.
        /// </summary>
        private static void ScrollList(IWin32Window list, ScrollDirection direction)
        {
            int wparam;
            switch (direction)
            {
                case ScrollDirection.Up:
                    wparam = 0;
                    break;
                case ScrollDirection.Down:
                    wparam = 1;
                    break;
                default:
                    throw new ArgumentException(@"Incorrect param", @"direction");
            }

            User32.SendMessage(list.Handle, Win32Constants.Messages.WM_VSCROLL, wparam, IntPtr.Zero);
        }
        /// <summary>
        /// Ends any mouse interaction. If a resize of the view rectangle was in progress,
        /// ViewRectangleChanged is raised now, so a resize is reported once, on release. Move
        /// flags, insertion line and captured item are then reset.
        /// </summary>
        private void AbortDrag()
        {
            if (m_isScaleRectCapturedForScaleView)
            {
                m_isScaleRectCapturedForScaleView = false;
                InvokeViewRectangleChanged(GetNavigationEventArgs());
            }

            m_isViewRectCapturedForMove = false;
            RedrawInsertionLine(Rectangle.Empty);
            m_capturedItem = null;
        }

        /// <summary>
        /// Puts a clone in the new slot before removing the original, so newPosition counts indices
        /// with the source still in the list. Example: source at 1 and newPosition 3 puts the clone
        /// at 3, and removing index 1 leaves it at 2, so the event reports (2, 1). Source at 3 and
        /// newPosition 1 leaves the clone at 1.
        /// </summary>
        private void MovePage(ListViewItem source, int newPosition)
        {
            int oldPosition = source.Index;
            var result = (ListViewItem)source.Clone();

            BeginUpdate();
            try
            {
                Items.Insert(newPosition, result);
                Items.Remove(source);

                // BeginUpdate has just cleared the sorter, so the first branch runs here. Setting
                // a sorter re-sorts the list by current index.
                if (ListViewItemSorter == null)
                {
                    ListViewItemSorter = new ListViewItemSorterByIndex();
                }
                else
                {
                    Sort();
                }

                InvokePageIndexChanged(new PageIndexChangedEventArgs(result.Index, oldPosition));
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Divides the control into one region per item, in item order, so GetInsertItemIndex can
        /// map a point to an item index. Column edges come from the first row and row edges from
        /// the top of each next row's first item. Example: 5 items in 2 columns gives rows 1..3
        /// with two regions each, and at the fifth region the last one stretches to the control's
        /// width and height.
        /// </summary>
        private List<Rectangle> GetInsertionBoundsOfVisibleItems()
        {
            var result = new List<Rectangle>();
            if (Items.Count == 0)
            {
                return result;
            }
            var firstItem = Items[0];

            if (firstItem == null)
            {
                return result;
            }
            var xcoordsForGrid = GetXcoordsForGrid();

            int columnsCount = xcoordsForGrid.Count;

            if (columnsCount < 1)
            {
                return result;
            }

            int rowsCount = (int)Math.Ceiling((float)Items.Count / columnsCount);
            // Items[0].Index is 0, so processing starts at row 0 and the loop below runs from row
            // 1 to rowsCount.
            int firstRowToProcess = (int)Math.Floor((float)firstItem.Index / columnsCount);

            int prevRowBottom = 0;

            for (int currentRow = firstRowToProcess + 1; currentRow <= rowsCount; ++currentRow)
            {
                int currentRowBottom;

                if (currentRow < rowsCount)
                {
                    int firstItemIndex = currentRow * columnsCount;
                    ListViewItem firstItemInRow = Items[firstItemIndex];
                    currentRowBottom = firstItemInRow.Bounds.Top;
                }
                else
                {
                    currentRowBottom = Height;//last row - the top of the control
                }

                int prevColumnRight = 0;

                foreach (int currentColumnRight in xcoordsForGrid)
                {
                    //поскольку итератор по списку присутствует только в одном уровне цикла, 
                    //то эта проверка вынуждена будет выполняться всегда - не очень хорошо,
                    //но код более читаемый и все равно выполняется очень быстро
                    if (result.Count == Items.Count - 1)//дошли до последнего элемента и уже создали список видимых ячеек - принудительный выход
                    {
                        result.Add(Rectangle.FromLTRB(prevColumnRight, prevRowBottom, Width, Height));
                        break;
                        //выходим из рассмотрения необработанных ячеек
                    }

                    //добавить значения в результат
                    result.Add(
                        Rectangle.FromLTRB(prevColumnRight, prevRowBottom, currentColumnRight, currentRowBottom));
                    prevColumnRight = currentColumnRight;
                }

                prevRowBottom = currentRowBottom;
            }

            return result;
        }
        /// <summary>
        /// Collects the right edge of each first-row item except the last, then adds the control
        /// width as the last column's edge. Example: first-row rights 100 and 200 followed by an
        /// item on a lower row give [100, Width]. A single item gives [Width]. At least one item is
        /// needed, and the caller checks this.
        /// </summary>
        private List<int> GetXcoordsForGrid()
        {
            var result = new List<int>();
            var firstItem = Items[0];
            if (firstItem == null)
            {
                return result;
            }

            Point firstItemPosition = firstItem.Bounds.Location;

            ListViewItem prev = null;

            foreach (ListViewItem item in Items)
            {
                // The first item whose Y differs from the first row ends the row, so the number of
                // columns is the number of edges collected.
                if (item.Bounds.Y == firstItemPosition.Y)
                {
                    if (prev != null)
                    {
                        result.Add(prev.Bounds.Right);
                    }

                    if (item.Index < Items.Count - 1)
                    {
                        prev = item;
                    }
                    //добавить последний x в качестве границы, если элемент последний
                    else
                    {
                        result.Add(this.Width);
                    }
                }
                else//closed grid - можем выйти из цикла
                {
                    result.Add(this.Width);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Places the 8 px insertion band between the two items next to the drop point. firstItem
        /// comes before the slot and secondItem after it, and either may be null at the ends of the
        /// list.
        /// </summary>
        private Rectangle GetInsertionLineRect(ListViewItem firstItem, ListViewItem secondItem, Point mousePoint)
        {
            if (IsSingleColumn)
            {
                int y = 0;
                if (firstItem != null && secondItem != null)
                {
                    Rectangle firstItemRect = GetItemVisibleRect(firstItem);

                    // Centre of the gap between the two previews, kept 4 px inside the client
                    // height and then moved up 4 px so the band is centred on it.
                    int yPos = (firstItemRect.Bottom + GetItemVisibleRect(secondItem).Top) / 2;

                    yPos = Math.Min(yPos, ClientSize.Height - 4);
                    yPos = Math.Max(yPos, 4);

                    y = yPos - 4;
                }
                else if (firstItem != null)
                {
                    Rectangle firstItemRect = firstItem.Bounds;

                    // After the last item the band sits 8 px above its bottom edge and stays
                    // inside the client area.
                    y = Math.Min(firstItemRect.Bottom - 8, ClientSize.Height - 8 - 2);
                }
                else if (secondItem != null)
                {
                    Rectangle secondItemRect = secondItem.Bounds;

                    y = secondItemRect.Top - 2;
                }

                return new Rectangle(
                    0,
                    y,
                    ClientSize.Width - 4,
                    InsertionLineWidth);
            }

            if (firstItem != null && secondItem != null)
            {
                // Neighbours on one row get a vertical band halfway between their previews.
                if (firstItem.Bounds.Top == secondItem.Bounds.Top)
                {
                    Rectangle firstItemRect = GetItemVisibleRect(firstItem);

                    //same row, need to use visible rect
                    int x = (firstItemRect.Right + GetItemVisibleRect(secondItem).Left) / 2;

                    return new Rectangle(
                        x - 4,
                        firstItem.Bounds.Top,
                        InsertionLineWidth,
                        firstItem.Bounds.Height);
                }
                else if (firstItem.Bounds.Bottom < mousePoint.Y)
                {
                    return new Rectangle(
                        Math.Max(0, secondItem.Bounds.Left - 4),
                        secondItem.Bounds.Top,
                        InsertionLineWidth,
                        secondItem.Bounds.Height);
                }
                else
                {
                    return new Rectangle(
                        firstItem.Bounds.Right - 4,
                        firstItem.Bounds.Top,
                        InsertionLineWidth,
                        firstItem.Bounds.Height);
                }
            }
            if (firstItem != null)
            {
                return new Rectangle(
                    firstItem.Bounds.Right - 4,
                    firstItem.Bounds.Top,
                    InsertionLineWidth,
                    firstItem.Bounds.Height);
            }
            if (secondItem != null)
            {
                return new Rectangle(
                    Math.Max(0, secondItem.Bounds.Left - 4),
                    secondItem.Bounds.Top,
                    InsertionLineWidth,
                    secondItem.Bounds.Height);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// The hit area of an item is its preview thumbnail, not the full item bounds, so captions
        /// and margins do not take clicks or drops.
        /// </summary>
        private static Rectangle GetItemVisibleRect(ListViewItem item)
        {
            var calculator = new PageItemRectangles();
            calculator.CalculateCommon(item.Bounds);
            Rectangle result = calculator.PreviewRect;
            return result;
        }

        private ListViewItem GetItemAtPointByVisibleRect(int x, int y)
        {
            foreach (ListViewItem item in Items)
            {
                if (GetItemVisibleRect(item).Contains(x, y))
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the index at which a dropped item would be inserted and sets the items on either
        /// side of that slot. A point outside the client area gives -1 and two nulls.
        /// </summary>
        private int GetInsertItemIndex(Point localMousePoint, out ListViewItem firstItem, out ListViewItem secondItem)
        {
            if (!ClientRectangle.Contains(localMousePoint))
            {
                firstItem = null;
                secondItem = null;
                return -1;
            }

            var visibleRegionsByGrid = GetInsertionBoundsOfVisibleItems();

            int nearestRegionIndex = visibleRegionsByGrid.Count;

            // Searches the grid regions from last to first. The break leaves the index of the
            // region that holds the point.
            while (nearestRegionIndex-- > 0)
            {
                if (visibleRegionsByGrid[nearestRegionIndex].Contains(localMousePoint))//simulate findIndex
                {
                    break;
                }
            }

            ListViewItem nearestItem = Items[nearestRegionIndex];
            Rectangle nearestItemRect = GetItemVisibleRect(nearestItem);

            // Centre of the nearest preview. Which side of it the pointer is on picks the slot
            // before or after that item.
            var nearestItemRectQuad = new Point(
                nearestItemRect.Left + (nearestItemRect.Width / 2),
                nearestItemRect.Top + (nearestItemRect.Height / 2));

            // In one column the vertical position decides. Example: 3 items, pointer in region 1
            // below its centre gives first=Items[1], second=Items[2] and index 2.
            if (IsSingleColumn)
            {
                if (localMousePoint.Y > nearestItemRectQuad.Y)
                {
                    firstItem = nearestItem;
                    secondItem = (nearestRegionIndex + 1 <= Items.Count - 1)
                                   ? Items[nearestRegionIndex + 1]
                                   : null;
                    return nearestRegionIndex + 1;
                }

                firstItem = (nearestRegionIndex - 1 >= 0) ? Items[nearestRegionIndex - 1] : null;
                secondItem = nearestItem;
                return nearestRegionIndex;
            }

            // In a grid the horizontal position decides the same way, after the item when right of
            // centre and before it otherwise.
            if (localMousePoint.X > nearestItemRectQuad.X)
            {
                firstItem = nearestItem;
                secondItem = (nearestRegionIndex + 1 <= Items.Count - 1)
                    ? Items[nearestRegionIndex + 1]
                    : null;
                return nearestRegionIndex + 1;
            }

            {
                firstItem = (nearestRegionIndex - 1 >= 0) ? Items[nearestRegionIndex - 1] : null;
                secondItem = nearestItem;
                return nearestRegionIndex;
            }
        }

        protected override void OnDrawItem(Object sender, DrawListViewItemEventArgs e)
        {
            // Items whose Tag is not an ImageItem are not drawn, nor is anything during
            // BeginUpdate/EndUpdate.
            var currentItem = e.Item.Tag as ImageItem;

            if (currentItem == null || m_noNeedToDrawItems)
            {
                return;
            }


            // Setting the colour repaints the item, so it is set only when it differs.
            if (e.Item.BackColor != BackColor)
                e.Item.BackColor = BackColor;
            e.DrawBackground();

            var calculator = new PageItemRectangles();
            calculator.CalculateCommon(e.Bounds);

            e.Graphics.DrawImage(currentItem.Image, calculator.PreviewRect);

            // Numbers shown to the user start at 1.
            DrawPageNumber(e.ItemIndex + 1, calculator.NumberRect, e.Graphics);
            DrawPageCaption(currentItem.Caption, calculator.CaptionRect, e.Graphics);

            // Only the active page gets the selection frame, the view rectangle, the resize dot
            // and the menu icon. Its geometry is stored in m_widgets, where the mouse handlers
            // later hit-test against it.
            if (e.ItemIndex == m_activePageIndex)
            {
                m_widgets.CalculateActiveItem(e.Bounds, m_viewRectF);

                DrawSelectionRect(e.Graphics, m_widgets.PreviewRect);

                e.Graphics.DrawRectangle(Pens.SandyBrown, m_widgets.ViewRect);
                e.Graphics.FillEllipse(Brushes.SandyBrown, m_widgets.ScaleViewRect);

                e.Graphics.DrawImage(m_menuIcon, m_widgets.MenuIconRect);
            }
        }
        /// <summary>
        /// ActivePageChanged is raised before ActivePageIndex changes, so handlers still read the
        /// old index from the property and get the new one from the event args. Deselections and
        /// re-selecting the active page raise nothing.
        /// </summary>
        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            base.OnItemSelectionChanged(e);
            if (!e.IsSelected)
            {
                return;
            }

            int newPageIndex = e.ItemIndex;

            if (newPageIndex == ActivePageIndex || newPageIndex < 0)
            {
                return;
            }

            var args = new PageListViewEventArgs
            {
                ActivePage = newPageIndex,
                ViewRectangle = m_viewRectF,
                OldViewRectangle = m_originalViewRectangle
            };

            InvokeActivePageChanged(args);
            ActivePageIndex = newPageIndex;
            Invalidate();
        }
        /// <summary>
        /// Only the left button counts. A press on the menu icon with a context menu present
        /// captures nothing, so the release can open the menu. Otherwise the item under the preview
        /// and the start positions are recorded. The resize handle is tested before the view
        /// rectangle because it overlaps that rectangle's corner.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            Rectangle menuIconRect = m_widgets.MenuIconClickRect;
            if (menuIconRect.Contains(e.Location) && ContextMenu != null)
            {
                return;
            }

            m_capturedItem = GetItemAtPointByVisibleRect(e.X, e.Y);
            m_moveStartMousePos = e.Location;
            m_moveStartViewRect = m_viewRectF;

            Rectangle scaleMarkRect = m_widgets.ScaleViewClickRect;
            if (scaleMarkRect.Contains(e.Location))
            {
                m_isScaleRectCapturedForScaleView = true;
                return;
            }

            if (m_widgets.ViewRect.Contains(e.Location))
            {
                m_isViewRectCapturedForMove = true;
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // While the view rectangle is being moved or resized the release does not open the
            // menu. AbortDrag runs in every case.
            if (m_isScaleRectCapturedForScaleView || m_isViewRectCapturedForMove)
            {
            }
            else
            {
                
                Rectangle widgetsMenuIconArrowRect = m_widgets.MenuIconClickRect;
                 
                if (widgetsMenuIconArrowRect.Contains(e.Location) && ContextMenu != null)
                {
                    ContextMenu.Show(this, e.Location);
                }
            }

            AbortDrag();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point point = e.Location;

            // Left button held: a captured resize handle scales the view. A captured view
            // rectangle moves while the pointer stays inside the captured item, and leaving the
            // item starts a page drag. With nothing captured, leaving the captured item's preview
            // starts the drag.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (m_isScaleRectCapturedForScaleView)
                {
                    ScaleViewRectangle(point);
                    return;
                }
                if (m_isViewRectCapturedForMove)
                {
                    if (m_capturedItem != null)
                    {
                        Rectangle capturedItemBounds = m_capturedItem.Bounds;
                        if (capturedItemBounds.Contains(point))
                        {
                            MoveViewRectangle(point);
                        }
                        else
                        {
                            // DoDragDrop returns only when the drag ends, so m_capturedItem is
                            // still set while OnDragOver and OnDragDrop read it. AbortDrag clears
                            // it afterwards.
                            DoDragDrop(m_capturedItem, DragDropEffects.Move);
                            AbortDrag();
                        }
                        return;
                    }
                }
                else
                {
                    if (m_capturedItem != null)
                    {
                        if (!GetItemVisibleRect(m_capturedItem).Contains(point))
                        {
                            DoDragDrop(m_capturedItem, DragDropEffects.Move);
                            AbortDrag();
                            return;
                        }
                    }

                    UpdateMouseCursor(point);
                }
            }
            else
            {
                UpdateMouseCursor(point);
            }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ListViewItem item = GetItemAtPointByVisibleRect(e.X, e.Y);
            if (item == null)
            {
                return;
            }

            InvokePageDoubleClick(EventArgs.Empty);
        }

        /// <summary>
        /// Clears the area to repaint to the dark control colour; items are then drawn over it in
        /// OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, e.ClipRectangle);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, e.ClipRectangle);
        }
        /// <summary>
        /// Draws every item whose rectangle meets the clip area and passes the Selected state only
        /// for the selected index.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            for (int i = 0; i < Items.Count; i++)
            {
                Rectangle bounds = GetItemRect(i);

                ListViewItem item = Items[i];

                if (bounds.IntersectsWith(e.ClipRectangle))
                {
                    if (GetSelectedItemIndex() == i)
                    {
                        var evt = new DrawListViewItemEventArgs(
                            e.Graphics,
                            item,
                            bounds,
                            i,
                            ListViewItemStates.Selected);
                        OnDrawItem(evt);
                    }
                    else
                    {
                        var evt = new DrawListViewItemEventArgs(
                            e.Graphics,
                            item,
                            bounds,
                            i,
                            ListViewItemStates.Default);
                        OnDrawItem(evt);
                    }
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Invalidating the whole control before the base handler enlarges each repaint
                // from the system-marked area to the full client area.
                case (int)Win32Constants.Messages.WM_PAINT:
                    Invalidate();
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Accepts only a ListViewItem that belongs to this list, and only while the controller's
        /// active view reports IsPinned false.
        /// </summary>
        private bool IsAllowedDragData(IDataObject data)
        {
            if (data.GetDataPresent(typeof(ListViewItem)))
            {
                var item = data.GetData(typeof(ListViewItem)) as ListViewItem;
                if (item != null && item.ListView == this && 
                    !(SingletonRepository.ServiceManager.GetController().ActiveView.IsPinned))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            e.Effect = IsAllowedDragData(e.Data) ? e.AllowedEffect : DragDropEffects.None;
        }

        /// <summary>
        /// Shows where a dragged page would land. Outside the client area the list scrolls up or
        /// down and the drop is refused. Inside it, the neighbours are made visible, and dropping
        /// is allowed unless the source page is itself one of the two neighbours, since that would
        /// leave it where it is.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (!IsAllowedDragData(e.Data))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            Point point = PointToClient(new Point(e.X, e.Y));
            ListViewItem sourceItem = m_capturedItem;

            if (sourceItem == null)
            {
                e.Effect = DragDropEffects.None;
            }
            else if (!ClientRectangle.Contains(point))
            {
                if (point.Y <= 0)
                {
                    RedrawInsertionLine(Rectangle.Empty);
                    ScrollList(this, ScrollDirection.Up);
                }
                else if (point.Y >= ClientSize.Height)
                {
                    RedrawInsertionLine(Rectangle.Empty);
                    ScrollList(this, ScrollDirection.Down);
                }

                e.Effect = DragDropEffects.None;
            }
            else
            {
                ListViewItem firstItem;
                ListViewItem secondItem;

                //целевой индекс, либо -1, если целевой элемент не определен
                int targetInsertedIndex = GetInsertItemIndex(point, out firstItem, out secondItem);

                //прокручиваем список, чтобы элементы первый и второй оказались на экране
                if (SmartEnsureVisible(firstItem) || SmartEnsureVisible(secondItem))
                {
                    // A scroll moves the items, so the slot has to be found again from the new
                    // bounds.
                    targetInsertedIndex = GetInsertItemIndex(point, out firstItem, out secondItem);
                }

                if (targetInsertedIndex != -1
                    && firstItem != sourceItem && secondItem != sourceItem)
                {
                    e.Effect = e.AllowedEffect;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }

            if (e.Effect == DragDropEffects.None)
            {
                RedrawInsertionLine(Rectangle.Empty);
            }
            else if (e.Effect == e.AllowedEffect)
            {
                ListViewItem firstItem;
                ListViewItem secondItem;

                GetInsertItemIndex(point, out firstItem, out secondItem);

                // If the band has not moved, it is drawn again only after the pointer moves more
                // than 8 px in total. Example: moving 5 px across and 4 px down makes 9 and
                // redraws it, which brings the line back after repaints wipe it.
                if (!RedrawInsertionLine(GetInsertionLineRect(firstItem, secondItem, point)))
                {
                    int mouseDistance = Math.Abs(e.X - m_lastMousePosition.X) + Math.Abs(e.Y - m_lastMousePosition.Y);

                    if (mouseDistance > InsertionLineWidth)
                    {
                        DrawInsertionLine(m_insertionLineLastPosition);
                        m_lastMousePosition = new Point(e.X, e.Y);
                    }
                }
                else
                {
                    m_lastMousePosition = new Point(e.X, e.Y);
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            ListViewItem sourceItem = m_capturedItem;

            if (sourceItem == null)
            {
                return;
            }

            Point point = PointToClient(new Point(e.X, e.Y));

            ListViewItem firstItem;
            ListViewItem secondItem;

            // Uses the same slot search as OnDragOver, so the drop lands where the line was drawn.
            // A drop onto the source's own index does nothing.
            int newInsertedIndex = GetInsertItemIndex(point, out firstItem, out secondItem);

            if (newInsertedIndex == -1 || newInsertedIndex == sourceItem.Index)
            {
                return;
            }

            MovePage(sourceItem, newInsertedIndex);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            RedrawInsertionLine(Rectangle.Empty);
        }

        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            base.OnQueryContinueDrag(e);

            if (e.EscapePressed)
            {
                AbortDrag();
            }
        }

        /// <summary>
        /// Recalculates m_widgets against the selected item and then sets the cursor by priority:
        /// menu icon, resize handle, view rectangle, default. With no single selected item the
        /// cursor is the default.
        /// </summary>
        private void UpdateMouseCursor(Point point)
        {
            ListViewItem selectedItem = GetSelectedItem();

            if (selectedItem == null)
            {
                Cursor = Cursors.Default;
                return;
            }

            m_widgets.CalculateActiveItem(selectedItem.Bounds, m_viewRectF);

            Rectangle widgetsMenuIconArrowRect = m_widgets.MenuIconClickRect;
            if (widgetsMenuIconArrowRect.Contains(point))
            {
                Cursor = Cursors.Hand;
                return;
            }

            Rectangle widgetsScaleViewClickRect = m_widgets.ScaleViewClickRect;
            if (widgetsScaleViewClickRect.Contains(point))
            {
                // Right-to-left layouts get the mirrored diagonal resize cursor.
                if (Locale.IsRightToLeft)
                {
                    Cursor = Cursors.SizeNESW;
                }
                else
                {
                    Cursor = Cursors.SizeNWSE;
                }
                return;
            }

            Rectangle widgetsViewRect = m_widgets.ViewRect;
            if (widgetsViewRect.Contains(point))
            {
                Cursor = Cursors.SizeAll;
                return;
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Uses the pointer as the new bottom-right corner. It is passed to MathHelper.InRange with
        /// bounds of 10 px past the view's top-left corner and the canvas's right and bottom edges.
        /// The result is converted to relative units, matched to the original aspect ratio and
        /// redrawn. No event is raised until AbortDrag.
        /// </summary>
        private void ScaleViewRectangle(Point point)
        {
            int newX = MathHelper.InRange(
                m_widgets.ViewRect.Left + 10,
                m_widgets.ViewRectCanvas.Right,
                point.X);

            int newY = MathHelper.InRange(
                m_widgets.ViewRect.Top + 10,
                m_widgets.ViewRectCanvas.Bottom,
                point.Y);

            Point newViewPoint = new Point
            {
                X = newX,
                Y = newY
            };

            Rectangle r = new Rectangle
            {
                X = m_widgets.ViewRect.X,
                Y = m_widgets.ViewRect.Y,
                Width = newViewPoint.X - m_widgets.ViewRect.X,
                Height = newViewPoint.Y - m_widgets.ViewRect.Y
            };

            RectangleF r_rel = ConvertToRelativeRect(r, m_widgets.ViewRectCanvas);

            m_viewRectF = CorrectViewRectangle(r_rel, m_originalViewRectangle);

            RedrawActivePage();
        }

        /// <summary>
        /// Moves by the pointer offset from mouse down as a fraction of the canvas. The offset is
        /// limited so the rectangle stays within 0..1. Example: X=0.2 and Width=0.5 give offset
        /// bounds -0.2 and 0.3. ViewRectangleMoved is raised on every move.
        /// </summary>
        private void MoveViewRectangle(Point point)
        {
            float xAxisMax = -m_moveStartViewRect.X;
            float xAxisMin = 1 - m_moveStartViewRect.X - m_moveStartViewRect.Width;
            float xAxisDiff = ((float)point.X - m_moveStartMousePos.X) / m_widgets.ViewRectCanvas.Width;
            float xAxisCurrent = MathHelper.InRange(xAxisMax, xAxisMin, xAxisDiff);

            float yAxisMax = -m_moveStartViewRect.Y;
            float yAxisMin = 1 - m_moveStartViewRect.Y - m_moveStartViewRect.Height;
            float yAxisDiff = ((float)point.Y - m_moveStartMousePos.Y) / m_widgets.ViewRectCanvas.Height;
            float yAxisCurrent = MathHelper.InRange(yAxisMax, yAxisMin, yAxisDiff);

            m_viewRectF.X = m_moveStartViewRect.X + xAxisCurrent;
            m_viewRectF.Y = m_moveStartViewRect.Y + yAxisCurrent;

            InvokeViewRectangleMoved(GetNavigationEventArgs());
        }

        /// <summary>
        /// Matches the candidate's aspect ratio to the prototype by enlarging the short side, then
        /// shrinks both sides by the same factor if the result goes past 1. Example: prototype
        /// 0.5x0.5 and candidate (0.8, 0.1, 0.3x0.4) become 0.4x0.4. The right edge at 1.2 then
        /// gives a scale of (0.4-0.2)/0.4 = 0.5, for 0.2x0.2.
        /// </summary>
        private static RectangleF CorrectViewRectangle(RectangleF candidate, RectangleF prototype)
        {
            float protoW = prototype.Width;
            float protoH = prototype.Height;
            float candW = candidate.Width;
            float candH = candidate.Height;

            float candWidthByHeightRatio = protoW * candH / protoH;

            RectangleF result;

            if (candWidthByHeightRatio > candW)
            {
                result = new RectangleF(
                    candidate.X,
                    candidate.Y,
                    candWidthByHeightRatio,
                    candidate.Height);
            }
            else
            {
                float candHeightByWidthRatio = candW * protoH / protoW;

                result = new RectangleF(
                    candidate.X,
                    candidate.Y,
                    candidate.Width,
                    candHeightByWidthRatio);
            }

            if (result.X + result.Width > 1)
            {
                float scaleXOffset = result.X + result.Width - 1;
                float candidateScale = (result.Width - scaleXOffset) / result.Width;

                result.Height *= candidateScale;
                result.Width *= candidateScale;
            }

            if (result.Y + result.Height > 1)
            {
                float scaleYOffset = result.Y + result.Height - 1;
                float candidateScale = (result.Height - scaleYOffset) / result.Height;

                result.Height *= candidateScale;
                result.Width *= candidateScale;
            }

            return result;
        }

        /// <summary>
        /// Turns pixels into fractions of the canvas, measured from its top-left corner; the
        /// opposite of ConvertToRealRect.
        /// </summary>
        private static RectangleF ConvertToRelativeRect(Rectangle source, Rectangle canvas)
        {
            var result = new RectangleF(
                ((float)source.X - canvas.X) / (canvas.Width),
                ((float)source.Y - canvas.Y) / (canvas.Height),
                ((float)source.Width) / canvas.Width,
                ((float)source.Height) / canvas.Height);
            return result;
        }

        /// <summary>
        /// Example: canvas (10, 20, 76x56) and relative (0.25, 0.5, 0.5x0.25) give (29, 48, 38x14),
        /// each value rounded to the nearest pixel.
        /// </summary>
        private static Rectangle ConvertToRealRect(RectangleF relativeRect, Rectangle canvasRect)
        {
            return new Rectangle(
                canvasRect.Left + (int)Math.Round(canvasRect.Width * relativeRect.Left),
                canvasRect.Top + (int)Math.Round(canvasRect.Height * relativeRect.Top),
                (int)Math.Round(canvasRect.Width * relativeRect.Width),
                (int)Math.Round(canvasRect.Height * relativeRect.Height));
        }

        /// <summary>
        /// Snapshot of the active page and both view rectangles, as sent with the view-rectangle
        /// events.
        /// </summary>
        private PageListViewEventArgs GetNavigationEventArgs()
        {
            return new PageListViewEventArgs
            {
                ActivePage = ActivePageIndex,
                ViewRectangle = m_viewRectF,
                OldViewRectangle = m_originalViewRectangle
            };
        }

        /// <summary>
        /// Returns null for indices outside the list and for items whose Tag is not an ImageItem.
        /// </summary>
        public ImageItem GetImageItem(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return null;
            }

            return Items[index].Tag as ImageItem;
        }

        private void AddImageItem(ImageItem item)
        {
            // Image index -1 leaves the image list unused. The ImageItem kept in Tag is what
            // OnDrawItem draws from.
            var listViewItem = new ListViewItem(item.Caption, -1) { Tag = item };
            Items.Add(listViewItem);
        }
        /// <summary>
        /// Null unless exactly one item is selected.
        /// </summary>
        private ListViewItem GetSelectedItem()
        {
            if (SelectedItems.Count != 1)
            {
                return null;
            }

            return SelectedItems[0];
        }

        #region Event invocators

        public void InvokePageIndexChanged(PageIndexChangedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke; the other invocators
            // below do the same.
            EventHandler<PageIndexChangedEventArgs> handler = PageIndexChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        private void InvokeActivePageChanged(PageListViewEventArgs args)
        {
            EventHandler<PageListViewEventArgs> handler = ActivePageChanged;

            if (handler != null)
            {
                handler(this, args);
            }
        }
        private void InvokeViewRectangleChanged(PageListViewEventArgs e)
        {
            EventHandler<PageListViewEventArgs> handler = ViewRectangleChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        private void InvokeViewRectangleMoved(PageListViewEventArgs e)
        {
            EventHandler<PageListViewEventArgs> handler = ViewRectangleMoved;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        private void InvokePageDoubleClick(EventArgs e)
        {
            EventHandler handler = PageDoubleClick;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
