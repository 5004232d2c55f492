/*
 * Turns mouse, double-click and drag-and-drop input from one or more views into editing commands
 * on the current page, and offers public operations (create, delete, arrow-step moves, select all,
 * clear page) built the same way. Each operation gets an ICommand from GetCommand, stores it in
 * m_CurCommand, checks IsCanceled and CanExecute, executes it, records it on the undo stack when
 * it was not canceled, refreshes the view and tells listeners through FireModelChanged. Mouse
 * input is a three-step gesture: OnMouseDown records the press point, the button and what was hit
 * (marker, icon, figure or empty space) and picks a command; OnMouseMove draws outlines or rubber
 * bands or starts a drag; OnMouseUP executes the command and clears the gesture flags. The
 * drag-and-drop handlers reuse m_CurCommand and the press point from that gesture, with
 * DragEnter_list choosing between move and clone. A one-second timer polls objects whose audio may
 * be playing.
 */
namespace EldeVel.Controller
{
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
	using EldeVel.Utility;

	public abstract partial class BaseController : IMouseListener, IDragDropListener, IController, IDisposable
	{
        /// <summary>
        /// Distance, in the same units as the x and y given to the mouse handlers, that the pointer
        /// must travel before a pending right-button press becomes a drag, and below which a
        /// zoom-mode or select-mode right release still counts as a click. For example, a release
        /// 15 units from the press is a click; 20 units is not.
        /// </summary>
        const int m_nNoiseMove = 20;
        /// <summary>
        /// Step used by the four MoveXSelection methods: each passes plus or minus 10 on one axis
        /// as the second coordinate pair of the move command.
        /// </summary>
        const int m_nArrowMove = 10;
        /// <summary>
        /// Every view given to the constructor; DragDrop_list searches it for the view showing the
        /// source page so the dragged originals can be deleted there.
        /// </summary>
        protected List<IView> availableViews = new List<IView>();		
		protected ShowOrHideWaterAllMarks hideWMdelegate;
		/// <summary>
		/// Cleared by a press on an icon or by a marker drag that outlines a change; OnDoubleClick
		/// then swallows one double-click and sets it back, and every fully handled release sets it
		/// to true again.
		/// </summary>
		private bool m_bAllowDoubleClick = true;
		private Dictionary<IView, ObjectWithProperties[]> m_pausedAudioObjects = new Dictionary<IView, ObjectWithProperties[]>();
		/// <summary>
		/// Cursor shown while creating or zooming and while hovering in any mode other than Select;
		/// it starts as Arrow.
		/// </summary>
		private MouseCursor m_CreationCursor;
		private readonly INavigationPane m_NavigationPane;
		/// <summary>
		/// Current tool mode; every mouse handler branches on it. It starts as Select, and a
		/// right-button creation drag with a one-shot tool switches it back to Select.
		/// </summary>
		private PresenterMode m_Mode;
		/// <summary>
		/// Factory passed to GetCommand as the CreateChild argument when a press starts in Edit or
		/// Layout mode.
		/// </summary>
		private CreationFactory m_Factory;
		/// <summary>
		/// Command in progress, shared by all handlers: a press or DragEnter_list sets it, mouse
		/// moves and DragOver_list outline it, a release or DragDrop_list executes it. The public
		/// operations also overwrite it, so calling one during a gesture replaces the pending
		/// command.
		/// </summary>
		private ICommand m_CurCommand;
		/// <summary>
		/// View that runs icon links on release; set to the first active view in the constructor
		/// when any view exists.
		/// </summary>
		private IView m_linkExecutor;
		/// <summary>
		/// Press position in world coordinates; outlines, execution, noise checks and
		/// Shift-constrained drops are all measured from it.
		/// </summary>
		private float m_StartX;
		private float m_StartY;
		/// <summary>
		/// Each flag is set on press and cleared on release or when a drag starts; while one is
		/// set, a press of the other button is ignored and that button's release returns early.
		/// </summary>
		private bool m_mouseLButtonDown;
		private bool m_mouseRButtonDown;
		/// <summary>
		/// Forms told about tool changes, page index changes and drops from another presenter, in
		/// the order they were added.
		/// </summary>
		private readonly List<IForm> m_modelChangedListeners;
		/// <summary>
		/// True when a Select-mode press hit a figure; on a left release without a drag it makes
		/// the release toggle the figure in the selection or reveal its face.
		/// </summary>
		private bool m_mousePressedOnFigure;
		/// <summary>
		/// True while a rubber-band selection started on empty space is in progress; moves update
		/// it and the release finishes it.
		/// </summary>
		private bool m_BeginSelectFigures;
		/// <summary>
		/// True when a Select-mode press hit a resize, rotate or line-end marker and m_CurCommand
		/// holds the matching command.
		/// </summary>
		private bool m_mousePressedOnMarker;
		/// <summary>
		/// Set when a press on a figure may turn into a drag; left-button movement starts the drag
		/// at once, right-button movement only after m_nNoiseMove.
		/// </summary>
		private bool m_wantDragDrop;
		/// <summary>
		/// Marker hit by the last marker press; reset to None once the marker gesture ends on
		/// release.
		/// </summary>
		private MarkerType m_pressedMarker;
		/// <summary>
		/// Objects whose audio may be playing; timerCheckAudioPlaying_Tick polls and prunes this
		/// list.
		/// </summary>
		private readonly ArrayList m_playingAudioObjects = new ArrayList();
		/// <summary>
		/// Audio poll timer; the constructor sets it up stopped.
		/// </summary>
		private readonly Timer m_timerCheckAudioPlaying = new Timer();
        /// <summary>
        /// Figure under the pointer, looked up again at the start of each press and release; a move
        /// clears it first, so after a move it reflects only that move's own lookups.
        /// </summary>
        private ObjectWithProperties mousePressedObj;


		/// <summary>
		/// Wires every view to this controller, gives each view its own Selection, sets Select
		/// mode, an empty undo stack, seven zoom steps and a stopped audio timer, and finally
		/// installs a new one-page document. SetDocument runs last, after the views, selections and
		/// undo stack already exist.
		/// </summary>
		protected BaseController(INavigationPane pNavigationPane, params IView[] pViews)
		{
			this.m_NavigationPane = pNavigationPane;
			this.m_Doc = null;
			this.m_Views = pViews;
			foreach (IView view in this.m_Views)
			{
				// get the first view and set the active page
				if (this.ActiveView == null)
					this.ActiveView = view;
				// set the mouse handler
				view.AddMouseListener(this);
				view.AddDragDropListener(this);
				view.MouseCursor = MouseCursor.Arrow;
				// Lets Presenter_GiveFeedback replace the cursor during move drags over this view.
				view.GetControl().GiveFeedback += new GiveFeedbackEventHandler(this.Presenter_GiveFeedback);
                availableViews.Add(view);
			}

			this.m_Mode = PresenterMode.Select;

			// set the undo manager
			this.m_CurrentUndoRedoStack = new UndoRedoStack();

			this.m_StartX = 0;
			this.m_StartY = 0;
			this.m_mouseLButtonDown = false;
			this.m_mouseRButtonDown = false;
			this.m_mousePressedOnFigure = false;
			this.m_BeginSelectFigures = false;
			this.m_wantDragDrop = false;
			this.m_CurCommand = null;
			this.m_modelChangedListeners = new List<IForm>();

			Selection selection;

			// A second pass gives each view its own Selection; all of them raise SelectionChanged
			// into the same handler, which installs whichever selection changed into the active
			// view's engine.
			foreach (IView view in this.m_Views)
			{
				selection = new Selection();
                // set the selection notification
                selection.SelectionChanged += new EventHandler(this.m_Selection_SelectionChanged);

				view.Engine.SetSelection(selection);
			}

			m_pressedMarker = MarkerType.None;
			m_mousePressedOnMarker = false;
			m_CreationCursor = MouseCursor.Arrow;

			if (this.m_Views.Count > 0)
			{
				this.m_linkExecutor = this.ActiveView;
			}

			// Zoom percentages used for stepped zooming; index 6, 300, is also the ceiling checked
			// by the zoom-in release path.
			this.m_ZoomKoeff = new int[7];
			this.m_ZoomKoeff[0] = 50;
			this.m_ZoomKoeff[1] = 75;
			this.m_ZoomKoeff[2] = 100;
			this.m_ZoomKoeff[3] = 125;
			this.m_ZoomKoeff[4] = 150;
			this.m_ZoomKoeff[5] = 200;
			this.m_ZoomKoeff[6] = 300;

			// Interval is in milliseconds, so the status check runs once a second; the timer is
			// not started here.
			this.m_timerCheckAudioPlaying.Interval = 1000;
			this.m_timerCheckAudioPlaying.Tick += new EventHandler(this.timerCheckAudioPlaying_Tick);
			this.m_timerCheckAudioPlaying.Stop();

			// The controller always starts with a document holding one page with an empty filename
			// and caption, set as page index 0.
			Document document = new Document();
			document.Filename = "";
			Page page = new Page();
			page.Caption = "";
			page.Document = document;
			document.Pages.Add(page);
			this.SetDocument(document, 0);
		}

        /// <summary>
        /// Notification changes in seletions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_Selection_SelectionChanged(object sender, EventArgs e)
        {
            // The sender becomes the active view's selection even if it was created for another
            // view, then listeners are told; the view is repainted whether or not the sender was a
            // Selection.
            Selection selection = sender as Selection;
            if (selection != null)
            {
                this.ActiveView.Engine.SetSelection(selection);
                this.FireSelectionChanged(selection);
            }
            this.ActiveView.Invalidate();
        }

		/// <summary>
		/// Sets pImage as the active page's background through an undoable page command. Passing
		/// this as arg makes GetCommand return a ModifyPageCommand, which is built on the current
		/// page while its values come from pPage's frame.
		/// </summary>
		public void SetCurrentBackGroundImageForPage(Image pImage, Page pPage)
		{
			ICommand command = this.GetCommand
				(
					CommandType.SetBackGroundImage,
					CommandStyle.Sizable,
					this.Selection,
					this,
					this.ActiveView,
					this.ActiveView.Engine
				);

			// The old image is kept because the new one is assigned directly before execution and
			// must be put back if the command cancels itself during Execute.
			Image tmp = this.ActiveView.Page.BackgroundImage;
			this.ActiveView.Page.BackgroundImage = pImage;
			// The command receives pPage's second frame corner and the page back color as its four
			// values, in the order y, color, x, 0.
			float x = pPage.Frame.Point2.X;
			float y = pPage.Frame.Point2.Y;

			if (command.IsCanceled() == false)
			{
				int argb = this.ActiveView.Page.BackColor.ToArgb();
				if (command.CanExecute(y, argb, x, 0) == true)
				{
                    command.Execute(y, argb, x, 0);
					if (command.IsCanceled() == false)
					{
						// Only an undoable execution reaches the undo stack and the model
						// listeners; the view is updated for the command in every executed case.
						if (command.CanUndo() == true)
						{
							this.m_CurrentUndoRedoStack.AddCommand(command);
							this.FireModelChanged(command);
						}
					}
					else
					{
						this.ActiveView.Page.BackgroundImage = tmp;
						this.ActiveView.UpdateView();
					}

					this.UpdateViewForCommand(command);
				}
			}
		}

		public void CreateImage(BGPageSource pSource, PointF pfPosition, int nWidth, int nHeight, float fScale)
		{
			// The factory gets the source, position and unscaled size; the scale is applied to it
			// separately.
			BitmapImageCreationFactory factory = new BitmapImageCreationFactory(pSource, pfPosition, nWidth, nHeight);
			factory.SetScale(fScale);

			// The rectangle is centred on pfPosition with the scaled size; for example position
			// (400, 300), size 200 x 100 at scale 0.5 gives (350, 275) to (450, 325). The casts
			// truncate toward zero.
			int iImageX1 = (int)(pfPosition.X - nWidth * fScale / 2);
			int iImageX2 = (int)(pfPosition.X + nWidth * fScale / 2);
			int iImageY1 = (int)(pfPosition.Y - nHeight * fScale / 2);
			int iImageY2 = (int)(pfPosition.Y + nHeight * fScale / 2);

			this.CreateImmediately(iImageX1, iImageY1, iImageX2, iImageY2, factory);
		}


		/// <summary>
		/// Immediately create building blocks
		/// </summary>
		/// <param name="x1">first x</param>
		/// <param name="y1">first y</param>
		/// <param name="x2">second x</param>
		/// <param name="y2">second y</param>
		/// <param name="factory">creation factory</param>
		public void CreateImmediately(float x1, float y1, float x2, float y2, CreationFactory factory)
		{
			// GetCommand chooses the concrete creation command from the factory's instance type;
			// the result is used without a null check, so the factory must be a CreationFactory.
			this.m_CurCommand = this.GetCommand
				(
				CommandType.CreateImmediately,
				CommandStyle.Sizable,
				factory,
				this,
				this.ActiveView,
				this.ActiveView.Engine
				);

			if (this.m_CurCommand.IsCanceled() != true && this.m_CurCommand.CanExecute(x1, y1, x2, y2) == true)
			{
				this.m_CurCommand.Execute(x1, y1, x2, y2);
				if (m_CurCommand.IsCanceled() != true)
				{
					// If updating the view throws, the command is undone and the view updated
					// again before the exception is rethrown, so nothing reaches the undo stack or
					// the listeners.
					try
					{
						UpdateViewForCommand(m_CurCommand);
					}
					catch(System.Exception ex)
					{
						ExceptionHandler.Instance.HandleException("TODO: change message here", ex);
						this.m_CurCommand.Undo(this.ActiveView);
						this.UpdateViewForCommand(this.m_CurCommand);
						throw;
					}

					// After success the selection is cleared so it holds none of the previous
					// objects, then listeners hear of the change.
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.Selection.Clear();
					this.FireModelChanged(this.m_CurCommand);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}

        /// <summary>
        /// Runs a command built by the caller against this controller's selection. The parameters
        /// arrive as x1, x2, y1, y2 but are passed to CanExecute and Execute as x1, y1, x2, y2.
        /// </summary>
        public void ModifySelection(ICommand command, float x1, float x2, float y1, float y2, bool clearSelection)
        {
            m_CurCommand = command;
            this.ApplyModifySelectionCommand(x1, x2, y1, y2, clearSelection, this.Selection);
        }


        /// <summary>
        /// Builds the command from type, arg and the given selection, which need not be
        /// this.Selection; OnMouseUP uses it with a private one-object selection to flip an icon's
        /// shade. Coordinates are reordered as in the other overload.
        /// </summary>
        public void ModifySelection(CommandType type, object arg, float x1, float x2, float y1, float y2, bool clearSelection, Selection selection)
        {
            this.m_CurCommand = this.GetCommand
                (
                type,
                CommandStyle.Sizable,
                selection,
                arg,
                this.ActiveView,
                this.ActiveView.Engine
                );
            this.ApplyModifySelectionCommand(x1, x2, y1, y2, clearSelection, selection);
        }

        /// <summary>
        /// Shared tail of both overloads; m_CurCommand must be non-null, because GetCommand returns
        /// null for argument combinations it cannot build. Only a non-canceled, undoable command is
        /// recorded, optionally clears the selection and notifies listeners; a canceled one gets a
        /// full view update, and in both cases the view is then updated for the command.
        /// </summary>
        private void ApplyModifySelectionCommand(float x1, float x2, float y1, float y2, bool clearSelection, Selection selection)
        {
            if (this.m_CurCommand.IsCanceled() != true && this.m_CurCommand.CanExecute(x1, y1, x2, y2) == true)
            {
                this.m_CurCommand.Execute(x1, y1, x2, y2);
                if (this.m_CurCommand.IsCanceled() != true)
                {
                    if (this.m_CurCommand.CanUndo())
                    {
                        this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
                        if (clearSelection)
                        {
                            selection.Clear();
                        }
                        this.FireModelChanged(this.m_CurCommand);
                    }
                }
                else
                {
                    this.ActiveView.UpdateView();
                }

                this.UpdateViewForCommand(this.m_CurCommand);
            }
        }


		/// <summary>
		/// Delete current selection
		/// </summary>
		public void DeleteSelection()
		{
			// For DeleteSelection, GetCommand takes the selection as o and casts arg to Page, so
			// the current page is passed here.
			this.m_CurCommand = this.GetCommand
												(
													CommandType.DeleteSelection,
													CommandStyle.Sizable,
													this.Selection,
													this.GetCurrentPage(),
													this.ActiveView,
													this.ActiveView.Engine
												);

			// Deletion needs no coordinates, so zeros are passed.
			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(0, 0, 0, 0) == true))
			{
				this.m_CurCommand.Execute(0, 0, 0, 0);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.Selection.Clear();
					this.UpdateViewForCommand(this.m_CurCommand);
					// A buttonless move at the last press point refreshes the hover cursor,
					// because the figure that was under it may be gone; buttonless moves are never
					// skipped by OnMouseMove's unchanged-position check.
					this.OnMouseMove(m_StartX, m_StartY, MouseButtons.None, false, false, false, this.ActiveView);
					this.FireModelChanged(this.m_CurCommand);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}

		/// <summary>
		/// Delete selection from specified page
		/// </summary>
		/// <param name="pPage">page on which the selection is located</param>
		/// <param name="pSelection">selection to be deleted</param>
		/// <param name="view">view showing the page</param>
        public void DeleteSelection(Page pPage, Selection pSelection, IView view)
        {
            // Used by DragDrop_list to remove dragged originals from their source page. The
            // command goes on that page's own stack, not m_CurrentUndoRedoStack, and m_CurCommand
            // is left untouched.
            ICommand pCommand = this.GetCommand
                                                (
                                                    CommandType.DeleteSelection,
                                                    CommandStyle.Sizable,
                                                    pSelection,
                                                    pPage,
                                                    view,
                                                    view.Engine
                                                );

            if ((pCommand.IsCanceled() != true) && (pCommand.CanExecute(0, 0, 0, 0) == true))
            {
                pCommand.Execute(0, 0, 0, 0);   
                if (pCommand.IsCanceled() != true)
                {
                    pPage.Stack.AddCommand(pCommand);                       
                    this.FireModelChanged(pCommand);
                    // ActiveView is switched to the given view only while the selection is cleared
                    // and announced, so FireSelectionChanged runs with that view active; the
                    // previous view is restored afterwards.
                    IView pOldView = this.ActiveView;
                    if (this.ActiveView != view)
                    {
                        this.ActiveView = view;
                    }

                    pSelection.Clear();
                    pSelection.BindPoint = new PointF(0, 0);
                    this.FireSelectionChanged(pSelection);

                    this.ActiveView = pOldView;
                }
            }
        }

		/// <summary>
		/// Move up selection
		/// </summary>
		public void MoveUpSelection()
		{
			// The move command gets -1, -1 as its first pair and the offset (0, -m_nArrowMove),
			// that is (0, -10), as its second.
			this.m_CurCommand = this.GetCommand
												(
													CommandType.MoveSelection,
													CommandStyle.Sizable,
													this.Selection,
													null,
													this.ActiveView,
													this.ActiveView.Engine
												);

			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(-1, -1, 0, -m_nArrowMove) == true))
			{
				this.m_CurCommand.Execute(-1, -1, 0, -m_nArrowMove);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					// After a successful step the move is recorded, the view updated, listeners
					// notified, and the selection announced again because its objects have new
					// positions.
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.UpdateViewForCommand(this.m_CurCommand);
					this.FireModelChanged(this.m_CurCommand);
					this.FireSelectionChanged(this.Selection);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}


		/// <summary>
		/// Move down selection
		/// </summary>
		public void MoveDownSelection()
		{
			// Same sequence as MoveUpSelection with offset (0, 10).
			this.m_CurCommand = this.GetCommand
												(
													CommandType.MoveSelection,
													CommandStyle.Sizable,
													this.Selection,
													null,
													this.ActiveView,
													this.ActiveView.Engine
												);
			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(-1, -1, 0, m_nArrowMove) == true))
			{
				this.m_CurCommand.Execute(-1, -1, 0, m_nArrowMove);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.UpdateViewForCommand(this.m_CurCommand);
					this.FireModelChanged(this.m_CurCommand);
					this.FireSelectionChanged(this.Selection);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}

		/// <summary>
		/// Move left selection
		/// </summary>
		public void MoveLeftSelection()
		{
			// Same sequence as MoveUpSelection with offset (-10, 0).
			this.m_CurCommand = this.GetCommand
												(
													CommandType.MoveSelection,
													CommandStyle.Sizable,
													this.Selection,
													null,
													this.ActiveView,
													this.ActiveView.Engine
												);
			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(-1, -1, -m_nArrowMove, 0) == true))
			{
				this.m_CurCommand.Execute(-1, -1, -m_nArrowMove, 0);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.UpdateViewForCommand(this.m_CurCommand);
					this.FireModelChanged(this.m_CurCommand);
					this.FireSelectionChanged(this.Selection);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}

		/// <summary>
		/// Move right selection
		/// </summary>
		public void MoveRightSelection()
		{
			// Same sequence as MoveUpSelection with offset (10, 0).
			this.m_CurCommand = this.GetCommand
												(
													CommandType.MoveSelection,
													CommandStyle.Sizable,
													this.Selection,
													null,
													this.ActiveView,
													this.ActiveView.Engine
												);
			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(-1, -1, m_nArrowMove, 0) == true))
			{
				this.m_CurCommand.Execute(-1, -1, m_nArrowMove, 0);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.UpdateViewForCommand(this.m_CurCommand);
					this.FireModelChanged(this.m_CurCommand);
					this.FireSelectionChanged(this.Selection);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}

		/// <summary>
		/// Spell check seleсted objects
		/// </summary>
		public void CheckSelectionSpelling()
		{
			// Unlike most operations here, the command is null-checked, and a non-canceled result
			// is recorded without asking CanUndo; the view is updated for the command even if
			// Execute canceled it.
			this.m_CurCommand = this.GetCommand
												(
                                                    CommandType.SpellCheck,
													CommandStyle.Sizable,
													this.Selection,
													null,
													this.ActiveView,
													this.ActiveView.Engine
												);
			if ((this.m_CurCommand != null) && (this.m_CurCommand.IsCanceled() != true))
			{
				if (this.m_CurCommand.CanExecute(0, 0, 0, 0) == true)
				{
					this.m_CurCommand.Execute(0, 0, 0, 0);
					if (this.m_CurCommand.IsCanceled() != true)
					{
						this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
						this.FireModelChanged(this.m_CurCommand);
					}
					this.UpdateViewForCommand(this.m_CurCommand);
				}
			}
		}

		/// <summary>
		/// Runs a command that needs no selection: o is passed as null, so only GetCommand branches
		/// that ignore o yield a command, such as DeleteAllChildren, DisplayAllShade, or
		/// SetBackGroundImage with a controller as arg. Parameters arrive as x1, x2, y1, y2 and are
		/// passed on as x1, y1, x2, y2.
		/// </summary>
		public void ExecuteImmediately(CommandType type, object arg, float x1, float x2, float y1, float y2)
		{
			this.m_CurCommand = this.GetCommand
												(
												type,
												CommandStyle.Sizable,
												null,
												arg,
												this.ActiveView,
												this.ActiveView.Engine
												);

			if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(x1, y1, x2, y2) == true))
			{
				this.m_CurCommand.Execute(x1, y1, x2, y2);
				if (this.m_CurCommand.IsCanceled() != true)
				{
					this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
					this.UpdateViewForCommand(this.m_CurCommand);
					this.FireModelChanged(this.m_CurCommand);
				}
				else
				{
					this.ActiveView.UpdateView();
				}
			}
		}


		/// <summary>
		/// SelectAll all building blocks
		/// </summary>
		public void SelectAll()
		{
			// The clear and refill are bracketed by BeginUpdate and EndUpdate as one batch; locked
			// objects are skipped, so a page holding only locked objects ends with an empty
			// selection.
			if (this.Selection != null)
			{
				this.Selection.BeginUpdate();
				this.Selection.Clear();

				foreach (ObjectWithProperties owp in this.GetCurrentPage())
				{
					if (owp.LockMode == LockMode.Unlocked)
					{
						this.Selection.Add(owp);
					}
				}

				this.Selection.EndUpdate();
			}
		}

		/// <summary>
		/// Clear selection
		/// </summary>
		public void ClearSelection()
		{
			if (this.Selection != null)
			{
				this.Selection.Clear();
			}
		}

		/// <summary>
		/// Delete all objects from the current page
		/// </summary>
		public void ClearCurrentPage()
		{
			// DeleteAllChildren is built for the current page whatever is selected; the selection
			// is cleared before the command is recorded so it keeps no deleted objects.
			ICommand tmp = this.GetCommand(CommandType.DeleteAllChildren, CommandStyle.Sizable, null, null, this.ActiveView, this.ActiveView.Engine);

			if (tmp != null)
			{
				this.m_CurCommand = tmp;

				if ((this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(0, 0, 0, 0) == true))
				{
					this.m_CurCommand.Execute(0, 0, 0, 0);
					if (this.m_CurCommand.IsCanceled() != true)
					{
						this.Selection.Clear();
						this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
						this.UpdateViewForCommand(this.m_CurCommand);
						this.FireModelChanged(this.m_CurCommand);
					}
					else
					{
						this.ActiveView.UpdateView();
					}
				}
			}
		}

		/// <summary>
		/// Handler of MouseDown event
		/// </summary>
		/// <param name="x">x coordinate</param>
		/// <param name="y">y coordinate</param>
		/// <param name="mb">mouse button</param>
		/// <param name="shiftKey">shif key</param>
		/// <param name="altKey">alt key</param>
		/// <param name="ctrlKey">ctrl key</param>
		public void OnMouseDown(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey)
		{
            // The figure under the press is looked up first and the clone flag reset; both happen
            // even when the press is ignored just below.
            mousePressedObj = this.ActiveView.Engine.GetFigureAtPoint(this.ActiveView, x, y, this.GetCurrentPage());
			this.m_isCloning = false;

			// A press of one button while the other is held is ignored, so two-button chords never
			// start a second gesture.
			if (this.m_mouseLButtonDown || this.m_mouseRButtonDown)
			{
				return;
			}

			// get the cursor type
			if (this.m_Mode == PresenterMode.Select)
			{
				// Cursor feedback: icons and markers show a hand, a figure a size-all cursor,
				// empty space an arrow. OnMouseUP later tests for the hand cursor to recognise
				// icon and marker clicks.
				MarkerType mt = this.ActiveView.Engine.IsPointOnMarker(this.ActiveView, x, y);
				switch (mt)
				{
					case MarkerType.None:
					{
                        string name = "";
                        ObjectWithProperties owp = this.ActiveView.Engine.IsPointOnIcon(this.GetCurrentPage(), x, y, ref name);
                        if (owp != null)
                        {
                            this.ActiveView.MouseCursor = MouseCursor.Hand;
                        }
                        else if (mousePressedObj != null)
                        {
							this.ActiveView.MouseCursor = MouseCursor.SizeAll;
						}
						else
						{
							this.ActiveView.MouseCursor = MouseCursor.Arrow;
						}
                        break;
					}
					case MarkerType.Rotator:
					case MarkerType.Stretch_Choose_NW:
					case MarkerType.Video:
					case MarkerType.Move_Choose:
					case MarkerType.Stretch_Choose_SE:
					case MarkerType.Stretch_Choose_SW:
					case MarkerType.Bind_Point:
						{
							this.ActiveView.MouseCursor = MouseCursor.Hand;
							break;
						}
				}
			}

			// process presenter mode 
			if (mb == MouseButtons.Left)
			{
				// The press point is saved for outlines, execution, noise checks and drops.
				this.m_StartX = x;
				this.m_StartY = y;
				this.m_mouseLButtonDown = true;

				// create new building block(s)
				if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
				{
					// A 1 by 1 probe at the press point checks whether creation may start here; if
					// not, a No cursor is shown but the command is kept, and moves and the release
					// test it again with the real extent. A line is outlined at once as a
					// zero-length line.
					this.m_CurCommand = this.GetCommand(CommandType.CreateChild, CommandStyle.Sizable, this.m_Factory, this, this.ActiveView, this.ActiveView.Engine);
					if (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, 1, 1) != true)
					{
						this.ActiveView.MouseCursor = MouseCursor.No;
					}
					else
					{
						if (this.m_CurCommand.GetCommandName() == CommandName.CreateLine)
						{
							this.m_CurCommand.OutlineNewObject(this.ActiveView, this.ActiveView.Engine, this.m_StartX, this.m_StartY, this.m_StartX, this.m_StartY);
						}
					}
				}
                else if (m_Mode == PresenterMode.Select)
                {
                    // In Select mode a marker wins over an icon, an icon over a figure, and a
                    // figure over empty space.
                    string name = "";
                    ObjectWithProperties owp = this.ActiveView.Engine.IsPointOnIcon(this.GetCurrentPage(), x, y, ref name);
                    MarkerType mt = this.ActiveView.Engine.IsPointOnMarker(this.ActiveView, x, y);

                    if (mt != MarkerType.None)
                    {
					    // A left press on a video marker does nothing here; its menu opens on
					    // release.
					    if (mt != MarkerType.Video)
                        {
						    this.m_pressedMarker = mt;
						    // With several objects selected the markers map to group commands: NW
						    // to SizeAllWidthHeight, Move_Choose to RotateAll, SW to SizeAllWidth,
						    // SE to SizeAllHeight. Any other marker leaves m_CurCommand unchanged
						    // and m_mousePressedOnMarker false.
						    if (this.Selection.Count > 1)
						    {
							    if (this.m_pressedMarker == MarkerType.Stretch_Choose_NW)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeAllWidthHeight, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Move_Choose)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.RotateAll, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Stretch_Choose_SW)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeAllWidth, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Stretch_Choose_SE)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeAllHeight, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
						    }
						    else
						    {
							    // With at most one object selected, Bind_Point and Rotator move a
							    // line's end and start, and the stretch and Move_Choose markers
							    // map to the single-object size and rotate commands. GetCommand
							    // returns null for the line commands unless the first selected
							    // object is a Line.
							    if (this.m_pressedMarker == MarkerType.Bind_Point)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.MoveLineEnd, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Rotator)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.MoveLineStart, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Stretch_Choose_NW)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeWidthHeight, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Move_Choose)
							    {
                                    m_CurCommand = this.GetCommand(CommandType.Rotate, CommandStyle.Sizable, Selection, null, ActiveView, ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Stretch_Choose_SW)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeWidth, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
							    else if (this.m_pressedMarker == MarkerType.Stretch_Choose_SE)
							    {
								    this.m_CurCommand = this.GetCommand(CommandType.SizeHeight, CommandStyle.Sizable, this.Selection, null, this.ActiveView, this.ActiveView.Engine);
								    this.m_mousePressedOnMarker = true;
							    }
						    }
                        }
                    }
                    else if (owp != null)
                    {
                        // A press on an icon only blocks the next double-click; the icon's action
                        // runs on release.
                        this.m_bAllowDoubleClick = false;
					}
					else // process figure select or move
					{
                        if (mousePressedObj != null)
                        {
                            m_mousePressedOnFigure = true;
                            if (ctrlKey)
                            {
                                // Ctrl prepares a clone drag when the relevant lock mode is
                                // unlocked: the pressed object's own when nothing is selected,
                                // otherwise the selection's common lock mode. The selection itself
                                // changes during the drag or on release.
                                LockMode lm = this.Selection.Count == 0 ? mousePressedObj.LockMode : this.Selection.CommonLockMode;

                                if (lm == LockMode.Unlocked)
                                {
                                    m_isCloning = true;
                                    m_wantDragDrop = true;
                                }
                            }
                            else
                            {
                                bool allowMove;
                                // Pressing an unselected figure makes it the only selection with
                                // the bind point at the press; pressing a selected one keeps the
                                // whole selection. Movability is judged on whichever set will be
                                // dragged, with a No cursor when it cannot move.
                                if (this.Selection.Contains(mousePressedObj))
                                {
                                    allowMove = Selection.IsAllowMove;
                                }
                                else
                                {
                                    allowMove = mousePressedObj.IsAllowMove;
                                    Selection.BeginUpdate();
                                    Selection.Clear();
                                    Selection.Add(mousePressedObj);
                                    Selection.BindPoint = new PointF(x, y);
                                    Selection.EndUpdate();
                                }
                                if (allowMove)
                                {
                                    m_wantDragDrop = true;
                                }
                                else
                                {
                                    ActiveView.MouseCursor = MouseCursor.No;
                                } 
                            }
                        }
                        else if (!ctrlKey)
                        {
                            // A press on empty space without Ctrl clears the selection and starts
                            // a rubber band in the engine; with Ctrl the press does nothing more.
                            this.Selection.Clear();
                            this.ActiveView.Engine.BeginSelection(this.ActiveView, x, y, this.GetCurrentPage());
                            this.m_BeginSelectFigures = true;
                            this.m_mousePressedOnFigure = false;
                        }
					}
				}
				else if (this.m_Mode == PresenterMode.Layout_Grouped)
				{
                    // Every Layout_Grouped press marks the gesture as cloning, so DragEnter_list
                    // builds a clone command. An unselected, unlocked figure becomes the only
                    // selection; empty space clears it.
                    m_isCloning = true;
					if (mousePressedObj != null)
                    {
                        if (!Selection.Contains(mousePressedObj) && mousePressedObj.LockMode == LockMode.Unlocked)
                        {
                            Selection.BeginUpdate();
                            Selection.Clear();
                            Selection.Add(mousePressedObj);
                            Selection.EndUpdate();
                        }
                    }
                    else
                    {
                        Selection.Clear();
                    }
				}
			}

			// Right-button presses mirror the left ones but build their commands with
			// CommandStyle.Grouped.
			if (mb == MouseButtons.Right)
			{
				this.m_StartX = x;
				this.m_StartY = y;
				this.m_mouseRButtonDown = true;

				// create new building block(s)
				if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
				{
					this.m_CurCommand = this.GetCommand(CommandType.CreateChild, CommandStyle.Grouped, this.m_Factory, this, this.ActiveView, this.ActiveView.Engine);

					if (!this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, 1, 1))
					{
						this.ActiveView.MouseCursor = MouseCursor.No;
						// When creation cannot start here the handler returns with
						// m_mouseRButtonDown still set, so moves keep showing a No cursor and the
						// release is still handled.
						return;
					}
				}
				else if (this.m_Mode == PresenterMode.Select)
				{
					MarkerType mt = this.ActiveView.Engine.IsPointOnMarker(this.ActiveView, x, y);

					if (mt != MarkerType.None)
					{
                        // video/flash popup menu
						if (mt == MarkerType.Video)
						{
							// show menu
							PointF controlPoint = this.ActiveView.Engine.WorldPointToControlPoint(this.ActiveView, new PointF(x, y));
							// A right press on a video marker opens the selection menu at once and
							// clears the button flag, so the matching release runs none of the
							// right-button paths.
							if (this.ActiveView.SelectionMenu != null)
							{
								this.FireVideoMenuChanged(this.Selection);
								this.ActiveView.ShowSelectionMenu(new Point((int)controlPoint.X, (int)controlPoint.Y));
								this.ActiveView.MouseCursor = MouseCursor.Arrow;
								this.m_mouseRButtonDown = false;
								return;
							}
						}
                        // other markers
						else
						{
							this.m_pressedMarker = mt;
							if (Selection.Count > 1)
							{
								if (m_pressedMarker == MarkerType.Stretch_Choose_NW)
								{
									m_CurCommand = GetCommand(CommandType.SizeAllWidthHeight, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Move_Choose)
								{
									m_CurCommand = GetCommand(CommandType.RotateAll, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Stretch_Choose_SW)
								{
									m_CurCommand = GetCommand(CommandType.SizeAllWidth, CommandStyle.Grouped, Selection, null
										, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Stretch_Choose_SE)
								{
									m_CurCommand = GetCommand(CommandType.SizeAllHeight, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
							}
                            // Line
							else
							{
								if (m_pressedMarker == MarkerType.Bind_Point)
								{
									m_CurCommand = GetCommand(CommandType.MoveLineEnd, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Rotator)
								{
									m_CurCommand = GetCommand(CommandType.MoveLineStart, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Stretch_Choose_NW)
								{
									m_CurCommand = GetCommand(CommandType.SizeWidthHeight, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Move_Choose)
								{
									m_CurCommand = GetCommand(CommandType.Rotate, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Stretch_Choose_SW)
								{
									m_CurCommand = GetCommand(CommandType.SizeWidth, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
								else if (m_pressedMarker == MarkerType.Stretch_Choose_SE)
								{
									m_CurCommand = GetCommand(CommandType.SizeHeight, CommandStyle.Grouped, Selection, null, ActiveView, ActiveView.Engine);
									m_mousePressedOnMarker = true;
								}
							}
						}
					}
					else
					{
						// process figure select or move
						if (mousePressedObj != null)
						{
							m_mousePressedOnFigure = true;
							if (ctrlKey)
							{
								// On the right button, Ctrl cloning checks only the pressed
								// object's lock mode, not the selection's common one.
								if (mousePressedObj.LockMode == LockMode.Unlocked)
								{
                                    m_isCloning = true;
                                    m_wantDragDrop = true;
								}
							}
							else
							{
								if (Selection.Contains(mousePressedObj))
								{
									if (Selection.IsAllowMove)
									{
										m_wantDragDrop = Selection.IsAllowMove;
									}
								}
								else
								{
									Selection.BeginUpdate();
									Selection.Clear();
									Selection.Add(mousePressedObj);
									Selection.BindPoint = new PointF(x, y);
									Selection.EndUpdate();

									if (mousePressedObj.IsAllowMove)
									{
										m_wantDragDrop = true;
									}
									else
									{
										ActiveView.MouseCursor = MouseCursor.No;
									}
								}
							}
						}
						else
						{
							// Unlike the left button, a right press on empty space clears the
							// selection and starts a rubber band even with Ctrl held.
							Selection.Clear();
							ActiveView.Engine.BeginSelection(ActiveView, x, y, GetCurrentPage());
							m_BeginSelectFigures = true;
							m_mousePressedOnFigure = false;
						}
					}
				}
                else if (m_Mode == PresenterMode.Layout_Grouped)
                {
                    m_isCloning = true;

                    if (mousePressedObj != null)
                    {
                        if (!Selection.Contains(mousePressedObj) && mousePressedObj.LockMode == LockMode.Unlocked)
                        {
                            Selection.BeginUpdate();
                            Selection.Clear();
                            Selection.Add(mousePressedObj);
                            Selection.EndUpdate();
                        }
                    }
                    else
                    {
                        Selection.Clear();
                    }
                }
			}
		}

		/// <summary>
		/// Handler of MouseMove event
		/// </summary>
		/// <param name="x">x coordinate</param>
		/// <param name="y">y coordinate</param>
		/// <param name="mb">mouse button</param>
		/// <param name="shiftKey">shif key</param>
		/// <param name="altKey">alt key</param>
		/// <param name="ctrlKey">ctrl key</param>
		/// <param name="view">presentation view</param>
		public void OnMouseMove(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey, IView view)
		{
            // The pressed figure is cleared on every move and set again only by branches that look
            // up the figure under the pointer. A move reported with a button held at exactly the
            // press point is then ignored, while buttonless moves, such as the one DeleteSelection
            // sends, always pass.
            mousePressedObj = null;
			// process the moving only if mouse really was moved

			if (mb != MouseButtons.None && x == m_StartX && y == m_StartY)
			{
				return;
			}

			// Stays true unless a right-button drag is still pending below the noise threshold;
			// when true, the last step clears m_wantDragDrop.
			bool mouseCursorArrow = true;
			if (this.m_mouseLButtonDown)
			{
				if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
				{
					if (this.m_CurCommand != null)
					{
						// The outline follows the pointer while creation is allowed; otherwise a
						// No cursor and a plain rectangle show the refused extent.
						if (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y) == true)
						{
							this.m_CurCommand.OutlineNewObject(view, view.Engine, this.m_StartX, this.m_StartY, x, y);
							view.MouseCursor = this.m_CreationCursor;
						}
						else
						{
							view.MouseCursor = MouseCursor.No;
							view.Engine.DrawSelectionRectangle(view, this.m_StartX, this.m_StartY, x, y, true, view.Page);
						}
					}
				}

				if (this.m_Mode == PresenterMode.Select)
				{
					// A left-button drag starts on the first real move, with no noise threshold.
					if (m_wantDragDrop)
					{
                        // With Ctrl, the figure now under the pointer joins the selection if it is
                        // unlocked and the selection is not a single locked object, so a Ctrl-drag
                        // can sweep in another figure.
                        if (ctrlKey)
                        {
                            m_mousePressedOnFigure = true;
                            mousePressedObj = view.Engine.GetFigureAtPoint(view, x, y, view.Page);
                            if (mousePressedObj != null && !Selection.Contains(mousePressedObj))
                            {
                                if (Selection.Count != 1 || Selection[0].LockMode == LockMode.Unlocked)
                                {
                                    if (mousePressedObj.LockMode == LockMode.Unlocked)
                                    {
                                        this.Selection.Add(mousePressedObj);
                                    }
                                }
                            }
                        }
						// Both flags are cleared before the drag starts, so the release that ends
						// it finds no left button down and skips the left-button branch;
						// m_isCloning, read by DragEnter_list, is cleared only after DoDragDrop
						// returns.
						m_wantDragDrop = false;
						m_mouseLButtonDown = false;

						// BindPoint coordinates
						Selection.BindPoint = new PointF(m_StartX, m_StartY);
						view.DoDragDrop(Selection);
						m_isCloning = false;
					}
					else if (this.m_BeginSelectFigures)
					{
						this.UpdateSelection(x, y);
					}
					else if (this.m_mousePressedOnMarker)
					{
						if (this.m_CurCommand != null)
						{
							if (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y) == true)
							{
								// A marker drag outlines the resize or rotate and also blocks the
								// next double-click.
								this.m_CurCommand.OutlineNewObject(view, view.Engine, this.m_StartX, this.m_StartY, x, y);
								this.m_bAllowDoubleClick = false;
							}
						}
					}
				}

				// Zoom modes only draw the rectangle during the drag; the zoom itself is applied
				// on release.
				if (this.m_Mode == PresenterMode.Zoom_In || this.m_Mode == PresenterMode.Zoom_Out)
				{
					view.Engine.DrawSelectionRectangle(view, x, y, m_StartX, m_StartY, true, view.Page);
					view.MouseCursor = m_CreationCursor;
				}

				// In Layout_Grouped a move over a figure starts a drag at once: a selected figure
				// drags the whole selection if all of it is unlocked, an unselected unlocked
				// figure replaces the selection first, and a locked one only shows a No cursor.
				if (this.m_Mode == PresenterMode.Layout_Grouped)
				{
					mousePressedObj = view.Engine.GetFigureAtPoint(view, x, y, view.Page);
					if (mousePressedObj != null)
					{
						if (Selection.Contains(mousePressedObj))
						{
							if (Selection.CommonLockMode == LockMode.Unlocked)
							{
								m_mouseLButtonDown = false;
								view.MouseCursor = MouseCursor.Move;

								// BindPoint coordinates
								Selection.BindPoint = new PointF(m_StartX, m_StartY);
								view.DoDragDrop(Selection);
								m_isCloning = false;
							}
							else
							{
								view.MouseCursor = MouseCursor.No;
							}
						}
						else if (mousePressedObj.LockMode == LockMode.Unlocked)
						{
							m_mouseLButtonDown = false;

							Selection.BeginUpdate();
							Selection.Clear();
							Selection.Add(mousePressedObj);
							// BindPoint coordinates
							Selection.BindPoint = new PointF(x, y);
							Selection.EndUpdate();

							view.MouseCursor = MouseCursor.Move;
							view.DoDragDrop(Selection);
							m_isCloning = false;
						}
						else
						{
							view.MouseCursor = MouseCursor.No;
						}
					}
				}
			}
			else if (this.m_mouseRButtonDown)
			{
				if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
				{
					if (this.m_CurCommand != null)
					{
						if (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y) == true)
						{
							this.m_CurCommand.OutlineNewObject(view, view.Engine, this.m_StartX, this.m_StartY, x, y);
							view.MouseCursor = this.m_CreationCursor;
						}
						else
						{
							view.MouseCursor = MouseCursor.No;
							view.Engine.DrawSelectionRectangle(view, this.m_StartX, this.m_StartY, x, y, true, view.Page);
						}
					}
				}

				if (this.m_Mode == PresenterMode.Select)
				{
					if (this.m_wantDragDrop)
					{
						// The right button needs a move of m_nNoiseMove on either axis before
						// dragging, so a slightly shaky right click still opens a menu. For a
						// press at (100, 100), a move to (112, 108) stays pending and (120, 108)
						// starts the drag.
						if ((Math.Abs(x - this.m_StartX) >= m_nNoiseMove) || (Math.Abs(y - this.m_StartY) >= m_nNoiseMove))
						{
							this.m_wantDragDrop = false;
							this.m_mouseRButtonDown = false;

							// BindPoint coordinates
							this.Selection.BindPoint = new PointF(this.m_StartX, this.m_StartY);
							view.DoDragDrop(this.Selection);
							this.m_isCloning = false;
							return;
						}
					}

					// While the right-button drag is still pending, the final clearing of
					// m_wantDragDrop is suppressed so the next move can start it.
					if (this.m_wantDragDrop)
					{
						mouseCursorArrow = false;
					}
					else if (this.m_BeginSelectFigures)
					{
						this.UpdateSelection(x, y);
					}
					else if (this.m_mousePressedOnMarker)
					{
						if (this.m_CurCommand != null)
						{
							if (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y) == true)
							{
								this.m_CurCommand.OutlineNewObject(view, view.Engine, this.m_StartX, this.m_StartY, x, y);
							}
						}
					}
				}

				if (this.m_Mode == PresenterMode.Layout_Grouped)
				{
					mousePressedObj = view.Engine.GetFigureAtPoint(view, x, y, view.Page);
					if (mousePressedObj != null)
					{
						// Right-button Layout_Grouped drags put the bind point at the current
						// pointer in both cases, whereas the left button uses the press point for
						// an already selected figure.
						if (Selection.Contains(mousePressedObj))
						{
							if (Selection.CommonLockMode == LockMode.Unlocked)
							{
								m_mouseRButtonDown = false;
								view.MouseCursor = MouseCursor.Move;

								// BindPoint coordinates
								Selection.BindPoint = new PointF(x, y);
								view.DoDragDrop(Selection);
								m_isCloning = false;
							}
							else
							{
								view.MouseCursor = MouseCursor.No;
							}
						}
						else if (mousePressedObj.LockMode == LockMode.Unlocked)
						{
							m_mouseRButtonDown = false;

							Selection.BeginUpdate();
							Selection.Clear();
                            Selection.Add(mousePressedObj);
							// BindPoint coordinates
							Selection.BindPoint = new PointF(x, y);
							Selection.EndUpdate();

							view.MouseCursor = MouseCursor.Move;
							view.DoDragDrop(Selection);
							m_isCloning = false;
						}
						else
						{
							view.MouseCursor = MouseCursor.No;
						}
					}
				}
			}
			else
			{
				// No button held: hover feedback only. In Select mode the cursor follows the same
				// rules as on press, with a hand over a video marker too; other modes show the
				// creation cursor.
				if (this.m_Mode == PresenterMode.Select)
				{
					MarkerType mt = view.Engine.IsPointOnMarker(view, x, y);

                    switch (mt)
                    {
                        case MarkerType.None:
                        {
                                if (view.Engine == null || view.Page == null)
                                {
                                    return;
                                }
                                string nn = "";
                                ObjectWithProperties owp = view.Engine.IsPointOnIcon( view.Page,x,y,ref nn);
                                this.mousePressedObj = view.Engine.GetFigureAtPoint(view, x, y, view.Page);
                                if (owp != null)
                                {
                                    view.MouseCursor = MouseCursor.Hand;
                                }
                                else if (this.mousePressedObj != null)
                                {
                                    view.MouseCursor = MouseCursor.SizeAll;
                                }
                                else
                                {
                                    view.MouseCursor = MouseCursor.Arrow; 
                                }
                                break;
                        }
						case MarkerType.Rotator:
						case MarkerType.Stretch_Choose_NW:
						case MarkerType.Move_Choose:
						case MarkerType.Stretch_Choose_SE:
						case MarkerType.Stretch_Choose_SW:
						case MarkerType.Bind_Point:
							{
								view.MouseCursor = MouseCursor.Hand;
								break;
							}
						case MarkerType.Video:
							{
								view.MouseCursor = MouseCursor.Hand;
								break;
							}
					}
				}
				else
				{
					view.MouseCursor = m_CreationCursor;
				}
			}

			if (mouseCursorArrow)
			{
				this.m_wantDragDrop = false;
			}
		}

		/// <summary>
		/// Tells every registered form which tool image index to show; the release handlers pass
		/// ModePointer after a one-shot creation.
		/// </summary>
		public void FireToolChanged(int toolImageIndex)
		{
			foreach (IForm form in this.m_modelChangedListeners)
			{
				form.SetTool(toolImageIndex);
			}
		}

		public void OnMouseUP(float x, float y, MouseButtons mb, bool shiftKey, bool altKey, bool ctrlKey)
        {
            // The figure under the release point is looked up before the early returns; the figure
            // branch below uses it rather than the one from the press.
            mousePressedObj = ActiveView.Engine.GetFigureAtPoint(ActiveView, x, y, GetCurrentPage());
			// Releasing the button that was not the pressed one is ignored, and the flag resets at
			// the end are skipped, so the held button's gesture continues.
			if (this.m_mouseLButtonDown == true && mb == MouseButtons.Right)
			{
				return;
			}

			if (this.m_mouseRButtonDown == true && mb == MouseButtons.Left)
			{
				return;
			}

			if (this.m_mouseLButtonDown)
			{
				// needUpdateView asks for a full refresh at the end, and branches that already
				// updated the view for their command clear it. shouldFireModelChanged and
				// commandToFire delay the listener call until after that refresh; commandToFire
				// may stay null.
				bool needUpdateView = true;
				bool shouldFireModelChanged = false;
				ICommand commandToFire = null;
				this.m_mouseLButtonDown = false;

				if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
				{
					if (this.m_CurCommand != null)
					{
						// Layout mode and the tailor and text commands are one-shot: the tool bar
						// returns to the pointer before the command runs.
						if (this.m_Mode == PresenterMode.Layout || this.m_CurCommand.GetCommandName() == CommandName.LaunchTailor || this.m_CurCommand.GetCommandName() == CommandName.CreateText)
						{
							this.FireToolChanged((int)ToolMenuType.ModePointer);
						}

						if ((this.m_CurCommand.IsCanceled() == false) && (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y)) == true)
						{
							this.m_CurCommand.Execute(this.m_StartX, this.m_StartY, x, y);
							if (this.m_CurCommand.IsCanceled() != true)
							{
								this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
								shouldFireModelChanged = true;
								commandToFire = this.m_CurCommand;
								this.UpdateViewForCommand(this.m_CurCommand);
								needUpdateView = false;
								// The object at the end of the current page after creation is
								// passed to AddToAutoGroup.
								if (this.GetCurrentPage().Count > 0)
								{
									this.AddToAutoGroup(this.GetCurrentPage()[this.GetCurrentPage().Count - 1]);
								}
							}
						}

						this.ActiveView.MouseCursor = this.m_CreationCursor;
					}
				}

				if (this.m_Mode == PresenterMode.Select)
				{
                    string name = "";
                    ObjectWithProperties owp = this.ActiveView.Engine.IsPointOnIcon(this.GetCurrentPage(), x, y, ref name);
					MarkerType mt = this.ActiveView.Engine.IsPointOnMarker(this.ActiveView, x, y);
					// The hand cursor, set on press or hover, marks a release over a marker or an
					// icon.
					if (ActiveView.MouseCursor == MouseCursor.Hand)
					{
						// A plain click on a video marker, not the end of a marker drag, opens the
						// selection menu.
						if (mt == MarkerType.Video && !m_mousePressedOnMarker)
						{
							PointF controlPoint = ActiveView.Engine.WorldPointToControlPoint(ActiveView, new PointF(x, y));
							if (ActiveView.SelectionMenu != null)
							{
								FireVideoMenuChanged(Selection);
								ActiveView.ShowSelectionMenu(new Point((int)controlPoint.X, (int)controlPoint.Y));
							}
						}

						if (m_mousePressedOnMarker)
						{
							// A marker press released at the press point runs nothing; any
							// movement executes the resize, rotate or line-end command over the
							// dragged span.
							if (x != m_StartX || y != m_StartY)
							{
								if ((m_CurCommand != null) && (m_CurCommand.IsCanceled() != true) && (m_CurCommand.CanExecute(m_StartX, m_StartY, x, y) == true))
								{
									m_CurCommand.Execute(m_StartX, m_StartY, x, y);
									if (m_CurCommand.IsCanceled() != true)
									{
										m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
										UpdateViewForCommand(m_CurCommand);
										shouldFireModelChanged = true;
										commandToFire = m_CurCommand;
										needUpdateView = false;
									}
								}
							}
							m_mousePressedOnMarker = false;
							m_pressedMarker = MarkerType.None;
						}
                        else if (owp != null)
						{
                            //icon options
                            if (owp.Link != null && name == "link")
                            {
                                // For the icon IsPointOnIcon names "link", the object's link runs
                                // through m_linkExecutor unless its type is NoLink, and the view
                                // gets a full refresh.
                                if (owp.Link.LinkType != LinkType.NoLink)
                                {
                                    needUpdateView = true;
                                    commandToFire = null;
                                    AbstractLink link = owp.Link;
                                    m_linkExecutor.Execute(link, this, owp);
                                }
                            }
                            else
                            {
                                // Any other icon flips the object between shade and face with an
                                // undoable ChangeShade on a private one-object selection, so the
                                // user's selection is untouched.
                                Selection sel = new Selection();
                                sel.AddSilent(owp);
                                if (owp.Shade.ShadeType == ShadeType.Shade)
                                {
                                    ModifySelection(CommandType.ChangeShade, ShadeType.Face, 0, 0, 0, 0, true, sel);
                                }
                                else if (owp.Shade.ShadeType == ShadeType.Face)
                                {
                                    ModifySelection(CommandType.ChangeShade, ShadeType.Shade, 0, 0, 0, 0, true, sel);
                                }
                                needUpdateView = false;
                                shouldFireModelChanged = true;
                                commandToFire = null;
                            }
						} 
					}
					else if (m_mousePressedOnFigure) // process the figure now
					{
						// A press on a figure that never became a drag ends here, using the figure
						// under the release point.
						ObjectWithProperties owpTemp = mousePressedObj;
						if (owpTemp != null)
                        {
                            needUpdateView = false;

                            bool wasInGroup = false;
                            foreach (ObjectWithProperties owptmp in Selection)
                            {
                                if (owptmp == owpTemp)
                                {
                                    wasInGroup = true;
                                    break;
                                }
                            }

                            // Ctrl toggles membership: a member is removed; a non-member is added
                            // when it is unlocked and the selection is not a single locked object.
                            // Either way the bind point moves to the release point.
                            if (ctrlKey)
                            {
                                if (wasInGroup)
                                {
                                    this.Selection.Remove(owpTemp);
                                    this.Selection.BindPoint = new PointF(x, y);
                                }
                                else if ((Selection.Count != 1 || Selection[0].LockMode == LockMode.Unlocked) && owpTemp.LockMode == LockMode.Unlocked)
                                {
                                    Selection.Add(owpTemp);
                                    Selection.BindPoint = new PointF(x, y);
                                }
                            }
                            else if (owpTemp.Shade.ShadeType == ShadeType.Shade)
                            {
                                // Without Ctrl, a shaded figure shows its face by setting the type
                                // directly rather than through a command, so this change is not on
                                // the undo stack; listeners get a null command.
                                owpTemp.Shade.ShadeType = ShadeType.Face;
                                shouldFireModelChanged = true;
                                commandToFire = null;
                                needUpdateView = true;
                            }
                        }

						this.m_mousePressedOnFigure = false;
					}
					else if (this.m_BeginSelectFigures) // finish selection process
					{
						this.EndSelection(x, y);
						needUpdateView = false;
					}
				}

				if (this.m_Mode == PresenterMode.Zoom_In)
				{
					// if zoom is already at its maximum, the view does not need an update
					if (this.ActiveView.Zoom * 100 == this.m_ZoomKoeff[6] ||
						this.ActiveView.Zoom * 100 == this.GetMaxZoom(this.GetCurrentPageIndex()))
					{
						needUpdateView = false;
					}

					// if just left mouse click was made and there is no moving, normal zoom in
					if ((Math.Abs(x - this.m_StartX) < m_nNoiseMove) && (Math.Abs(y - this.m_StartY) < m_nNoiseMove))
					{
						this.ZoomIn();
					}
					else // there was outline rectangle, changed the view on it
					{
						// A dragged rectangle is converted to control coordinates, ordered and
						// clamped to the view, its centre normalised to 0..1 and its larger side
						// used for the zoom. Example: view 800 x 600 at zoom 1.0, rectangle (100,
						// 50) to (300, 150): centre (200, 100) becomes (0.25, 0.167), the square
						// side is 200, the ratio 800 / 200 = 4 gives 400 percent, capped at 300
						// and then at the page maximum.
						int endWidth = this.ActiveView.Width;
						int endHeight = this.ActiveView.Height;
						PointF startPoint = this.ActiveView.Engine.WorldPointToControlPoint(this.ActiveView, new PointF(this.m_StartX, this.m_StartY));
						PointF endPoint = this.ActiveView.Engine.WorldPointToControlPoint(this.ActiveView, new PointF(x, y));

						float newTop = startPoint.Y;
						if (newTop > endPoint.Y)
						{
							newTop = endPoint.Y;
						}
						if (newTop < 0)
						{
							newTop = 0;
						}

						float newBottom = startPoint.Y;
						if (newBottom < endPoint.Y)
						{
							newBottom = endPoint.Y;
						}
						if (newBottom > endHeight)
						{
							newBottom = endHeight;
						}

						float newLeft = startPoint.X;
						if (newLeft > endPoint.X)
						{
							newLeft = endPoint.X;
						}
						if (newLeft < 0)
						{
							newLeft = 0;
						}

						float newRigth = startPoint.X;
						if (newRigth < endPoint.X)
						{
							newRigth = endPoint.X;
						}
						if (newRigth > endWidth)
						{
							newRigth = endWidth;
						}

						float newWidth = newRigth - newLeft;
						float newHeight = newBottom - newTop;

						// Half sizes are truncated to whole numbers before being added to the left
						// and top edges.
						PointF zoomCenter = new PointF(newLeft + (int)newWidth / 2, newTop + (int)newHeight / 2);

						zoomCenter.X = zoomCenter.X / endWidth;
						zoomCenter.Y = zoomCenter.Y / endHeight;

						// Squaring the rectangle lets the single width ratio stand for both axes.
						if (newWidth > newHeight)
						{
							newHeight = newWidth;
						}
						if (newWidth < newHeight)
						{
							newWidth = newHeight;
						}

						float newViewRelation = endWidth / newWidth;

						float oldZoom = this.ActiveView.Zoom;
						int newViewZoomInt = (int)(oldZoom * newViewRelation * 100);

						if (newViewZoomInt > 300)
						{
							newViewZoomInt = 300;
						}

						int curMaxZoom = this.GetMaxZoom(this.GetCurrentPageIndex());
						if (newViewZoomInt <= curMaxZoom)
						{
							this.SetZoom(newViewZoomInt);
						}
						else
						{
							this.SetZoom(curMaxZoom);
						}
						// The view scrolls to the normalised centre only after the new zoom is
						// set.
						this.ActiveView.ViewToPoint(zoomCenter);
					}

					this.ActiveView.Engine.ClearPaintObjects();
					this.ActiveView.Invalidate();
				}

				if (this.m_Mode == PresenterMode.Zoom_Out)
				{
					if ((Math.Abs(x - this.m_StartX) < m_nNoiseMove) && (Math.Abs(y - this.m_StartY) < m_nNoiseMove))
					{
						this.ZoomOut();
					}
					else
					{
						// Here the rectangle is not clamped to the view, and its ratio to the view
						// width shrinks the zoom. Example: view width 800 at zoom 2.0, rectangle
						// 200 x 100 from (100, 50): the square side is 200, the ratio 0.25, the
						// new zoom 2.0 x 0.25 x 100 = 50; the centre is taken after squaring,
						// (200, 150), normalised (0.25, 0.25) for an 800 x 600 view.
						int endWidth = this.ActiveView.Width;
						int endHeight = this.ActiveView.Height;
						PointF startPoint = this.ActiveView.Engine.WorldPointToControlPoint(this.ActiveView, new PointF(this.m_StartX, this.m_StartY));
						PointF endPoint = this.ActiveView.Engine.WorldPointToControlPoint(this.ActiveView, new PointF(x, y));

						float newTop = startPoint.Y;
						if (newTop > endPoint.Y)
						{
							newTop = endPoint.Y;
						}

						float newBottom = startPoint.Y;
						if (newBottom < endPoint.Y)
						{
							newBottom = endPoint.Y;
						}

						float newLeft = startPoint.X;
						if (newLeft > endPoint.X)
						{
							newLeft = endPoint.X;
						}

						float newRigth = startPoint.X;
						if (newRigth < endPoint.X)
						{
							newRigth = endPoint.X;
						}

						float newWidth = newRigth - newLeft;
						float newHeight = newBottom - newTop;

						if (newWidth > newHeight)
						{
							newHeight = newWidth;
						}
						if (newWidth < newHeight)
						{
							newWidth = newHeight;
						}

						PointF zoomCenter = new PointF(newLeft + (int)newWidth / 2, newTop + (int)newHeight / 2);

						zoomCenter.X = zoomCenter.X / endWidth;
						zoomCenter.Y = zoomCenter.Y / endHeight;

						float newViewRelation = newWidth / endWidth;

						float oldZoom = this.ActiveView.Zoom;
						int newViewZoomInt = (int)(oldZoom * newViewRelation * 100);

						// The result never exceeds the current zoom and never drops below 50
						// percent, the smallest zoom step.
						if (newViewZoomInt > this.ActiveView.Zoom * 100)
						{
							newViewZoomInt = (int)(this.ActiveView.Zoom * 100);
						}
						if (newViewZoomInt < 50)
						{
							newViewZoomInt = 50;
						}

						int curMaxZoom = this.GetMaxZoom(this.GetCurrentPageIndex());
						if (newViewZoomInt <= curMaxZoom)
						{
							// When the view is already at 50 percent, a 50 percent result skips
							// SetZoom.
							if ((newViewZoomInt != 50) || (this.ActiveView.Zoom * 100 != 50))
							{
								this.SetZoom(newViewZoomInt);
							}
						}
						else
						{
							this.SetZoom(curMaxZoom);
						}

						this.ActiveView.ViewToPoint(zoomCenter);
					}

					this.ActiveView.Engine.ClearPaintObjects();
					this.ActiveView.Invalidate();
				}

				// The full refresh also updates the navigation pane for the current page when one
				// was given.
				if (needUpdateView == true)
				{
					this.ActiveView.UpdateView();
					if (this.m_NavigationPane != null)
					{
						this.m_NavigationPane.UpdateNavigator(this.GetCurrentPageIndex(), true, false);
					}
				}

				// Listeners hear of the change only after the view work above.
				if (shouldFireModelChanged)
				{
					this.FireModelChanged(commandToFire);
				}
			}
			else if (this.m_mouseRButtonDown)
			{
				this.m_mouseRButtonDown = false;
				// Press and release points that match after truncation to integers count as a
				// right click.
				if ((int)m_StartX == (int)x && (int)m_StartY == (int)y)
				{
					// In a creation mode a right click ends the tool: a pending line command is
					// run, the tool bar returns to the pointer, and the figure under the click
					// becomes the only selection before a menu opens.
					if (m_Mode != PresenterMode.Select)
					{
						if ((m_CurCommand != null) && (m_CurCommand.GetCommandName() == CommandName.CreateLine) && 
							(m_CurCommand.IsCanceled() != true) && (m_CurCommand.CanExecute(m_StartX, m_StartY, x, y) == true))
						{
							m_CurCommand.Execute(m_StartX, m_StartY, x, y);
							if (m_CurCommand.IsCanceled() != true)
							{
								m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
								UpdateViewForCommand(m_CurCommand);
								FireModelChanged(m_CurCommand);
							}
						}
						FireToolChanged((int)ToolMenuType.ModePointer);
						Selection.BeginUpdate();
						Selection.Clear();
						ObjectWithProperties owp = ActiveView.Engine.GetFigureAtPoint(ActiveView, x, y, GetCurrentPage());
						if (owp != null)
						{
							Selection.Add(owp);
						}
						Selection.EndUpdate();

						ActiveView.MouseCursor = MouseCursor.Arrow;
					}

					// The selection menu opens when anything is selected, otherwise the page menu,
					// both at the current cursor position.
					if (Selection.Count > 0)
					{
						if (ActiveView.SelectionMenu != null)
						{
							FireVideoMenuChanged(Selection);
							ActiveView.ShowSelectionMenu(ActiveView.PointToClient(Cursor.Position));
						}
					}
					else
					{
						if (ActiveView.PageMenu != null)
						{
							ActiveView.ShowPageMenu(ActiveView.PointToClient(Cursor.Position));
						}
					}
				}
				else
					if ((ActiveView.MouseCursor != MouseCursor.Hand && m_Mode == PresenterMode.Select) &&
						(Math.Abs(x - m_StartX) < m_nNoiseMove) && (Math.Abs(y - m_StartY) < m_nNoiseMove))
					{
						// A small right drag in Select mode that did not end over a marker or icon
						// still counts as a click and opens the matching menu.
						if (Selection.Count > 0)
						{
							if (ActiveView.SelectionMenu != null)
							{
								FireVideoMenuChanged(Selection);
								ActiveView.ShowSelectionMenu(ActiveView.PointToClient(Cursor.Position));
							}
						}
						else
						{
							if (ActiveView.PageMenu != null)
							{
								ActiveView.ShowPageMenu(ActiveView.PointToClient(Cursor.Position));
							}
						}
					}
					else
					{
						if (this.m_Mode == PresenterMode.Edit || this.m_Mode == PresenterMode.Layout)
						{
							if (this.m_CurCommand != null)
							{
								// A right-button creation drag executes like the left one, but for
								// one-shot tools it also puts the controller back into Select
								// mode.
								if (this.m_Mode == PresenterMode.Layout || this.m_CurCommand.GetCommandName() == CommandName.LaunchTailor || this.m_CurCommand.GetCommandName() == CommandName.CreateText)
								{
									this.FireToolChanged((int)ToolMenuType.ModePointer);
									this.m_Mode = PresenterMode.Select;
								}

								if ((this.m_CurCommand.IsCanceled() == false) && (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y)) == true)
								{
									this.m_CurCommand.Execute(this.m_StartX, this.m_StartY, x, y);
									if (this.m_CurCommand.IsCanceled() != true)
									{
										this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
										this.UpdateViewForCommand(this.m_CurCommand);
										this.FireModelChanged(this.m_CurCommand);
									}
								}

								this.ActiveView.MouseCursor = this.m_CreationCursor;
							}
						}
						else if (this.m_Mode == PresenterMode.Select)
						{
							// A right-button marker drag executes its command; any other
							// Select-mode right drag finishes the rubber band through
							// EndSelection.
							if (this.m_mousePressedOnMarker)
							{
								if ((this.m_CurCommand != null) && (this.m_CurCommand.IsCanceled() != true) && (this.m_CurCommand.CanExecute(this.m_StartX, this.m_StartY, x, y) == true))
								{
									this.m_CurCommand.Execute(this.m_StartX, this.m_StartY, x, y);
									if (m_CurCommand.IsCanceled() != true)
									{
										this.m_CurrentUndoRedoStack.AddCommand(this.m_CurCommand);
										this.UpdateViewForCommand(this.m_CurCommand);
										this.FireModelChanged(this.m_CurCommand);
									}
								}
								this.m_mousePressedOnMarker = false;
								this.m_pressedMarker = MarkerType.None;
							}
							else if (this.Selection.Count > 0)
							{
								// show menu
								if ((m_StartX == x) && (m_StartY == y))
								{
									if (ActiveView.SelectionMenu != null)
									{
										FireVideoMenuChanged(Selection);
										ActiveView.ShowSelectionMenu(ActiveView.PointToClient(Cursor.Position));
									}
								}
								else
								{
									EndSelection(x, y);
								}
							}
							else
							{
								if ((m_StartX == x) && (m_StartY == y))
								{
									if (ActiveView.PageMenu != null)
									{
										ActiveView.ShowPageMenu(ActiveView.PointToClient(Cursor.Position));
									}
								}
								else
								{
									EndSelection(x, y);
								}
							}
						}
					}
			}


			// Every handled release resets the gesture flags so the next press starts clean; the
			// mode, the pressed marker in non-marker cases and m_CurCommand are kept.
			this.m_mousePressedOnMarker = false;
			this.m_BeginSelectFigures = false;
			this.m_mousePressedOnFigure = false;
			this.m_wantDragDrop = false;
			this.m_bAllowDoubleClick = true;
		}

		/// <summary>
		/// Update selection
		/// </summary>
		/// <param name="x">x point</param>
		/// <param name="y">y point</param>
		private void UpdateSelection(float x, float y)
		{
			// Runs on each rubber-band move: the engine computes the objects inside the current
			// rectangle, the selection adopts them if they differ, and the rectangle is redrawn
			// from the press point.
			this.ActiveView.MouseCursor = MouseCursor.Arrow;
			this.UpdateSelectionContent(this.ActiveView.Engine.UpdateSelection(this.ActiveView, x, y, this.GetCurrentPage()));
			this.ActiveView.Engine.DrawSelectionRectangle(this.ActiveView, x, y, m_StartX, m_StartY, true, this.GetCurrentPage());
		}

		/// <summary>
		/// Finish selection
		/// </summary>
		/// <param name="x">x point</param>
		/// <param name="y">y point</param>
		private void EndSelection(float x, float y)
		{
            // The engine's final set replaces the selection and the view is repainted.
            UpdateSelectionContent(ActiveView.Engine.EndSelection(ActiveView, x, y, GetCurrentPage()));
			ActiveView.Invalidate();
		}

		/// <summary>
		/// Update selection content
		/// </summary>
		/// <param name="pNewSelection">new selection</param>
		private void UpdateSelectionContent(Selection pNewSelection)
		{
			// The selection is rebuilt only when its content differs, so rubber-band moves that
			// enclose the same objects leave it alone; the rebuild is one batched update.
			if (!this.Selection.IsContentEqualsTo(pNewSelection))
			{
				this.Selection.BeginUpdate();
				this.Selection.Clear();
				this.Selection.AddRange(pNewSelection);
				this.Selection.EndUpdate();
			}
		}
		
		/// <summary>
		/// Do actions to execute from edit mode
		/// </summary>
		public void OnDoubleClick()
		{
			// A blocked double-click is consumed once and the flag restored for the next one.
			if (!this.m_bAllowDoubleClick)
			{
				this.m_bAllowDoubleClick = true;
				return;
			}

			// Only a single selected, unlocked object reacts: text starts in-place editing, and a
			// filled shape edits its text when it has one or gets new text otherwise.
			if (this.m_Mode == PresenterMode.Select)
			{
				if (this.Selection.Count == 1)
				{
					ObjectWithProperties owp = this.Selection[0];
					if (owp != null)
					{
						if (owp is EldeVel.Model.Drawn.Text)
						{
							if (owp.LockMode == LockMode.Unlocked)
							{
								this.ActiveView.OnEditText();
							}
						}
						else if (owp is FilledObject)
						{
							if (owp.LockMode == LockMode.Unlocked)
							{
                                FilledObject fo = ( FilledObject )owp;
								if (fo.AbstractTextualObject != null)
								{
									ICommand editText = this.GetCommand(CommandType.EditAutoShapeText, CommandStyle.Sizable, this.Selection, this, this.ActiveView, this.ActiveView.Engine);
									// The selection is cleared after the command has been built
									// from it and before it runs.
									this.Selection.Clear();
									if ((editText != null) && (editText.CanExecute(0, 0, 0, 0) == true))
									{
										editText.Execute(0, 0, 0, 0);
										// Text commands are recorded only when not canceled and
										// undoable.
										if ((editText.IsCanceled() != true) && (editText.CanUndo() == true))
										{
											this.m_CurrentUndoRedoStack.AddCommand(editText);
											this.FireModelChanged(editText);
										}
									}
								}
								else
								{
									ICommand addText = this.GetCommand(CommandType.CreateAutoShapeText, CommandStyle.Sizable, this.Selection, this, this.ActiveView, this.ActiveView.Engine);
									this.Selection.Clear();
									if ((addText != null) && (addText.CanExecute(0, 0, 0, 0) == true))
									{
										addText.Execute(0, 0, 0, 0);
										if ((addText.IsCanceled() != true) && (addText.CanUndo() == true))
										{
											this.m_CurrentUndoRedoStack.AddCommand(addText);
											this.FireModelChanged(addText);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Do dragdrop actions in list
		/// </summary>
		/// <param name="view">view</param>
		/// <param name="sender">object sender</param>
		/// <param name="e">DragEventArgs e</param>
		public void DragDrop_list(IView view, object sender, DragEventArgs e)
		{
			// The dropped data must be a Selection stored under its type name; anything else is
			// ignored.
			Selection sel = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
			if (sel != null)
			{
				// A dropped selection that differs from this controller's selection in size or
				// members is treated as coming from another page or presenter and is cloned here;
				// otherwise the drop completes the move or clone set up by DragEnter_list.
				bool needCloneOnNewPage = false;
				if (this.Selection.Count != sel.Count)
				{
					needCloneOnNewPage = true;
				}
				foreach (ObjectWithProperties owp in this.Selection)
				{
					if (!sel.Contains(owp))
					{
						needCloneOnNewPage = true;
						break;
					}
				}
				// check whether all dragged objects are unlocked
				bool finalNeedCloneOnNewPage = true;
				{
					// The loop stops at the first locked object; null entries are skipped.
					for (int i = 0; i < sel.Count && finalNeedCloneOnNewPage == true; i++)
                    {
                        ObjectWithProperties owp = sel[i];
						if (owp != null)
						{
							finalNeedCloneOnNewPage = (owp.LockMode == LockMode.Unlocked);
						}
					}
				}

				// check if we clone to other page
				if (needCloneOnNewPage == true)
				{
					// The drop point arrives in screen coordinates and is converted to client and
					// then world coordinates.
					Point position = view.PointToClient(new Point(e.X, e.Y));
					float x1 = position.X;
					float y1 = position.Y;
					PointF worldPosition = view.Engine.ControlPointToWorldPoint(view, new PointF(x1, y1));

					// The command set at drag enter is kept to tell later whether that gesture was
					// a clone.
					ICommand commandOld = this.m_CurCommand;
                    m_CurCommand = new CloneCommand(view.Page, sel, view, view.Engine);

					// A CloneCommand on the target view's page is checked with zeros and executed
					// at the drop point; the target selection is then cleared and takes the
					// dragged bind point.
					if (m_CurCommand.CanExecute(0, 0, 0, 0) == true)
					{
						m_CurCommand.Execute(worldPosition.X, worldPosition.Y, worldPosition.X, worldPosition.Y);
						m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
						UpdateViewForCommand(m_CurCommand);

						view.Engine.GetSelection().BeginUpdate();
						view.Engine.GetSelection().Clear();

						view.Engine.GetSelection().BindPoint = sel.BindPoint;
					}

					Page curPage = null;
					// The source page is the first of this controller's pages that contains the
					// first dragged object, or null when none does.
					for (int i = 0; i < GetPagesCount(); i++)
                    {
                        Page pagenext = GetPage(i);
						if (pagenext != null && pagenext.Contains(sel[0]))
						{
							curPage = pagenext;
							break;
						}
					}

					// 8 - ctrl key state
					if ((e.KeyState & 8) == 0 || finalNeedCloneOnNewPage == false)
					{
						// The originals are removed when Ctrl was not held or the lock check
						// failed, provided the drag-enter command was not a CloneCommand and the
						// source page and its view were found; this turns a cross-page drag into a
						// move.
						if ((commandOld as CloneCommand == null) && curPage != null)
						{
							IView sourceView = null;
                            foreach (IView gview in availableViews)
							{
								if (gview.Page.Equals(curPage))
								{
									sourceView = gview;
									break;
								}
							}

							// if needed, delete selection from old page
							if (sourceView != null)
							{
								// The deletion goes on the source page's own undo stack through
								// the page-specific DeleteSelection.
								this.DeleteSelection(curPage, sel, sourceView);
								sourceView.UpdateView();
							}
						}
					}

                    // The clones become the target view's selection inside the batch opened above.
                    foreach (ObjectWithProperties owp in ((CloneCommand)m_CurCommand).GetClones())
					{
                        view.Engine.GetSelection().Add(owp);
                    }

					view.Engine.GetSelection().EndUpdate();

					// Forms learn which page the drop came from, which may be null.
					foreach (IForm form in this.m_modelChangedListeners)
					{
						form.DropFromOtherPresenter(this, curPage);
					}
				}
				else
				{
					Point position = view.PointToClient(new Point(e.X, e.Y));
					float x1 = position.X;
					float y1 = position.Y;
					PointF worldPosition = view.Engine.ControlPointToWorldPoint(view, new PointF(x1, y1));

					// Same-selection drop: the pending move or clone runs from the press point to
					// the drop point.
					e.Effect = DragDropEffects.Move;

					if (m_CurCommand != null)
					{
						// 4 - shift key state
						if ((e.KeyState & 4) != 0)
                        {
                            // Shift keeps only the dominant axis: press (100, 100) and drop (130,
                            // 180) give dx 30 < dy 80, so the command runs to (100, 180); on a tie
                            // the horizontal path is taken.
                            float dx = Math.Abs(worldPosition.X - this.m_StartX);
                            float dy = Math.Abs(worldPosition.Y - this.m_StartY);
                            if (dx < dy)
                            {
                                if (m_CurCommand.CanExecute(m_StartX, m_StartY, m_StartX, worldPosition.Y))
                                {
                                    m_CurCommand.Execute(m_StartX, m_StartY, m_StartX, worldPosition.Y);
                                    m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
                                    this.UpdateViewForCommand(this.m_CurCommand);
                                    FireModelChanged(m_CurCommand);
                                }
                            }
                            else if (m_CurCommand.CanExecute(m_StartX, m_StartY, worldPosition.X, m_StartY))
                            {
                                m_CurCommand.Execute(m_StartX, m_StartY, worldPosition.X, m_StartY);
                                m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
                                this.UpdateViewForCommand(this.m_CurCommand);

                                FireModelChanged(m_CurCommand);
						    }
					    }
                        else if (m_CurCommand.CanExecute(m_StartX, m_StartY, worldPosition.X, worldPosition.Y))
						{
							m_CurCommand.Execute(m_StartX, m_StartY, worldPosition.X, worldPosition.Y);
                            m_CurrentUndoRedoStack.AddCommand(m_CurCommand);
                            this.UpdateViewForCommand(this.m_CurCommand);

                            FireModelChanged(m_CurCommand);
						}

						// if eraser was applied, clear selection
						if (m_CurCommand.GetCommandName() == CommandName.CreateEraser)
						{
							this.Selection.Clear();
						}
					}
				}
			}
		}

		/// <summary>
		/// Do dragenter actions in list
		/// </summary>
		/// <param name="view">view</param>
		/// <param name="sender">object sender</param>
		/// <param name="e">DragEventArgs e</param>
		public void DragEnter_list(IView view, object sender, DragEventArgs e)
		{
			// Chooses the command and effect for this drag: Layout_Grouped or a cloning press
			// builds CloneSelection with a Copy effect, anything else MoveSelection with a Move
			// effect. Both are built on the current page from the dragged selection.
			Selection sel = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
			if (sel != null)
			{
				// if we are going to copy
                if (m_Mode == PresenterMode.Layout_Grouped || m_isCloning)
				{
                    m_CurCommand = GetCommand(CommandType.CloneSelection, CommandStyle.Sizable, sel, null, view, view.Engine);

					if (m_CurCommand != null)
					{
						e.Effect = DragDropEffects.Copy;
					}
				}
				else
				{
                    m_CurCommand = GetCommand(CommandType.MoveSelection, CommandStyle.Sizable, sel, null, view, view.Engine);

					if (m_CurCommand != null)
					{
						e.Effect = DragDropEffects.Move;
					}
				}
			}
			else
			{
				// Data that is not a Selection is refused.
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Do drag leave actions
		/// </summary>
		/// <param name="view">view</param>
		/// <param name="sender">object sender</param>
		/// <param name="e">EventArgs e</param>
		public void DragLeave_list(IView view, object sender, EventArgs e)
		{
			// Repaints the view to drop any outline left by DragOver_list.
			view.Invalidate();
		}

		/// <summary>
		/// Do drag over actions in list
		/// </summary>
		/// <param name="view">view</param>
		/// <param name="sender">object sender</param>
		/// <param name="e">DragEventArgs e</param>
		public void DragOver_list(IView view, object sender, DragEventArgs e)
		{
			// Outlines the pending command at the pointer with the same Shift axis rule as
			// DragDrop_list, so the preview matches the result; e.Effect keeps what DragEnter_list
			// chose.
			Selection sel = e.Data.GetData(typeof(Selection).ToString(), false) as Selection;
			if (sel != null)
			{
				Point position = view.PointToClient(new Point(e.X, e.Y));
				float x1 = position.X;
				float y1 = position.Y;
				PointF worldPosition = view.Engine.ControlPointToWorldPoint(view, new PointF(x1, y1));

				if (m_CurCommand != null)
				{
					// 4 - shift key state
					if ((e.KeyState & 4) != 0)
					{
						float dx = Math.Abs(worldPosition.X - this.m_StartX);
						float dy = Math.Abs(worldPosition.Y - this.m_StartY);
						if (dx < dy)
						{
							if (m_CurCommand.CanExecute(m_StartX, m_StartY, m_StartX, worldPosition.Y))
							{
								m_CurCommand.OutlineNewObject(view, view.Engine, m_StartX, m_StartY, m_StartX, worldPosition.Y);
							}
						}
						else if (m_CurCommand.CanExecute(m_StartX, m_StartY, worldPosition.X, m_StartY))
						{
							m_CurCommand.OutlineNewObject(view, view.Engine, m_StartX, m_StartY, worldPosition.X, m_StartY);
						}
					}
					else if (m_CurCommand.CanExecute(m_StartX, m_StartY, worldPosition.X, worldPosition.Y))
					{
						m_CurCommand.OutlineNewObject(view, view.Engine, m_StartX, m_StartY, worldPosition.X, worldPosition.Y);
					}
				}
			}
		}

		/// <summary>
		/// Set by a Ctrl press on an unlocked figure or by any Layout_Grouped press, cleared on
		/// each press and after each drag; DragEnter_list reads it to choose clone over move.
		/// </summary>
		private bool m_isCloning;

		/// <summary>
		/// For move drags the default drag cursor is replaced by a size-all cursor; copy and other
		/// effects keep the default.
		/// </summary>
		private void Presenter_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			if (e.Effect == DragDropEffects.Move)
			{
				e.UseDefaultCursors = false;
				Cursor.Current = Cursors.SizeAll;
			}
		}

		/// <summary>
		/// Do fire page index, changed updateting
		/// </summary>
		/// <param name="oldIndex">old page index</param>
		/// <param name="newIndex">new page index</param>
        /// <param name="canceled">bool flag; is true - cancel "change page" operation</param>
        public void FirePageIndexChanged(int oldIndex, int newIndex, ref bool canceled)
		{
			// The same canceled flag goes by reference to every form in turn, so each sees the
			// value left by those before it; the forms receive the new index before the old one.
			foreach (IForm form in this.m_modelChangedListeners)
			{
				form.PageIndexChanged(this, newIndex, oldIndex, ref canceled);
			}
		}


		/// <summary>
		/// Command getter
		/// </summary>
        /// <param name="type">CommandType</param>
        /// <param name="style">CommandStyle</param>
        /// <param name="o">First argument of corresponding command type. Depends on command type.</param>
        /// <param name="arg">Second argument of corresponding command type. Depends on command type.</param>
        /// <param name="view">Active view.</param>
        /// <param name="engine">Engine of active view.</param>
        /// <returns>Command implementation or null, if type is Unknown or command can't be created using provided arguments.</returns>
		public ICommand GetCommand(CommandType type, CommandStyle style, object o, object arg, IView view, IEngine engine)
		{
			// Dispatches on type to a concrete command; most branches check o and arg with as and
			// is and break to return null on a mismatch. Page-bound commands are built on
			// GetCurrentPage(), not on view.Page.
			Selection selection = o as Selection;
			IController controller;

			switch (type)
			{
				case CommandType.ChangeLink:
				{
					selection = o as Selection;
					controller = arg as IController;

					if (selection != null && controller != null)
					{
						return new ModifyLinkCommand(selection, controller);
					}

					break;
				}
				case CommandType.UngroupSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new UngroupSelectionCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.GroupSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new GroupSelectionCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.SetBackGroundImage:
				{
					// ModifyPageCommand needs a controller as arg; o is ignored.
					if (arg is IController)
					{
						return new ModifyPageCommand(this.GetCurrentPage(), view, (IController)arg);
					}

					break;
				}
				case CommandType.RecognizeSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new RecognizeSelectionCommand(selection, this.GetCurrentPage(), arg);
					}

					break;
				}
				case CommandType.ChangeShade:
				{
					selection = o as Selection;

					if (selection != null)
					{
						// arg is unboxed to ShadeType without a check, so it must be a ShadeType.
						return new ChangeShadeCommand(selection, (ShadeType)arg);
					}

					break;
				}
				case CommandType.ChangeLockMode:
				{
					selection = o as Selection;

					if (selection != null && arg is LockMode)
					{
						return new ChangeSelectionLockModeCommand(selection, (LockMode)arg);
					}

					break;
				}
				case CommandType.FlipSelectionHorizontal:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new FlipHorizontalCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.FlipSelectionVertical:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new FlipVerticalCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.BringBackOrBackBringFront:
				case CommandType.SendBackwardOrSentToBackground:
				case CommandType.BringForwardOrSentForeImmediately:
				case CommandType.SendForwardOrSendToBackImmediately:
				{
					if (arg is CommandType && o is Selection)
					{
						return new ChangeSelectionOrderCommand(this.GetCurrentPage(), (Selection)o, (CommandType)arg);
					}

					break;
				}
				case CommandType.ChangeLocationAndDimension:
				{
					selection = o as Selection;
					if ((selection != null) && arg is List<ObjectWithProperties>)
					{
						return new ChangePropertiesCommand(selection, (List<ObjectWithProperties>)arg, engine);
					}

					break;
				}
				case CommandType.DeleteSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						// arg is cast to Page; null passes through, and any other type throws
						// InvalidCastException.
						return new DeleteSelectionCommand((Page)arg, selection, view);
					}

					break;
				}
				case CommandType.CloneSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new CloneCommand(this.GetCurrentPage(), selection, view, engine);
					}

					break;
				}
				case CommandType.MoveSelection:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new MoveSelectionCommand(this.GetCurrentPage(), selection, view, engine);
					}

					break;
				}
				case CommandType.CreateChild:
				{
					// The factory's instance type picks the command: eraser, text (only with a
					// controller arg, otherwise the general command), line, pen, highlighter, or
					// the general CreateChildCommand.
					if ((o != null) && (o is CreationFactory))
					{
						CreationFactory factory = (CreationFactory)o;
						if (factory.GetInstanceType() == typeof(Eraser))
						{
							return new CreateEraserCommand(this.GetCurrentPage(), factory);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Text) && arg is IController)
						{
							return new CreateTextCommand(this.GetCurrentPage(), factory, view, engine, style, (IController)arg);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Line))
						{
							return new CreateLineCommand(this.GetCurrentPage(), factory, style);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Pen))
                        {
                            return new CreatePenCommand(this.GetCurrentPage(), factory);
                        }
                        else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Highliter))
                        {
                            return new CreateHighliterCommand(this.GetCurrentPage(), factory);
                        }
						else
						{
							return new CreateChildCommand(this.GetCurrentPage(), factory, style);
						}
					}
					break;
				}
				case CommandType.CreateImmediately:
				{
					if ((o != null) && (o is CreationFactory))
					{
						CreationFactory factory = (CreationFactory)o;
						// CreateImmediately adds video and flash commands, which cast arg to
						// IController, and a multi-object command for factories whose instance
						// type is a list of objects.
						if (factory.GetInstanceType() == typeof(Video))
						{
							return new CreateVideoCommand(this.GetCurrentPage(), factory, style, view, engine, (IController)arg);
						}
                        if (factory.GetInstanceType() == typeof(Flash))
                        {
                            return new CreateFlashCommand(this.GetCurrentPage(), factory, style, view, engine, (IController)arg);
                        }
                        else if (factory.GetInstanceType() == typeof(List<ObjectWithProperties>))
						{
							return new CreateChildsCommand(this.GetCurrentPage(), factory);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Text))
						{
							return new CreateTextImmediatelyCommand(this.GetCurrentPage(), factory);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Line))
						{
							return new CreateLineCommand(this.GetCurrentPage(), factory, style);
						}
						else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Pen))
						{
							return new CreatePenCommand(this.GetCurrentPage(), factory);
						}
                        else if (factory.GetInstanceType() == typeof(EldeVel.Model.Drawn.Highliter))
                        {
                            return new CreateHighliterCommand(this.GetCurrentPage(), factory);
                        }
						else
						{
							return new CreateChildCommand(this.GetCurrentPage(), factory, style);
						}
					}
					break;
				}
				case CommandType.DeleteAllChildren:
				{
					// These two need only the current page and ignore o and arg.
					return new DeleteAllChildrenCommand(this.GetCurrentPage());
				}
				case CommandType.DisplayAllShade:
				{
					return new DisplayAllShade(this.GetCurrentPage());
				}
				case CommandType.MoveLineStart:
				{
					selection = o as Selection;
					// Line end commands need the first selected object to be a Line; the
					// single-object size and rotate commands below act on selection[0] only.
					if ((selection != null) && (selection.Count > 0) && (selection[0] is Line))
					{
						return new MoveLineStartCommand(this.GetCurrentPage(), (Line)selection[0], style);
					}

					break;
				}
				case CommandType.MoveLineEnd:
				{
					selection = o as Selection;
					if ((selection != null) && (selection.Count > 0) && (selection[0] is Line))
					{
						return new MoveLineEndCommand(this.GetCurrentPage(), (Line)selection[0], style);
					}

					break;
				}
				case CommandType.SizeWidthHeight:
				{
					selection = o as Selection;
					if ((selection != null) && (selection.Count > 0))
					{
						return new SizeWidthHeightCommand(this.GetCurrentPage(), selection[0], style);
					}

					break;
				}
				case CommandType.SizeWidth:
				{
					selection = o as Selection;
					if ((selection != null) && (selection.Count > 0))
					{
						return new SizeWidthCommand(this.GetCurrentPage(), selection[0]);
					}

					break;
				}
				case CommandType.SizeHeight:
				{
					selection = o as Selection;
					if ((selection != null) && (selection.Count > 0))
					{
						return new SizeHeightCommand(this.GetCurrentPage(), selection[0]);
					}

					break;
				}
				case CommandType.Rotate:
				{
					selection = o as Selection;

					if ((selection != null) && (selection.Count > 0))
					{
						return new RotateCommand(this.GetCurrentPage(), selection[0]);
					}

					break;
				}
				case CommandType.RotateAll:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new RotateAllCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.SizeAllWidthHeight:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new SizeAllWidthHeightCommand(this.GetCurrentPage(), selection, style);
					}

					break;
				}
				case CommandType.SizeAllWidth:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new SizeAllWidthCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.SizeAllHeight:
				{
					selection = o as Selection;
					if (selection != null)
					{
						return new SizeAllHeightCommand(this.GetCurrentPage(), selection);
					}

					break;
				}
				case CommandType.EditAutoShapeText:
				{
					selection = o as Selection;
					// Auto-shape text commands need a non-empty selection and a controller arg;
					// editing also passes the first object's properties.
					if ((selection != null) && (selection.Count > 0) && (arg is IController))
					{
						return new EditAutoShapeText(this.GetCurrentPage(), selection, selection[0].Properties, view, engine, (IController)arg);
					}

					break;
				}
				case CommandType.CreateAutoShapeText:
				{
					selection = o as Selection;
					if ((selection != null) && (selection.Count > 0) && (arg is IController))
					{
						return new CreateAutoShapeTextCommand(this.GetCurrentPage(), selection, view, engine, (IController)arg);
					}

					break;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs every second while the timer is on. With nothing tracked it repaints the view,
		/// updates the navigator and stops itself. Otherwise devices reporting "stopped" are
		/// closed, and stopped, "no file" and "paused" objects are collected, with stop-media links
		/// switched back to play-media.
		/// </summary>
		private void timerCheckAudioPlaying_Tick(object sender, EventArgs e)
		{
			// close media devices if audio playback stoped
			List<ObjectWithProperties> removingObjects = new List<ObjectWithProperties>();
			if (this.m_playingAudioObjects.Count == 0)
			{
				this.ActiveView.Invalidate();
				this.m_NavigationPane.UpdateNavigator(this.GetCurrentPageIndex(), true, false);
				this.m_timerCheckAudioPlaying.Stop();
				return;
			}
			foreach (ObjectWithProperties owp in this.m_playingAudioObjects)
            {
                if (owp.AudioDeviceStatus == "stopped")
                {
					owp.CloseAudioDevice(false);
					removingObjects.Add(owp);
                    if (owp.Link.LinkType == LinkType.ToDocumentAttachmentStopMedia)
                    {
                        owp.Link.LinkType = LinkType.ToDocumentAttachmentPlayMedia;
                    }
                }
                else if (owp.AudioDeviceStatus == "no file" || owp.AudioDeviceStatus == "paused")
                {
                    removingObjects.Add(owp);
                    if (owp.Link.LinkType == LinkType.ToDocumentAttachmentStopMedia)
                    {
                        owp.Link.LinkType = LinkType.ToDocumentAttachmentPlayMedia;
                    }
                }
            }
            // Collected objects leave the tracked list, followed by a view and navigator refresh,
            // only when something was collected and the active engine's object list is empty;
            // otherwise they stay tracked and are checked again on the next tick.
            if (this.m_playingAudioObjects.Count != 0 && removingObjects.Count != 0)
			{
				if (this.ActiveView.Engine.GetObjects().Count == 0)
				{
					foreach (ObjectWithProperties owp in removingObjects)
					{
						if (this.m_playingAudioObjects.Contains(owp))
						{
							this.m_playingAudioObjects.Remove(owp);
						}
					}
					this.ActiveView.UpdateView();
					this.m_NavigationPane.UpdateNavigator(this.GetCurrentPageIndex(), true, false);
				}
			}
		}
	}
}
