/*
 * Finishes a zoom-in pointer gesture, either stepping the zoom once or fitting a dragged rectangle
 * to the view. The inherited end handling runs first. Nothing else happens unless the shared
 * pointer state allows zooming, and the controller and its active view come from the service
 * manager. For a drag, the begin and current world points become view coordinates and are clipped
 * to the view. The rectangle is then squared to its longer side and turned into a zoom percentage
 * that is capped. Afterwards temporary page objects are cleared and the view is repainted, then
 * updated.
 */
using System.Drawing;

using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Controller.Actions;
using System;

namespace EldeVel.Controller.Actions.ActionMode
{
    /// <summary>
    /// Zoom in action mode.
    /// </summary>
    internal sealed class ZoomInActionMode : BaseZoomActionMode
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		public ZoomInActionMode(
			IPerson pPerson,
			IAction action,
			IPointerActionState pPointerActionState)
			:
			base(
				pPerson,
				action,
				pPointerActionState)
		{
		}

        /// <summary>
        /// Handle end action event.
        /// </summary>
        public override void InnerEndAction()
        {
            base.InnerEndAction();

            if (m_PointerActionState.CanZoom)
            {
                IController controller = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
                IView view = controller.ActiveView;

                // Get current zoom from active view.
                float curZoom = view.Zoom * 100;

                // curZoom is a percentage, so a view zoom of 1.0 gives 100; it keeps the zoom from
                // before this gesture for the final check.
                if (m_PointerActionState.IsMoveTreatedAsClick())
                {
                    controller.ZoomIn();
                }
                else
                {
                    // Calculate new zoom value.
                    int viewWidth = view.Width;
                    int viewHeight = view.Height;
                    PointF beginPt = view.WorldPointToViewPoint(m_PointerActionState.BeginPoint);
                    PointF toPt = view.WorldPointToViewPoint(m_PointerActionState.CurrentPoint);

                    //Calculate zoom rectangle width and height, insure selected rectangle must be fully included in existing view
                    float tempZoomX = Math.Min(beginPt.X, toPt.X);
                    // Clamping the edges to 0 and to the view size keeps a drag that leaves the
                    // view from inflating the rectangle.
                    tempZoomX = Math.Max(0, tempZoomX);
                    float zoomWidth = Math.Max(beginPt.X, toPt.X);
                    zoomWidth = Math.Min(viewWidth, zoomWidth);

                    float tempZoomY = Math.Min(beginPt.Y, toPt.Y);
                    tempZoomY = Math.Max(0, tempZoomY);
                    float zoomHeight = Math.Max(beginPt.Y, toPt.Y);
                    zoomHeight = Math.Min(viewHeight, zoomHeight);

                    // Example: in a 400x300 view, dragging from (50,40) to (250,100) gives a width
                    // of 200 and a height of 60.
                    float width = zoomWidth - tempZoomX;
                    float height = zoomHeight - tempZoomY;

                    //focus at the center of the specify rectangle area.
                    PointF focusPt = new PointF(tempZoomX + (int)width / 2f, tempZoomY + (int)height / 2f);
                    // The centre uses half sizes truncated to whole pixels and is then stored as a
                    // fraction of the view, so (150,70) becomes (0.375, 0.233).
                    focusPt.X = focusPt.X / viewWidth;
                    focusPt.Y = focusPt.Y / viewHeight;

                    // Cause the display area always has the same width and height, so must ajust.
                    if (width > height)
                    {
                        // if the specify rectangle's width is larger than height, ajust the height same as width.
                        height = width;
                    }

                    // After the previous step the sides are equal, so this branch only runs when
                    // the height was the longer side.
                    if (width < height)
                    {
                        // if the specify rectangle's height is larger than width, ajust the width same as height.
                        width = height;
                    }

                    // Calculate the magnify.
                    float fheight = viewWidth / width;

                    //Calculate the magnify value according to new width and height.
                    int newZoom = (int)(curZoom * fheight);

                    // Do not larger than 300%, it is the max zoom value.
                    if (newZoom > 300) newZoom = 300;

                    // The factor always divides the view width by the squared side, and the cast
                    // truncates. In the example a side of 200 gives a factor of 2, so 100 becomes
                    // 200.
                    int pageIndex = controller.GetCurrentPageIndex();
                    int maxZoom = controller.GetMaxZoom(pageIndex);

                    // Do not exceed the page's max zoom.
                    if (newZoom <= maxZoom)
                    {
                        // Together the two branches apply the smaller of the capped value and the
                        // page maximum.
                        controller.SetZoom(newZoom);
                    }
                    else
                    {
                        controller.SetZoom(maxZoom);
                    }

                    // Scrolling happens after the zoom change, using the fractional focus point
                    // computed earlier.
                    view.ScrollViewToPoint(focusPt);
                }
                view.Page.ClearTemporaryObjects();
                view.Invalidate();

                // Update the view unless the previous zoom was already at 300% or at the page's max zoom.
                int curPageIndex = controller.GetCurrentPageIndex();
                // curZoom is a float compared exactly, so only an exact whole-number match skips
                // the update.
                if (curZoom != 300 && curZoom != controller.GetMaxZoom(curPageIndex))
                {
                    controller.UpdateView(view);
                }
            }
        }
    }
}
