/*
 * Draws a list of image items as a vertical strip, each image centred on the control's width with
 * its caption under it, and turns mouse gestures into selection, a marker menu, double clicks and
 * drag reordering. OnPaint builds DrawItemEventArgs for each visible row and calls OnDrawItem,
 * while OnMeasureItem sizes each row. The mouse handlers share m_dragBeginIntex, m_wantShowMenu
 * and a click counter: a press records intent, a move starts a drag, and a release fires the
 * double-click event or the menu. DragOver paints an insertion line straight onto the screen, and
 * DragDrop moves the item and raises PageExchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Win32Interop;
using Win32Const = Win32Interop.Win32Constants;

namespace EldeVel.components
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// Double buffered listbox that displays
    /// images in the individual items. A given image
    /// is specified by an ImageItem
    /// </summary>
    public class ImageListBox : ListBox
    {
        #region Controls

        /// <summary>
        /// Runs for the system double-click time after the first mouse-up. Its tick zeroes
        /// m_counter, so a second release counts as a double click only if it comes before then.
        /// </summary>
        private readonly Timer m_dbclickTimer;
        /// <summary>
        /// Created in InitializeComponent and disposed with the control.
        /// </summary>
        private Container m_components;

        #endregion

        #region Variables

        /// <summary>
        /// Mouse-ups counted since the double-click window opened. It is set back to 0 by the timer
        /// tick, by a detected double click and by every change to a valid selection.
        /// </summary>
        private int m_counter;
        /// <summary>
        /// When true, the area under a selected image is filled white before the image is drawn.
        /// Unselected images get the white fill regardless.
        /// </summary>
        private bool m_eraseBack;
        /// <summary>
        /// Icon used as the menu marker. It is null if the embedded resource fails to load; drawing
        /// then falls back to a gradient square with an arrow, and hit tests skip the half-icon
        /// centring.
        /// </summary>
        private readonly Image m_menuMarker;
        /// <summary>
        /// When true, every item rectangle used for drawing and hit testing is moved by the global
        /// page offsets and shrunk by the same amounts. For example, X 0 and width 200 with
        /// PageOffsetX 5 become X 5 and width 195.
        /// </summary>
        private bool m_useOffset;
        /// <summary>
        /// Set by a left press inside the marker region in view-rectangle mode. The next mouse-up
        /// consumes it and shows the menu at m_menuPt, the press position.
        /// </summary>
        private bool m_wantShowMenu;
        private Point m_menuPt;

        /// <summary>
        /// Radius in pixels around the marker's centre within which a press or release counts as a
        /// hit on the menu marker.
        /// </summary>
        private readonly int m_menuRegion = Configuration.GlobalSettings.MarkerROI;

        /// <summary>
        /// Selection last seen by the SelectedIndexChanged handler. The SelectedIndex getter raises
        /// the event whenever the base selection differs from this value.
        /// </summary>
        private int m_curSelectedIndex = -1;
        /// <summary>
        /// Row selected at the first release of a possible double click. The second release must
        /// find the same selection to raise PagePropertiesCalled.
        /// </summary>
        private int m_dbClickIndex = -1;
        /// <summary>
        /// Row that a move drag starts from, or -1 for none. It is set on a left press, read by
        /// mouse-move and the drag handlers, and cleared on release and after a drop.
        /// </summary>
        private int m_dragBeginIntex = -1;
        /// <summary>
        /// Nominal image width used to place the menu marker and the index number around the
        /// control's centre line. Images themselves are drawn at their own size.
        /// </summary>
        private int m_imageWidth = 32;
        #endregion


        #region Constructors

        /// <summary>
        /// OwnerDrawVariable makes the base list ask OnMeasureItem for each row's size, and the
        /// UserPaint style set below hands painting to OnPaint.
        /// </summary>
        public ImageListBox()
        {
            InitializeComponent();

            // Fallback row height that OnMeasureItem uses for items that are not ImageItems or
            // whose image has an undefined pixel format.
            ItemHeight = 64;
            ViewRectangle = new Rectangle(0, 0, 64, 64);
            UseViewRectangle = false;
            DrawMode = DrawMode.OwnerDrawVariable;
            BackColor = SystemColors.Control;

            // Lets the control receive drops so rows can be reordered. CanDragDrop must also be
            // set before any drag can start from this control.
            AllowDrop = true;
            CanDragDrop = false;
            ShowIndexes = false;
            m_useOffset = false;

            Items.Clear();
            ShowMenuIcon = true;
            m_eraseBack = true;
            // A missing or unreadable marker resource is reported through the exception service
            // and the marker is left null, so the control still builds and draws its fallback
            // marker.
            try
            {
                m_menuMarker = new Bitmap(typeof(Model.Document), "dialogs.images.menumarker.ico");
            }
            catch (Exception ex)
            {
                Utility.ExceptionService.Instance.HandleException("TODO: change message here", ex);
                m_menuMarker = null;
            }

            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);

            m_dbclickTimer = new Timer();
            m_dbclickTimer.Interval = SystemInformation.DoubleClickTime;
            m_dbclickTimer.Tick += DbClickTimerTick;

            // Keeps m_curSelectedIndex current and scrolls each new selection into view.
            SelectedIndexChanged += ImageListBoxSelectedIndexChanged;

            if (Localization.Locale.IsRightToLeft)
                this.RtlTranslateLeftRight(LeftRightAlignment.Right);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reading this property can raise SelectedIndexChanged. If the base selection differs from
        /// the last one the handler saw, the event fires before the value is returned; the handler
        /// then records it, so a second read does not fire again. OnPaint reads it once for each
        /// visible row.
        /// </summary>
        public override int SelectedIndex {
            get
            {
                int sel = base.SelectedIndex;
                if (m_curSelectedIndex != sel)
                    OnSelectedIndexChanged(EventArgs.Empty);
                return sel;
            }
            set
            {
                base.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Represents the width of each image to be shown in the listbox
        /// </summary>
        public int ImageWidth {
            get {
                return m_imageWidth;
            }
            set {
                m_imageWidth = value;
            }
        }

        /// <summary>
        /// Specifies whether the menu marker icon will be drawn
        /// beside every selected element of listbox
        /// </summary>
        public bool ShowMenuIcon { get; set; }

        /// <summary>
        /// The loaded marker icon, which may be null. The control keeps ownership of it and
        /// disposes it.
        /// </summary>
        public Image MenuMarker
        {
            get
            {
                return m_menuMarker;
            }
        }

        /// <summary>
        /// When true, an empty caption is measured as a single space, so rows without text reserve
        /// the same caption height as rows with text.
        /// </summary>
        public bool LikeHasText { get; set; }

        /// <summary>
        /// When true, each row that has an image gets its 1-based position drawn at its top, to the
        /// left of the ImageWidth band centred in the control.
        /// </summary>
        public bool ShowIndexes { get; set; }

        /// <summary>
        /// Frame drawn over a selected image when UseViewRectangle is set. Its X and Y are relative
        /// to the image's top-left corner.
        /// </summary>
        public Rectangle ViewRectangle { get; set; }

        /// <summary>
        /// Besides drawing the frame, this switches mouse handling to the round marker hit test,
        /// with the menu shown on release. It also makes drags start when the cursor leaves the
        /// selected row.
        /// </summary>
        public bool UseViewRectangle { get; set; }

        /// <summary>
        /// Gate for every drag this control starts, copy or move. Drops are accepted through
        /// AllowDrop whatever this is set to.
        /// </summary>
        public bool CanDragDrop { get; set; }

        public bool EraseBackground
        {
            get
            {
                return m_eraseBack;
            }
            set
            {
                m_eraseBack = value;
            }
        }

        public bool UseOffset {
            get
            {
                return m_useOffset;
            }
            set
            {
                m_useOffset = value;
            }
        }

        #endregion


        #region Event Handlers

        #region Control events

        #region OnResize

        /// <summary>
        /// Rows are centred on Width, so every image, caption and marker moves when the width
        /// changes; the whole control is therefore redrawn.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Refresh();
        }

        #endregion

        #region OnMeasureItem

        /// <summary>
        /// Sizes start at 32 by 32. An ImageItem with a usable image gets the image height plus 4
        /// plus three caption line heights, and the wider of caption and image; a 100-pixel-high
        /// image with 13-pixel text gives 100 + 4 + 39 = 143. An ImageItem with a null image keeps
        /// 32 by 32. Other items, and images with an undefined pixel format, get ItemHeight.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            e.ItemHeight = 32;
            e.ItemWidth = 32;

            if (e.Index >= 0 && Items.Count > 0)
            {
                if (Items[e.Index] is Model.Dialogs.ImageItem)
                {
                    var item = (Model.Dialogs.ImageItem)Items[e.Index];
                    if (item.Image != null)
                    {
                        if (item.Image.PixelFormat != PixelFormat.Undefined)
                        {
                            string caption = item.Caption;
                            if (caption == "" && LikeHasText)
                                caption = " ";

                            SizeF stringMeasure = e.Graphics.MeasureString(caption, Font);
                            e.ItemHeight = item.Image.Height + 4 + ((int)stringMeasure.Height*3);
                            if ((int)stringMeasure.Width > item.Image.Width)
                                e.ItemWidth = (int)stringMeasure.Width;
                            else
                                e.ItemWidth = item.Image.Width;
                        }
                        else
                        {
                            e.ItemHeight = ItemHeight;
                            e.ItemWidth = 32;
                        }
                    }
                }
                else
                {
                    e.ItemHeight = ItemHeight;
                    e.ItemWidth = 32;
                }
            }
        }

        #endregion

        #region OnPaintBackground

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
        }

        #endregion

        #region OnPaint

        /// <summary>
        /// Each row that intersects the clip rectangle is drawn by calling OnDrawItem directly,
        /// with Selected or None as its only state. Rows outside the clip are skipped.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            for (int i = 0; i < Items.Count; i++)
            {
                Rectangle itemRect = GetItemRectangle(i);

                if (itemRect.IntersectsWith(e.ClipRectangle))
                {
                    if (SelectedIndex == i)
                    {
                        var ide = new DrawItemEventArgs(e.Graphics, Font, itemRect, i, DrawItemState.Selected);
                        OnDrawItem(ide);
                    }
                    else
                    {
                        var ide = new DrawItemEventArgs(e.Graphics, Font, itemRect, i, DrawItemState.None);
                        OnDrawItem(ide);
                    }
                }
            }
        }

        #endregion

        #region OnDrawItem

        #region Helper

        /// <summary>
        /// Returns the caption unchanged when its width is within the row width minus 30. Otherwise
        /// it builds prefixes plus "..." one character longer on each pass. It stops at the first
        /// candidate whose width reaches that limit, or when the prefix length reaches the caption
        /// length. If the row is narrower than 30 pixels, the limit is negative and only "..." is
        /// returned.
        /// </summary>
        private string GetDrawingString(string itemString, Graphics g, Rectangle bound)
        {
            SizeF stringMeasure = g.MeasureString(itemString, Font);
            int stringLength = (int)stringMeasure.Width;
            string drawingString = "...";
            if (stringLength > bound.Width - 30)
            {
                int i = 0;
                while (g.MeasureString(drawingString, Font).Width <
                       bound.Width - 30 && i < itemString.Length)
                {
                    drawingString = itemString.Substring(0, i) + "...";
                    i++;
                }
            }
            else
            {
                drawingString = itemString;
            }
            return drawingString;
        }

        /// <summary>
        /// Places the caption box 2 pixels below the image and centres the text on itemCenterPointX
        /// by subtracting half its measured width; centre 100 and text 40 wide give X 80. For
        /// right-to-left locales X is negated and moved by 10, so the same case gives -70. The box
        /// width is the row width minus its left edge minus 10.
        /// </summary>
        private Rectangle GetDrawStringRectangle(string drawingString, Graphics g, Rectangle bound, int imageHeight, int itemCenterPointX)
        {
            SizeF stringMeasure = g.MeasureString(drawingString, Font);
            int height = (int)stringMeasure.Height;
            int width = (bound.Width - bound.Left) - 10;
            int width2 = (int)(g.MeasureString(drawingString, Font).Width / 2F);
            int drawStringXPos;
            if (Localization.Locale.IsRightToLeft)
                drawStringXPos = -(itemCenterPointX - width2) + 10;
            else
            
            drawStringXPos =  itemCenterPointX - width2;
            int drawStringYPos = bound.Y + imageHeight + 2;
            return new Rectangle(drawStringXPos, drawStringYPos, width, height);
        }

        #endregion

        /// <summary>
        /// Paints one row into drawingRect, the offset-adjusted bounds, with the image centred on
        /// the control's Width rather than on the rectangle. Selected rows with an image get a blue
        /// frame, an optional view frame, the marker and a truncated caption. Selected rows without
        /// an image get a highlight band, and other rows are cleared to BackColor. A negative index
        /// only fills the rectangle with the control colour.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle itemnBounds = e.Bounds;
            var drawingRect = new Rectangle(itemnBounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
            if (m_useOffset)
            {
                drawingRect.X += Configuration.GlobalSettings.PageOffsetX; 
                drawingRect.Y += Configuration.GlobalSettings.PageOffsetY;
                drawingRect.Width -= Configuration.GlobalSettings.PageOffsetX;
                drawingRect.Height -= Configuration.GlobalSettings.PageOffsetY;
            }

            if (e.Index >= 0)
            {
                if (Items.Count > 0 && Items[e.Index] is Model.Dialogs.ImageItem)
                {
                    var item = (Model.Dialogs.ImageItem)Items[e.Index];
                    var g = e.Graphics;
                    // Measured up to 1000 pixels wide and used to centre the captions of items
                    // without an image.
                    SizeF stringMeasure = e.Graphics.MeasureString(item.Caption, Font, 1000, StringFormat.GenericDefault);

                    var format = new StringFormat();
                    format.LineAlignment = StringAlignment.Near;
                    if (Localization.Locale.IsRightToLeft)
                        format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                    if ((e.State & DrawItemState.Selected) != 0)
                    {
                        // Right edge of an ImageWidth-wide image centred in the control, which is
                        // where the menu marker is anchored. X 0, Width 200 and ImageWidth 32 give
                        // 116.
                        int itemCenterPointX = drawingRect.X + Width / 2 + m_imageWidth / 2;
                        if (item.Image != null)
                        {
                            // Left edge that centres this image by its real width. X 0, Width 200
                            // and a 64-pixel image give 68.
                            int imagePosX = Convert.ToInt32(drawingRect.X + (Convert.ToDouble(Width) / 2) - (Convert.ToDouble(item.Image.Width) / 2));

                            if (m_eraseBack)
                                g.FillRectangle(Brushes.White, imagePosX, drawingRect.Y + 2, item.Image.Width, item.Image.Height);

                            using (var selectPen = new Pen(Color.FromArgb(255, 49, 106, 197), 3))
                                g.DrawRectangle(selectPen, imagePosX - 2, drawingRect.Y + 1, item.Image.Width + 2, item.Image.Height + 1);

                            g.DrawImage(item.Image, imagePosX, drawingRect.Y + 2, item.Image.Width, item.Image.Height);

                            if (UseViewRectangle)
                            {
                                // The dot is 6 pixels wide and centred on the view frame's
                                // bottom-right corner.
                                g.DrawRectangle(Pens.SandyBrown, imagePosX + ViewRectangle.X, drawingRect.Y + 2 + ViewRectangle.Y, ViewRectangle.Width, ViewRectangle.Height);
                                g.FillEllipse(Brushes.SandyBrown, imagePosX + ViewRectangle.X + ViewRectangle.Width - 3, drawingRect.Y + 2 + ViewRectangle.Y + ViewRectangle.Height - 3, 6, 6);
                            }

                            if (ShowMenuIcon)
                            {
                                // Without an icon, a 15-pixel square is outlined at markerPointX,
                                // based on the image's real width, and filled at itemCenterPointX,
                                // based on ImageWidth. The two positions coincide only when
                                // ImageWidth equals the image width.
                                if (m_menuMarker != null)
                                    g.DrawImageUnscaled(m_menuMarker, itemCenterPointX + Configuration.GlobalSettings.MenuIconOffsetX, drawingRect.Y + Configuration.GlobalSettings.MenuIconOffsetY);
                                else
                                {
                                    int markerPointX = drawingRect.X + Width / 2 + item.Image.Width / 2;
                                    g.DrawRectangle(SystemPens.ControlText, markerPointX, drawingRect.Y, 15, 15);
                                    var markerRect = new LinearGradientBrush(new Rectangle(markerPointX, drawingRect.Y, 15, 15), SystemColors.Control, SystemColors.ControlText, 45F, false);
                                    g.FillRectangle(markerRect, itemCenterPointX, drawingRect.Y, 15, 15);
                                    markerRect.Dispose();

                                    var markerArrow = new Pen(SystemColors.ControlText, 3F);
                                    markerArrow.EndCap = LineCap.ArrowAnchor;
                                    g.DrawLine(markerArrow, itemCenterPointX + 8, drawingRect.Y + 8, markerPointX + 8, drawingRect.Y + 10);
                                    markerArrow.Dispose();
                                }
                            }

                            var drawingString = GetDrawingString(item.Caption, g, drawingRect);
                            // The caption is truncated to the row width and centred under the
                            // image on the control's centre line.
                            var drawStringRectangle = GetDrawStringRectangle(drawingString, g, drawingRect, item.Image.Height, drawingRect.X + Width / 2);

                            g.DrawString(drawingString, Font, SystemBrushes.ControlText, drawStringRectangle, format);
                        }
                        else
                        {
                            // With no image, a highlight band the size of the caption is placed at
                            // the row's vertical middle, and the caption is drawn on it in
                            // HighlightText.
                            g.FillRectangle(SystemBrushes.Highlight, drawingRect.X + Width / 2 - stringMeasure.Width / 2, (float)drawingRect.Y + drawingRect.Height / 2, stringMeasure.Width, stringMeasure.Height);

                            if (ShowMenuIcon)
                            {
                                if (m_menuMarker != null)
                                {
                                    g.DrawImageUnscaled(m_menuMarker, itemCenterPointX + Configuration.GlobalSettings.MenuIconOffsetX, drawingRect.Y + Configuration.GlobalSettings.MenuIconOffsetY);
                                }
                                else
                                {
                                    var markerRect = new LinearGradientBrush(new Rectangle(drawingRect.X + Width / 2 + m_imageWidth / 2, drawingRect.Y, 15, 15), SystemColors.Control, SystemColors.ControlText, 45F, false);
                                    g.FillRectangle(markerRect, itemCenterPointX, drawingRect.Y, 15, 15);
                                    markerRect.Dispose();

                                    var markerArrow = new Pen(SystemColors.ControlText, 3F);
                                    markerArrow.EndCap = LineCap.ArrowAnchor;
                                    g.DrawLine(markerArrow, itemCenterPointX + 8, drawingRect.Y + 8, drawingRect.X + Width / 2 + m_imageWidth / 2 + 8, drawingRect.Y + 10);
                                    markerArrow.Dispose();
                                }
                            }

                            g.DrawString(item.Caption, Font, SystemBrushes.HighlightText, drawingRect.X + Width / 2 - stringMeasure.Width / 2, drawingRect.Y + drawingRect.Height / 2, format);
                        }
                    }
                    else
                    {
                        // Unselected rows are first cleared to BackColor over their whole
                        // rectangle, so nothing drawn there earlier stays visible.
                        var backgrndBrush = new SolidBrush(BackColor);
                        g.FillRectangle(backgrndBrush, drawingRect);
                        if (item.Image != null)
                        {
                            // The white fill here is unconditional, unlike the selected case,
                            // which depends on EraseBackground.
                            g.FillRectangle(Brushes.White, drawingRect.X + Width / 2 - item.Image.Width / 2, drawingRect.Y + 2, item.Image.Width, item.Image.Height);
                            g.DrawImage(item.Image, drawingRect.X + Width / 2 - item.Image.Width / 2, drawingRect.Y + 2, item.Image.Width, item.Image.Height);

                            var drawingString = GetDrawingString(item.Caption, g, drawingRect);
                            var drawStringRectangle = GetDrawStringRectangle(drawingString, g, drawingRect, item.Image.Height, drawingRect.X + Width / 2);
                            g.DrawString(drawingString, Font, SystemBrushes.ControlText, drawStringRectangle, format);
                        }
                        else
                        {
                            g.DrawString(item.Caption, Font, SystemBrushes.ControlText, drawingRect.X + Width / 2 - stringMeasure.Width / 2, drawingRect.Y + drawingRect.Height / 2, format);
                        }
                        backgrndBrush.Dispose();
                    }
                    // The 1-based number is right-aligned against the left edge of the ImageWidth
                    // band centred in the control. Rows without an image get no number.
                    if (ShowIndexes)
                    {
                        if(item.Image != null)
                        {
                        SizeF indexSize = g.MeasureString((e.Index + 1).ToString(), Font, 1000);
                        g.DrawString((e.Index + 1).ToString(), Font, SystemBrushes.ActiveCaptionText, drawingRect.X + Width / 2 - indexSize.Width - ImageWidth / 2F, drawingRect.Y);
                        }
                    }
                    format.Dispose();
                }
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Control, drawingRect);
            }
        }

        #endregion

        #region OnMouseDown

        /// <summary>
        /// A right press moves the selection to the row under the cursor. A press outside all rows,
        /// where IndexFromPoint gives -1, leaves the selection unchanged.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right && Items.Count > 0)
            {
                int index = IndexFromPoint(e.X, e.Y);
                if (index != -1)
                    SelectedIndex = index;
            }

            // Left presses are handled only while a ContextMenu is set and a row is selected.
            // Without a context menu, no drag starts here either.
            if (e.Button == MouseButtons.Left && ContextMenu != null && SelectedIndex >= 0)
            {
                // In view-rectangle mode the marker centre is computed for the row under the
                // cursor. The drag start is recorded whether or not the marker was hit.
                if (UseViewRectangle)
                {
                    int currX = e.X;
                    int currY = e.Y;
                    int index = IndexFromPoint(currX, currY);
                    if (index >= 0)
                    {
                        Rectangle itemBounds = GetItemRectangle(index);
                        if (m_useOffset)
                        {
                            itemBounds.X += Configuration.GlobalSettings.PageOffsetX;
                            itemBounds.Y += Configuration.GlobalSettings.PageOffsetY;
                            itemBounds.Width -= Configuration.GlobalSettings.PageOffsetX;
                            itemBounds.Height -= Configuration.GlobalSettings.PageOffsetY;
                        }

                        Rectangle bounds = GetItemRectangle(SelectedIndex);
                        bounds.Height = 64;
                        m_dragBeginIntex = SelectedIndex;

                        // The marker's top-left corner, moved by half the icon size to its centre
                        // when an icon exists.
                        var menuPoint = new PointF(itemBounds.X + Width / 2 + m_imageWidth / 2 + Configuration.GlobalSettings.MenuIconOffsetX, itemBounds.Y + Configuration.GlobalSettings.MenuIconOffsetY);
                        if (m_menuMarker != null)
                        {
                            menuPoint.X += m_menuMarker.Width / 2F;
                            menuPoint.Y += m_menuMarker.Height / 2F;
                        }

                        // Euclidean distance from the press to the marker centre. Centre (130, 20)
                        // and press (133, 24) give 5, which is a hit when MarkerROI is at least 5.
                        if (Math.Abs(Math.Sqrt((menuPoint.X - currX) * (menuPoint.X - currX) + (menuPoint.Y - currY) * (menuPoint.Y - currY))) <= m_menuRegion)
                        {
                            // We'll show menu after mouse up event to omit doble menu call bug
                            m_wantShowMenu = true;
                            m_menuPt = new Point(currX, currY);
                        }
                    }
                }
                else
                {
                    // Without a view rectangle, the marker is a 16-by-16 square to the right of
                    // the centred ImageWidth band, moved by the global menu icon offsets.
                    int currX = e.X;
                    int currY = e.Y;

                    Rectangle bounds = GetItemRectangle(SelectedIndex);
                    if (m_useOffset)
                    {
                        bounds.X += Configuration.GlobalSettings.PageOffsetX;
                        bounds.Y += Configuration.GlobalSettings.PageOffsetY;
                        bounds.Width -= Configuration.GlobalSettings.PageOffsetX;
                        bounds.Height -= Configuration.GlobalSettings.PageOffsetY;
                    }

                    // A press inside the square does nothing here. A press in its column but above
                    // or below it records a move-drag start for OnMouseMove.
                    if (currX > bounds.X + Width / 2 + m_imageWidth / 2 + Configuration.GlobalSettings.MenuIconOffsetX && currX < bounds.X + Width / 2 + m_imageWidth / 2 + Configuration.GlobalSettings.MenuIconOffsetX + 16)
                    {
                        if (currY > bounds.Y + Configuration.GlobalSettings.MenuIconOffsetY && currY < bounds.Y + Configuration.GlobalSettings.MenuIconOffsetY + 16)
                            return;
                        m_dragBeginIntex = SelectedIndex;
                    }
                    else
                    {
                        // A press anywhere else starts a copy drag at once with the item. A
                        // GalleryItem also supplies its ImagePath as a file drop so that targets
                        // taking files can accept it. Index is set to the row first, and
                        // DoDragDrop blocks until the drag ends.
                        if (SelectedIndex != -1)
                        {
                            var item = Items[SelectedIndex] as Model.Dialogs.ImageItem;
                            if (item != null)
                            {
                                item.Index = SelectedIndex;
                                if (CanDragDrop)
                                {
                                    var data = new DataObject();
                                    if (item is GalleryItem)
                                    {
                                        var gItem = item as GalleryItem;
                                        data.SetData(DataFormats.FileDrop, new string[] { gItem.ImagePath });
                                    }
                                    data.SetData(item);
                                    DoDragDrop(data, DragDropEffects.Copy);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region OnMouseMove

        /// <summary>
        /// Runs while the left button is held with a selection. In view-rectangle mode, a move drag
        /// starts once the cursor, still over some row, leaves the selected row's adjusted
        /// rectangle; the start row is reselected first. Otherwise a drag starts on any move as
        /// soon as a start was recorded on press.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && SelectedIndex >= 0)
            {
                if (UseViewRectangle)
                {
                    int currX = e.X;
                    int currY = e.Y;
                    int index = IndexFromPoint(currX, currY);
                    if (index >= 0)
                    {
                        Rectangle bounds = GetItemRectangle(SelectedIndex);
                        if (m_useOffset)
                        {
                            bounds.X += Configuration.GlobalSettings.PageOffsetX;
                            bounds.Y += Configuration.GlobalSettings.PageOffsetY;
                            bounds.Width -= Configuration.GlobalSettings.PageOffsetX;
                            bounds.Height -= Configuration.GlobalSettings.PageOffsetY;
                        }

                        if (!bounds.Contains(currX, currY) && m_dragBeginIntex >= 0)
                        {
                            // OnDragOver and OnDragDrop read m_dragBeginIntex as the source row
                            // while DoDragDrop is running.
                            var item = Items[m_dragBeginIntex] as Model.Dialogs.ImageItem;
                            if (item != null)
                            {
                                item.Index = m_dragBeginIntex;
                                if (CanDragDrop)
                                {
                                    if (m_dragBeginIntex != SelectedIndex)
                                        SelectedIndex = m_dragBeginIntex;
                                    DoDragDrop(item, DragDropEffects.Move);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (m_dragBeginIntex != -1)
                    {
                        var item = Items[m_dragBeginIntex] as Model.Dialogs.ImageItem;
                        if (item != null)
                        {
                            item.Index = m_dragBeginIntex;
                            if (CanDragDrop)
                            {
                                SelectedIndex = m_dragBeginIntex;
                                DoDragDrop(item, DragDropEffects.Move);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region OnMouseUp

        /// <summary>
        /// Every release clears the drag start. The first release with a selection opens the
        /// double-click window and records the row. A later release within the window on the same
        /// row resets the count and raises PagePropertiesCalled for ImageItems. For example,
        /// clicking row 2 zeroes the count and its release makes it 1; a second click there before
        /// the tick makes it 2 and fires the event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            m_dragBeginIntex = -1;
            m_counter++;
            if (m_counter == 1 && SelectedIndex != -1)
            {
                m_dbclickTimer.Start();
                m_dbClickIndex = SelectedIndex;
            }
            if (m_counter > 1 && SelectedIndex == m_dbClickIndex)
            {
                m_counter = 0;
                if (SelectedItem is Model.Dialogs.ImageItem && PagePropertiesCalled != null)
                    PagePropertiesCalled();
            }

            // A menu requested on press is shown only if the release is also within MarkerROI of
            // the selected row's marker centre. The menu opens at the press point.
            if (m_wantShowMenu && SelectedIndex != -1)
            {
                m_wantShowMenu = false;
                Rectangle bounds = GetItemRectangle(SelectedIndex);
                if (m_useOffset)
                {
                    bounds.X += Configuration.GlobalSettings.PageOffsetX;
                    bounds.Y += Configuration.GlobalSettings.PageOffsetY;
                    bounds.Width -= Configuration.GlobalSettings.PageOffsetX;
                    bounds.Height -= Configuration.GlobalSettings.PageOffsetY;
                }

                var menuPoint = new PointF(bounds.X + Width / 2 + m_imageWidth / 2 + Configuration.GlobalSettings.MenuIconOffsetX, bounds.Y + Configuration.GlobalSettings.MenuIconOffsetY);
                if (m_menuMarker != null)
                {
                    menuPoint.X += m_menuMarker.Width / 2F;
                    menuPoint.Y += m_menuMarker.Height / 2F;
                }

                if (Math.Abs(Math.Sqrt((menuPoint.X - e.X) * (menuPoint.X - e.X) + (menuPoint.Y - e.Y) * (menuPoint.Y - e.Y))) <= m_menuRegion)
                {
                    Localization.RTLUtility.SetRightToLeft(ContextMenu);
                    ContextMenu.Show(this, new Point(m_menuPt.X, m_menuPt.Y));
                }
            }
        }

        #endregion

        #region dbClickTimerTick

        /// <summary>
        /// Ends the double-click window. After a double click the timer keeps running until this
        /// tick stops it.
        /// </summary>
        private void DbClickTimerTick(object sender, EventArgs e)
        {
            m_counter = 0;
            m_dbclickTimer.Stop();
        }

        #endregion

        #region Drag & Drop


        /// <summary>
        /// Row and edge of the insertion line last drawn, kept so the next update can paint over
        /// it.
        /// </summary>
        private int m_nOldDragIndex = -1;
        private bool m_bOldLineTop = true;

        /// <summary>
        /// Draws on a Graphics from CreateGraphics, outside the paint cycle, so the line lasts only
        /// until the next repaint. The old line is covered by a 10-pixel BackColor stroke along the
        /// old row's top or bottom edge. For a Move effect, a red 3-pixel line with small circles
        /// at its ends then marks the new row's edge. A clear index below 0 skips the erase, and a
        /// None effect only erases.
        /// </summary>
        void UpdateInsertionLine(int nClearIndex, bool bClearTop, int nDrawIndex, bool bDrawTop, DragDropEffects effect)
        {
            int y;

            Graphics g = CreateGraphics();
            g.SmoothingMode = SmoothingMode.AntiAlias;

            if (nClearIndex >= 0)
            using (Pen p = new Pen(BackColor, 10F))
            {
                Rectangle itemBounds = GetItemRectangle(nClearIndex);
                if (bClearTop)
                {
                    y = itemBounds.Y;
                }
                else
                {
                    y = itemBounds.Y + itemBounds.Height;
                }
                g.DrawLine(p, itemBounds.X, y, itemBounds.X + itemBounds.Width, y);
            }
            if (effect == DragDropEffects.Move)
            {
                //Draw new line
                Rectangle itemBounds = GetItemRectangle(nDrawIndex);
                using (Pen p = new Pen(Color.Red, 3F))
                {
                    if (bDrawTop)
                    {
                        y = itemBounds.Y;
                    }
                    else
                    {
                        y = itemBounds.Y + itemBounds.Height;
                    }

                    g.DrawLine(p, itemBounds.X + 25, y, itemBounds.X + itemBounds.Width - 10, y);
                    g.DrawEllipse(p, itemBounds.X + 25, y - 3, 5, 5);
                    g.DrawEllipse(p, itemBounds.X + itemBounds.Width - 5 - 10, y - 3, 5, 5);
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// Starting from the source row means hovering over it first changes nothing in OnDragOver,
        /// and the first erase lands on the source row's edge.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            m_nOldDragIndex = m_dragBeginIntex;
        }

        /// <summary>
        /// Only ImageItem data is handled, looked up by type name without conversion, and work
        /// happens only when the hovered row changes. The line goes above the target when moving up
        /// and below it when moving down: from row 3 onto row 1 it goes on top of 1, and onto row 5
        /// it goes below 5. Hovering over the source row gives effect None. The drag position
        /// arrives in screen coordinates.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            var item = drgevent.Data.GetData(typeof(Model.Dialogs.ImageItem).ToString(), false) as Model.Dialogs.ImageItem;
            if (item != null)
            {
                Point cp = PointToClient(new Point(drgevent.X, drgevent.Y));
                var index = IndexFromPoint(cp);
                if (index != -1 && index != m_nOldDragIndex)
                {
                    bool placeTop = index < m_dragBeginIntex ? true : false;
                    if (index == m_dragBeginIntex)
                    {
                        drgevent.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        drgevent.Effect = DragDropEffects.Move;
                    }
                    var itemBounds = GetItemRectangle(index);

                    // Auto-scroll: a target row cut off at the bottom scrolls the list down one
                    // row, and a row at the very top, other than row 0, scrolls it up one. The 500
                    // ms sleep blocks the UI thread, which limits scrolling to one row per half
                    // second.
                    if (itemBounds.Bottom > Height)
                    {
                        TopIndex += 1;
                        System.Threading.Thread.Sleep(500);
                    }
                    else if (itemBounds.Top == 0 && index > 0)
                    {
                        TopIndex -= 1;
                        System.Threading.Thread.Sleep(500);
                    }

                    // The old line is erased and the new one drawn before the stored row and edge
                    // are replaced.
                    UpdateInsertionLine(m_nOldDragIndex, m_bOldLineTop, index, placeTop, drgevent.Effect);

                    m_nOldDragIndex = index;
                    m_bOldLineTop = placeTop;
                }
            }
        }

        /// <summary>
        /// Moves the dropped item to the row under the drop point and reports both rows through
        /// PageExchanged. Removing before inserting puts the item at exactly newIndex: in A, B, C,
        /// D, moving B (1) to 3 gives A, C, D, B, and moving D (3) to 1 gives A, D, B, C. A drop
        /// onto the source row changes nothing. A drop outside all rows sets effect None and
        /// repaints to clear the insertion line.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            var item = drgevent.Data.GetData(typeof(Model.Dialogs.ImageItem).ToString(), false) as Model.Dialogs.ImageItem;
            if (item != null)
            {
                // Only the top-left corner of this screen rectangle is used, after conversion to
                // client coordinates.
                var dropPoint = new Rectangle(drgevent.X, drgevent.Y, 10, 10);
                dropPoint = RectangleToClient(dropPoint);
                int newIndex = IndexFromPoint(dropPoint.X, dropPoint.Y);
                if (newIndex >= 0)
                {
                    if (newIndex == m_dragBeginIntex)
                    {
                        return;
                    }

                    Items.Remove(item);
                    Items.Insert(newIndex, item);
                    if (PageExchanged != null)
                        PageExchanged(m_dragBeginIntex, newIndex);

                    m_dragBeginIntex = -1;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                    Invalidate();
                }
            }
        }
        #endregion

        #region OnKeyPress

        /// <summary>
        /// Space moves the selection forward and wraps from the last row to row 0. With 5 rows, 4
        /// goes to 0, and no selection (-1) also goes to 0.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if(e.KeyChar == ' ' && Items.Count > 0)
            {
                if(SelectedIndex == Items.Count - 1)
                    SelectedIndex = 0;
                else
                    SelectedIndex += 1;
                e.Handled = true;
            }
        }
        #endregion

        #region Listbox selected index changed

        /// <summary>
        /// Records the new selection first so the SelectedIndex getter does not raise the event
        /// again, then zeroes the click count. If the selected row is not wholly inside the client
        /// area, it sends single-line scroll messages toward the row, treating the scroll position
        /// as a row index. It re-reads the position after each message and stops after five; if
        /// each step moves one row, selection 10 at position 4 gets five steps and stops at 9.
        /// </summary>
        private void ImageListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            m_curSelectedIndex = base.SelectedIndex;
            if (SelectedIndex == -1)
                return;

            m_counter = 0;

            var sInfo = new Win32Types.SCROLLINFO();
            sInfo = new Win32Types.SCROLLINFO
            {
                fMask = (uint)(Win32Const.ScrollInfoMask.SIF_POS | Win32Const.ScrollInfoMask.SIF_TRACKPOS | Win32Const.ScrollInfoMask.SIF_RANGE | Win32Const.ScrollInfoMask.SIF_PAGE)
            };
            // GetScrollInfo requires cbSize to hold the structure's size. The mask asks for
            // position, track position, range and page.
            sInfo.cbSize = (uint)Marshal.SizeOf(sInfo);
            User32.GetScrollInfo(Handle, (int)Win32Const.OrientationConstants.SB_VERT, ref sInfo);

            Rectangle curBounds = GetItemRectangle(SelectedIndex);
            if (!ClientRectangle.Contains(curBounds))
            {
                for (int i = 0; SelectedIndex != sInfo.nPos && i < 5; i++)
                {
                    if (SelectedIndex > sInfo.nPos)
                    {
                        User32.SendMessage(Handle, Win32Const.Messages.WM_VSCROLL,
                                           (int)Win32Const.ScrollBarCommands.SB_LINEDOWN, IntPtr.Zero);
                    }
                    else
                    {
                        User32.SendMessage(Handle, Win32Const.Messages.WM_VSCROLL,
                                           (int)Win32Const.ScrollBarCommands.SB_LINEUP, IntPtr.Zero);
                    }
                    User32.GetScrollInfo(Handle, (int)Win32Const.OrientationConstants.SB_VERT, ref sInfo);
                }
                Invalidate();
            }
        }

        #endregion

        #endregion

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, the double-click timer and the marker icon, all
            // of which this control owns.
            if (disposing)
            {
                if (m_components != null)
                {
                    m_components.Dispose();
                }
                m_dbclickTimer.Dispose();
                if (m_menuMarker != null)
                    m_menuMarker.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Handlers

        #region Events

        #region CallPageProperties

        /// <summary>
        /// Signature of PagePropertiesCalled, which OnMouseUp raises when an ImageItem row is
        /// released twice within the double-click time.
        /// </summary>
        public delegate void CallPageProperties();

        public event CallPageProperties PagePropertiesCalled;

        #endregion

        #region ExchangePage

        /// <summary>
        /// Signature of PageExchanged, which OnDragDrop raises after the item has moved, passing
        /// the source row and the row it was inserted at.
        /// </summary>
        public delegate void ExchangePage(int oldIndex, int newIndex);

        public event ExchangePage PageExchanged;

        #endregion 
        #endregion
        #region ControlHandler

        /// <summary>
        /// Wired in InitializeComponent. Repainting when a drag leaves clears an insertion line
        /// drawn outside the paint cycle.
        /// </summary>
        private void ImageListBoxDragLeave(object sender, EventArgs e)
        {
            Invalidate();
        } 
        #endregion
        #endregion
        #region InitializeComponent
        // <summary>
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            this.m_components = new System.ComponentModel.Container();
            this.DragLeave += new System.EventHandler(this.ImageListBoxDragLeave);
        }

        #endregion
    }
}
