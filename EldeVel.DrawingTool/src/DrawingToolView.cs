/*
 * The drawing tool's only view: the layered window over the desktop that shows the current page,
 * a white whiteboard page or the transparent page. Pointer input, selection and coordinate
 * mapping go through the shared view helper; drawing goes through the drawing tool's engine. The
 * page fills the screen at the fixed zoom, so the view never scrolls and has no watermark.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model;
using EldeVel.Model.Dialogs;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.View;

namespace EldeVel.DrawingTool
{
    internal sealed class DrawingToolView : LayeredForm, IView
    {
        private readonly ViewHelper m_Helper;
        private readonly DrawingToolEngine m_Engine;
        private IAnimationTimer m_AnimationTimer;
        private Page m_Page;
        private float m_Zoom = 1f;
        private MouseCursor m_MouseCursor;
        private int m_KeepCursorUntil;

        public DrawingToolView()
        {
            Text = "Drawing Tool";
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            m_Helper = new ViewHelper(this);
            m_Engine = new DrawingToolEngine(this);
            AllowDrop = true;
            DragDrop += m_Helper.OnDragDrop;
            DragEnter += m_Helper.OnDragEnter;
            DragLeave += m_Helper.OnDragLeave;
            DragOver += m_Helper.OnDragOver;
        }

        public void Initialize(IAnimationTimer pAnimationTimer)
        {
            m_AnimationTimer = pAnimationTimer;
        }

        public override bool IsWBMode
        {
            get { return base.IsWBMode; }
            set
            {
                base.IsWBMode = value;
                UpdateView();
            }
        }

        #region IView

        public int MyTouchCount { get; set; }
        public bool NeedToMakewaterMarkTopMost { get; set; }
        public bool NeedToPreScrollPosition { set { } }
        public bool IsPinned { get; set; }
        public bool CanFocusOnChangeLocation { get; set; }
        public ContextMenu SelectionMenu { get; set; }
        public ContextMenu PageMenu { get; set; }
        public IAnimationTimer AnimationTimer { get { return m_AnimationTimer; } }
        public IEngine Engine { get { return m_Engine; } }

        public Page Page
        {
            get { return m_Page; }
            set
            {
                m_Page = value;
                m_Engine.ShowPage(value);
                UpdateView();
            }
        }

        public float Zoom
        {
            get { return m_Zoom; }
            set
            {
                m_Zoom = value;
                m_Engine.OnNewZoomK(value);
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
                }
            }
        }

        public void KeepMouseCursor(MouseCursor pCursor, int pTime)
        {
            m_KeepCursorUntil = 0;
            MouseCursor = pCursor;
            m_KeepCursorUntil = Environment.TickCount + pTime;
        }

        public void RecalculateZoom(out bool pChanged)
        {
            pChanged = false;
        }

        public void HideWaterMark() { }
        public void ShowWaterMark() { }
        public void DisableScroll() { }
        public void EnableScroll() { }
        public void ScrollViewToPoint(PointF pPoint) { }
        public void ViewToCentralParent() { }
        public bool IsFitWidth() { return false; }
        public bool IsEntirePage() { return false; }
        public bool IsOnlyPrimaryTouchesAllowed() { return false; }
        public bool HasRTFControl() { return false; }
        public Editor GetRTFControl() { return null; }
        public Control GetControl() { return this; }
        public IntPtr GetViewHandle() { return Handle; }
        public void PerformViewLayout() { PerformLayout(); }
        public Rectangle GetAvailableAreaRounded() { return Screen.FromControl(this).WorkingArea; }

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

        public void UpdateView(bool pNeedToUpdateNavigator)
        {
            UpdateView();
        }

        public void UpdateView(Region pUpdateRegion)
        {
            if (m_Page != null)
            {
                m_Engine.OnUpdatePage(this, m_Page, pUpdateRegion);
                Invalidate(pUpdateRegion);
            }
        }

        public RectangleF GetViewRectangle()
        {
            PointF topLeft = ViewPointToWorldPoint(PointF.Empty);
            return new RectangleF(topLeft, new SizeF(Width / m_Zoom, Height / m_Zoom));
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
        /// Every call draws a new image, so it is always the caller's own copy.
        /// </summary>
        public Image GetThumbnailImage(Page pPage, int pWidth, int pHeight, bool pRedraw, bool pNeedToClone, bool pForPageProperties)
        {
            return m_Engine.ToImageEx(pPage, pWidth, pHeight, (int)pPage.Frame.Width, (int)pPage.Frame.Height, false);
        }

        public void LocationIsChanged()
        {
            m_Helper.FireViewRectangleChanged(GetViewRectangle());
        }

        /// <summary>
        /// Shows the drawing tool's selection menu over a selected object and its page menu
        /// elsewhere.
        /// </summary>
        public void ShowContextMenu(IPerson pPerson, PointF pWorldLocation)
        {
            ContextMenuStrip menu = GetSelection().Count > 0
                ? (ContextMenuStrip)new ContextMenus.DTSelectionContextMenuStrip()
                : new ContextMenus.DTPageContextMenuStrip();
            menu.Show(this, Point.Round(WorldPointToViewPoint(pWorldLocation)));
        }

        public DragDropEffects DoDragDrop(Selection pSelection)
        {
            return DoDragDrop(pSelection, DragDropEffects.Move | DragDropEffects.Copy);
        }

        public void OnModeChanged(PresenterMode pMode)
        {
            UpdateView();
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

        #endregion IView

        #region Form

        protected override void OnPaint(PaintEventArgs pEventArgs)
        {
            if (m_Page != null && !IsWhiteBoardModeChanging)
            {
                m_Engine.OnPaint(this, m_Page, pEventArgs.Graphics, pEventArgs.ClipRectangle);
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

        protected override void OnMouseDown(MouseEventArgs pEventArgs)
        {
            base.OnMouseDown(pEventArgs);
            m_Helper.OnMouseDown(pEventArgs.Location, pEventArgs.Button);
        }

        protected override void OnMouseMove(MouseEventArgs pEventArgs)
        {
            base.OnMouseMove(pEventArgs);
            m_Helper.OnMouseMove(pEventArgs.Location, pEventArgs.Button);
        }

        protected override void OnMouseUp(MouseEventArgs pEventArgs)
        {
            base.OnMouseUp(pEventArgs);
            m_Helper.OnMouseUp(pEventArgs.Location, pEventArgs.Button);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs pEventArgs)
        {
            base.OnMouseDoubleClick(pEventArgs);
            m_Helper.OnMouseDoubleClick();
        }

        #endregion Form
    }
}
