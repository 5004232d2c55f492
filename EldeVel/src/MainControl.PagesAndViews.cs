/*
 * Hosts a left and a right page view and keeps them, the zoom menu, the navigator thumbnails and
 * the menu commands consistent as the current page changes. PageIndexChanged is the hub: it
 * decides from dual or single mode, the active view and the IsPinned flags which page each view
 * shows. It then hands off to SetPageForLeftView, SetPageForRightView, UpdateZoomMenu and the
 * navigator, and finishes with UpdateAllControls. PinPage toggles the pinned flag on the active
 * view, and on unpinning asks the controller for a new current page so the two views show
 * neighbouring pages again. The methods share the controller's ActiveView, the views' Page,
 * Visible and IsPinned values, and isDualMode. Drag and drop events are handled locally in full
 * screen and otherwise passed on to the MainForm drag handlers.
 */
namespace EldeVel
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.Xml.XPath;
	using EldeVel.Configuration;
	using EldeVel.Controller;
	using EldeVel.GUI;
	using EldeVel.GuiCommands;
	using EldeVel.Localization;
	using EldeVel.Model;
	using EldeVel.Model.Abstractions;
	using EldeVel.Model.Interface;
	using EldeVel.Model.SingletonRepository;
	using EldeVel.Utility;

	using EldeVel.View;

	public partial class MainControl : UserControl, IPointerActionListener,
		IDragDropListener, IForm
	{
        /// <summary>
        /// Toggles the pin on whichever view is active; pinning one side always clears the other's
        /// flag, so at most one view is pinned at a time.
        /// </summary>
        public void PinPage()
        {
	        // Both indexes are read before any flag changes, because the unpinning branches
	        // compare them to decide which page to make current.
	        var leftPageIndex =
		        ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewLeft.Page);
	        var rightPageIndex =
		        ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewRight.Page);

            // Any active view other than the left one is handled as the right view.
            if (ServiceManager.GetController().ActiveView == graphicsViewLeft)
            {
                if (!graphicsViewLeft.IsPinned)
                {
                    graphicsViewLeft.IsPinned = true;
                    graphicsViewRight.IsPinned = false;

                    // Both views are redrawn because both IsPinned flags may have changed.
                    graphicsViewLeft.Invalidate();
                    graphicsViewRight.Invalidate();
                }
                else
                {
                    graphicsViewLeft.IsPinned = false;
                    graphicsViewRight.IsPinned = false;
                    
                    // Unpinning the left view: when the right view already shows the next page,
                    // the else branch re-requests the left page, since rightPageIndex - 1 equals
                    // leftPageIndex there (left 3, right 4 gives SetCurrentPage(3)). A
                    // non-neighbouring pair (left 3, right 7) also asks for page 3, unless no page
                    // follows the left one.
                    if (leftPageIndex != rightPageIndex - 1)
                    {
	                    // With 5 pages (indices 0 to 4) and the left view on page 4, 4 + 1 > 4
	                    // holds, so there is no page for the right view and it is hidden.
	                    if (leftPageIndex + 1 > ServiceManager.GetController().GetDocument().Pages.Count - 1)
	                    {
		                    // If there are no next pages, hide the right view
		                    graphicsViewRight.Visible = false;
	                    }
	                    else
	                    {
		                    ServiceManager.GetController().SetCurrentPage(leftPageIndex);
	                    }
                    }
                    else
                    {
	                    ServiceManager.GetController().SetCurrentPage(rightPageIndex - 1);
	                }
                    
                    graphicsViewLeft.Invalidate();
                    graphicsViewRight.Invalidate();
                }
            }
            else
            {
                if (!graphicsViewRight.IsPinned)
                {
                    graphicsViewRight.IsPinned = true;
                    graphicsViewLeft.IsPinned = false;

                    graphicsViewLeft.Invalidate();
                    graphicsViewRight.Invalidate();
                }
                else
                {
                    graphicsViewLeft.IsPinned = false;
                    graphicsViewRight.IsPinned = false;
                    // Unpinning the right view: page 0 has no predecessor, so the left view is
                    // hidden and page 0 is made current. Otherwise the right page is requested
                    // only when the left view is not directly before it (left 2, right 6 requests
                    // 6; left 5, right 6 requests nothing).
                    if (rightPageIndex != 0)
                    {
	                    if (rightPageIndex - 1 != leftPageIndex)
	                    {
		                    ServiceManager.GetController().SetCurrentPage(rightPageIndex);
	                    }
                    }
                    else
                    {
	                    graphicsViewLeft.Visible = false;
	                    ServiceManager.GetController().SetCurrentPage(0);
                    }

                    graphicsViewLeft.Invalidate();
                    graphicsViewRight.Invalidate();
                }
            }

            // Command states are refreshed from the active view's selection once the pin flags and
            // pages have settled.
            UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());
        }

        // Notification called whenever page is changed
        public void PageIndexChanged(object sender, int newPageIndex, int oldPageIndex)
        {
            // Notifications that do not move the page are ignored, so nothing below has to handle
            // an unchanged index.
            if (newPageIndex == oldPageIndex)
                return;

            // Focus updates on ActiveView changes are switched off while this method briefly swaps
            // ActiveView to clear the other view's selection. The finally block turns them back on
            // even if a step throws.
            ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = false;
            try
            {
                // controller is null when the sender is not an IController.
                var controller = sender as IController;

                // The old page's thumbnail is refreshed only when StopAudio returns true. When the
                // right view was active, the page before the old one was shown beside it in the
                // left view, so it is refreshed too (old index 5 refreshes 4 and 5).
                if (newPageIndex != oldPageIndex && StopAudio())
                {
                    if (ServiceManager.GetController().ActiveView == graphicsViewRight && oldPageIndex > 0)
                    {
                        // if mode is dual page, navigator needs to be updated for prev page as well. It means
                        // we have to update 2 prev pages. Not updating the next pages since we are reducing %
                        // processing by updating the current page only.
                        navigator.UpdateNavigator(oldPageIndex - 1, true, false);
                    }

                    navigator.UpdateNavigator(oldPageIndex, true, false);
                }

                // In dual mode the active view decides which side follows the new index, and the
                // pinned flags decide which side stays put.
                if (isDualMode)
                {
                    if (ServiceManager.GetController().ActiveView == graphicsViewLeft)
                    {
                        // The left view is active and pinned: it keeps its page, and the new index
                        // goes to the right view unless it is the pinned page itself.
                        if (graphicsViewLeft.IsPinned)
                        {
                            // The left page is pinned and right view updated according to the page this is to avoid
                            // the property of the clicked page to be applied to the right page
                            if (ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewLeft.Page) !=
                                newPageIndex)
                            {
                                graphicsViewRight.Page =
                                    ServiceManager.GetController().GetDocument().Pages[newPageIndex];
                                // The right view is made active only long enough to clear its
                                // selection, so the left view ends as the active view.
                                ServiceManager.GetController().ActiveView = graphicsViewRight;
                                graphicsViewRight.GetSelection().Clear();
                                ServiceManager.GetController().ActiveView = graphicsViewLeft;
                                graphicsViewRight.Visible = true;
                                FocusOnGraphicsViewRight(true);
                                ViewToCentralParent(graphicsViewRight);

                                UpdateZoomMenu(newPageIndex);
                            }

                            // Choosing the pinned page itself only moves focus back to the left
                            // view.
                            if (ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewLeft.Page) ==
                                newPageIndex)
                                FocusOnGraphicsView(graphicsViewLeft);
                        }
                        else
                        {
                            // Left view active and not pinned; indexes at or beyond the page count
                            // leave both views unchanged.
                            if (newPageIndex < ServiceManager.GetController().GetDocument().Pages.Count)
                            {
                                // The right view is pinned, so the left view follows the new index
                                // around it.
                                if (graphicsViewRight.IsPinned)
                                {
                                    // In a one-page document the single page is already in the
                                    // pinned right view, so the left view is emptied and hidden
                                    // and the right view becomes active.
                                    if (ServiceManager.GetController().GetDocument().Pages.Count == 1)
                                    {
                                        graphicsViewLeft.Visible = false;
                                        graphicsViewLeft.Page = null;

                                        ServiceManager.GetController().ActiveView = graphicsViewRight;
                                        graphicsViewRight.GetSelection().Clear();

                                        FocusOnGraphicsView(graphicsViewRight);
                                    }
                                    else
                                    {
                                        // A new index other than the pinned right page goes to the
                                        // left view, followed by its zoom menu and navigator
                                        // thumbnail.
                                        if (newPageIndex !=
                                            ServiceManager.GetController()
                                                .GetDocument().GetPageIndex(graphicsViewRight.Page))
                                        {
                                            SetPageForLeftView(newPageIndex);
                                            UpdateZoomMenu(newPageIndex);
                                            
                                            if (newPageIndex != oldPageIndex)
                                            {
                                                navigator.UpdateNavigator(newPageIndex, false, true);
                                            }
                                        }
                                        else if (newPageIndex >= ServiceManager.GetController()
                                            .GetDocument().Pages.Count &&
                                            newPageIndex != ServiceManager.GetController()
                                                .GetDocument().GetPageIndex(graphicsViewRight.Page))
                                        {
                                            SetPageForLeftView(newPageIndex);
                                            UpdateZoomMenu(newPageIndex);
                                        }
                                        else
                                        {
	                                        // The new index is the pinned right page. If the left
	                                        // view holds no page (index -1), it gets a neighbour
	                                        // instead: page 1 when the right view is pinned on 0,
	                                        // otherwise the page before (pinned on 4 gives 3). If
	                                        // the left view has a page, its selection is cleared
	                                        // and focus goes to the right view.
	                                        var leftPageIndex = ServiceManager.GetController()
		                                        .GetDocument().GetPageIndex(graphicsViewLeft.Page);
	                                        var rightPageIndex = ServiceManager.GetController()
		                                        .GetDocument().GetPageIndex(graphicsViewRight.Page);
	                                        if (newPageIndex == rightPageIndex &&
	                                            leftPageIndex == -1)
	                                        {
		                                        newPageIndex = newPageIndex == 0 ? newPageIndex + 1
			                                        : newPageIndex - 1;
		                                        SetPageForLeftView(newPageIndex);
		                                        UpdateZoomMenu(newPageIndex);
	                                        }
	                                        else
	                                        {
		                                        graphicsViewLeft.GetSelection().Clear();
		                                        FocusOnGraphicsView(graphicsViewRight);
	                                        }
                                        }

                                        // The left view is re-centred in its parent after any of
                                        // the pinned-right cases.
                                        ViewToCentralParent(graphicsViewLeft);
                                    }
                                }
                                else
                                {
                                    // Neither view is pinned: the left view shows the new index,
                                    // and the right view shows the page after it.
                                    SetPageForLeftView(newPageIndex);
                                    UpdateZoomMenu(newPageIndex);

                                    if (newPageIndex != oldPageIndex)
                                    {
                                        navigator.UpdateNavigator(newPageIndex, false, true);
                                    }

                                    ViewToCentralParent(graphicsViewLeft);

                                    // The right view is filled only when a following page exists.
                                    // With 6 pages and a new index of 5, 5 + 1 < 6 fails, so the
                                    // right view is emptied and hidden.
                                    if (newPageIndex >= 0 &&
                                    newPageIndex + 1 < ServiceManager.GetController().GetDocument().Pages.Count)
                                    {
                                        if (!graphicsViewRight.IsPinned)
                                        {
                                            graphicsViewRight.GetSelection().Clear();
                                            graphicsViewRight.Visible = true;
                                            graphicsViewRight.Page =
                                                ServiceManager.GetController().GetDocument().Pages[newPageIndex + 1];

                                            // Making the right view active once and then the left
                                            // view again leaves the left view active after the
                                            // right page has been replaced.
                                            ServiceManager.GetController().ActiveView = graphicsViewRight;
                                            ServiceManager.GetController().ActiveView = graphicsViewLeft;

                                            ViewToCentralParent(graphicsViewRight);
                                        }
                                    }
                                    else
                                    {
                                        graphicsViewRight.Page = null;
                                        graphicsViewRight.Visible = false;
                                    }
                                }
                            }

                            // Zoom is rechecked after every left-active case, whichever view
                            // received the page.
                            ServiceManager.GetController().CheckZoom();
                        }
                    }
                    else
                    {
                        // The right view is active and pinned, mirroring the left-pinned case: the
                        // new page goes to the left view when it differs from the pinned page and
                        // is not negative.
                        if (graphicsViewRight.IsPinned)
                        {
                            if (ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewRight.Page) !=
                                newPageIndex)
                            {
                                if (newPageIndex >= 0)
                                {
                                    graphicsViewLeft.Visible = true;
                                    graphicsViewLeft.Page =
                                        ServiceManager.GetController().GetDocument().Pages[newPageIndex];
                                    ViewToCentralParent(graphicsViewLeft);

                                    // The same brief ActiveView swap clears the left view's
                                    // selection while the right view stays active.
                                    ServiceManager.GetController().ActiveView = graphicsViewLeft;
                                    graphicsViewLeft.GetSelection().Clear();
                                    ServiceManager.GetController().ActiveView = graphicsViewRight;

                                    FocusOnGraphicsViewLeft(true);

                                    UpdateZoomMenu(newPageIndex);
                                }
                            }

                            // Choosing the pinned right page itself only moves focus to the right
                            // view.
                            if (ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewRight.Page) ==
                                newPageIndex)
                                FocusOnGraphicsView(graphicsViewRight);
                        }
                        else
                        {
                            if (newPageIndex >= 0)
                            {
                                // The left view is pinned, so the right view follows the new
                                // index.
                                if (graphicsViewLeft.IsPinned)
                                {
                                    // In a one-page document the page is already in the pinned
                                    // left view, so the right view is emptied and hidden and the
                                    // left view becomes active.
                                    if (ServiceManager.GetController().GetDocument().Pages.Count == 1)
                                    {
                                        graphicsViewRight.Visible = false;
                                        graphicsViewRight.Page = null;

                                        ServiceManager.GetController().ActiveView = graphicsViewLeft;
                                        graphicsViewLeft.GetSelection().Clear();

                                        FocusOnGraphicsView(graphicsViewLeft);
                                    }
                                    else if (newPageIndex !=
                                             ServiceManager.GetController().GetDocument()
                                                 .GetPageIndex(graphicsViewLeft.Page))
                                    {
                                        SetPageForRightView(newPageIndex);
                                        UpdateZoomMenu(newPageIndex);

                                        if (newPageIndex != oldPageIndex)
                                        {
                                            navigator.UpdateNavigator(newPageIndex, false, true);
                                        }
                                    }
                                    else if (newPageIndex == ServiceManager.GetController().GetDocument()
                                        .GetPageIndex(graphicsViewLeft.Page))
                                    {
	                                    // The new index is the pinned left page. If the right view
	                                    // holds no page (-1), it gets a neighbour: page 1 when the
	                                    // left view is pinned on 0, otherwise the page before. If
	                                    // the right view has a page, its selection is cleared and
	                                    // focus returns to the left view.
	                                    var leftPageIndex = ServiceManager.GetController()
		                                    .GetDocument().GetPageIndex(graphicsViewLeft.Page);
	                                    var rightPageIndex = ServiceManager.GetController()
		                                    .GetDocument().GetPageIndex(graphicsViewRight.Page);

	                                    if (newPageIndex == leftPageIndex &&
	                                        rightPageIndex == -1)
	                                    {
		                                    newPageIndex = newPageIndex == 0 ? newPageIndex + 1
			                                    : newPageIndex - 1;
		                                    SetPageForRightView(newPageIndex);
		                                    UpdateZoomMenu(newPageIndex);
	                                    }
	                                    else
	                                    {
		                                    graphicsViewRight.GetSelection().Clear();
		                                    FocusOnGraphicsView(graphicsViewLeft);
	                                    }
                                    }
                                    else if (newPageIndex - 1 >= 0 && newPageIndex - 1 !=
                                                                    ServiceManager.GetController().GetDocument()
                                                                        .GetPageIndex(graphicsViewLeft.Page))
                                    {
                                        SetPageForRightView(newPageIndex - 1);
                                        UpdateZoomMenu(newPageIndex - 1);
                                    }

                                    ViewToCentralParent(graphicsViewRight);
                                }
                                else
                                {
                                    // No view is pinned and the right view is active: the right
                                    // view shows the new index and the left view the page before
                                    // it. A new index of 3 gives left 2 and right 3; index 0
                                    // empties and hides the left view.
                                    if (newPageIndex > 0)
                                    {
                                        if (!graphicsViewLeft.IsPinned)
                                        {
                                            graphicsViewLeft.Visible = true;
                                            SetPageForLeftView(newPageIndex - 1);
                                            ViewToCentralParent(graphicsViewLeft);
                                        }
                                    }
                                    else
                                    {
                                        graphicsViewLeft.Page = null;
                                        graphicsViewLeft.Visible = false;
                                    }

                                    // The right view is set after the left one so it ends focused
                                    // and drives the zoom menu and navigator for the new index.
                                    SetPageForRightView(newPageIndex);
                                    FocusOnGraphicsView(graphicsViewRight);
                                    ViewToCentralParent(graphicsViewRight);
                                    UpdateZoomMenu(newPageIndex);

                                    if (newPageIndex != oldPageIndex)
                                    {
                                        navigator.UpdateNavigator(newPageIndex, false, true);
                                    }
                                }
                            }
                        }

                        ServiceManager.GetController().CheckZoom();
                    }

                    // Both watermark forms are repositioned after any dual-mode change, because
                    // either view may have changed page, visibility or centring.
                    graphicsViewLeft.UpdateWatermarkFormLocation();
                    graphicsViewRight.UpdateWatermarkFormLocation();
                }
                else
                {
                    // Single mode: the active view alone shows the new page, with its selection
                    // cleared and zoom rechecked.
                    ServiceManager.GetController().ActiveView.Page = ServiceManager.GetController().GetDocument().Pages[newPageIndex];
                    ServiceManager.GetController().ActiveView.GetSelection().Clear();
                    ServiceManager.GetController().CheckZoom();

                    navigator.UpdateNavigator(newPageIndex, false, true);

                    if (controller != null)
                    {
                        var document = controller.GetDocument();

                        if (document != null)
                        {
                            // The view is re-centred only when the page's Frame.Point2 differs
                            // between the old and new page. Old (800, 600) and new (600, 800)
                            // re-centres; two pages with equal Point2 keep the scroll position.
                            if (oldPageIndex != -1 && newPageIndex != -1)
                            {
                                var oldPage = document.Pages[oldPageIndex];
                                var newPage = document.Pages[newPageIndex];

                                if (oldPage != null && newPage != null)
                                {
                                    if (oldPage.Frame.Point2.X != newPage.Frame.Point2.X ||
                                        oldPage.Frame.Point2.Y != newPage.Frame.Point2.Y)
                                    {
                                        ViewToCentralParent((GraphicsView)controller.ActiveView);
                                    }
                                }
                            }

                            // An old index of -1 has no previous page to compare, so the view is
                            // always re-centred.
                            if (oldPageIndex == -1)
                            {
                                ViewToCentralParent((GraphicsView)controller.ActiveView);
                            }
                        }
                        else
                        {
                            // Without a document the active view is re-centred unconditionally.
                            ViewToCentralParent((GraphicsView)controller.ActiveView);
                        }
                    }

                    UpdateZoomMenu();
                }

                // In right-to-left locales the active view is flagged to set its scroll position
                // beforehand.
                if (Locale.IsRightToLeft)
                {
	                ServiceManager.GetController().ActiveView.NeedToPreScrollPosition = true;
                }

                // Menu and toolbar state is refreshed once at the end, from whichever view is
                // active after all the swaps above.
                UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());
            }
            finally
            {
                // Runs on every exit path, including exceptions, so focus handling on ActiveView
                // changes never stays disabled.
                ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = true;
            }
        }

        /// <summary>
        /// The zoom is captured before the page is assigned because assigning a page can change the
        /// view's zoom. ZoomChanged is reported only when the zoom actually changed and this view
        /// is the active one. Fit-width passes int.MaxValue, entire-page passes int.MinValue, and
        /// otherwise a percentage is passed, truncated by the cast (1.25 gives 125, 0.333 gives
        /// 33).
        /// </summary>
        private void SetPageForLeftView(int index)
        {
            var zoomValue = graphicsViewLeft.Zoom;
            graphicsViewLeft.Page = ServiceManager.GetController().GetDocument().Pages[index];
            graphicsViewLeft.GetSelection().Clear();

            if (zoomValue != graphicsViewLeft.Zoom && ServiceManager.GetController().ActiveView == graphicsViewLeft)
            {
                if (graphicsViewLeft.IsFitWidth())
                {
                    ZoomChanged(int.MaxValue);
                }
                else if (graphicsViewLeft.IsEntirePage())
                {
                    ZoomChanged(int.MinValue);
                }
                else
                {
                    ZoomChanged((int)(graphicsViewLeft.Zoom * 100));
                }
            }
        }

        /// <summary>
        /// Mirror of SetPageForLeftView for the right view, with the same zoom capture and the same
        /// int.MaxValue, int.MinValue or truncated-percentage reporting.
        /// </summary>
        private void SetPageForRightView(int index)
        {
            var zoomValue = graphicsViewRight.Zoom;
            graphicsViewRight.Page = ServiceManager.GetController().GetDocument().Pages[index];
            graphicsViewRight.GetSelection().Clear();

            if (zoomValue != graphicsViewRight.Zoom && ServiceManager.GetController().ActiveView == graphicsViewRight)
            {
                if (graphicsViewRight.IsFitWidth())
                {
                    ZoomChanged(int.MaxValue);
                }
                else if (graphicsViewRight.IsEntirePage())
                {
                    ZoomChanged(int.MinValue);
                }
                else
                {
                    ZoomChanged((int)(graphicsViewRight.Zoom * 100));
                }
            }
        }

        // sets and disables anables the video menus according to the objects being selected
        public void CheckVideoMenu(Selection selection)
        {
            // Play, stop, poster-frame and loop commands follow whether the selection holds media
            // objects, and the flash commands follow whether it holds flash media.
            var guiCommandManager = GetGuiManager();

            var containsMediaObjectWithLoop = selection.ContainsMediaObjects();
            var containsFlashMedia = selection.ContainsFlashMedia();

            guiCommandManager.EnableCommand(GuiCommandType.MediaPlay, containsMediaObjectWithLoop);
            guiCommandManager.EnableCommand(GuiCommandType.SelectedMediaStop, containsMediaObjectWithLoop);
            guiCommandManager.EnableCommand(GuiCommandType.RestoreMediaPosterFrame, containsMediaObjectWithLoop);
            guiCommandManager.EnableCommand(GuiCommandType.PlayFlash, containsFlashMedia);
            guiCommandManager.EnableCommand(GuiCommandType.StopFlash, containsFlashMedia);
            guiCommandManager.EnableCommand(GuiCommandType.Loop, containsMediaObjectWithLoop);

            // With media selected, Timeline is disabled, and Loop is checked only when no selected
            // media object is without looping.
            if (containsMediaObjectWithLoop)
            {
                guiCommandManager.EnableCommand(GuiCommandType.TimelineDialog, false);
                guiCommandManager.CheckCommand(GuiCommandType.Loop, !selection.ContainsMediaObjectWithoutLoop());

                // A selection of media objects only also disables ordering, timeline and grouping;
                // a mixed selection enables grouping.
                if (selection.ContainsMediaObjectsOnly())
                {
                    guiCommandManager.EnableCommand(GuiCommandType.FormatOrderToFront, false);
                    guiCommandManager.EnableCommand(GuiCommandType.FormatOrderToBack, false);
                    guiCommandManager.EnableCommand(GuiCommandType.TimelineDialog, false);
                    guiCommandManager.EnableCommand(GuiCommandType.Group, false);
                }
                else
                {
                    guiCommandManager.EnableCommand(GuiCommandType.Group, true);
                }
            }
        }

        public void ViewRectangleChangedListener(object owner, RectangleF newRect)
        {
            // Senders that are not GraphicsView instances are ignored.
            if (owner is GraphicsView)
            {
                // The navigator's view rectangle follows only the view whose focus flag is set, so
                // scrolling the other view does not move it.
                if (owner == graphicsViewRight && graphicsViewRightFocused)
                    navigator.UpdateViewRectangle(newRect);
                if (owner == graphicsViewLeft && graphicsViewLeftFocused)
                    navigator.UpdateViewRectangle(newRect);

                // update watermark gui location , since it contains CursorLocation Panel (Left bottom status bar)
                ((GraphicsView)owner).UpdateWatermarkFormLocation();

                // The navigator entry for the controller's current page is refreshed whichever
                // view moved.
                navigator.UpdateNavigator(ServiceManager.GetController().GetCurrentPageIndex(), true, true);
            }
        }

        public void DropFromOtherPresenter(object sender, Page fromPage)
        {
            // When the sender is an IController, both the controller's current page and the page
            // the drop came from get their thumbnails refreshed; any other sender changes nothing.
            var controller = sender as IController;
            if (controller != null)
            {
                navigator.UpdateNavigator(controller.GetCurrentPageIndex(), true, false);
                navigator.UpdateNavigator(controller.GetDocument().GetPageIndex(fromPage), true, false);
            }
        }

        private void menuWithoutSelection_Popup(object sender, EventArgs e)
        {
            // Command states for the menu shown without a selection depend on the objects on the
            // current page.
            var currentPage = ServiceManager.GetController().GetCurrentPage();
            var guiCommandManager = GetGuiManager();

            // An empty page has nothing to paste into or unlock, so both commands are disabled.
            if (currentPage.Count == 0)
            {
                guiCommandManager.EnableCommand(GuiCommandType.Paste, false);
                guiCommandManager.EnableCommand(GuiCommandType.UnLockContents, false);
            }
            else
            {
                guiCommandManager.EnableCommand(GuiCommandType.UnLockContents, true);
                var haveEditableObjects = false;

                // Paste is enabled when at least one object is FullyEditable; the loop stops at
                // the first match.
                foreach (ObjectWithProperties currentObject in currentPage)
                {
                    if (currentObject.LockMode == LockMode.FullyEditable)
                    {
                        haveEditableObjects = true;
                        break;
                    }
                }

                var haveLockedObjects = false;

                // LockContents is enabled when at least one object is neither FullyEditable nor
                // TemporarilyFullyEditable. Objects [FullyEditable, TemporarilyFullyEditable]
                // enable Paste and leave LockContents disabled.
                foreach (ObjectWithProperties currentObject in currentPage)
                {
                    if (currentObject.LockMode != LockMode.FullyEditable &&
                        currentObject.LockMode != LockMode.TemporarilyFullyEditable)
                    {
                        haveLockedObjects = true;
                        break;
                    }
                }

                guiCommandManager.EnableCommand(GuiCommandType.Paste, haveEditableObjects);
                guiCommandManager.EnableCommand(GuiCommandType.LockContents, haveLockedObjects);
            }
        }

        private void MainControl_Load(object sender, EventArgs e)
        {
	        // The page menu is loaded only in full screen and never in the designer.
	        if (FullScreenGuiCommand.IsfullScreen && !DesignMode)
	        {
		        LoadPageMenu();
	        }

	        // FileSaved is set after the initial SetCurrentPage, so the document reads as saved
	        // once the first page is shown.
	        ServiceManager.GetController().SetCurrentPage(0);
	        ServiceManager.GetController().GetDocument().FileSaved = true;
	        UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());

	        // The Loaded flags are set only after the first page and the command states are in
	        // place.
	        graphicsViewLeft.Loaded = true;
	        graphicsViewRight.Loaded = true;

	        // The splitter starts at half the container width, giving each view equal space.
	        splitContainer.SplitterDistance = splitContainer.Size.Width / 2;
        }

        private void panelLeft_Click(object sender, EventArgs e)
        {
            // Actions of all persons are interrupted only when the click moves focus from the
            // other view; clicking the already-active view leaves them running.
            if (ServiceManager.GetController().ActiveView != graphicsViewLeft)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewLeft(true);
            // The previous/next page controls are refreshed after the focus change, because which
            // view is active affects them.
            UpdatePrevNextPageControls();
        }

        private void panelRight_Click(object sender, EventArgs e)
        {
            if (ServiceManager.GetController().ActiveView != graphicsViewRight)
            {
                ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
            }

            FocusOnGraphicsViewRight(true);
            UpdatePrevNextPageControls();
        }

        private void leftGRContainer_Enter(object sender, EventArgs e)
        {
            // Entering either container, for example by keyboard, focuses its view the same way a
            // click does.
            FocusOnGraphicsViewLeft(true);
        }

        private void rightGRContaiter_Enter(object sender, EventArgs e)
        {
            FocusOnGraphicsViewRight(true);
        }

        #region IDragDropListener implementations

        public void DragDrop_list(IView view, object sender, DragEventArgs e)
        {
	        // In full screen the drop is not forwarded; both views are only redrawn and the
	        // command states refreshed from the active selection.
	        if (FullScreenGuiCommand.IsfullScreen)
	        {
		        graphicsViewRight.Invalidate();
		        graphicsViewLeft.Invalidate();
		        UpdateAllControls(ServiceManager.GetController().ActiveView.GetSelection());
	        }
			else
	        {
		        MainFormDragDrop(view, sender, e);
	        }
        }

        public void DragEnter_list(IView view, object sender, DragEventArgs e)
        {
	        // In full screen, dragging into a view only focuses it; otherwise the event goes to
	        // the main form handler.
	        if (FullScreenGuiCommand.IsfullScreen)
	        {
		        var v = sender as GraphicsView;
		        FocusOnGraphicsView(v);
	        }
	        else
	        {
		        MainFormDragEnter(view, sender, e);
	        }
        }

        public void DragLeave_list(IView view, object sender, EventArgs e)
        {
	        // In full screen, leaving a drag clears the temporary objects on both views' pages.
	        if (FullScreenGuiCommand.IsfullScreen)
	        {
		        if (graphicsViewLeft.Page != null)
			        graphicsViewLeft.Page.ClearTemporaryObjects();
		        if (graphicsViewRight.Page != null)
			        graphicsViewRight.Page.ClearTemporaryObjects();
	        }
	        else
	        {
		        MainFormDragLeave(view, sender, e);
	        }
        }

        public void DragOver_list(IView view, object sender, DragEventArgs e)
        {
	        // In full screen drag-over events are dropped; otherwise they are forwarded.
	        if (!FullScreenGuiCommand.IsfullScreen)
	        {
		        MainFormDragOver(view, sender, e);
	        }
        }
        #endregion

        private void GraphicsView_SelectionChanged(object sender, EventArgs e)
        {
            // The sender is cast to Selection, so a sender of any other type reaches ModelChanged
            // as null.
            ModelChanged(sender as Selection);
        }

        public void LayoutViews()
        {
            // Only visible views are laid out, and the right view only in dual mode. Each view is
            // laid out before it is centred, and its watermark form is moved last to match the new
            // position.
            if (graphicsViewLeft.Visible)
            {
                graphicsViewLeft.PerformViewLayout();
                graphicsViewLeft.ViewToCentralParent();
                graphicsViewLeft.UpdateWatermarkFormLocation();
            }

            if (isDualMode && graphicsViewRight.Visible)
            {
                graphicsViewRight.PerformViewLayout();
                graphicsViewRight.ViewToCentralParent();
                graphicsViewRight.UpdateWatermarkFormLocation();
            }
        }

        public void UpdateViews()
        {
            // Like LayoutViews, only visible views are updated, and the right view only in dual
            // mode.
            if (graphicsViewLeft.Visible)
            {
                graphicsViewLeft.UpdateView();
            }

            if (isDualMode && graphicsViewRight.Visible)
            {
                graphicsViewRight.UpdateView();
            }
        }
	}
}
