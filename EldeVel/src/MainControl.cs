/*
 * Refreshes the enabled and checked state of menu commands through the GUI command manager, based
 * on the current selection and the controller's current page. UpdateAllControls is the hub that
 * calls the other updaters. It runs UpdateLockContextMenu first because later steps treat the
 * LockItemsAll check as a gate meaning every selected item has LockMode NONE. State shared across
 * methods includes the command manager's checks, isDualMode, the two graphics views and their
 * focus flags. The media methods turn off the controller's UpdateViewFocusOnActiveViewChange while
 * the active view is switched and restore it in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using System.Collections;

using XmlNode = System.Xml.XmlNode;
using RectangleF = System.Drawing.RectangleF;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

using EldeVel.Graphics;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;
using EldeVel.View;
using FormsTimer = System.Windows.Forms.Timer;
using EldeVel.GUI;
using EldeVel.Localization;

using EldeVel.Configuration;
using CommonConfiguration;

using Keys = System.Windows.Forms.Keys;
using System.Security.Cryptography;
using Selection = EldeVel.Model.Selection;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel
{
    /// <summary>
    /// Main user control
    /// </summary>
	public partial class MainControl : System.Windows.Forms.UserControl, IPointerActionListener, IDragDropListener, IForm
	{
        #region Fields and set-up
        private System.ComponentModel.IContainer components;
        private Panel panelPages;
        private SplitContainer splitContainer;
        private Panel panelLeft;
        private Panel panelLeftBorder;
        private GraphicsView graphicsViewLeft;
        private ContextMenu menuWithoutSelection;
        private IconMenuItem menuItemPasteWS;
        private MenuItem menuSeparator3;
        private Panel panelRight;
        private Panel panelRightBorder;
        private GraphicsView graphicsViewRight;
        private IconMenuItem menuItemRecognize;
        private IconMenuItem menuItemRecognitionLanguages;

        /// <summary>Culture ids of the recognition language items, in the order of those items.</summary>
        private readonly List<int> m_CultureIDsList = new List<int>();
        private readonly List<IMenuListener> m_ZoomMenuListener = new List<IMenuListener>();
        /// <summary>Zoom of each view in dual page mode.</summary>
        private readonly Dictionary<IView, int> DSModeZoomHash = new Dictionary<IView, int>();
        private bool isDualMode;
        private bool graphicsViewLeftFocused = true;
        private bool graphicsViewRightFocused;
        private NavigationPane navigator;

        /// <summary>Raised when a change clears the document's saved flag.</summary>
        public event EventHandler OnFileModified;

        public MainControl()
        {
            InitializeComponent();
            graphicsViewLeft.AnimationTimer = new EldeVel.Controller.AnimationTimer(graphicsViewLeft);
            graphicsViewRight.AnimationTimer = new EldeVel.Controller.AnimationTimer(graphicsViewRight);
        }

        /// <summary>The two page views; the services are built around them before Initialize.</summary>
        public IView ViewLeft { get { return graphicsViewLeft; } }
        public IView ViewRight { get { return graphicsViewRight; } }

        /// <summary>
        /// Joins the control to the started services: it listens to the controller's model changes
        /// and to files dropped on the views, and builds the two context menus from the mouse person's commands.
        /// </summary>
        public void Initialize(NavigationPane pNavigator)
        {
            navigator = pNavigator;
            ServiceManager.GetController().AddModelChangedListener(this);
            // The zoom menu marks the preset of each new zoom.
            m_ZoomMenuListener.Add(MenuController.GetInstance());
            graphicsViewLeft.GetSelection().SelectionChanged += GraphicsView_SelectionChanged;
            graphicsViewRight.GetSelection().SelectionChanged += GraphicsView_SelectionChanged;
            graphicsViewLeft.AddDragDropListener(this);
            graphicsViewRight.AddDragDropListener(this);
            InitializeMenuFigureProp();
            InitializeMenuWithoutSelection();
        }

        private static IGuiCommandManager GetGuiManager()
        {
            return ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
        }

        /// <summary>Two pages side by side when true; the right view is hidden when false.</summary>
        public bool IsDualMode
        {
            get { return isDualMode; }
            set
            {
                isDualMode = value;
                splitContainer.Panel2Collapsed = !value;
                if (!value)
                    FocusOnGraphicsViewLeft(true);
                PageIndexChanged(this, ServiceManager.GetController().GetCurrentPageIndex(), ServiceManager.GetController().GetCurrentPageIndex());
                LayoutViews();
            }
        }

        /// <summary>Makes the other view the controller's active view.</summary>
        private void ChangeActiveView()
        {
            if (ServiceManager.GetController().ActiveView == graphicsViewLeft)
                FocusOnGraphicsViewRight(false, false);
            else
                FocusOnGraphicsViewLeft(false, false);
        }

        private void FocusOnGraphicsView(GraphicsView view)
        {
            if (view == graphicsViewRight)
                FocusOnGraphicsViewRight(true);
            else
                FocusOnGraphicsViewLeft(true);
        }

        private void FocusOnGraphicsViewLeft(bool pFocus)
        {
            FocusOnGraphicsViewLeft(pFocus, true);
        }

        private void FocusOnGraphicsViewRight(bool pFocus)
        {
            FocusOnGraphicsViewRight(pFocus, true);
        }

        /// <summary>Makes the left view active; pFocus also gives it the keyboard focus and pUpdate refreshes the controls.</summary>
        private void FocusOnGraphicsViewLeft(bool pFocus, bool pUpdate)
        {
            graphicsViewLeftFocused = true;
            graphicsViewRightFocused = false;
            ServiceManager.GetController().ActiveView = graphicsViewLeft;
            if (pFocus)
                graphicsViewLeft.Focus();
            if (pUpdate)
                UpdateAllControls(graphicsViewLeft.GetSelection());
        }

        private void FocusOnGraphicsViewRight(bool pFocus, bool pUpdate)
        {
            graphicsViewRightFocused = true;
            graphicsViewLeftFocused = false;
            ServiceManager.GetController().ActiveView = graphicsViewRight;
            if (pFocus)
                graphicsViewRight.Focus();
            if (pUpdate)
                UpdateAllControls(graphicsViewRight.GetSelection());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Lock methods
        /// <summary>
        /// Starts by clearing and disabling all four lock commands, so an empty selection leaves
        /// them all off. Each isAll flag stays true only while every item has that mode. Example:
        /// two items, both TEACHER, check LockItemsTeacher, while a mix of NONE and TYPING checks
        /// nothing. All NONE checks LockItemsAll, and all LOCK checks LockItemsNone. The order,
        /// cut/copy/delete and UpdateAllControls gates all read this LockItemsAll check.
        /// </summary>
        public void UpdateLockContextMenu(Selection selection)
        {
            IGuiCommandManager manager = GetGuiManager();

            manager.CheckCommand(GuiCommandType.LockItemsNone, false);
            manager.CheckCommand(GuiCommandType.LockItemsTeacher, false);
            manager.CheckCommand(GuiCommandType.LockItemsAll, false);
            manager.CheckCommand(GuiCommandType.LockItemsTyping, false);

            manager.EnableCommand(GuiCommandType.LockItemsNone, false);
            manager.EnableCommand(GuiCommandType.LockItemsTeacher, false);
            manager.EnableCommand(GuiCommandType.LockItemsAll, false);
            manager.EnableCommand(GuiCommandType.LockItemsTyping, false);
            if (selection.Count > 0)
            {
                manager.EnableCommand(GuiCommandType.LockItemsNone, true);
                manager.EnableCommand(GuiCommandType.LockItemsTeacher, true);
                manager.EnableCommand(GuiCommandType.LockItemsAll, true);
                manager.EnableCommand(GuiCommandType.LockItemsTyping, true);
                bool isAllNone = true;
                bool isAllTyping = true;
                bool isAllTeacher = true;
                bool isAllLock = true;
                foreach (ObjectWithProperties target in selection)
                {
                    if (target.LockMode != LockMode.NONE)
                        isAllNone = false;

                    if (target.LockMode != LockMode.TYPING)
                        isAllTyping = false;

                    if (target.LockMode != LockMode.TEACHER)
                        isAllTeacher = false;

                    if (target.LockMode != LockMode.LOCK)
                        isAllLock = false;
                }
                if (isAllNone)
                {
                    manager.CheckCommand(GuiCommandType.LockItemsAll, true);
                    // When all items are NONE, no other flag can also be true, so returning skips
                    // nothing that would be checked.
                    return;
                }

                if (isAllTeacher)
                    manager.CheckCommand(GuiCommandType.LockItemsTeacher, true);
                if (isAllTyping)
                    manager.CheckCommand(GuiCommandType.LockItemsTyping, true);
                if (isAllLock)
                    manager.CheckCommand(GuiCommandType.LockItemsNone, true);
            }
        }
        #endregion

        #region Order
        public void UpdateOrderContextMenu(Selection selection)
        {

            IGuiCommandManager manager = GetGuiManager();
            manager.EnableCommand(GuiCommandType.FormatOrderToFront, false);
            manager.EnableCommand(GuiCommandType.OrderStepToFront, false);
            manager.EnableCommand(GuiCommandType.FormatOrderStepToBack, false);
            manager.EnableCommand(GuiCommandType.FormatOrderToBack, false);


            // Proceeds only when every selected item is NONE (LockItemsAll checked by the lock
            // updater) and something is selected; otherwise all four order commands stay disabled.
            if (manager.IsCommandChecked(GuiCommandType.LockItemsAll) && selection.Count > 0)
            {
                int max;
                int min;
                try
                {
                    // Seeds min and max from the first item's position on the current page; any
                    // exception leaves every order command disabled.
                    max = min = SingletonRepository.ServiceManager.GetController().GetCurrentPage().IndexOf(selection[0]);
                }
                catch
                {
                    return;
                }
                // A negative index means the first selected item was not found on the current
                // page, so nothing is enabled.
                if (max < 0) return;
                foreach (ObjectWithProperties item in selection)
                {

                    int index = SingletonRepository.ServiceManager.GetController().GetCurrentPage().IndexOf(item);
                    if (index > max)
                        max = index;
                    if (index < min)
                        min = index;
                }


                // Example: a page of 5 objects (the last drawn in front) with selected indices 1
                // and 3 gives min 1 and max 3. That enables a step back and to the front, while to
                // the back and a step forward also need a single-item selection.
                if (min > 0)
                {
                    manager.EnableCommand(GuiCommandType.FormatOrderStepToBack, true);
                    if (selection.Count == 1)
                        manager.EnableCommand(GuiCommandType.FormatOrderToBack, true);
                }
                if (max < SingletonRepository.ServiceManager.GetController().GetCurrentPage().Count - 1)
                {
                    manager.EnableCommand(GuiCommandType.FormatOrderToFront, true);
                    if (selection.Count == 1)
                        manager.EnableCommand(GuiCommandType.OrderStepToFront, true);
                }
            }
        }
        #endregion

        #region UpdateGroupUngroupControls()
        private void UpdateGroupUngroupControls(Selection selection)
        {
            UpdateGroupUngroupContextMenu(selection);
        }
        #endregion

        #region UpdatePageMenu()
        /// <summary>
        /// DeletePage is disabled when the document has one page or the active view is pinned, and
        /// enabled otherwise.
        /// </summary>
        private void UpdatePageMenu()
        {
            IGuiCommandManager imanager = GetGuiManager();

            if (SingletonRepository.ServiceManager.GetController().GetPagesCount() == 1)
            {
                imanager.EnableCommand(GuiCommandType.DeletePage, false);
            }
            else if (SingletonRepository.ServiceManager.GetController().ActiveView.IsPinned)
            {
                imanager.EnableCommand(GuiCommandType.DeletePage, false);
            }
            else
            {
                imanager.EnableCommand(GuiCommandType.DeletePage, true);
            }

            // SelectAll is enabled only if some top-level object on the page has LockMode NONE; an
            // empty page disables it. Objects are read directly, not flattened, so a group's own
            // LockMode is what counts.
            Page page = SingletonRepository.ServiceManager.GetController().GetCurrentPage();
            if (page.Count == 0)
            {
                imanager.EnableCommand(GuiCommandType.SelectAll, false);
                return;
            }
            foreach (ObjectWithProperties target in page)
            {
                if (target.LockMode == LockMode.NONE)
                {
                    imanager.EnableCommand(GuiCommandType.SelectAll, true);
                    return;
                }
            }
            imanager.EnableCommand(GuiCommandType.SelectAll, false);
        }
        #endregion

        #region CanShowProperties()
        /// <summary>
        /// Recursive check. It returns false when a Selection or Group is non-empty and made only
        /// of FancyPen objects, or when any nested Group fails the same test. Anything else returns
        /// true. Example: [FancyPen, FancyPen] gives false, [FancyPen, Text] gives true, and an
        /// empty list gives true because onlyPens starts false.
        /// </summary>
        private static bool CanShowProperties(object checkedObj)
        {

            if (checkedObj is Selection || checkedObj is Group)
            {
                // The cast relies on both Selection and Group being IList<ObjectWithProperties>;
                // otherwise it throws InvalidCastException.
                IList<ObjectWithProperties> list = (IList<ObjectWithProperties>)checkedObj;

                bool onlyPens = list.Count > 0 && list[0] is FancyPen;
                foreach (ObjectWithProperties obj in list)
                {
                    if (onlyPens && !(obj is FancyPen))
                        onlyPens = false;

                    if (obj is Group && !CanShowProperties(obj))
                        return false;
                }
                return !onlyPens;
            }
            return true;
        }
        #endregion

        #region Update all controls
        private void UpdateAllControls(Selection selection)
        {
            IGuiCommandManager manager = GetGuiManager();

            // These four are reset to disabled so they are enabled only by the unlocked-selection
            // branch below.
            manager.EnableCommand(GuiCommandType.PAGE_PROPERTIES, false);
            manager.EnableCommand(GuiCommandType.SelectionMenu, false);
            manager.EnableCommand(GuiCommandType.SetItemProperties, false);
            manager.EnableCommand(GuiCommandType.PublishMedia, false);
            
            // DeleteBackground follows whether the active view's page has a background image.
            manager.EnableCommand(GuiCommandType.DeleteBackground, SingletonRepository.ServiceManager.GetController().ActiveView.Page.BackgroundImage != null);
            

            // Must run before the next check, which reads the LockItemsAll state this call sets.
            UpdateLockContextMenu(selection);

            if (manager.IsCommandChecked(GuiCommandType.LockItemsAll) && selection.Count > 0)
            {
                // With a non-empty, fully unlocked selection the navigator is deactivated.
                // PublishMedia additionally needs exactly one item.
                navigator.IsActive = false;
                manager.EnableCommand(GuiCommandType.PAGE_PROPERTIES, true);
                manager.EnableCommand(GuiCommandType.SelectionMenu, true);
                manager.EnableCommand(GuiCommandType.SetItemProperties, CanShowProperties(selection));
                
                if (selection.Count == 1)
                    manager.EnableCommand(GuiCommandType.PublishMedia, true);
            }

            manager.EnableCommand(GuiCommandType.EDIT_TEXT, false);
            // Text editing is offered only for a single unlocked item that is a FilledObject or a
            // Text.
            if (selection.Count == 1 && selection[0].LockMode == LockMode.NONE)
            { 
                if(selection[0] is FilledObject || selection[0] is Text)
                {
                    manager.EnableCommand(GuiCommandType.EDIT_TEXT, true);
                }
            }

            UpdatePageMenu();

            UpdatePrevNextPageControls();
            UpdateShadeControls(selection);

            UpdateUnlockAllMenu();

            // Refreshes the lock checks right before the order and cut/copy/delete updaters, which
            // gate on LockItemsAll.
            UpdateLockContextMenu(selection);

            UpdateRecognizeContextMenu(selection);
            UpdateGroupUngroupControls(selection);
            UpdateOrderContextMenu(selection);
            UpdateCutCopyDeleteControls(selection);

            manager.EnableCommand(GuiCommandType.Paste, ClipboardProccesing.Instance.CanPasteFromClipboard(SingletonRepository.ServiceManager.GetController().GetDocument()));
            // ClearPage is enabled when the selection count differs from the page's top-level
            // object count. Example: 4 objects with all 4 selected disables it, and an empty page
            // with nothing selected disables it too.
            manager.EnableCommand(GuiCommandType.ClearPage, SingletonRepository.ServiceManager.GetController().GetCurrentPage().Count != selection.Count);
            
            UpdateUndoRedoStatus();

            if (graphicsViewRight.Visible)
            {
                // Inside this branch the right view is visible, so DeletePages is disabled only
                // when the right view shows page 0 while the left view is hidden.
                if ((SingletonRepository.ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewLeft.Page) == SingletonRepository.ServiceManager.GetController().GetDocument().Pages.Count - 1 && !graphicsViewRight.Visible) || (SingletonRepository.ServiceManager.GetController().GetDocument().GetPageIndex(graphicsViewRight.Page) == 0 && !graphicsViewLeft.Visible))
                {
                    manager.EnableCommand(GuiCommandType.DeletePages, false);
                }
                else
                {
                    manager.EnableCommand(GuiCommandType.DeletePages, true);
                }
            }
            else
            {
               manager.EnableCommand(GuiCommandType.DeletePages, false);
            }
            // A single-page document whose active view is pinned re-enables DeletePages,
            // overriding the result above.
            if (SingletonRepository.ServiceManager.GetController().GetPagesCount() == 1 && SingletonRepository.ServiceManager.GetController().ActiveView.IsPinned)
            {
                manager.EnableCommand(GuiCommandType.DeletePages, true);
            }
            CheckVideoMenu(selection);

            if (Locale.IsRightToLeft)
                SingletonRepository.ServiceManager.GetController().ActiveView.NeedToPreScrollPosition = true;
        }
        #endregion

        #region UpdateUnlockAllMenu()
        /// <summary>
        /// Flattens the current page's objects with GetUngroupedObjects and enables UnlockAll as
        /// soon as one has TYPING, TEACHER or LOCK. A page of only NONE objects, or an empty page,
        /// leaves it disabled.
        /// </summary>
        private void UpdateUnlockAllMenu()
        {
            IGuiCommandManager manager = GetGuiManager();
            List<ObjectWithProperties> list = new List<ObjectWithProperties>();
            Model.Utility.GetUngroupedObjects(SingletonRepository.ServiceManager.GetController().GetCurrentPage(), list, true, true);
            manager.EnableCommand(GuiCommandType.UnlockAll, false);
            foreach (ObjectWithProperties obj in list)
            {
                if (obj.LockMode == LockMode.TYPING || obj.LockMode == LockMode.TEACHER || obj.LockMode == LockMode.LOCK)
                {
                    manager.EnableCommand(GuiCommandType.UnlockAll, true);
                    break;
                }
            }

        }
        #endregion

        #region UpdatePrevNextPageControls()
        private void UpdatePrevNextPageControls()
        {
            IGuiCommandManager imanager = GetGuiManager();


            // The focused view is null when neither focus flag is set. In that case the comparison
            // with graphicsViewRight picks the right view as other.
            GraphicsView gr = GetFocusedGraphicsView();
            GraphicsView other = (gr != graphicsViewRight) ? graphicsViewRight : graphicsViewLeft;

            IGuiCommand command1 = imanager.GetCommand(GuiCommandType.GoToPreviousPage);
            IGuiCommand command2 = imanager.GetCommand(GuiCommandType.GoToNextPage);

            // Both commands start disabled, and each assignment is skipped when the manager has no
            // such command.
            if (command1 != null)
                command1.Enabled = false;
            if (command2 != null)
                command2.Enabled = false;

            int pageIndex = SingletonRepository.ServiceManager.GetController().GetCurrentPageIndex();
            int otherIndex = SingletonRepository.ServiceManager.GetController().GetDocument().GetPageIndex(other.Page);
            int count = SingletonRepository.ServiceManager.GetController().GetPagesCount();

            // In dual mode nothing is enabled unless the focused view is visible and not pinned
            // and the document has more than one page.
            if (isDualMode)
            {
                if (gr != null && gr.Visible && !gr.IsPinned && count > 1)
                {
                    // When the other view is pinned to the first page, Previous needs pageIndex
                    // above 1. Example: 5 pages with pageIndex 1 leaves Previous off, while
                    // pageIndex 2 enables it.
                    if (other != null && other.Visible && other.IsPinned && otherIndex == 0)
                    {
                        if (pageIndex > 1 && command1!=null)
                            command1.Enabled = true;
                    }
                    else
                        if(command1!=null)
                            command1.Enabled = pageIndex > 0;
                    // When the other view is pinned to the last page, Next is enabled only for
                    // pageIndex below count - 2. Example: 5 pages with the pin on 4 enables Next
                    // at index 2 but not at index 3.
                    if (other != null && other.Visible && other.IsPinned && otherIndex == count - 1)
                    {

                        if (pageIndex < count - 2 && command2!=null)
                            command2.Enabled = pageIndex < count - 1;

                    }
                    else
                    {
                        if (command2 != null)
                            command2.Enabled = pageIndex < count - 1;
                        return;
                    }
                }
            }
            else
            {
                // Single view uses plain bounds. Example: 3 pages at index 0 enables only Next,
                // and at index 2 only Previous.
                if (pageIndex > 0 && command1!=null)
                    command1.Enabled = true;
                if (pageIndex < count - 1 && command2!=null)
                    command2.Enabled = true;
            }
        }
        #endregion

        #region UpdateShadeControls()
        /// <summary>
        /// Follows the same all-items pattern as the lock menu, but checks map directly: all NONE
        /// checks ShadeNone, all IN checks ShadeIn, all OUT checks ShadeOut. ShadeAllNone and
        /// ShadeAllShow are simply enabled whenever something is selected.
        /// </summary>
        private void UpdateShadeControls(Selection selection)
        {
            IGuiCommandManager manager = GetGuiManager();

            manager.CheckCommand(GuiCommandType.FormatShadeOff, false);
            manager.CheckCommand(GuiCommandType.FormatShadeOnShaded, false);
            manager.CheckCommand(GuiCommandType.FormatShadeOnUnshaded, false);

            manager.EnableCommand(GuiCommandType.FormatShadeOff, false);
            manager.EnableCommand(GuiCommandType.FormatShadeOnShaded, false);
            manager.EnableCommand(GuiCommandType.FormatShadeOnUnshaded, false);
            manager.EnableCommand(GuiCommandType.ShadeAllNone, false);
            manager.EnableCommand(GuiCommandType.ShadeAllShow, false);

            if (selection.Count > 0)
            {
                manager.EnableCommand(GuiCommandType.FormatShadeOff, true);
                manager.EnableCommand(GuiCommandType.FormatShadeOnShaded, true);
                manager.EnableCommand(GuiCommandType.FormatShadeOnUnshaded, true);
                manager.EnableCommand(GuiCommandType.ShadeAllNone, true);
                manager.EnableCommand(GuiCommandType.ShadeAllShow, true);
                bool isAllNone = true;
                bool isAllIn = true;
                bool isAllOut = true;
                foreach (ObjectWithProperties target in selection)
                {
                    if (target.Shade.ShadeType != ShadeType.NONE)
                        isAllNone = false;

                    if (target.Shade.ShadeType != ShadeType.IN)
                        isAllIn = false;

                    if (target.Shade.ShadeType != ShadeType.OUT)
                        isAllOut = false;
                }
                if (isAllNone)
                    manager.CheckCommand(GuiCommandType.FormatShadeOff, true);
                if (isAllIn)
                    manager.CheckCommand(GuiCommandType.FormatShadeOnShaded, true);
                if (isAllOut)
                    manager.CheckCommand(GuiCommandType.FormatShadeOnUnshaded, true);
            }


            // ShadeUnselectAll does not depend on the selection. It is enabled when any flattened
            // object on the current page has ShadeType OUT.
            manager.EnableCommand(GuiCommandType.ShadeUnselectAll, false);

            {
                List<ObjectWithProperties> list = new List<ObjectWithProperties>();
                Model.Utility.GetUngroupedObjects(SingletonRepository.ServiceManager.GetController().GetCurrentPage(), list, true, true);
                foreach (ObjectWithProperties obj in list)
                {
                    if (obj.Shade.ShadeType == ShadeType.OUT)
                    {
                        manager.EnableCommand(GuiCommandType.ShadeUnselectAll, true);
                        break;
                    }
                }
            }

        }
        #endregion

        #region UpdateCutCopyDeleteControls()
        /// <summary>
        /// Cut, Copy and CutDelete are enabled together, and only for a non-empty selection whose
        /// items are all NONE. This works only if the lock menu has already been updated for that
        /// selection.
        /// </summary>
        private static void UpdateCutCopyDeleteControls(Selection selection)
        {
            IGuiCommandManager manager = GetGuiManager();

            manager.EnableCommand(GuiCommandType.Delete, false);
            manager.EnableCommand(GuiCommandType.Cut, false);
            manager.EnableCommand(GuiCommandType.Copy, false);

            if (manager.IsCommandChecked(GuiCommandType.LockItemsAll) && selection.Count > 0)
            {
                manager.EnableCommand(GuiCommandType.Delete, true);
                manager.EnableCommand(GuiCommandType.Cut, true);
                manager.EnableCommand(GuiCommandType.Copy, true);
            }
        }
        #endregion

        #region GetFocusedGraphicsView()
        /// <summary>
        /// The right view wins if both focus flags are set; with neither set the result is null,
        /// which callers must allow for.
        /// </summary>
        private GraphicsView GetFocusedGraphicsView()
        {
            if (graphicsViewRightFocused)
                return graphicsViewRight;
            else if (graphicsViewLeftFocused)
                return graphicsViewLeft;
            return null;
        }
        #endregion

        #region updateStatusBarPanel()
        /// <summary>
        /// Forwards the position to every registered zoom-menu listener. The int casts truncate
        /// toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
        /// </summary>
        private void updateStatusBarPanel(float x, float y)
        {
            foreach (IMenuListener listener in m_ZoomMenuListener)
            {
                listener.UpdateStatusBarPanel((int)x, (int)y);
            }
        }
        #endregion

        #region GetMax()
        /// <summary>
        /// The maximum zoom depends on the page, so this asks for the current page's index. GetMin
        /// takes no page.
        /// </summary>
        public int GetMax()
        {
            return SingletonRepository.ServiceManager.GetController().GetMaxZoom(SingletonRepository.ServiceManager.GetController().GetCurrentPageIndex());
        }
        #endregion

        #region GetMax(PageIndex)
        public int GetMax(int PageIndex)
        {
            return SingletonRepository.ServiceManager.GetController().GetMaxZoom(PageIndex);
        }
        #endregion

        #region GetMin()
        public int GetMin()
        {
            return SingletonRepository.ServiceManager.GetController().GetMinZoom();
        }
        #endregion

        #region StopCurPageMedia()
        /// <summary>
        /// Turns UpdateViewFocusOnActiveViewChange off while the controller call and any view
        /// switches run. The finally block turns it back on even if a call throws.
        /// </summary>
        public void StopCurPageMedia()
        {
            
                try
                {
                    SingletonRepository.ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = false;
                    if (!isDualMode)
                    {
                        SingletonRepository.ServiceManager.GetController().StopCurPageMedia();
                    }
                    else
                    {
                        SingletonRepository.ServiceManager.GetController().StopCurPageMedia();
                        ChangeActiveView();
                        SingletonRepository.ServiceManager.GetController().StopCurPageMedia();
                        ChangeActiveView();
                    }
                }
                finally
                {
                    SingletonRepository.ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = true;
                }
        }
        #endregion

        #region ResumeCurPageMedia()
        /// <summary>
        /// In single view the controller is called once. In dual view it is called, the active view
        /// is changed, it is called again and the view is changed once more. The view-focus update
        /// stays off throughout and is restored by finally, even on an exception.
        /// </summary>
        public void ResumeCurPageMedia()
        {
            try
            {
                SingletonRepository.ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = false;
                if (!isDualMode)
                {
                    SingletonRepository.ServiceManager.GetController().ResumeCurPageMedia();
                }
                else
                {
                    SingletonRepository.ServiceManager.GetController().ResumeCurPageMedia();
                    ChangeActiveView();
                    SingletonRepository.ServiceManager.GetController().ResumeCurPageMedia();
                    ChangeActiveView();
                }
            }
            finally
            {
                SingletonRepository.ServiceManager.GetController().UpdateViewFocusOnActiveViewChange = true;
            }

        }
        #endregion

        #region ViewToCentralParent()
        /// <summary>
        /// Recenters a visible view in its parent without moving the visible content. The center of
        /// the current view rectangle is recorded first and scrolled back to afterwards. Example: a
        /// rectangle at (100, 50) sized 400 by 300 gives the point (300, 200).
        /// </summary>
        private static void ViewToCentralParent(GraphicsView gr)
        {
            if( gr != null && gr.Parent != null && gr.Visible)
            {
                Control parent = gr.Parent;
                // Painting of the parent window is suspended with LockWindowUpdate so the
                // intermediate steps are not shown; passing IntPtr.Zero below releases it.
                Win32Interop.User32.LockWindowUpdate(parent.Handle);
                
                RectangleF rect = gr.GetViewRectangle();
                System.Drawing.PointF pointToScroll = new System.Drawing.PointF(rect.Location.X + rect.Width / 2, rect.Location.Y + rect.Height / 2);
                // Scrolling is off while the view is repositioned and back on before the recorded
                // center is scrolled to. CanFocusOnChangeLocation is false until LocationIsChanged
                // has run.
                gr.DisableScroll();
                
                gr.CanFocusOnChangeLocation = false;
                gr.ViewToCentralParent();
                gr.EnableScroll();
                gr.ScrollViewToPoint(pointToScroll);
                gr.LocationIsChanged();
                gr.CanFocusOnChangeLocation = true;
                Win32Interop.User32.LockWindowUpdate(IntPtr.Zero);
            }
        }

        #endregion
        #region StopAudio
        private bool StopAudio()
        {
            return SingletonRepository.ServiceManager.GetController().GetDocument().StopAudio();

        }
        #endregion

        #region UpdateUndoRedoStatus()
        /// <summary>
        /// Undo and Redo simply mirror the controller's CanUndo and CanRedo.
        /// </summary>
        private void UpdateUndoRedoStatus()
        {
            IGuiCommandManager manager = GetGuiManager();

            manager.EnableCommand(GuiCommandType.TP_Undo, SingletonRepository.ServiceManager.GetController().CanUndo());
            manager.EnableCommand(GuiCommandType.TP_Redo, SingletonRepository.ServiceManager.GetController().CanRedo());
        }
        #endregion

        /// <summary>
        /// Finds the position of the configured RecognitionLanguage id in m_CultureIDsList and
        /// checks the menu item at that same index, so both must be in the same order. Example: ids
        /// [7, 9, 4] with 9 configured checks item 1. An id that is not in the list falls back to
        /// index 0, checking the first item.
        /// </summary>
        public void UpdateRecognitionLanguagesMenu()
        {
            int choosenId = EBConfigManager.Instance().GetProperties().RecognitionLanguage;
            int langIndex = 0;
            for (int i = 0; i < m_CultureIDsList.Count; i++)
                if (m_CultureIDsList[i] == choosenId)
                {
                    langIndex = i;
                    break;
                }
            foreach (MenuItem item in menuItemRecognitionLanguages.MenuItems)
            {
                item.Checked = (item.Index == langIndex);
            }
        }
	        private MenuItem objectContextMenuSeparator2;

        /// <summary>Group needs two or more objects selected, Ungroup a selected group.</summary>
        private void UpdateGroupUngroupContextMenu(Selection selection)
        {
            IGuiCommandManager manager = GetGuiManager();
            manager.EnableCommand(GuiCommandType.Group, selection.Count > 1);
            manager.EnableCommand(GuiCommandType.Ungroup, selection.Any(o => o is Group));
        }

        /// <summary>Recognition is offered only for a selection that holds something to recognize.</summary>
        private void UpdateRecognizeContextMenu(Selection selection)
        {
            menuItemRecognize.Visible = selection.IsSelectionForTxtRecognition;
            menuItemRecognitionLanguages.Visible = selection.IsSelectionForTxtRecognition;
        }

        /// <summary>Hands the zoom of the active view to the zoom menu listeners.</summary>
        private void UpdateZoomMenu()
        {
            IView view = ServiceManager.GetController().ActiveView;
            updateZoomValue(view.IsFitWidth() ? int.MaxValue : view.IsEntirePage() ? int.MinValue : (int)Math.Round(view.Zoom * 100));
        }

        /// <summary>Hands on the zoom kept for the view that shows the page at pageIndex, else the active view's.</summary>
        private void UpdateZoomMenu(int pageIndex)
        {
            foreach (KeyValuePair<IView, int> entry in DSModeZoomHash)
            {
                if (entry.Key.Page != null && ServiceManager.GetController().GetDocument().Pages.IndexOf(entry.Key.Page) == pageIndex)
                {
                    updateZoomValue(entry.Value);
                    return;
                }
            }
            UpdateZoomMenu();
        }

        /// <summary>Keeps the active view's zoom before the control moves to the full screen form.</summary>
        public void SaveZoomInNormalMode()
        {
            IView view = ServiceManager.GetController().ActiveView;
            DSModeZoomHash[view] = (int)Math.Round(view.Zoom * 100);
        }

        /// <summary>Lays the views out again for full screen (whole page, no scrolling) or for the normal window.</summary>
        public void MakeFullScreen(bool pFullScreen)
        {
            foreach (IView view in new IView[] { graphicsViewLeft, graphicsViewRight })
            {
                if (pFullScreen)
                    view.DisableScroll();
                else
                    view.EnableScroll();
                bool changed;
                view.RecalculateZoom(out changed);
            }
        }

        /// <summary>Fills the page context menu once; Initialize normally has done it already.</summary>
        private void LoadPageMenu()
        {
            if (menuWithoutSelection.MenuItems.Count == 0)
                InitializeMenuWithoutSelection();
        }

        private void MainFormDragEnter(IView view, object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void MainFormDragOver(IView view, object sender, DragEventArgs e)
        {
            MainFormDragEnter(view, sender, e);
        }

        private void MainFormDragLeave(IView view, object sender, EventArgs e)
        {
            view.Page.ClearTemporaryObjects();
        }

        /// <summary>Files dropped on a view (from the gallery or the desktop) are inserted where they were dropped.</summary>
        private void MainFormDragDrop(IView view, object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null)
                return;
            for (int i = 0; i < files.Length; i++)
                LoadObject(files[i], false, e.X, e.Y, i, null);
        }

        /// <summary>
        /// Inserts a picture, video or Flash file or opens a book file; with no file name the attachment becomes a
        /// text object. nX and nY are screen coordinates (negative for a random place in the
        /// visible part of the page) and i staggers several objects by 30 pixels.
        /// </summary>
        public void LoadObject(string pFileName, bool bSaveFolder, int nX, int nY, int i, Attachment atSource)
        {
            IController controller = ServiceManager.GetController();
            if (pFileName == null)
            {
                if (atSource != null)
                    controller.CreateTextWithOldAttach(GetPointToInsertObject(nX, nY, i), atSource);
                return;
            }
            string ext = System.IO.Path.GetExtension(pFileName).ToLower();
            if (ext == ".peb" || ext == ".ipb" || ext == EBConfigManager.Instance().GetProperties().PEBXextension)
            {
                GetGuiManager().GetCommand(GuiCommandType.FileOpen).Execute(pFileName);
                return;
            }
            bool video = Array.IndexOf(new[] { ".avi", ".mpeg", ".mpg", ".wmv" }, ext) >= 0;
            if (video || ext == ".swf")
            {
                try
                {
                    BGPageSource media = BLOBSourceManager.GetBlobSource(pFileName, (string)null, (System.IO.MemoryStream)null, Locale.CopyMediaObject, true);
                    if (video)
                        controller.CreateVideo(GetPointToInsertObject(nX, nY, i), media, null);
                    else
                        controller.CreateFlash(GetPointToInsertObject(nX, nY, i), media);
                }
                catch (Exception e)
                {
                    ExceptionService.Instance.HandleException("Unable to create media object", e);
                    EldeVel.Utility.MessageBox.ShowOKWarning(e is EldeVel.Model.Exceptions.FileAccessException ? e.Message : video ? Locale.Tpfwmperroropen : Locale.Tpfflasherroropen);
                }
                return;
            }
            if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff", ".png", ".wmf", ".emf" }, ext) < 0)
            {
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailopen);
                return;
            }
            try
            {
                if (bSaveFolder)
                    EBConfigManager.Instance().GetProperties().OpenPictureFolder = System.IO.Path.GetDirectoryName(pFileName);
                ImageBlobSource source = (ImageBlobSource)BLOBSourceManager.GetBlobSource(pFileName, (string)null, (System.IO.MemoryStream)null, Locale.CopyMediaObject, true);
                Image image = Image.FromStream(source.GetBLOBStream());
                // Pictures of 100 pixels or more are shown at a fifth; smaller ones so that their short side is 10.
                float scale = image.Height >= 100 && image.Width >= 100 ? 0.2f : 10f / Math.Min(image.Width, image.Height);
                controller.CreateImage(source, GetPointToInsertObject(nX, nY, i), scale);
            }
            catch (Exception e)
            {
                ExceptionService.Instance.HandleException("Unable to load image file.", e);
                EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Ffailopen);
            }
        }

        private static PointF GetPointToInsertObject(int nX, int nY, int i)
        {
            IView view = ServiceManager.GetController().ActiveView;
            if (nX >= 0 && nY >= 0)
            {
                Point p = view.PointToClient(new Point(nX + 30 * i, nY + 30 * i));
                if (p.X >= 0 && p.Y >= 0 && p.X < view.Width && p.Y < view.Height)
                    return view.ViewPointToWorldPoint(p);
            }
            // The view rectangle is in page coordinates: a random point in its middle third.
            RectangleF r = view.GetViewRectangle();
            Random random = new Random();
            return new PointF(r.X + r.Width * (1 + (float)random.NextDouble()) / 3,
                              r.Y + r.Height * (1 + (float)random.NextDouble()) / 3);
        }
	}
}
