/*
 * A display surface for one page. It converts between view and world coordinates, redraws and
 * invalidates itself, and handles zoom, scrolling, selection, context menus, cursors, thumbnails
 * and a watermark. It accepts pointer, drag-and-drop and view-rectangle listeners. It mirrors
 * several Windows Forms Control members, such as Invoke, InvokeRequired, CreateGraphics and
 * PointToClient, and exposes the underlying Control through GetControl.
 */
using System.Windows.Forms;
using EldeVel.Model.Dialogs;
using EldeVel.Utility;

using System.Drawing;


namespace EldeVel.Model.Interface
{
    public interface IView
    {
        int MyTouchCount { get; set; }

        /// <summary>
        /// Reports through its out parameter whether the zoom changed.
        /// </summary>
        void RecalculateZoom(out bool changed);

        IAnimationTimer AnimationTimer { get; }
        void HideWaterMark();
        void ShowWaterMark();
        bool NeedToMakewaterMarkTopMost { get; set; }

        /// <summary>
        /// Write-only, with no getter.
        /// </summary>
        bool NeedToPreScrollPosition { set; }
        
        Page Page { get; set; }

        /// <summary>
        /// Each Add method has a Remove counterpart that takes the same listener type.
        /// </summary>
        void AddMouseListener(IPointerActionListener listener);
        void RemoveMouseListener(IPointerActionListener listener);
        void AddDragDropListener(IDragDropListener listener);
        void RemoveDragDropListener(IDragDropListener listener);
        void AddViewRectangleListener(IForm listener);
        void RemoveViewRectangleListener(IForm listener);

        /// <summary>
        /// UpdateView has overloads with no argument, with a navigator-update flag, and with an
        /// update Region. UpdateViewNoOptimize is a separate method.
        /// </summary>
        void UpdateView();
        void UpdateViewNoOptimize();
        void UpdateView(bool needToUpdateNavigator);
        void UpdateView(Region updateRegion);

        MouseCursor MouseCursor { get; set; }
        Control GetControl();
        float Zoom { get; set; }
        RectangleF GetViewRectangle();
        void DisableScroll();
        void EnableScroll();
        void ScrollViewToPoint(PointF point);
        void ViewToCentralParent();
        /// <summary>
        /// The longer overloads add a needToClone flag and then a forPageProperties flag.
        /// </summary>
        Image GetThumbnailImage(Page page, int width, int height, bool redraw);
        Image GetThumbnailImage(Page page, int width, int height, bool redraw, bool needToClone);
        Image GetThumbnailImage(Page page, int width, int height, bool redraw, bool needToClone, bool forPageProperties);

        void LocationIsChanged();
        bool IsFitWidth();
        System.IntPtr GetViewHandle();
        bool IsEntirePage();
        ContextMenu SelectionMenu { get; set; }

        bool IsOnlyPrimaryTouchesAllowed();

        ContextMenu PageMenu { get; set; }

        void ShowContextMenu(IPerson pPerson, PointF pWorldLocation);

        bool IsPinned { get; set; }

        bool CanFocusOnChangeLocation { get; set; }

        /// <summary>
        /// This method is used for drag and drop functionality.
        /// </summary>
        /// <param name="selection">The selection which needs to be drag and dropped.</param>
        /// <returns>The drag drop effect.</returns>
        DragDropEffects DoDragDrop(Selection selection);
        IEngine Engine { get; }
        bool HasRTFControl();
        Editor GetRTFControl();

        void OnModeChanged(PresenterMode mode);

        void UpdateMouseCursor(PointF pMouseLocation);

        /// <summary>
        /// These two methods convert in opposite directions. The IEngine hit tests take world
        /// coordinates.
        /// </summary>
        PointF ViewPointToWorldPoint(PointF pPoint);
        PointF WorldPointToViewPoint(PointF pPoint);
        bool Contains(PointF pPoint);

        void Invalidate();
        void Invalidate(Rectangle rc);
        void Invalidate(Region region);

        Size Size { get; }

        int Width { get; }
        int Height { get; }

        Graphics CreateGraphics();
        /// <summary>
        /// These use integer Point, unlike the PointF coordinate conversions above.
        /// </summary>
        Point PointToClient(Point p);
        Point PointToScreen(Point p);

        Color BackColor { get; }

        void Update();

        bool Visible { get; set; }

        /// <summary>
        /// BeginSelection, UpdateSelection and EndSelection take pointer positions, and
        /// UpdateSelection also takes the start point.
        /// </summary>
        void BeginSelection(PointF pPoint);
        Selection GetSelection();
        void UpdateSelection(PointF pCursorLocation, PointF pStartPoint);
        void EndSelection(PointF pCursorLocation);
        void SelectAll();
        void SelectAllLockObj();
        void ClearSelection();

        void PerformViewLayout();
        Rectangle GetAvailableAreaRounded();

        void KeepMouseCursor(MouseCursor cursor, int time);

        /// <summary>
        /// Follows the Windows Forms pattern for passing a call to the thread that owns the
        /// control.
        /// </summary>
        bool InvokeRequired { get; }
        object Invoke(System.Delegate method, params object[] args);
    }
}
