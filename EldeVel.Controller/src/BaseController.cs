/*
 * Coordinates one document with the views that show it. The constructor wires each view and
 * installs a one-page placeholder document through SetDocument. From then on, page switches, zoom
 * changes, undo and redo, and object creation all go through the active view and the current
 * page's undo/redo stack. Changes are announced twice: to the IForm listeners registered with
 * AddModelChangedListener, and through the ModelChanged and PageIndexChanged events. Objects are
 * collected per pen id into pending groups that DoAutoGroup turns into Group commands. Media
 * pausing is counted by reason objects, and a one-second timer watches playing audio objects and
 * repaints views once they stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Interface.Parameters;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using Control=System.Windows.Forms.Control;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller
{
	/// <summary>
	/// Base class of the controller hierarchy
	/// </summary>
	public abstract partial class BaseController : IController, IDisposable
	{
		#region private attributes

		/// <summary>
		/// A list of objects reacting on changes of the Model and notifying us
		/// </summary>
		private readonly List<IForm> m_ModelChangedListeners;
		
		/// <summary>
		/// The view currently being displayed
		/// </summary>
		private EldeVel.Model.Interface.IView m_View;
		
		/// <summary>
		/// The document belonging to this controller
		/// </summary>
		private Document m_Doc;

		/// <summary>
		/// Holds possible zoom factors
		/// </summary>
		private readonly int[] m_ZoomKoeff;
			
		/// <summary>
		/// Pending objects per pen id, filled by AddToAutoGroup only while that pen id is in
		/// m_AutoGrouped. DoAutoGroup empties a pen's list after grouping but never removes its
		/// key.
		/// </summary>
		private readonly Dictionary<uint, List<ObjectWithProperties>> m_GroupDict;

		/// <summary>
		/// Pending lists parked by CacheAutoGroup, keyed by pen id, until RestoreAutoGroup moves
		/// them back into m_GroupDict.
		/// </summary>
		private readonly Dictionary<uint, List<ObjectWithProperties>> m_CacheOfGroups;

		/// <summary>
		/// Pen ids whose objects are currently collected for automatic grouping. Each id appears at
		/// most once because every add is guarded by Contains.
		/// </summary>
		private readonly List<uint> m_AutoGrouped;

		/// <summary>
		/// This flag shows if ink in application should be disable or not. IN TRUE CASE - INK WILL DISABLE
		/// </summary>
		bool m_InkDisableFileExist;

		#endregion

		#region Public Properties

		/// <summary>
		/// Overridden in derived classes to indicate if double-click/enter 
		/// executes links or allows text editing.
		/// </summary>
		public abstract bool CanExecuteLinkByDoubleClick { get; }

		/// <summary>
		/// This my indicate if the view focus should be updated when
		/// the active view changes.
		/// </summary>
		public bool UpdateViewFocusOnActiveViewChange { get; set; }
		#endregion

		/// <summary>
		/// The reasons why the current page media is paused
		/// </summary>
		private readonly IList<object>  m_PauseCounter = new List<object>();

		/// <summary>
		/// All views currently instantiated
		/// </summary>
		protected readonly List<IView> m_AvailableViews = new List<IView>();

		/// <summary>
		/// A list of all Video and Audio Objects which are playing atm
		/// </summary>
		private readonly ArrayList m_PlayingAudioObjects = new ArrayList();

		/// <summary>
		/// A timer calling a method to check periodically for objects which have finished playing
		/// </summary>
		private readonly Timer m_TimerCheckAudioPlaying = new Timer();
		/// <summary>
		/// A stack of <see cref="IView"/> where the most recently absolute used <see cref="IView"/> is on top.
		/// </summary>
		private readonly ICollection<IView> m_Views = new List<IView>();

		/// <summary>
		/// Stores the <see cref="ObjectWithProperties"/> which were played when the page was switched (when the page index changed)
		/// </summary>
		private Dictionary<IView, ObjectWithProperties[]> m_PausedAudioObjects = new Dictionary<IView, ObjectWithProperties[]>();

		/// <summary>
		/// Event being fired when the page index has changed
		/// </summary>
		public event EventHandler<PageIndexChangedEventArgs> PageIndexChanged;

		/// <summary>
		/// Event being fired when the model has changed
		/// </summary>
		public event EventHandler<ModelChangedEventArgs> ModelChanged;
		
		/// <summary>
		/// Constructor creating a controlling object for the given Views
		/// </summary>
		protected BaseController(params IView[] pViews) {
			// Kept false while the first view is assigned and the placeholder document is
			// installed, so the ActiveView setter does not move keyboard focus during
			// construction. It is switched on only at the end of the constructor.
			this.UpdateViewFocusOnActiveViewChange = false;
			this.m_Doc = null;
			// The params array itself becomes the view collection, so GetViewForPage and
			// UnPinnAllViews see exactly the views passed here, in the same order.
			this.m_Views = pViews;
			this.CreationMouseCursor = MouseCursor.Default;
			foreach (IView view in this.m_Views)
			{
				// The first view in argument order becomes the active one. The ActiveView setter
				// then also adopts that view's page undo/redo stack if the view already shows a
				// page.
				if (this.ActiveView == null) {
					this.ActiveView = view;
				}
				// Every view's control gets the drag feedback handler, so dragging with a move
				// effect shows the SizeAll cursor in any of them.
				view.GetControl().GiveFeedback += OnPresenterGiveFeedback;
				this.m_AvailableViews.Add(view);
			}

			this.m_ModelChangedListeners = new List<IForm>();

			// Add possible zoom factors to dictionary
			this.m_ZoomKoeff = new int[7];
			// The ascending order matters: ZoomIn scans upward for the first larger step and
			// ZoomOut scans downward for the first smaller one.
			this.m_ZoomKoeff[0] = 50;
			this.m_ZoomKoeff[1] = 75;
			this.m_ZoomKoeff[2] = 100;
			this.m_ZoomKoeff[3] = 125;
			this.m_ZoomKoeff[4] = 150;
			this.m_ZoomKoeff[5] = 200;
			this.m_ZoomKoeff[6] = 300;

			// The timer is created stopped. AddObjectToCheckAudioTimer starts it, and the tick
			// handler stops it again once no playing objects remain.
			this.m_TimerCheckAudioPlaying.Interval = 1000;			// checks for playing objects every second
			this.m_TimerCheckAudioPlaying.Tick += this.OnTimerCheckAudioPlayingTick;
			this.m_TimerCheckAudioPlaying.Stop();
				// Initialize with dummy document ...
			m_AutoGrouped = new List<uint>();
			// The auto-group collections are created empty; nothing is collected until
			// SetAutoGroup or RestoreAutoGroup registers a pen id.
			m_GroupDict = new Dictionary<uint, List<ObjectWithProperties>>();
			m_CacheOfGroups = new Dictionary<uint, List<ObjectWithProperties>>();
			// A document with one empty page is installed at once, so GetCurrentPage,
			// CurrentUndoRedoStack and the zoom methods have a page to work on before a real
			// document arrives. SetDocument throws when given a document without pages, which is
			// why the page is added first.
			Document tmpDoc = new Document
				{
					Filename = String.Empty
				};
			Page tmpPage = new Page
				{
					Caption = String.Empty,
					Document = tmpDoc
				};
			// The page must be in the document before SetDocument runs, because SetDocument picks
			// the page by index from the document's page list.
			tmpDoc.AddPage(tmpPage);

			// Installs the placeholder into the active view and adopts its page's undo/redo stack;
			// the focus flag is still false at this point.
			SetDocument(tmpDoc, 0);
			//UpdateViewFocusOnActiveViewChange flag have to be false for tabs work correctly, so during first init we should have correct value of this flag.
			this.UpdateViewFocusOnActiveViewChange = true;
			// Ink is disabled when the disable pen file exists
			this.m_InkDisableFileExist = System.IO.File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + "\\DisablePenSmooth.txt");
		}     

		/// <summary>
		/// Disable object manipulation in presenter. Mainlybeing used when object granulation is in process
		/// </summary>
		public virtual bool IsManipulationsAllowed
		{
            // Plain auto-property with no logic of its own; it is false until something sets it,
            // since the constructor never does.
            get;
            set;
		}

		/// <summary>
		/// The IView currently being active. That's the one the user recently worked in
		/// </summary>
		public IView ActiveView {
			get { return this.m_View; }
			set 
			{
				// Reassigning the same view does nothing, so focus is not moved again and the
				// undo/redo subscription is left as is.
				if (!ReferenceEquals(this.m_View, value))
				{
					this.m_View = value;
					// When the new view already shows a page, the controller switches to that
					// page's undo/redo stack, so Undo, Redo, CanUndo and CanRedo act on the view
					// the user last worked in.
					if (this.m_View.Page != null) {
						this.CurrentUndoRedoStack = this.m_View.Page.UndoRedoStack;
					}
					// Focus follows the active view only after construction, once
					// UpdateViewFocusOnActiveViewChange has been set to true.
					if (this.UpdateViewFocusOnActiveViewChange && this.m_View != null) {
						this.m_View.GetControl().Focus();
					}
				}
			}
		}

		/// <summary>
		/// The current MouseCursor of all views.<br/>
		/// This cursor will be set as the presenter's mouse cursor when the mouse enters the presenter
		/// </summary>
		public MouseCursor CreationMouseCursor { get; set; }

        /// <summary>
		/// Returns the current undo/redo stack
		/// </summary>
		public IUndoRedoStack CurrentUndoRedoStack {
			get { return m_CurrentUndoRedoStack; }
			set 
			{
				// Moving the PageUpdated subscription from the old stack to the new one keeps
				// exactly one handler attached. An undo or redo on the current page therefore
				// fires FireModelChanged and repaints once, while the stacks of other pages raise
				// nothing here.
				if (this.m_CurrentUndoRedoStack != value)
				{
					if (this.m_CurrentUndoRedoStack != null) {
						this.m_CurrentUndoRedoStack.PageUpdated -= this.CurrentUndoRedoStack_PageUpdated;
					}
					this.m_CurrentUndoRedoStack = value;
					if (this.m_CurrentUndoRedoStack != null) {
						this.m_CurrentUndoRedoStack.PageUpdated += this.CurrentUndoRedoStack_PageUpdated;
					}
				}
			}
		}

		/// <summary>
		/// Gets the view which lies on the specified screen coordinates.
		/// May return null.
		/// </summary>
		public IView GetViewForPoint(Point screenPoint)
		{
			// Walks the views held by the service manager's controller and hit-tests each visible
			// view against its parent's client area, not against the view control itself. The
			// first match in list order wins, and null means no visible view's parent contains the
			// point.
			List<IView> views = SingletonRepository.ServiceManager.GetController().GetAvailableViews();			
			foreach (IView view in views)
			{
				if (!view.Visible)
					continue;
				Control parent = view.GetControl().Parent;
				// A view whose control has no parent cannot be hit and is skipped.
				if (parent != null)
				{
					Point localPoint = parent.PointToClient(screenPoint);
					if (parent.ClientRectangle.Contains(localPoint))
						return view;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the <see cref="IView"/> displaying the given <see cref="Page"/>
		/// </summary>
		public IView GetViewForPage(Page pPage)
		{
			// Pages are matched by reference, so only the exact Page instance shown in a view is
			// found. The first such view is returned, or null if no view shows it.
			foreach (IView view in this.m_Views)
			{
				if (ReferenceEquals(view.Page, pPage))
				{
					return view;
				}
			}
			return null;
		}

		/// <summary>
		/// Defines or undefines a pen id as an auto-group source with a blind rectangle selection
		/// </summary>
		public void SetAutoGroup(UInt32 penId, Boolean value)
		{
			// Pending objects for this pen are grouped first, whether the pen is being switched on
			// or off, so any change of the setting closes the current group.
			if (this.m_AutoGrouped.Contains(penId))
			{
				this.DoAutoGroup(penId);
			}

			// Adding and removing are both guarded by Contains, so repeated calls with the same
			// value leave the list unchanged.
			if (value && !this.m_AutoGrouped.Contains(penId))
			{
				this.m_AutoGrouped.Add(penId);
			}
			else if (!value &&  this.m_AutoGrouped.Contains(penId))
			{
				this.m_AutoGrouped.Remove(penId);
			}
		}

		/// <summary>
		/// Adds an object to the mouse pen's pending group; the old controller's one-argument form.
		/// </summary>
		protected virtual void AddToAutoGroup(ObjectWithProperties obj)
		{
			this.AddToAutoGroup(obj, MousePerson.PersonID);
		}

		/// <summary>
		/// Whether the mouse pen's objects are grouped automatically (see SetAutoGroup).
		/// </summary>
		public virtual bool AutoGroup
		{
			get { return this.m_AutoGrouped.Contains(MousePerson.PersonID); }
			set { this.SetAutoGroup(MousePerson.PersonID, value); }
		}

		/// <summary>
		/// The mouse person, who now holds the creation mode and factory the old controller kept.
		/// </summary>
		private static IPerson MousePerson
		{
			get { return SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson(); }
		}

		/// <summary>
		/// Get current selection
		/// </summary>
		public Selection Selection
		{
			get
			{
				return this.ActiveView.GetSelection();
			}
		}

		/// <summary>
		/// Get current presenter mode
		/// </summary>
		public PresenterMode Mode
		{
			get
			{
				return MousePerson.Mode;
			}
			set
			{
				// Each visible view is made active in turn so that Selection refers to its engine.
				// This also swaps the current undo stack and the link executor, which are restored
				// with the saved view at the end.
				IView savedActiveView = ActiveView;
				MousePerson.Mode = value;
				foreach (IView view in m_AvailableViews)
				{
					ActiveView = view;
					if (ActiveView.Visible)
					{
						// Entering a creation mode clears every visible view's selection, so no
						// handles remain while drawing.
						if (value == PresenterMode.Edit || value == PresenterMode.Layout)
						{
							if (this.Selection.Count != 0)
							{
								this.Selection.Clear();
							}
						}
						ActiveView.OnModeChanged(value);
					}
				}
				ActiveView = savedActiveView;
			}
		}

        /// <summary>
        /// Modify selection
        /// </summary>
        /// <param name="type">command type</param>
        /// <param name="arg">command argument</param>
        /// <param name="x1">first x</param>
        /// <param name="x2">second x</param>       
        /// <param name="y1">first y</param> 
        /// <param name="y2">second y</param>
        public void ModifySelection(CommandType type, object arg, float x1, float x2, float y1, float y2, bool clearSelection)
        {
            CommandManager.Instance.ModifySelection
                (
                new GetCommandParams(type, CommandStyle.Sizable, this.Selection, arg, this),
                new PointF(x1, y1), new PointF(x2, y2), clearSelection, this
                );
        }

		public void SetFactory(CreationFactory factory)
		{
			MousePerson.Factory = factory;
		}

		/// <summary>
		/// Check if object can be added to group
		/// </summary>
		/// <param name="groupRect">group rect</param>
		/// <param name="objectRect">checking object's rect</param>
		/// <returns>can be added or not</returns>
		public static bool CheckAutoGroupCondition(AbstractRectangle groupRect, AbstractRectangle objectRect)
		{
			// Every object currently qualifies for auto-grouping.
			return true;
		}

		/// <summary>
		/// Set the specified mouse cursor on all views managed by this presenter
		/// </summary>
		public void SetAllViewsMouseCursor(MouseCursor pMouseCursor)
		{
			// Affects every instantiated view, hidden ones included, unlike ClearAllSelections,
			// which only touches visible views.
			foreach (IView view in this.m_AvailableViews)
			{
				view.MouseCursor = pMouseCursor;
			}
		}
		
		/// <summary>
		/// Deselect all objects on all views
		/// </summary>
		public void ClearAllSelections() {
			foreach (IView view in this.m_AvailableViews) {
				// Hidden views keep their selection.
				if (view.Visible) {
					view.ClearSelection();
				}
			}
		}

		/// <summary>
		///  Adds the listener to the list of listeners which want to be notified if the
		///  Model has been changed by another controller
		/// </summary>
		public void AddModelChangedListener(IForm pListener)
		{
			// There is no duplicate check, so a listener added twice receives every notification
			// twice.
			this.m_ModelChangedListeners.Add(pListener);
		}
		/// <summary>
		/// Adds an <see cref="ObjectWithProperties"/> to an internal list of currently playing <see cref="ObjectWithProperties"/>.<br/>
		/// This list is used to trigger repaints for the object
		/// </summary>
		public void AddObjectToCheckAudioTimer(ObjectWithProperties pOwp)
		{
			// The timer is started only when it is not already running, so adding more objects
			// does not restart its one-second interval.
			this.m_PlayingAudioObjects.Add(pOwp);
			if (!this.m_TimerCheckAudioPlaying.Enabled) {
				this.m_TimerCheckAudioPlaying.Start();
			}
		}
		/// <summary>
		/// Adds a page to the current presentation. It is then inserted at the
		/// specified index.
		/// </summary>
		public void AddPage(Page pNewPage, int pIndex) {
			// Without a document nothing is inserted and no listener is notified.
			if (this.m_Doc != null)
			{
				this.m_Doc.InsertPage(pNewPage, pIndex);
				this.FireModelChanged(null);
			}
		}

		/// <summary>
		/// Collects one object into the pen's pending group. Null objects and objects from pens not
		/// registered through SetAutoGroup or RestoreAutoGroup are ignored. A pen's list is created
		/// on first use.
		/// </summary>
		public void AddToAutoGroup(ObjectWithProperties pObj, UInt32 pPenID)
		{
			if (this.m_AutoGrouped.Contains(pPenID) && pObj != null)
			{
				if (!this.m_GroupDict.ContainsKey(pPenID))
				{
					this.m_GroupDict.Add(pPenID, new List<ObjectWithProperties>());
				}
				this.m_GroupDict[pPenID].Add(pObj);
			}
		}

		/// <summary>
		/// Returns true if this controller can redo the next step.
		/// </summary>
		public bool CanRedo() {
			// CanRedo and CanUndo both forward to the current page's stack. The ActiveView setter,
			// SetCurrentPage, SetDocument and ClearDocument keep that stack in step with the
			// displayed page.
			return this.CurrentUndoRedoStack.CanRedo();
		}
		/// <summary>
		/// Returns true if this controller can undo the last step.
		/// </summary>
		public bool CanUndo() {
			return this.CurrentUndoRedoStack.CanUndo();
		}
		/// <summary>
		/// Change zoom level in regards of maximum zoom value which is possible to view all
		/// objects on the page.
		/// </summary>
		public void CheckZoom(int pPageIndex) {			
			// Fit Width and Entire Page modes are left alone; only a fixed percentage above the
			// page's limit is lowered. Example: at 200 percent on a page whose frame right edge is
			// 2550, GetMaxZoom returns 125 and the zoom drops to 125.
			if (!this.ActiveView.IsEntirePage() && !this.ActiveView.IsFitWidth()) {
				int l_CurZoom = (int)this.GetZoom();
				if (l_CurZoom > this.GetMaxZoom(pPageIndex)) {
					this.SetZoom(this.GetMaxZoom(pPageIndex));
				}
			}
		}
		/// <summary>
		/// Change zoom level in regards of maximum zoom value which is possible to view all
		/// objects on the page.
		/// </summary>
		public void CheckZoom() {			
			// Works like the indexed overload but on the active view's current page. GetMaxZoom()
			// returns 300 when that view shows no page, so no lowering happens then.
			if(!this.ActiveView.IsEntirePage() && !this.ActiveView.IsFitWidth()) {
				int maxZoom = this.GetMaxZoom();
				if((int)this.GetZoom()>maxZoom) {
					this.SetZoom(maxZoom);
				}
			}
		}
		/// <summary>
		/// Remove all presentationObjects from all pages of the current document and 
		/// create a new empty page.
		/// </summary>
		public void ClearDocument() {
			// Every page is emptied and its undo history dropped, but the pages stay in the
			// document, so the page count is unchanged.
			Document doc = this.GetDocument();
			for (int i = 0; i < doc.Pages.Count; i++) {
				doc.Pages[i].Clear();
				doc.Pages[i].UndoRedoStack.Clear();
			}
			// The document is marked unsaved so that clearing counts as a change to be saved.
			doc.FileSaved = false;
			this.ActiveView.UpdateView();
			// Re-assigned after clearing so the PageUpdated subscription follows the current
			// page's stack.
			this.CurrentUndoRedoStack = this.GetCurrentPage().UndoRedoStack;
			this.FireModelChanged(null);
		}
		/// <summary>
		/// Creates a new Flash at a given position with given source
		/// </summary>
		public Flash CreateFlash(PointF pPosition, BGPageSource pSource)
		{
			// The flash object gets a fixed 320 by 240 box centred on the given point. Example:
			// position (500, 400) gives left 340, right 660, top 280, bottom 520, and a frame from
			// (0, 0) to (320, 240).
			Flash f = new Flash(pSource.GetBLOBName())
			          	{
			          		Source = pSource
			          	};

			int left = (int)(pPosition.X - 160);
			int right = (int)(pPosition.X + 160);
			int top = (int)(pPosition.Y - 120);
			int bottom = (int)(pPosition.Y + 120);

			f.Position = new PointF(pPosition.X, pPosition.Y);
			f.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(right - left, bottom - top));
			f.Scale = new PointF(1, 1);
			f.MediaControlSize = new Size(320, 240);

			var flashCreationFactory = new FlashCreationFactory(f);
			// Instead of adding the object to the page here, the controller hands it to the
			// command manager together with the corners of its box.
			CommandManager.Instance.CreateImmediately(new PointF(left, top), new PointF(right, bottom), flashCreationFactory, this);

			
			return f;
		}
		/// <summary>
		/// Creates a new bitmap image and places it at the given position.
		/// </summary>
		public void CreateImage(ImageBlobSource source, PointF location, float scale)
		{
			// The bounds are the image's pixel size times scale, centred on location and truncated
			// to int. Example: a 200 by 100 image at scale 0.5 placed at (300, 300) spans (250,
			// 275) to (350, 325).
			BitmapImageCreationFactory f = new BitmapImageCreationFactory(source, location, source.Image.Size, scale);
			int left = (int)(location.X - (source.Image.Size.Width*scale/2));
			int right = (int)(location.X + (source.Image.Size.Width*scale/2));
			int top = (int)(location.Y - (source.Image.Size.Height*scale/2));
			int bottom = (int)(location.Y + (source.Image.Size.Height*scale/2));
			CommandManager.Instance.CreateImmediately(new PointF(left, top), new PointF(right, bottom), f, this);
		}

		/// <summary>
		/// Creates a new text object from the given source and attaches it to the the document source.
		/// </summary>
		public void CreateTextWithNewAttach(PointF pPosition, BGPageSource pSource, string pFileName)
		{
			// The attachment is stored as FilePathStorage, with the file name as both Name and
			// DisplayName. It is registered with the document before the text link is built from
			// it.
			Attachment attach = new Attachment(pSource)
			                    	{
			                    		Name = pFileName,
			                    		DisplayName = pFileName,
			                    		AttachmentType = AttachmentType.FilePathStorage
			                    	};
			this.m_Doc.AddAttachment(attach);
			this.CreateTextWithOldAttach(pPosition, attach);
		}

		/// <summary>
		/// Creates a new text object from an existing attachment and 
		/// attaches it to the the document source.
		/// </summary>
		public void CreateTextWithOldAttach(PointF pPosition, Attachment pSource) {
			string path;
			// For FilePathStorage the display name holds the path to show; every other type uses
			// Name.
			if (pSource.AttachmentType == AttachmentType.FilePathStorage) {
				path = pSource.DisplayName;
			} else {
				path = pSource.Name;
			}
			AbstractTextualObject aText;
			// Every type except FilePath shows only the file-name part of the path as link text,
			// while FilePath shows the whole path.
			if (pSource.AttachmentType != AttachmentType.FilePath) {
				aText = new AbstractTextualObject(RTFFormater.GetRTFFromString(Path.GetFileName(path)));
			} else {
				aText = new AbstractTextualObject(RTFFormater.GetRTFFromString(path));
			}
			// The text frame is sized from the measured RTF and centred on the origin, so Point1
			// and Point2 are symmetric. Integer division truncates odd sizes, so a width of 101
			// gives -50 to 50.
			Size textSize = RTF.ActualSize(aText.RTFText);
			aText.Point1 = new PointF(-textSize.Width/2, -textSize.Height/2);
			aText.Point2 = new PointF(textSize.Width/2, textSize.Height/2);

			Text t = new Text
			         	{
			         		AbstractTextualObject = aText
			         	};
			t.Position = new PointF(pPosition.X, pPosition.Y);
			t.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(textSize.Width, textSize.Height));

			// Supported audio files get a PlayAudio link and anything else gets an ExecuteFile
			// link. The audio tick handler later resets PlayAudioPaused links back to PlayAudio.
			if (FileUtilities.IsSupportedAudiofile(path))
			{
                t.Link = new Link(LinkType.PlayAudio, pSource);
			}
			else
			{
				t.Link = new Link(LinkType.ExecuteFile, pSource);
			}
			// The creation rectangle uses the same halves around pPosition as the frame, truncated
			// to int.
			int left = (int)(pPosition.X - (textSize.Width / 2));
			int right = (int)(pPosition.X + (textSize.Width / 2));
			int top = (int)(pPosition.Y - (textSize.Height / 2));
			int bottom = (int)(pPosition.Y + (textSize.Height / 2));

			CreationFactory textCreationFactory = new TextCreationFactory(t);
			CommandManager.Instance.CreateImmediately(new PointF(left, top), new PointF(right, bottom), textCreationFactory, this);
		}
		/// <summary>
		/// Creates a new Video at a given position with given source
		/// </summary>
		public Video CreateVideo(PointF pPosition, BGPageSource pSource, MemoryStream pScreenShot) {
			// A non-empty screenshot stream is copied into the source's ScreenshotFromDX stream; a
			// null or zero-length stream is skipped.
			Video v = new Video(pSource.GetBLOBName()) {Source = pSource};
			if (pScreenShot != null && pScreenShot.Length > 0)
			{
				pScreenShot.WriteTo(v.Source.ScreenshotFromDX);
			}
			

			// Uses the same fixed 320 by 240 box centred on the position as CreateFlash, but sets
			// no media control size.
			int left = (int)(pPosition.X - 160);
			int right = (int)(pPosition.X + 160);
			int top = (int)(pPosition.Y - 120);
			int bottom = (int)(pPosition.Y + 120);
			
			v.Position = new PointF(pPosition.X, pPosition.Y);
			v.Frame = new AbstractRectangle(new PointF(0, 0), new PointF(right-left, bottom-top));
			v.Scale = new PointF(1, 1);
			
			VideoCreationFactory videoCreationFactory = new VideoCreationFactory(v);
			CommandManager.Instance.CreateImmediately(new PointF(left, top), new PointF(right, bottom), videoCreationFactory, this);

			return v;
		}
		/// <summary>
		/// Class destructor - release all resources in best way.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// Closes the active page's audio device before disposing the document. An
				// exception from either step goes to the exception service instead of escaping
				// Dispose.
				this.m_TimerCheckAudioPlaying.Stop();
				this.m_TimerCheckAudioPlaying.Tick -= this.OnTimerCheckAudioPlayingTick;
				this.m_TimerCheckAudioPlaying.Dispose();
				this.ActiveView.Page.CloseAudioDevice(true);
				this.m_Doc.Dispose();
			}
			catch(Exception e)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", e);
			}		
		}		

		/// <summary>
		/// Groups the pen's pending objects that are still on the current page. Objects no longer
		/// found on that page are left out of the selection.
		/// </summary>
		public void DoAutoGroup(UInt32 penId)
		{
			// Requires the pen to be registered and at least two pending objects. A single object
			// is never grouped, but its pending list is still cleared below.
			if (CanDoAutoGroup(penId))
			{
				Selection sel = new Selection();
				foreach(ObjectWithProperties objectWithProperties in this.m_GroupDict[penId])
				{
					if (this.GetCurrentPage().IndexOf(objectWithProperties) != -1)
					{
						sel.Add(objectWithProperties);
					}
				}
				
				GetCommandParams pars = new GetCommandParams(CommandType.Group, CommandStyle.Immediate, sel, null, this);
				// The count check above is made on the pending list before filtering, so the
				// selection passed here can hold fewer objects than that list.
				CommandManager.Instance.ExecuteCommandNoUpdateView(pars, sel, this, PointF.Empty, PointF.Empty);
			}
			// The list is cleared rather than removed, so the key stays and AddToAutoGroup only
			// appends to it next time.
			if (this.m_GroupDict.ContainsKey(penId))
			{
				this.m_GroupDict[penId].Clear();
			}
		}

		/// <summary>
		/// Overridable so derived controllers can add their own conditions. The null check covers a
		/// null list stored under the key.
		/// </summary>
		protected virtual Boolean CanDoAutoGroup(UInt32 penId)
		{
			return  this.m_AutoGrouped.Contains(penId) && 
					(this.m_GroupDict.ContainsKey(penId)) &&
					(this.m_GroupDict[penId] != null) &&
					(this.m_GroupDict[penId].Count > 1);
		}

		/// <summary>
		/// Flushes every pen's pending group. DoAutoGroup(uint) itself neither adds nor removes
		/// dictionary keys; it only clears a list's contents.
		/// </summary>
		public void DoAutoGroup()
		{
			foreach(uint penId in this.m_GroupDict.Keys)
			{
				this.DoAutoGroup(penId);
			}
		}


		/// <summary>
		/// Parks the pen's pending list in m_CacheOfGroups and unregisters the pen, so objects made
		/// meanwhile are not collected. An older cached list for the pen is dropped first, so the
		/// Add below cannot fail on a duplicate key.
		/// </summary>
		public virtual void CacheAutoGroup(UInt32 pPenId)
		{
			if (this.m_CacheOfGroups.ContainsKey(pPenId))
			{
				this.m_CacheOfGroups.Remove(pPenId);
			}
			if (this.m_AutoGrouped.Contains(pPenId))
			{
				this.m_AutoGrouped.Remove(pPenId);
			}
			if (this.m_GroupDict.ContainsKey(pPenId))
			{
				this.m_CacheOfGroups.Add(pPenId, this.m_GroupDict[pPenId]);
				this.m_GroupDict.Remove(pPenId);
			}
		}

		/// <summary>
		/// Re-registers the pen and replaces whatever is pending with the cached list when one
		/// exists. Without a cached entry, the pen ends up registered with no pending list, which
		/// AddToAutoGroup creates on the next object.
		/// </summary>
		public virtual void RestoreAutoGroup(UInt32 pPenId)
		{
			if (!this.m_AutoGrouped.Contains(pPenId))
			{
				this.m_AutoGrouped.Add(pPenId);
			}
			if (this.m_GroupDict.ContainsKey(pPenId))
			{
				this.m_GroupDict.Remove(pPenId);
			}
			if (this.m_CacheOfGroups.ContainsKey(pPenId))
			{
				this.m_GroupDict.Add(pPenId, this.m_CacheOfGroups[pPenId]);
				this.m_CacheOfGroups.Remove(pPenId);
			}
		}
		
		/// <summary>
		/// Notifies all previously with AddModelChangedListener added listeners
		/// about a page having been dropped at a presenter of another controller
		/// </summary>
		public void DropFromOtherPresenter(Page pPage) {
			// Only the IForm listeners are notified; no event is raised.
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.DropFromOtherPresenter(this, pPage);
			}
		}

		/// <summary>
		/// Notifies all listeners about the fact that a new document has been loaded 
		/// </summary>
		public void FireDocumentLoaded(Document pDocument) {
			// Only the IForm listeners hear about the loaded document; no event is raised.
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
                iChangeListener.DocumentLoaded(this, pDocument);
			}
		}
		
		/// <summary>
		/// Notifies all previously with AddModelChangedListener added listeners
		/// about the fact the Model has been changed.
		/// </summary>
		public void FireModelChanged(ICommand pCommand) {
			// Listeners are called first, in registration order, and then the ModelChanged event
			// is raised. Page, document and undo/redo changes in this class all pass a null
			// command.
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.ModelChanged(pCommand);
			}
			
			InvokeModelChanged(new ModelChangedEventArgs(pCommand));
		}
		/// <summary>
		/// Notifies all previously with AddModelChangedListener added listeners
		/// about the fact the page index has changed.
		/// </summary>
		public void FirePageIndexChanged(int pOldIndex, int pNewIndex) {
			// The IForm callback receives the new index before the old one; the event args are
			// built in the same new-then-old order.
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.PageIndexChanged(this, pNewIndex, pOldIndex);
			}

			var eventArgs = new PageIndexChangedEventArgs(pNewIndex, pOldIndex);
			InvokePageIndexChanged(eventArgs);
		}
		/// <summary>
		/// Fire event to notify all subscribers on the event that the
		/// selection has been changed.
		/// </summary>
		public void FireSelectionChanged(Selection pSelection) {
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				// Selection changes reuse the listeners' ModelChanged callback, passing the
				// selection, and do not raise the ModelChanged event.
				iChangeListener.ModelChanged(pSelection);
			}
		}

		/// <summary>
		/// Fire event to update video menu in main form.
		/// </summary>
		public void FireVideoMenuChanged(Selection pSelection) {
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.CheckVideoMenu(pSelection);
			}
		}
		/// <summary>
		/// Notifies all previously with AddModelChangedListener added listeners
		/// about the fact the Zoom has changed.
		/// </summary>
		public void FireZoomChanged(int pNewZoom) {
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.ZoomChanged(pNewZoom);
			}
		}
		/// <summary>
		/// Notifies all previously with AddModelChangedListener added listeners
		/// about the fact the zoom options have changed.
		/// </summary>
		public void FireZoomOptionsChanged() {
			foreach (IForm iChangeListener in this.m_ModelChangedListeners) {
				iChangeListener.ZoomOptionsChanged();
			}
		}

		/// <summary>
		/// Returns all views currently instantiated
		/// </summary>
		public List<IView> GetAvailableViews() {
			return this.m_AvailableViews;
		}

		/// <summary>
		/// Returns the currently selected page
		/// </summary>
		public Page GetCurrentPage() {
			return this.ActiveView.Page;
		}
		/// <summary>
		/// Returns currently selected page index (-1 without document)
		/// </summary>
		public int GetCurrentPageIndex() {
			if (this.m_Doc != null) {
				// The index is looked up from the page shown in the active view, so it follows
				// whichever view is active.
				return this.m_Doc.GetPageIndex(this.GetCurrentPage());
			}
			return -1;
		}
		/// <summary>
		/// Returns the current document
		/// </summary>
		public Document GetDocument() {
			return this.m_Doc;
		}
		/// <summary>
		/// Returns the maximum zoom factor for a specific page in percentage (doesn't work if the fixed zoom factors 200, 300, 400 and 800 are changed)
		/// </summary>
		public int GetMaxZoom(int pIndex) {
			// The page frame's right X coordinate, truncated to int, picks the cap, and any value
			// not listed allows 300. Example: 2800 gives 100, and 1300 gives 200.
			int selectedIndex = (int)this.m_Doc.Pages[pIndex].Frame.Point2.X;
			switch (selectedIndex) {
				case (800 + 2000):
					return 100;
				case (300 + 2000):
				case (550 + 2000):
					return 125;
				case (-200 + 2000):
				case (50 + 2000):
					return 150;
				case (-700 + 2000):
				case (-450 + 2000):
					return 200;
				default:
					return 300;
			}
		}
		/// <summary>
		/// Duplicates the indexed overload for the active view's page, and returns 300 when there
		/// is no current page.
		/// </summary>
		public int GetMaxZoom() {
			if (this.GetCurrentPage() != null) {
				int selectedIndex = (int)this.GetCurrentPage().Frame.Point2.X;
				switch (selectedIndex) {
					case (800 + 2000):
						return 100;
					case (300 + 2000):
					case (550 + 2000):
						return 125;
					case (-200 + 2000):
					case (50 + 2000):
						return 150;
					case (-700 + 2000):
					case (-450 + 2000):
						return 200;
					default:
						return 300;
				}
			}
			return 300;
		}
		/// <summary>
		/// Returns the minimum zoom factor in percentage (doesn't work if the fixed zoom factors 50 is changed)
		/// </summary>
		public int GetMinZoom() {
			// Matches the smallest entry of m_ZoomKoeff.
			return 50;
		}
		/// <summary>
		/// Returns the number of pages in the current document
		/// </summary>
		public int GetPagesCount() {
			if (this.m_Doc != null && this.m_Doc.Pages != null) {
				return this.m_Doc.Pages.Count;
			}
			return 0;
		}
		/// <summary>
		/// Returns the thumbnail of a page specified by page number
		/// </summary>
		public Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight, bool pRedraw)
		{
			return this.GetThumbnailImage(pPageIndex, pWidth, pHeight, pRedraw, false);
		}

		/// <summary>
		/// Returns the thumbnail of a page specified by page number
		/// </summary>
		public Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight, bool pRedraw, bool pForPrint)
		{
			// An out-of-range index gives a bitmap of the requested size filled with the active
			// view's back colour instead of throwing.
			Image image = new Bitmap(pWidth, pHeight);

			Page pageForThumbnail = this.GetPage(pPageIndex);
			if (pageForThumbnail != null)
			{
				// Any page of the document is rendered through the active view, even a page that
				// view is not showing.
				image.Dispose();
				image = this.ActiveView.GetThumbnailImage(pageForThumbnail, pWidth, pHeight, pRedraw, true, pForPrint);
			}
			else
			{
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
				Brush backgroundBrush = new SolidBrush(this.ActiveView.BackColor);
				GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
				graphics.FillRectangle(backgroundBrush, image.GetBounds(ref graphicsUnit));
				backgroundBrush.Dispose();
				graphics.Dispose();
			}
			return image;
		}

		/// <summary>
		/// Returns the thumbnail of a page specified by page number
		/// </summary>
		public Image GetThumbnailImage(int pPageIndex, int pWidth, int pHeight) {
			return GetThumbnailImage(pPageIndex, pWidth, pHeight, true);
		}

		/// <summary>
		/// The action to call when hiding or showing watermarks
		/// </summary>
		protected delegate void ShowOrHideWaterAllMarks(bool pHide);

		/// <summary>
		/// The action to call when hiding or showing watermarks
		/// </summary>
		protected ShowOrHideWaterAllMarks m_HideWMDelegate; 
		
		/// <summary>
		/// Exposes m_HideWMDelegate as a plain Delegate; it is null unless a derived class assigns
		/// it.
		/// </summary>
		public Delegate GetwmHideShowDelegate()
		{
			return this.m_HideWMDelegate;
		}

		/// <summary>
		/// Returns the current zoom factor of the current page in percentage
		/// </summary>
		public uint GetZoom() {
			// The view stores zoom as a factor, so 1.25 becomes 125.
			return Convert.ToUInt32(this.ActiveView.Zoom * 100);
		}
		/// <summary>
		/// Moves a page to a new index
		/// </summary>
		public void MovePage(int pOldIndex, int pNewIndex) {
			// The page is looked up before moving. An out-of-range old index moves nothing and
			// skips the model change, yet the page index change is still announced with the
			// indices as given.
			object oPage = this.GetPage(pOldIndex);
			if (oPage != null)
			{
				// Move page within Document, fire event to notify controller and update controls
				this.m_Doc.MovePage((Page) oPage, pNewIndex);
				this.FireModelChanged(null);
			}
			 
			this.FirePageIndexChanged(pOldIndex, pNewIndex);
		}
		/// <summary>
		/// Pauses the playing objects of the active view
		/// </summary>
		public void PauseAudioPlayback() {
			this.PauseAudioPlayback(this.ActiveView);
		}
		/// <summary>
		/// Resumes the paused objects of the active view
		/// </summary>
		public void ResumeAudioPlayback() {
			this.ResumeAudioPlayback(this.ActiveView);
		}
		/// <summary>
		/// Pauses all presentation objects that are currently playing
		/// </summary>
		public void PauseAudioPlayback(IView pView) {
			// Collects every object on the view's page that reports "playing", pauses each one,
			// and records them per view so ResumeAudioPlayback can restart exactly those.
			List<ObjectWithProperties> currentlyPlayingObjects = new List<ObjectWithProperties>();
			
            // go through all objects
			List<ObjectWithProperties> objects;
			foreach (ObjectWithProperties owp in pView.Page) {


				objects = new List<ObjectWithProperties>();

				if (owp is Group)
				{
					// For a group, the contained objects are gathered and then the group itself is
					// appended, so both the group and its members are checked for playback.
					EldeVel.Model.Utility.GetUngroupedObjects(((Group) owp), objects, true, true);
				}

				objects.Add(owp);
				
				foreach (ObjectWithProperties objectWithProps in objects) {
					if (objectWithProps.AudioDeviceStatus == "playing") {
						currentlyPlayingObjects.Add(objectWithProps);
						objectWithProps.PauseAudioDevice();
					}
				}
			}
			
			// Store the paused objects for resuming later
			if (!this.m_PausedAudioObjects.ContainsKey(pView)) {
				this.m_PausedAudioObjects.Add(pView, currentlyPlayingObjects.ToArray());
			} else {
				this.m_PausedAudioObjects[pView] = currentlyPlayingObjects.ToArray();
			}
			
			// Update views
			this.OnTimerCheckAudioPlayingTick(this.m_TimerCheckAudioPlaying, EventArgs.Empty);
		}
		/// <summary>
		/// Call redo to re-apply an already undone <see cref="ICommand" />
		/// </summary>
		public virtual void Redo() {
			// The selection is cleared before redoing; any repaint and model-change notification
			// come from the PageUpdated handler.
			if (this.CurrentUndoRedoStack.CanRedo()) {
				this.ActiveView.ClearSelection();
				this.CurrentUndoRedoStack.Redo();
			}
		}
		/// <summary>
		///  Removes the listener from the list of listeners 
		/// </summary>
		public void RemoveModelChangedListener(IForm pListener) {
			this.m_ModelChangedListeners.Remove(pListener);
		}
		/// <summary>
		/// Remove page from current presentation. At least on page remains.
		/// </summary>
		public void RemovePage(int pPageIndex) {
			Object page = this.GetPage(pPageIndex);
			// Removal needs a valid index and at least two pages, so the last page is never
			// removed. The current page and undo/redo stack are not switched here.
			if (page != null && this.m_Doc.Pages.Count > 1 && this.m_Doc != null) {
				this.m_Doc.RemovePage((Page)page);
                this.FireModelChanged(null);
			}
		}
		/// <summary>
		/// Resumes all paused presentation objects
		/// </summary>
		public void ResumeAudioPlayback(IView pView) {
			// Only views recorded by PauseAudioPlayback are resumed. Resumed objects go back under
			// the timer's watch so that their end is detected.
			if (this.m_PausedAudioObjects.Count > 0 && this.m_PausedAudioObjects.ContainsKey(pView)) {
				ObjectWithProperties[] objArr = this.m_PausedAudioObjects[pView];
				foreach (ObjectWithProperties owp in objArr) {
					owp.ResumeAudioDevice();
					this.AddObjectToCheckAudioTimer(owp);
				}
				this.UpdateView(pView);
			}
		}
        /// <summary>
        /// Resumes the current page media
        /// </summary>
		public void ResumeCurPageMedia() {
			this.ResumeCurPageMedia(null);
        }

        /// <summary>
        /// Resumes the current page media of the ivew if there is no longer an object
        /// using it (specified by the parameter reason)
        /// </summary>
		public void ResumeCurPageMedia(object reason) {
			// Resuming is counted by reason. A reason is dropped from the pause list, and media
			// resume only when no reason remains. Example: StopCurPageMedia(a),
			// StopCurPageMedia(b), then ResumeCurPageMedia(a) keeps media paused, and
			// ResumeCurPageMedia(b) resumes them. A null reason removes nothing, so it resumes
			// only when the list is already empty.
			if (reason != null && this.m_PauseCounter.Contains(reason))
				this.m_PauseCounter.Remove(reason);
			if (this.m_PauseCounter.Count > 0)
				return;
			if (this.m_AvailableViews != null) {
				foreach (IView view in this.m_AvailableViews) {
					if (view.Visible) {
						// Page media, recorded audio and animation restart in the same order that
						// StopCurPageMedia stops them, and only for visible views.
						view.Page.PlayPageMedia(true);
						this.ResumeAudioPlayback(view);
						view.AnimationTimer.ResumeAnimation();
					}
				}
			}
		}

		/// <summary>
		/// Fire event that page was changed externally, so we can update all required elements of UI.
		/// </summary>
		public void FirePageChanged(int newPageNumber) {
			// Out-of-range numbers or a missing document raise nothing. The old index comes from
			// the active view's page, and the current page itself is not changed here.
			if ((this.m_Doc != null) && (newPageNumber >= 0) && (newPageNumber < this.m_Doc.Pages.Count)) {
				// m_Doc could be null before the call of GetPageIndex
				var oldPageNumber = 0;
				if (this.m_Doc != null)
				{
					oldPageNumber = this.m_Doc.GetPageIndex(this.GetCurrentPage());
				}
				this.FirePageIndexChanged(oldPageNumber, newPageNumber);
			}
		}

		/// <summary>
		/// Sets the currently selected page to the given page number and
		/// updates the undo/redo stack
		/// </summary>
		public void SetCurrentPage(int pPageNumber) {
			// Invalid numbers are ignored. The order matters: pending actions are interrupted, the
			// old index is read from the active view, pending auto-groups are flushed, and only
			// then does the undo/redo stack switch and listeners hear of the change.
			if (this.m_Doc != null && pPageNumber >= 0 && pPageNumber < this.m_Doc.Pages.Count)
			{
				SingletonRepository.ServiceManager.GetPersonManager().InterruptAllActionsOfAllPersons(false);
				Page page = this.GetPage(pPageNumber);
				if (this.m_Doc != null && page != null)
				{
					page.Document = this.m_Doc;
					// Store old page number for notification
					int oldPageNumber = 0;
					if (this.m_Doc != null) {
						oldPageNumber = this.m_Doc.GetPageIndex(this.GetCurrentPage());
					}

					// GetCurrentPage still returns the old page here because this method never
					// sets the view's page, so pending objects are grouped on the page where they
					// were drawn.
					this.DoAutoGroup();
					// Update undo/redo stack of controller
					this.CurrentUndoRedoStack = page.UndoRedoStack;
					
					// Notify observers about page change
					this.FirePageIndexChanged(oldPageNumber, pPageNumber);
					// Paused-audio records from the old page are discarded, so a later resume does
					// not restart them.
					this.m_PausedAudioObjects = new Dictionary<IView, ObjectWithProperties[]>(0);


				}
			}
		}
		/// <summary>
		/// Set document loaded in present presenter, if page index is less first page index is zero
		/// </summary>
		public void SetDocument(Document pDoc, int pPageIndex) {
			// A different previous document is disposed before the new one is taken. Passing the
			// same instance again skips disposal and only re-initialises it.
			if (this.m_Doc != pDoc && this.m_Doc != null)
			{
			   this.m_Doc.Dispose();	
			   this.m_Doc = null;
			   GC.Collect();
			}
			this.m_Doc = pDoc;
			if (this.m_Doc != null) {
				// The undo/redo service and the ink object are prepared for the document before a
				// page is chosen.
				IUndoRedoStackService undoStackService = (IUndoRedoStackService)SingletonRepository.ServiceManager.GetServiceOfType(typeof(IUndoRedoStackService));
				undoStackService.InitNewDocument(this.m_Doc);	
				this.m_Doc.NewInkObj();
				Page page;
				// An empty document, or an index at or past the page count, shows an error message
				// and throws ArgumentNullException, with m_Doc already set to the new document.
				if (this.m_Doc.Pages.Count > 0 && pPageIndex < this.m_Doc.Pages.Count)
				{
					page = this.m_Doc.Pages[pPageIndex < 0 ? 0 : pPageIndex];
					if (page != null) {
						this.CurrentUndoRedoStack = page.UndoRedoStack;
						
						page.Document = this.m_Doc;
					}
					this.m_PausedAudioObjects = new Dictionary<IView, ObjectWithProperties[]>();
				}
				else
				{
					EldeVel.Utility.MessageBox.ShowOKError("No page!");
					throw new ArgumentNullException();
				}

				if (page != null) {
					// Only the active view switches to the chosen page; other views keep theirs.
					this.ActiveView.Page = page;
				}
			}
		}

		/// <summary>
		/// Change zoom level for current page using zoom factor as argument
		/// </summary>
		public void SetZoom(int pZoomK) {
			// int.MaxValue selects Fit Width and int.MinValue selects Entire Page. Each is applied
			// only when the view is not already in that mode, and any other value is a percentage.
			// The listeners receive the raw pZoomK, including these two values.
			bool fireEvent = false;
			
			// Zoom: Fit Width (in front because of potential -inf values)
			if (pZoomK == int.MaxValue && !this.ActiveView.IsFitWidth())
			{
				// Fit Width re-enables scrolling after setting the zoom, while Entire Page below
				// leaves scrolling disabled.
				this.ActiveView.DisableScroll();
				this.ActiveView.Zoom = Single.MaxValue;
				this.ActiveView.EnableScroll();
				this.ActiveView.ViewToCentralParent();

				fireEvent = true;
			}
			// Zoom: Entire Page (in front because of potential -inf values)
			else if (pZoomK == int.MinValue && !this.ActiveView.IsEntirePage())
			{
				this.ActiveView.DisableScroll();
				this.ActiveView.Zoom = Single.MinValue;
				this.ActiveView.ViewToCentralParent();

				fireEvent = true;
			}
			// Zoom: Specific float value
			else if(pZoomK != int.MinValue && pZoomK != int.MaxValue)
			{
				// Example: 125 becomes 1.25. The centre of the visible rectangle is captured first
				// and scrolled back to after the zoom, so the view zooms around its middle.
				float zoomF = (float)pZoomK / 100;

				// Get the current center of the view
				RectangleF rect = this.ActiveView.GetViewRectangle();
				PointF point1 = rect.Location;
				PointF viewCenter = new PointF(point1.X + rect.Width/2F, rect.Location.Y + rect.Height/2F);

				// Set the new zoom (without scrolling as it is set the way we want)
				this.ActiveView.DisableScroll();
				this.ActiveView.Zoom = zoomF;
				
				// Rebuild dependend variables, enable scroll bar visibility
				this.ActiveView.ViewToCentralParent();
				this.ActiveView.EnableScroll();
				
				// Center again (has to be done after rebuilding of variables)
				this.ActiveView.ScrollViewToPoint(viewCenter);

				fireEvent = true;
			}
			// Fire zoom event when zoom has changed
			if(fireEvent)
			{
				this.FireZoomChanged(pZoomK);
			}
		}
		/// <summary>
		/// Stops all presentation objects that are currently playing
		/// </summary>
		public void StopCurPageMedia() {
			this.StopCurPageMedia(null);
		}
		/// <summary>
		/// Stops all presentation objects that are currently playing
		/// </summary>
		public void StopCurPageMedia(object reason) {
			// Each non-null reason is recorded once. Page media and animation are stopped for every
			// visible view even if media were already paused by another reason; the paused audio
			// is recorded only while no other reason holds the pause.
			bool alreadyPaused = this.m_PauseCounter.Count > 0;
			if(reason!=null && !this.m_PauseCounter.Contains(reason))
				this.m_PauseCounter.Add(reason);
			if (this.m_AvailableViews != null) {
				foreach (IView view in this.m_AvailableViews) {
					if (view.Visible) {
						view.Page.PlayPageMedia(false);
						if (!alreadyPaused) {
							this.PauseAudioPlayback(view);
						}
						view.AnimationTimer.PauseAnimation();
					}
				}
			}
		}
        /// <summary>
        /// Call undo to cancel an already executed <see cref="ICommand" />
        /// </summary>
		public virtual void Undo() {
			if (this.CurrentUndoRedoStack.CanUndo()) {
				this.ActiveView.ClearSelection();
				this.CurrentUndoRedoStack.Undo();
			}
		}
		/// <summary>
        /// Call to update Zoom menu after current Zoom option has changed
        /// </summary>
		public void UpdateZoomMenu() {
			// int.MaxValue is never a valid page index, so GetPage returns null and the menu is
			// computed for the current page.
			this.UpdateZoomMenu(int.MaxValue);
		}
		/// <summary>
        /// Call to update Zoom menu after current Zoom option has changed
        /// </summary>
		public void UpdateZoomMenu(int pPageIndex) {
			// All four fixed zoom commands are disabled and unchecked, then re-enabled by the
			// page's frame right edge. 2800 enables none; 2300 and 2550 enable ViewZoom200; 1800
			// and 2050 add ViewZoom150; 1300 and 1550 add ViewZoom125; any other width enables all
			// four.
			IGuiCommandManager interactionHandler = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
			if (this != null) {
				int curPageWidth;
				Page pagePointer = this.GetPage(pPageIndex);
				if (pagePointer == null) {
					pagePointer = this.GetCurrentPage();
				}
				if (pagePointer != null) {
					curPageWidth = (int)pagePointer.Frame.Point2.X;

					// check which zoom command is currently checked
					GuiCommandType checkedZoom = interactionHandler.GetSelectedZoomCommand();

					// disable all commands and check each zoom command to uncheck it
					interactionHandler.EnableCommand(GuiCommandType.ViewZoom200, false);
					interactionHandler.EnableCommand(GuiCommandType.ViewZoom150, false);
					interactionHandler.EnableCommand(GuiCommandType.ViewZoom125, false);
					interactionHandler.EnableCommand(GuiCommandType.ViewZoom100, false);
					interactionHandler.CheckCommand(GuiCommandType.ViewZoom200, false);
					interactionHandler.CheckCommand(GuiCommandType.ViewZoom150, false);
					interactionHandler.CheckCommand(GuiCommandType.ViewZoom125, false);
					interactionHandler.CheckCommand(GuiCommandType.ViewZoom100, false);

					switch (curPageWidth) {
					case 800 + 2000:
						// For each width, a previously checked command that this width leaves
						// disabled is reset to NoFurtherSpecifiedCommandType, so the final step
						// neither re-checks it nor picks a replacement.
						if (checkedZoom == GuiCommandType.ViewZoom200 || checkedZoom == GuiCommandType.ViewZoom150 || checkedZoom == GuiCommandType.ViewZoom125 || checkedZoom == GuiCommandType.ViewZoom100) {
							checkedZoom = GuiCommandType.NoFurtherSpecifiedCommandType;
						}
						break;
					case (300 + 2000):
					case (550 + 2000):
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom200, true);
						if (checkedZoom == GuiCommandType.ViewZoom150 || checkedZoom == GuiCommandType.ViewZoom125 || checkedZoom == GuiCommandType.ViewZoom100) {
							checkedZoom = GuiCommandType.NoFurtherSpecifiedCommandType;
						}
						break;
					case (-200 + 2000):
					case (50 + 2000):
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom200, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom150, true);
						if (checkedZoom == GuiCommandType.ViewZoom125 || checkedZoom == GuiCommandType.ViewZoom100) {
							checkedZoom = GuiCommandType.NoFurtherSpecifiedCommandType;
						}
						break;
					case (-700 + 2000):
					case (-450 + 2000):
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom200, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom150, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom125, true);
						if (checkedZoom == GuiCommandType.ViewZoom100) {
							checkedZoom = GuiCommandType.NoFurtherSpecifiedCommandType;
						}
						break;
					default:
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom200, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom150, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom125, true);
						interactionHandler.EnableCommand(GuiCommandType.ViewZoom100, true);
						break;
					}

					//if checked zoom is disabled or not selected anymore, check first available zoom command
					if (checkedZoom != GuiCommandType.NoFurtherSpecifiedCommandType && (!interactionHandler.IsCommandEnabled(checkedZoom))) {
						interactionHandler.SelectFirstAvailableZoomCommand(checkedZoom);
					}
					else if (checkedZoom != GuiCommandType.NoFurtherSpecifiedCommandType && !interactionHandler.IsCommandChecked(checkedZoom)) {
						interactionHandler.CheckCommand(checkedZoom, true);
					}
				}
			}
		}

        /// <summary>
        /// Unpin all views so they will not use same controller if current view was changed
        /// </summary>
		public void UnPinnAllViews() {
			// Only the views passed to the constructor are unpinned.
			foreach (IView view in this.m_Views) {
                view.IsPinned = false;
            }
		}

		/// <summary>
		/// Call to update only a specified region of a drawing inside
		/// the current view
		/// </summary>
		public virtual void UpdateViewForCommand(ICommand pCommand) {
			// A null command repaints nothing.
			if (pCommand == null) {
				return;
			}
			// get the regions on which the command needs to be executed
			// and draw the objects into those regions
			List<RectangleF> changedRegions = pCommand.GetChangedRegions();

			if (changedRegions.Count > 0) {
				// construct a rectangle around the drawn objects
				Region repaintRegion = new Region(Rectangle.Empty);
				foreach (RectangleF rect in changedRegions) {
					// Each changed world rectangle is converted to view coordinates, grown by 16
					// pixels on every side and rounded outward. Example: view corners (100.4,
					// 50.6) and (200.2, 80.1) become x 84, y 34, width 132, height 62.
					PointF location = this.ActiveView.WorldPointToViewPoint(new PointF(rect.Left, rect.Top));
					location.X -= 16;
					location.Y -= 16;

					PointF end = this.ActiveView.WorldPointToViewPoint(new PointF(rect.Right, rect.Bottom));
					end.X += 16;
					end.Y += 16;
					Rectangle repaintRect = new Rectangle((int)Math.Floor(location.X), (int)Math.Floor(location.Y), (int)Math.Ceiling(end.X-location.X), (int)Math.Ceiling(end.Y-location.Y));
					repaintRegion.Union(repaintRect);
				}
				this.ActiveView.UpdateView(repaintRegion);
				repaintRegion.Dispose();
			} else {
				// A command that reports no regions triggers a full repaint.
				this.ActiveView.UpdateView();
			}
			
		}
		/// <summary>
		/// Change zoom level for current page to larger
		/// </summary>
		public void ZoomIn() {
			// Picks the first step above the current zoom. If that step exceeds the page's
			// maximum, the zoom stays unchanged rather than stopping at the maximum. Example: at
			// 100 percent on a page capped at 125, 125 is applied; at 125, the next step 150 is
			// over the cap and nothing happens.
			for (int i = 0; i < this.m_ZoomKoeff.Length; i++) {
				if (this.m_ZoomKoeff[i] > this.ActiveView.Zoom * 100) {
					if (this.m_ZoomKoeff[i] > this.GetMaxZoom(this.GetCurrentPageIndex())) {
						break;
					}
					this.SetZoom(this.m_ZoomKoeff[i]);
					break;
				}
			}
		}
		/// <summary>
		/// Change zoom level for current page to smaller
		/// </summary>
		public void ZoomOut() {
			// Picks the largest step below the current zoom; at or below 50 nothing is found and
			// the zoom stays unchanged. Example: at 110 percent the result is 100.
			for (int i = this.m_ZoomKoeff.Length - 1; i >= 0; i--) {
				if (this.m_ZoomKoeff[i] < this.ActiveView.Zoom * 100) {
					this.SetZoom(this.m_ZoomKoeff[i]);
					break;
				}
			}
		}
		
		/// <summary>
		/// Returns the page specified by page number
		/// </summary>
		public Page GetPage(int pPageIndex) {
			Page page = null;
			// Out-of-range indices, including the int.MaxValue passed by UpdateZoomMenu, and a
			// missing document all give null.
			if (this.m_Doc != null && pPageIndex >= 0 && pPageIndex < this.m_Doc.Pages.Count) {
				page = this.m_Doc.Pages[pPageIndex];
			}
			return page;
		}
        #region private methods

		/// <summary>
		/// Send notification about a model change through the event
		/// </summary>
		private void InvokeModelChanged(ModelChangedEventArgs pEventArgs) {	
			// The null check skips raising the event when nothing has subscribed.
			if (this.ModelChanged != null) {
				this.ModelChanged.Invoke(this, pEventArgs);
			}
		}
		
		/// <summary>
		/// Send notification about a page index change through the event
		/// </summary>
		private void InvokePageIndexChanged(PageIndexChangedEventArgs pEventArgs) {	
			if (this.PageIndexChanged != null) {
				this.PageIndexChanged.Invoke(this, pEventArgs);
			}
		}

		/// <summary>
		/// Reports whether DisablePenSmooth.txt existed next to the executable when the controller
		/// was constructed; the file is not checked again later.
		/// </summary>
		public bool GetInkDisableFileExistVal()
		{
			return m_InkDisableFileExist;
		}

		/// <summary>
		/// Checks all <see cref="ObjectWithProperties"/> contained in <see cref="m_PlayingAudioObjects"/> for the state "stopped".
		/// If this state is found, the <see cref="ObjectWithProperties.AudioDevice"/> is closed, the key is removed from <see cref="m_PlayingAudioObjects"/>
		/// and an invalidate for all views will be triggered ("playing"-rectangle suppressed upon painting)
		/// </summary>
		private void OnTimerCheckAudioPlayingTick(object pSender, EventArgs pEventArgs) {

			List<ObjectWithProperties> objectsToRemove = new List<ObjectWithProperties>();
			
			// if no objects are playing anymore, suppress displaying the play button for the currentPage
			// so that the last play button will dissapear
			if (this.m_PlayingAudioObjects.Count == 0) {
				this.InvalidateView(this.ActiveView);
				this.m_TimerCheckAudioPlaying.Stop();
				return;
			}

			ObjectWithProperties sourceObject, parentObject;
			foreach (ObjectWithProperties owp in this.m_PlayingAudioObjects) {
				// Stopped objects have their audio device closed. Stopped, paused and "no file"
				// objects are all dropped from the watch list, and a matching object on the active
				// page whose link shows PlayAudioPaused is set back to PlayAudio. Any other status
				// stays watched.
				if (owp.AudioDeviceStatus == "stopped") {
					owp.CloseAudioDevice(false);
					objectsToRemove.Add(owp);

					// if sound is no longer playing, don't draw paused triangle
					sourceObject = this.ActiveView.Page.FindObject(owp.ID);
					if (sourceObject != null && sourceObject.Link.LinkType == LinkType.PlayAudioPaused) {
						sourceObject.Link.LinkType = LinkType.PlayAudio;
					}

				} else if (owp.AudioDeviceStatus == "no file" || owp.AudioDeviceStatus == "paused") {
					objectsToRemove.Add(owp);
					parentObject = this.ActiveView.Page.FindObject(owp.ID);
					if (parentObject != null && parentObject.Link.LinkType == LinkType.PlayAudioPaused)
					{
						parentObject.Link.LinkType = LinkType.PlayAudio;
					}
				
				}
			}
			
			// Removal waits until after the loop because the ArrayList cannot change while it is
			// being enumerated. It is skipped while the current page has temporary objects, so
			// those entries are checked again on the next tick.
			if ((this.m_PlayingAudioObjects.Count != 0) && (objectsToRemove.Count != 0) && !GetCurrentPage().HasTemporaryObjects) {
				foreach (ObjectWithProperties owp in objectsToRemove) {
					if (this.m_PlayingAudioObjects.Contains(owp)) {
						this.m_PlayingAudioObjects.Remove(owp);
					}
				}

				// Invalidate all views after playing-state has been updated
				foreach (var view in this.m_AvailableViews)
				{
					if (view.Visible)
					{
						this.UpdateView(view);
					}
				}
			}
		}

		/// <summary>
		/// Overridable hooks that let derived controllers change how a view is invalidated or
		/// updated; the tick handler and ResumeAudioPlayback go through them.
		/// </summary>
		protected virtual void InvalidateView(IView pView)
		{
			pView.Invalidate();
		}

		public virtual void UpdateView(IView pView)
		{
			pView.UpdateView();
		}

		/// <summary>
		/// During drag and drop, a move effect shows the SizeAll cursor instead of the default drag
		/// cursors, and any other effect shows the default cursor.
		/// </summary>
		private void OnPresenterGiveFeedback(object pSender, GiveFeedbackEventArgs pEventArgs) {
			if ((pEventArgs.Effect & DragDropEffects.Move) == DragDropEffects.Move) {
				pEventArgs.UseDefaultCursors = false;
				Cursor.Current = Cursors.SizeAll;
			} else {
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Called when an operation from the undo/redo stack is performed, triggers a
		/// model changed event and updates the view
		/// </summary>
		private void CurrentUndoRedoStack_PageUpdated(object pSender, EventArgs pEventArgs) {
			// Every PageUpdated from the current stack notifies listeners with a null command and
			// repaints the active view without region optimisation.
			this.FireModelChanged(null);
			this.ActiveView.UpdateViewNoOptimize();
		}
        #endregion
			
		/// <summary>
		/// Adds the current page's last object to the pen's pending group; an empty page adds
		/// nothing, and an unregistered pen is ignored by AddToAutoGroup.
		/// </summary>
		public void AddLastObjectOfPageToAutoGroup(UInt32 penId)
		{
			Page p = this.GetCurrentPage();
			if (p.Count > 0)
			{
				this.AddToAutoGroup(p[p.Count - 1], penId);
			}
		}
		/// <summary>
		/// The <see cref="IUndoRedoStack"/> of the current presenter's page
		/// </summary>
		private IUndoRedoStack m_CurrentUndoRedoStack;
	}
}
