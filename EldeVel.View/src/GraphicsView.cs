/*
 * The main program's view: a panel showing one page, sized to the page at the current zoom and
 * placed inside a scrolling parent panel. The engine paints the page; pointer input, drag and
 * drop, selection and coordinate mapping go through the view helper. A zoom of Single.MaxValue
 * fits the page's width into the parent and Single.MinValue the entire page. The watermark form
 * sits over the bottom-left corner of the visible part of the view.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.View
{
    public class GraphicsView : Panel, IView
    {
        private enum ZoomMode { Fixed, FitWidth, EntirePage }

        private readonly ViewHelper m_Helper;
        private readonly GDIEngine2 m_Engine;
        private readonly ConditionalWeakTable<Page, Image> m_Thumbnails = new ConditionalWeakTable<Page, Image>();
        private WatermarkForm m_WatermarkForm;
        private Page m_Page;
        private float m_Zoom = 1f;
        private ZoomMode m_ZoomMode = ZoomMode.Fixed;
        private MouseCursor m_MouseCursor;
        private int m_KeepCursorUntil;
        private bool m_NeedToPreScrollPosition;

        public GraphicsView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);
            m_Helper = new ViewHelper(this);
            m_Engine = new GDIEngine2();
            DragDrop += m_Helper.OnDragDrop;
            DragEnter += m_Helper.OnDragEnter;
            DragLeave += m_Helper.OnDragLeave;
            DragOver += m_Helper.OnDragOver;
        }

        /// <summary>
        /// Set once the first page and the command states are in place; location changes reach
        /// the view rectangle listeners only from then on.
        /// </summary>
        public bool Loaded { get; set; }

        public Cursor Hand
        {
            get { return ToCursor(MouseCursor.Hand); }
        }

        /// <summary>
        /// Set by the program that starts the view, since the timer's class lies above this part.
        /// </summary>
        public IAnimationTimer AnimationTimer { get; set; }

        public int MyTouchCount { get; set; }
        public bool NeedToMakewaterMarkTopMost { get; set; }
        public bool IsPinned { get; set; }
        public bool CanFocusOnChangeLocation { get; set; }
        public ContextMenu SelectionMenu { get; set; }
        public ContextMenu PageMenu { get; set; }
        public IEngine Engine { get { return m_Engine; } }

        /// <summary>
        /// The parent's scroll position is written back on the next paint.
        /// </summary>
        public bool NeedToPreScrollPosition
        {
            set { m_NeedToPreScrollPosition = value; }
        }

        public Page Page
        {
            get { return m_Page; }
            set
            {
                m_Page = value;
                m_Engine.SetPage(value);
                PerformViewLayout();
                UpdateView();
            }
        }

        public float Zoom
        {
            get { return m_Zoom; }
            set
            {
                m_ZoomMode = value == Single.MaxValue ? ZoomMode.FitWidth : value == Single.MinValue ? ZoomMode.EntirePage : ZoomMode.Fixed;
                if (m_ZoomMode == ZoomMode.Fixed)
                {
                    m_Zoom = value;
                    m_Engine.OnNewZoomK(value);
                }
                PerformViewLayout();
                Invalidate();
            }
        }

        public MouseCursor MouseCursor
        {
            get { return m_MouseCursor; }
            set
            {
                if (Environment.TickCount - m_KeepCursorUntil >= 0)
                {
                    m_MouseCursor = value;
                    Cursor = ToCursor(value);
                }
            }
        }

        public void KeepMouseCursor(MouseCursor pCursor, int pTime)
        {
            m_KeepCursorUntil = Environment.TickCount;
            MouseCursor = pCursor;
            m_KeepCursorUntil = Environment.TickCount + pTime;
        }

        /// <summary>
        /// In the fit modes the zoom follows the parent's client size; a fixed zoom stays.
        /// </summary>
        public void RecalculateZoom(out bool pChanged)
        {
            pChanged = false;
            if (m_ZoomMode == ZoomMode.Fixed || m_Page == null || Parent == null)
            {
                return;
            }

            Size area = Parent.ClientSize;
            float zoom = area.Width / m_Page.Frame.Width;
            if (m_ZoomMode == ZoomMode.EntirePage)
            {
                zoom = Math.Min(zoom, area.Height / m_Page.Frame.Height);
            }
            else if (m_Page.Frame.Height * zoom > area.Height)
            {
                // The vertical scroll bar takes its width from the area.
                zoom = (area.Width - SystemInformation.VerticalScrollBarWidth) / m_Page.Frame.Width;
            }

            if (zoom > 0 && zoom != m_Zoom)
            {
                m_Zoom = zoom;
                m_Engine.OnNewZoomK(zoom);
                pChanged = true;
            }
        }

        public bool IsFitWidth() { return m_ZoomMode == ZoomMode.FitWidth; }
        public bool IsEntirePage() { return m_ZoomMode == ZoomMode.EntirePage; }
        public bool IsOnlyPrimaryTouchesAllowed() { return false; }
        public Control GetControl() { return this; }
        public IntPtr GetViewHandle() { return Handle; }
        public bool HasRTFControl() { return GetRTFControl() != null; }
        public Editor GetRTFControl() { return FindEditor(this); }

        /// <summary>
        /// Recalculates the zoom and sizes the view to the page at that zoom.
        /// </summary>
        public void PerformViewLayout()
        {
            bool changed;
            RecalculateZoom(out changed);
            if (m_Page != null)
            {
                Size = new Size((int)Math.Round(m_Page.Frame.Width * m_Zoom), (int)Math.Round(m_Page.Frame.Height * m_Zoom));
            }
        }

        /// <summary>
        /// Centres the view in its parent where it is smaller than the parent, and keeps the scroll
        /// offset where it is larger.
        /// </summary>
        public void ViewToCentralParent()
        {
            var parent = Parent as ScrollableControl;
            if (parent == null)
            {
                return;
            }

            PerformViewLayout();
            Size area = parent.ClientSize;
            Location = new Point(Width < area.Width ? (area.Width - Width) / 2 : parent.AutoScrollPosition.X,
                Height < area.Height ? (area.Height - Height) / 2 : parent.AutoScrollPosition.Y);
        }

        public void DisableScroll()
        {
            var parent = Parent as ScrollableControl;
            if (parent != null)
            {
                parent.AutoScroll = false;
            }
        }

        public void EnableScroll()
        {
            var parent = Parent as ScrollableControl;
            if (parent != null)
            {
                parent.AutoScroll = true;
            }
        }

        /// <summary>
        /// Scrolls the parent so that the world point comes to the middle of the visible area.
        /// </summary>
        public void ScrollViewToPoint(PointF pPoint)
        {
            var parent = Parent as ScrollableControl;
            if (parent == null || !parent.AutoScroll)
            {
                return;
            }

            PointF viewPoint = WorldPointToViewPoint(pPoint);
            parent.AutoScrollPosition = new Point(Math.Max(0, (int)viewPoint.X - parent.ClientSize.Width / 2),
                Math.Max(0, (int)viewPoint.Y - parent.ClientSize.Height / 2));
        }

        /// <summary>
        /// The part of the page shown in the parent, in world coordinates.
        /// </summary>
        public RectangleF GetViewRectangle()
        {
            Rectangle visible = GetAvailableAreaRounded();
            return new RectangleF(ViewPointToWorldPoint(visible.Location), new SizeF(visible.Width / m_Zoom, visible.Height / m_Zoom));
        }

        /// <summary>
        /// The part of the view shown in the parent, in view coordinates.
        /// </summary>
        public Rectangle GetAvailableAreaRounded()
        {
            if (Parent == null)
            {
                return ClientRectangle;
            }
            return Rectangle.Intersect(ClientRectangle, new Rectangle(-Left, -Top, Parent.ClientSize.Width, Parent.ClientSize.Height));
        }

        public void LocationIsChanged()
        {
            m_Helper.FireViewRectangleChanged(GetViewRectangle());
            if (CanFocusOnChangeLocation)
            {
                Focus();
            }
        }

        public void AddMouseListener(IPointerActionListener pListener) { m_Helper.AddMouseListener(pListener); }
        public void RemoveMouseListener(IPointerActionListener pListener) { m_Helper.RemoveMouseListener(pListener); }
        public void AddDragDropListener(IDragDropListener pListener) { m_Helper.AddDragDropListener(pListener); }
        public void RemoveDragDropListener(IDragDropListener pListener) { m_Helper.RemoveDragDropListener(pListener); }
        public void AddViewRectangleListener(IForm pListener) { m_Helper.AddViewRectangleListener(pListener); }
        public void RemoveViewRectangleListener(IForm pListener) { m_Helper.RemoveViewRectangleListener(pListener); }

        public void UpdateView()
        {
            if (m_Page != null)
            {
                m_Engine.OnUpdatePage(this, m_Page);
                Invalidate();
            }
        }

        public void UpdateViewNoOptimize()
        {
            if (m_Page != null)
            {
                m_Engine.OnUpdatePage(this, m_Page, false);
                Invalidate();
            }
        }

        /// <summary>
        /// The navigator follows the view rectangle listeners, so they are told as well.
        /// </summary>
        public void UpdateView(bool pNeedToUpdateNavigator)
        {
            UpdateView();
            if (pNeedToUpdateNavigator)
            {
                m_Helper.FireViewRectangleChanged(GetViewRectangle());
            }
        }

        public void UpdateView(Region pUpdateRegion)
        {
            if (m_Page != null)
            {
                m_Engine.OnUpdatePage(this, m_Page, pUpdateRegion);
                Invalidate(pUpdateRegion);
            }
        }

        public Image GetThumbnailImage(Page pPage, int pWidth, int pHeight, bool pRedraw)
        {
            return GetThumbnailImage(pPage, pWidth, pHeight, pRedraw, true, false);
        }

        public Image GetThumbnailImage(Page pPage, int pWidth, int pHeight, bool pRedraw, bool pNeedToClone)
        {
            return GetThumbnailImage(pPage, pWidth, pHeight, pRedraw, pNeedToClone, false);
        }

        /// <summary>
        /// Thumbnails of the document's pages are kept per page and drawn again on pRedraw or at
        /// another size; a page drawn for its properties or for print is not kept.
        /// </summary>
        public Image GetThumbnailImage(Page pPage, int pWidth, int pHeight, bool pRedraw, bool pNeedToClone, bool pForPageProperties)
        {
            Image image;
            if (pForPageProperties)
            {
                return m_Engine.ToImageEx(pPage, pWidth, pHeight, (int)pPage.Frame.Width, (int)pPage.Frame.Height, false);
            }

            if (pRedraw || !m_Thumbnails.TryGetValue(pPage, out image) || image.Width != pWidth || image.Height != pHeight)
            {
                m_Thumbnails.Remove(pPage);
                image = m_Engine.ToImageEx(pPage, pWidth, pHeight, (int)pPage.Frame.Width, (int)pPage.Frame.Height, false);
                m_Thumbnails.Add(pPage, image);
            }
            return pNeedToClone ? (Image)image.Clone() : image;
        }

        /// <summary>
        /// Shows the selection menu over a selection and the page menu elsewhere.
        /// </summary>
        public void ShowContextMenu(IPerson pPerson, PointF pWorldLocation)
        {
            ContextMenu menu = GetSelection().Count > 0 ? SelectionMenu : PageMenu;
            if (menu != null)
            {
                menu.Show(this, Point.Round(WorldPointToViewPoint(pWorldLocation)));
            }
        }

        public DragDropEffects DoDragDrop(Selection pSelection)
        {
            return DoDragDrop(pSelection, DragDropEffects.Move | DragDropEffects.Copy);
        }

        public void OnModeChanged(PresenterMode pMode)
        {
            UpdateView();
        }

        public void ShowWaterMark()
        {
            if (m_WatermarkForm == null)
            {
                m_WatermarkForm = new WatermarkForm();
            }

            m_WatermarkForm.CanShow = true;
            m_WatermarkForm.Owner = FindForm();
            m_WatermarkForm.Visible = Visible;
            if (NeedToMakewaterMarkTopMost)
            {
                m_WatermarkForm.BringToFront();
                NeedToMakewaterMarkTopMost = false;
            }
            UpdateWatermarkFormLocation();
        }

        public void HideWaterMark()
        {
            if (m_WatermarkForm != null)
            {
                m_WatermarkForm.Hide();
                m_WatermarkForm.CanShow = false;
            }
        }

        /// <summary>
        /// Moves the watermark form to the bottom-left corner of the visible part of the view.
        /// </summary>
        public void UpdateWatermarkFormLocation()
        {
            if (m_WatermarkForm != null && m_WatermarkForm.Visible)
            {
                Rectangle visible = RectangleToScreen(GetAvailableAreaRounded());
                m_WatermarkForm.Location = new Point(visible.Left, visible.Bottom - m_WatermarkForm.Height);
            }
        }

        public void UpdateMouseCursor(PointF pMouseLocation) { m_Helper.UpdateMouseCursor(pMouseLocation); }
        public PointF ViewPointToWorldPoint(PointF pPoint) { return m_Helper.ViewPointToWorldPoint(pPoint); }
        public PointF WorldPointToViewPoint(PointF pPoint) { return m_Helper.WorldPointToViewPoint(pPoint); }
        public bool Contains(PointF pPoint) { return m_Helper.Contains(pPoint); }
        public void BeginSelection(PointF pPoint) { m_Helper.BeginSelection(pPoint); }
        public Selection GetSelection() { return m_Helper.GetSelection(); }
        public void UpdateSelection(PointF pCursorLocation, PointF pStartPoint) { m_Helper.UpdateSelection(pCursorLocation, pStartPoint); }
        public void EndSelection(PointF pCursorLocation) { m_Helper.EndSelection(pCursorLocation); }
        public void SelectAll() { m_Helper.SelectAll(); }
        public void SelectAllLockObj() { m_Helper.SelectAllLockObj(); }
        public void ClearSelection() { m_Helper.ClearSelection(); }

        protected override void OnPaint(PaintEventArgs pEventArgs)
        {
            if (m_NeedToPreScrollPosition && Parent is ScrollableControl)
            {
                m_NeedToPreScrollPosition = false;
                Point position = ((ScrollableControl)Parent).AutoScrollPosition;
                ((ScrollableControl)Parent).AutoScrollPosition = new Point(-position.X, -position.Y);
            }

            if (m_Page != null && m_Engine.CanPaint)
            {
                m_Engine.OnPaint(this, m_Page, pEventArgs.Graphics, pEventArgs.ClipRectangle);
            }
            // The forms around the view may have moved it on the screen without moving it in its parent.
            UpdateWatermarkFormLocation();
        }

        /// <summary>
        /// The watermark form shows over the view only while the view shows (the right view is hidden in single mode).
        /// </summary>
        protected override void OnVisibleChanged(EventArgs pEventArgs)
        {
            base.OnVisibleChanged(pEventArgs);
            if (m_WatermarkForm != null && m_WatermarkForm.CanShow)
            {
                m_WatermarkForm.Visible = Visible;
                UpdateWatermarkFormLocation();
            }
        }

        protected override void OnResize(EventArgs pEventArgs)
        {
            base.OnResize(pEventArgs);
            if (m_Page != null)
            {
                m_Engine.OnResize(this, m_Page);
            }
        }

        protected override void OnLocationChanged(EventArgs pEventArgs)
        {
            base.OnLocationChanged(pEventArgs);
            if (Loaded)
            {
                LocationIsChanged();
                UpdateWatermarkFormLocation();
            }
        }

        protected override void OnMouseDown(MouseEventArgs pEventArgs)
        {
            base.OnMouseDown(pEventArgs);
            Focus();
            if (!IsTouchMouseEvent())
            {
                m_Helper.OnMouseDown(pEventArgs.Location, pEventArgs.Button);
            }
        }

        protected override void OnMouseMove(MouseEventArgs pEventArgs)
        {
            base.OnMouseMove(pEventArgs);
            if (!IsTouchMouseEvent())
            {
                m_Helper.OnMouseMove(pEventArgs.Location, pEventArgs.Button);
            }
        }

        protected override void OnMouseUp(MouseEventArgs pEventArgs)
        {
            base.OnMouseUp(pEventArgs);
            if (!IsTouchMouseEvent())
            {
                m_Helper.OnMouseUp(pEventArgs.Location, pEventArgs.Button);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs pEventArgs)
        {
            base.OnMouseDoubleClick(pEventArgs);
            m_Helper.OnMouseDoubleClick();
        }

        protected override void Dispose(bool pDisposing)
        {
            if (pDisposing)
            {
                m_Engine.Dispose();
                if (m_WatermarkForm != null)
                {
                    m_WatermarkForm.Dispose();
                }
            }
            base.Dispose(pDisposing);
        }

        /// <summary>
        /// Mouse messages made from touches are left out: the touch processor has handled them.
        /// Before any touch, the last touch counts as one second ago.
        /// </summary>
        private bool IsTouchMouseEvent()
        {
            int now = Environment.TickCount;
            int lastTouch = GlobalSettings.LastTouchDownTime;
            return m_Helper.IsPrimaryTouchMouseEvent(now, lastTouch == 0 ? now - 1000 : lastTouch);
        }

        private static Editor FindEditor(Control pControl)
        {
            foreach (Control child in pControl.Controls)
            {
                Editor editor = child as Editor ?? FindEditor(child);
                if (editor != null)
                {
                    return editor;
                }
            }
            return null;
        }

        private static Cursor ToCursor(MouseCursor pCursor)
        {
            switch (pCursor)
            {
                case MouseCursor.Hand: return Cursors.Hand;
                case MouseCursor.Move: return Cursors.SizeAll;
                case MouseCursor.ChangeWidth: return Cursors.SizeWE;
                case MouseCursor.ChangeHeight: return Cursors.SizeNS;
                case MouseCursor.ChangeWidthHeight: return Cursors.SizeNWSE;
                case MouseCursor.Text:
                case MouseCursor.Text_lg:
                case MouseCursor.Text_md: return Cursors.IBeam;
                case MouseCursor.Error: return Cursors.No;
                case MouseCursor.WaitCursor: return Cursors.WaitCursor;
                case MouseCursor.APPSTARTING: return Cursors.AppStarting;
                case MouseCursor.Select: return Cursors.Default;
                default: return Cursors.Cross;
            }
        }
    }
}
