/*
 * Draws a floating palette of command buttons and keeps it in step with the commands. A derived
 * palette sets the cell size, calls InitToolGrid, then adds buttons with SetToolButton, which also
 * puts each checkable command's variant list into the outer 3x3 grid so that InitMainGridSizes can
 * reserve side space for it. A click finds the command through the button's Tag, applies that
 * command's hide rule, runs the command and opens or closes the variant list beside the button.
 * Show and hide animate the centre border between 55 percent and full size. While a popup window
 * is registered, all stylus input goes to it.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands;
using EldeVel.InteractionControls;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.ToolPalette;
using EldeVel.Utility;
using WinFormsRectangle = System.Drawing.Rectangle;
using SingletonRepository = EldeVel.Model.SingletonRepository;


namespace EldeVel.Controller.ToolPalette
{
	public abstract partial class ToolPaletteBase : UserControl, IToolPalette, IInteraction
	{
		/// <summary>
		/// Supplies the profile settings, the command manager and the pen-or-mouse mode that every
		/// sizing, styling, tooltip and input choice below reads.
		/// </summary>
		protected readonly IPerson m_person;
		/// <summary>
		/// The variant list now on screen, or null. At most one is open, because
		/// RefreshToolVariantList hides the previous list before it stores a new one.
		/// </summary>
		private ToolListUniformGrid m_openedToolList;

		/// <summary>
		/// Largest variant list width and height seen so far, margins included.
		/// UpdateToolListsMaxSizes only ever raises them, and InitMainGridSizes turns them into
		/// side column and row sizes.
		/// </summary>
		protected double m_maxToolListWidth;
		protected double m_maxToolListHeight;

		protected Rect m_availableArea;

		/// <summary>
		/// The opening animations grow the border from 55 percent to its MaxWidth and MaxHeight and
		/// fade it in over half a second. InitAnimation rebuilds them, because their from and to
		/// values are fixed when they are created.
		/// </summary>
		protected DoubleAnimation m_openningAnimationWidth;
		protected DoubleAnimation m_openningAnimationHeight;
		protected DoubleAnimation m_openningAnimationOpacity;

		/// <summary>
		/// Reverse of the opening set; the end of the opacity fade sets the whole control to
		/// Hidden.
		/// </summary>
		protected DoubleAnimation m_closingAnimationWidth;
		protected DoubleAnimation m_closingAnimationHeight;
		protected DoubleAnimation m_closingAnimationOpacity;

		private readonly OuterGlowBitmapEffect m_toolButtonGlow;

		/// <summary>
		/// Non-null exactly while a popup window is registered; the input handlers then send every
		/// down, move and up event to it.
		/// </summary>
		private InteractionController m_popupWindowController;

        /// <summary>
        /// Apart from its own setter, this class only ever clears the flag: at construction and
        /// when the width opening animation ends.
        /// </summary>
        public bool IsAnimationOpening
        {
            get { return isAnimationOpening; }
            set { isAnimationOpening = value; }
        }

		/// <summary>
		/// Filled by SetHidePaletteRules overrides, searched per click by
		/// GetPaletteHideInfoForCommand and passed by ref to PaletteHideInfo.UpdateHideInfo after
		/// each click.
		/// </summary>
		protected List<PaletteHideInfo> m_hidePaletteRulesList;
        private bool isAnimationOpening;

		public ToolListUniformGrid OpenedToolList
		{
			get { return m_openedToolList; }
		}

		/// <summary>
		/// Starts hidden. The rules list must exist before the virtual SetHidePaletteRules runs,
		/// and a derived override runs here, before the derived constructor body. CellSize is set
		/// last, so a derived constructor can size its grid from it.
		/// </summary>
		protected ToolPaletteBase(IPerson pPerson)
		{
			InitializeComponent();
			Visibility = Visibility.Hidden;

			m_toolButtonGlow = new OuterGlowBitmapEffect();
			m_toolButtonGlow.GlowColor = Color.FromRgb(150, 150, 150);
			m_toolButtonGlow.GlowSize = 5;
			m_toolButtonGlow.Opacity = 0.5;

			m_person = pPerson;

			m_maxToolListHeight = 0;
			m_maxToolListWidth = 0;
			m_openedToolList = null;

			m_hidePaletteRulesList = new List<PaletteHideInfo>();

			SetHidePaletteRules();

			InitCellSize();

			IsAnimationOpening = false;
		}

		#region [IToolPalette Members]

		public Visibility UIElementVisibility
		{
			get { return Visibility; }
			set { Visibility = value; }
		}

		public UIElement UIElement
		{
			get { return this; }
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Width of the centre column, which InitToolGridSizes sets to the border's full MaxWidth
		/// plus margins, so it reports full size even while the border is shrunk for animation.
		/// </summary>
		public double ToolGridWidth
		{
			get { return mainGrid.ColumnDefinitions[1].Width.Value; }
		}

		public double ToolGridHeight
		{
			get { return mainGrid.RowDefinitions[1].Height.Value; }
		}

		/// <summary>
		/// Height reserved above the tool grid for variant lists, as set by InitMainGridSizes.
		/// </summary>
		public double MainGridFirstRowHeight
		{
			get { return mainGrid.RowDefinitions[0].Height.Value; }
		}

		public double MainGridFirstColWidth
		{
			get { return mainGrid.ColumnDefinitions[0].Width.Value; }
		}

		public Rect AvailableArea
		{
			get { return m_availableArea; }
			set { m_availableArea = value; }
		}

		/// <summary>
		/// Each value is cast to int, which truncates toward zero: X 10.7 becomes 10 and Width 99.9
		/// becomes 99.
		/// </summary>
		public WinFormsRectangle AvailableAreaRounded
		{
			get
			{
				Rect rect = AvailableArea;
				var res = new WinFormsRectangle((int)rect.X, (int)AvailableArea.Y, (int)AvailableArea.Width,
												(int)AvailableArea.Height);
				return res;
			}
		}

		public System.Drawing.Point CenterPoint
		{
			get
			{
				// Screen pixel position of the tool grid's centre; WPF's PointToScreen throws
				// unless the grid is connected to a presentation source, so this needs a shown
				// palette.
				var p = toolGrid.PointToScreen(
					new Point((toolGrid.ActualWidth / 2), (toolGrid.ActualHeight / 2)));
				return new System.Drawing.Point((int)p.X, (int)p.Y);
			}
		}

		public InteractionController PopupWindowController
		{
			get { return m_popupWindowController; }
		}

		public ResourceDictionary FrameworkElementResources
		{
			get { return Resources; }
			set { Resources = value; }
		}

        #endregion

		protected double CellSize { get; set; }

		public System.Drawing.Point BasePoint { get; set; }

		#region [ILocation Members]

		public string Id { get { return m_person.PersonID.ToString(); } }

		#endregion

		/// <summary>
		/// Linear search in which the first rule with a matching command wins. A command with no
		/// rule gets a new HideRules.No entry, which is not added to the list.
		/// </summary>
		public PaletteHideInfo GetPaletteHideInfoForCommand(GuiCommandType commandType)
		{
			foreach (var info in m_hidePaletteRulesList)
			{
				if (info.m_CommandType == commandType)
				{
					return info;
				}
			}
			return new PaletteHideInfo(commandType, HideRules.No);
		}

		#region [IInteraction Members]

		/// <summary>
		/// Handles the input down event at the person coruonae.
		/// </summary>
		/// <param name="point">The point in screen coordinates.</param>
		public bool PersonInputDown(Point point)
		{
			// While a popup is registered, the down event is sent to it and always claimed,
			// wherever it lands. Otherwise the screen point is moved into tool grid coordinates
			// and claimed only inside [0, width) by [0, height). For example, a grid 144 wide
			// rejects p.X 144. Open variant lists lie outside this test.
			if (m_popupWindowController != null)
			{
				ForwardToPopupWindow(InteractionEventType.StylusDown, point);
				return true;
			}

			Point p = toolGrid.PointFromScreen(point);
			var size = new Size(toolGrid.ActualWidth, toolGrid.ActualHeight);
			return p.X >= 0
				&& p.X < size.Width
				&& p.Y >= 0
				&& p.Y < size.Height;
		}

		/// <summary>
		/// Handles the input move event at the person coruonae.
		/// </summary>
		/// <param name="point">The point in screen coordinates.</param>
		public void PersonInputMove(Point point)
		{
			// Move and up events are used only to feed a popup; without one, the buttons take
			// normal WPF input.
			if (m_popupWindowController != null)
			{
				ForwardToPopupWindow(InteractionEventType.StylusMove, point);
			}
		}

		/// <summary>
		/// Handles the input up event at the person coruonae.
		/// </summary>
		/// <param name="point">The point in screen coordinates.</param>
		public void PersonInputUp(Point point)
		{
			if (m_popupWindowController != null)
			{
				ForwardToPopupWindow(InteractionEventType.StylusUp, point);
			}
		}

		/// <summary>
		/// Handles the input leave event at the person coruonae.
		/// </summary>
		public void PersonInputLeave()
		{
		}

		/// <summary>
		/// Indicates if popup window is active.
		/// </summary>
		public bool IsPopupOpen()
		{
			return !(m_popupWindowController == null);
		}

		/// <summary>
		/// Gets the active popup window.
		/// </summary>
		public UIElement GetPopup()
		{
			return (m_popupWindowController != null) ?
				m_popupWindowController.Control : null;
		}

		/// <summary>
		/// Registered a popup window.
		/// </summary>
		public void RegisterPopupWindow(Window window)
		{
			// The palettes form window becomes the owner, so the popup stays above it. Each
			// non-null call keeps a single IsVisibleChanged subscription on that owner.
			if (window != null)
			{
				// (re)set owner and always subscribe to IsVisibleChanged event
				window.Owner = SingletonRepository.ServiceManager.GetToolPalettesForm().Window;
				window.Owner.IsVisibleChanged -= OnToolPalettesVisibleChanged;
				window.Owner.IsVisibleChanged += OnToolPalettesVisibleChanged;
			}

			// A null window unregisters the popup, and down events return to hit-testing the tool
			// grid.
			m_popupWindowController = (window != null) ?
				new InteractionController(window, !m_person.IsPenPerson, false) : null;
		}

		private void ForwardToPopupWindow(InteractionEventType eventType, Point point)
		{
			// Callers check for a controller first; this assumes one is registered.
			m_popupWindowController.HandleEvent(eventType, point);
		}

		/// <summary>
		/// Copies the owner's visibility onto the popup, so the popup hides and shows with the
		/// palettes form.
		/// </summary>
		private void OnToolPalettesVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var window = (Window)sender;
			if (m_popupWindowController != null)
			{
				m_popupWindowController.Control.Visibility = window.Visibility;
			}
		}

        #endregion

		/// <summary>
		/// Hook for derived palettes to fill m_hidePaletteRulesList. The base adds nothing, so
		/// every command then maps to HideRules.No.
		/// </summary>
		protected virtual void SetHidePaletteRules()
		{
		}

		/// <summary>
		/// Reads MaxWidth and MaxHeight at call time, so it must run after InitToolGridSizes or
		/// CorrectToolGridSizes: a MaxWidth of 160 gives a width animation from 88 to 160. Only the
		/// width opening and opacity closing animations get Completed handlers.
		/// </summary>
		protected void InitAnimation()
		{
            m_openningAnimationWidth = new DoubleAnimation(backgroundBorder.MaxWidth * 0.55, backgroundBorder.MaxWidth, TimeSpan.FromSeconds(0.5));
            m_openningAnimationHeight = new DoubleAnimation(backgroundBorder.MaxHeight * 0.55, backgroundBorder.MaxHeight, TimeSpan.FromSeconds(0.5));
			m_openningAnimationOpacity = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.5));
			m_openningAnimationWidth.Completed += OpenningAnimationWidthCompleted;

            m_closingAnimationWidth = new DoubleAnimation(backgroundBorder.MaxWidth, backgroundBorder.MaxWidth * 0.55, TimeSpan.FromSeconds(0.5));
            m_closingAnimationHeight = new DoubleAnimation(backgroundBorder.MaxHeight, backgroundBorder.MaxHeight * 0.55, TimeSpan.FromSeconds(0.5));
			m_closingAnimationOpacity = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(0.5));
			m_closingAnimationOpacity.Completed += CloseToolPaletteAnimationCompleted;
		}

		/// <summary>
		/// Replaces the row and column definitions with equal star-sized ones but leaves existing
		/// children in place, so buttons keep their Grid.Row and Grid.Column values.
		/// </summary>
		protected void InitToolGrid(int rowNumber, int colNumber)
		{
			toolGrid.RowDefinitions.Clear();
			toolGrid.ColumnDefinitions.Clear();
			for (var i = 0; i < rowNumber; i++)
			{
				var buttonRow = new RowDefinition();
				buttonRow.Height = new GridLength(1, GridUnitType.Star);
				toolGrid.RowDefinitions.Add(buttonRow);
			}
			for (var i = 0; i < colNumber; i++)
			{
				var buttonCol = new ColumnDefinition();
				buttonCol.Width = new GridLength(1, GridUnitType.Star);
				toolGrid.ColumnDefinitions.Add(buttonCol);
            }
            InitToolGridSizes(rowNumber, colNumber);
        }

        /// <summary>
        /// With CellSize 72, 3 rows and padding 8, MaxHeight is 72*3+16 = 232, and the centre row
        /// adds the border margin. The border starts at 55 percent (127.6) so the opening animation
        /// can grow it.
        /// </summary>
        protected void InitToolGridSizes(int rowNumber, int colNumber)
        {
            backgroundBorder.MaxHeight = CellSize * rowNumber + backgroundBorder.Padding.Top + backgroundBorder.Padding.Bottom;
            backgroundBorder.MaxWidth = CellSize * colNumber + backgroundBorder.Padding.Left + backgroundBorder.Padding.Right;
            mainGrid.RowDefinitions[1].Height = new GridLength(backgroundBorder.MaxHeight + backgroundBorder.Margin.Top + backgroundBorder.Margin.Bottom);
            mainGrid.ColumnDefinitions[1].Width = new GridLength(backgroundBorder.MaxWidth + backgroundBorder.Margin.Left + backgroundBorder.Margin.Right);

            backgroundBorder.Width = backgroundBorder.MaxWidth * 0.55;
            backgroundBorder.Height = backgroundBorder.MaxHeight * 0.55;
        }

        /// <summary>
        /// Animations are removed first, because in WPF an active animation overrides the local
        /// Width, Height and Opacity set next. A visible palette snaps to full size and full
        /// opacity; a hidden one gets the 55 percent starting size. The animations are then rebuilt
        /// from the new maxima.
        /// </summary>
        protected void CorrectToolGridSizes(int rowNumber, int colNumber)
        {
            backgroundBorder.MaxHeight = CellSize * rowNumber + backgroundBorder.Padding.Top + backgroundBorder.Padding.Bottom;
            backgroundBorder.MaxWidth = CellSize * colNumber + backgroundBorder.Padding.Left + backgroundBorder.Padding.Right;
            EndAnimation();
            if (Visibility == Visibility.Visible)
            {
                backgroundBorder.Height = backgroundBorder.MaxHeight;
                backgroundBorder.Width = backgroundBorder.MaxWidth;
                backgroundBorder.Opacity = 1;
            }
            else
            {
                backgroundBorder.Height = backgroundBorder.MaxHeight * 0.55;
                backgroundBorder.Width = backgroundBorder.MaxWidth * 0.55;
            }
            mainGrid.RowDefinitions[1].Height = new GridLength(backgroundBorder.MaxHeight + backgroundBorder.Margin.Top + backgroundBorder.Margin.Bottom);
            mainGrid.ColumnDefinitions[1].Width = new GridLength(backgroundBorder.MaxWidth + backgroundBorder.Margin.Left + backgroundBorder.Margin.Right);
            InitAnimation();
        }

        /// <summary>
        /// Side columns take the widest variant list. Pen users reserve the full list height above
        /// and below. Others reserve only the part that exceeds the centre row, never below zero: a
        /// list 300 high against a 248 centre row gives 52, and a 200 list gives 0. mainGrid is
        /// then sized to the sum of its cells.
        /// </summary>
        protected void InitMainGridSizes()
		{
			EndAnimation();

			double toolListsHeight = m_maxToolListHeight - mainGrid.RowDefinitions[1].Height.Value;
			double toolListsHeightRes = (toolListsHeight > 0) ? toolListsHeight : (0);
            double toolListsWidth = m_maxToolListWidth;

			mainGrid.ColumnDefinitions[0].Width = new GridLength(toolListsWidth);
			mainGrid.ColumnDefinitions[0].MaxWidth = toolListsWidth;
			mainGrid.ColumnDefinitions[2].Width = new GridLength(toolListsWidth);
			mainGrid.ColumnDefinitions[2].MaxWidth = toolListsWidth;

			if (m_person.IsPenPerson)
			{
				mainGrid.RowDefinitions[0].Height = new GridLength(m_maxToolListHeight);
				mainGrid.RowDefinitions[0].MaxHeight = m_maxToolListHeight;
				mainGrid.RowDefinitions[2].Height = new GridLength(m_maxToolListHeight);
				mainGrid.RowDefinitions[2].MaxHeight = m_maxToolListHeight;
			}
			else
			{
				mainGrid.RowDefinitions[0].Height = new GridLength(toolListsHeightRes);
				mainGrid.RowDefinitions[0].MaxHeight = toolListsHeightRes;
				mainGrid.RowDefinitions[2].Height = new GridLength(toolListsHeightRes);
				mainGrid.RowDefinitions[2].MaxHeight = toolListsHeightRes;
			}

			mainGrid.Height = mainGrid.RowDefinitions[0].Height.Value +
			                  mainGrid.RowDefinitions[1].Height.Value +
			                  mainGrid.RowDefinitions[2].Height.Value;
			mainGrid.Width = mainGrid.ColumnDefinitions[0].Width.Value +
			                 mainGrid.ColumnDefinitions[1].Width.Value +
			                 mainGrid.ColumnDefinitions[2].Width.Value;
		}

        /// <summary>
        /// Order matters. The cell size must change before the border is resized,
        /// CorrectToolGridSizes reuses the current row and column counts, and InitMainGridSizes
        /// reads the centre row height that CorrectToolGridSizes has just set.
        /// </summary>
        public virtual void UpdatePaletteSizes()
        {
            InitCellSize();
            CorrectToolGridSizes(toolGrid.RowDefinitions.Count, toolGrid.ColumnDefinitions.Count);
            InitMainGridSizes();
        }

        /// <summary>
        /// Small menus use 48-unit cells and all others 72.
        /// </summary>
        protected void InitCellSize()
        {
            bool isSmall = m_person.Profile.SettingsOfMenuProfile.IsSmall;
            CellSize = isSmall ? 48 : 72;
        }

		/// <summary>
		/// Acts only when the selected tool's command is checkable: it syncs that command's button
		/// and refreshes the shape recognition command state.
		/// </summary>
		protected void InitToolButtonsCheckState()
		{
			var checkableCommand = m_person.GuiCommandManager.GetCommand(m_person.Profile.SelectedTool.ToolType) as AbstractGuiCheckableCommand;
			if (checkableCommand != null)
			{
				UpdateCheckStateOfButtonForCommand(checkableCommand);
				UpdateShapeRecognCheckState();
			}
		}

		/// <summary>
		/// Builds the button and adds it to the tool grid. Only this overload returns the button.
		/// A command the person's manager does not hold gets no button (null here), as in
		/// BaseAdditionalToolPalette.
		/// </summary>
		protected ButtonBase SetToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol)
		{
			if (m_person.GuiCommandManager.GetCommand(pGuiCommandType) == null) { return null; }
			ButtonBase button = CreateToolButton(pGuiCommandType, toolProfile, pGridRow, pGridCol);
			toolGrid.Children.Add(button);
            return button;
		}

		protected void SetToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol, int columnsNumber)
		{
			if (m_person.GuiCommandManager.GetCommand(pGuiCommandType) == null) { return; }
			toolGrid.Children.Add(CreateToolButton(pGuiCommandType, toolProfile, pGridRow, pGridCol, columnsNumber));
		}

		protected void SetToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol, int columnsNumber, int rowsNumber)
		{
			if (m_person.GuiCommandManager.GetCommand(pGuiCommandType) == null) { return; }
			toolGrid.Children.Add(CreateToolButton(pGuiCommandType, toolProfile, pGridRow, pGridCol, columnsNumber, rowsNumber));
		}

		/// <summary>
		/// Single-column form of the list layout: passes 1 as columnsNumber.
		/// </summary>
		private ButtonBase CreateToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol)
		{
			return CreateToolButton(pGuiCommandType, toolProfile, pGridRow, pGridCol, 1);
		}

		/// <summary>
		/// A checkable command gets a TPButtonWithToolList. Its variant list, if any, starts hidden
		/// and goes into mainGrid rather than toolGrid, so SetToolListPosition can place it
		/// anywhere over the palette; its size widens the reserved side space. Any other command
		/// gets an InteractionButton.
		/// </summary>
		private ButtonBase CreateToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol, int columnsNumber)
		{
			IGuiCommand guiCommand = m_person.GuiCommandManager.GetCommand(pGuiCommandType);
			ButtonBase button;
			if (guiCommand is AbstractGuiCheckableCommand)
			{
				var tpButton = new TPButtonWithToolList(this);
				tpButton.InitToolList(guiCommand, toolProfile, pGridCol, columnsNumber);
				if (tpButton.ToolVariantsList != null)
				{
					tpButton.ToolVariantsList.Visibility = Visibility.Hidden;
					mainGrid.Children.Add(tpButton.ToolVariantsList);
					UpdateToolListsMaxSizes(tpButton.ToolVariantsList);
				}
				button = tpButton;
			}
			else
			{
				button = new InteractionButton();
			}
            UpdateButton(button, guiCommand);
			button.SetValue(Grid.RowProperty, pGridRow);
			button.SetValue(Grid.ColumnProperty, pGridCol);
			// Every lookup by command casts Tag to GuiCommandType, so each tool grid child must
			// carry one.
			button.Tag = pGuiCommandType;

			// Keeps image, tooltip and enabled state current; the subscription is added on each
			// creation and not removed here.
			guiCommand.Changed += OnCommandChanged;

			// Tooltips are shown only for non-pen users. For WBPointer the text is written onto
			// the command itself, so every reader of its ToolTipText sees the new text.
			if (!m_person.IsPenPerson)
			{
				// change tooltip for Mouse/Pen command for Kid and General interfaces
				if (guiCommand.Type == GuiCommandType.WBPointer)
				{
					guiCommand.ToolTipText = Locale.RemoveAmps(Locale.TPMouse);
				}
				button.ToolTip = Locale.RemoveAmps(guiCommand.ToolTipText);
			}
            // When the touch type changed and the user is not a pen user, the button gets no Click
            // handler: its Checked and Unchecked events resync check state instead. Otherwise
            // Click runs ButtonClick. In this overload, Checked and Unchecked are hooked only in
            // the first branch.
            if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() && !m_person.IsPenPerson)
            {
				if (guiCommand is AbstractGuiCheckableCommand)
				{
					(guiCommand as AbstractGuiCheckableCommand).CheckedChanged += ToolPaletteForm_CheckedChanged;
					if (button is TPButtonWithToolList)
					{
						(button as TPButtonWithToolList).Checked += delaycheck;
						(button as TPButtonWithToolList).Unchecked += delayuncheck;
					}
				}
			}
			else
			{
				button.Click += ToolButton_Click;
				if (guiCommand is AbstractGuiCheckableCommand)
					(guiCommand as AbstractGuiCheckableCommand).CheckedChanged += ToolPaletteForm_CheckedChanged;
			}
			return button;
		}



		/// <summary>
		/// Like the five-argument version, but passes a row count to InitToolList. For variant
		/// buttons it always hooks Checked and Unchecked. It adds Click and then removes it in the
		/// touch-changed non-pen case, which gives the same click wiring.
		/// </summary>
		private ButtonBase CreateToolButton(GuiCommandType pGuiCommandType, AbstractProfiler toolProfile, int pGridRow, int pGridCol, int columnsNumber, int rowsNumber)
		{
			IGuiCommand guiCommand = m_person.GuiCommandManager.GetCommand(pGuiCommandType);
			ButtonBase button;
			if (guiCommand is AbstractGuiCheckableCommand)
			{
				var tpButton = new TPButtonWithToolList(this);
				tpButton.InitToolList(guiCommand, toolProfile, pGridCol, columnsNumber, rowsNumber);
				if (tpButton.ToolVariantsList != null)
				{
					tpButton.ToolVariantsList.Visibility = Visibility.Hidden;
					mainGrid.Children.Add(tpButton.ToolVariantsList);
					UpdateToolListsMaxSizes(tpButton.ToolVariantsList);
				}
				button = tpButton;
			}
			else
			{
				button = new InteractionButton();
			}
			UpdateButton(button, guiCommand);
			button.SetValue(Grid.RowProperty, pGridRow);
			button.SetValue(Grid.ColumnProperty, pGridCol);
			button.Tag = pGuiCommandType;

			guiCommand.Changed += OnCommandChanged;

			if (!m_person.IsPenPerson)
			{
				// change tooltip for Mouse/Pen command for Kid and General interfaces
				if (guiCommand.Type == GuiCommandType.WBPointer)
				{
					guiCommand.ToolTipText = Locale.RemoveAmps(Locale.TPMouse);
				}
				button.ToolTip = Locale.RemoveAmps(guiCommand.ToolTipText);
			}
			button.Click += ToolButton_Click;
            if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() && !m_person.IsPenPerson)
            {
				button.Click -= ToolButton_Click;
			}
			if (guiCommand is AbstractGuiCheckableCommand)
			{
				(guiCommand as AbstractGuiCheckableCommand).CheckedChanged += ToolPaletteForm_CheckedChanged;
				if (button is TPButtonWithToolList)
				{
					(button as TPButtonWithToolList).Checked += delaycheck;
					(button as TPButtonWithToolList).Unchecked += delayuncheck;
				}
			}
			return button;
		}

		/// <summary>
		/// Occurs when the command state has been changed.
		/// </summary>
		private void OnCommandChanged(object sender, EventArgs e)
		{
			// Sender is the command whose state changed; its button is found by Tag and redrawn.
			var cmd = (IGuiCommand)sender;
			ButtonBase button = GetButtonByCommand(cmd.Type);
			UpdateButton(button, cmd);
		}

		/// <summary>
		/// Refreshes tooltip (non-pen users only), image and style, then enabled state from the
		/// command.
		/// </summary>
		private void UpdateButton(ButtonBase pButton, IGuiCommand pCmd)
		{
			if (!m_person.IsPenPerson)
			{
				pButton.ToolTip = Locale.RemoveAmps(pCmd.ToolTipText);
			}
			UpdateButtonImage(pButton, pCmd);
			pButton.IsEnabled = pCmd.Enabled;
		}

		private ButtonBase GetButtonByCommand(GuiCommandType pCommandType)
		{
			// Returns the first button whose Tag matches, or null. The foreach cast throws if a
			// child is not a ButtonBase.
			foreach (ButtonBase button in toolGrid.Children)
			{
                var commType = (GuiCommandType)button.Tag;
                if (pCommandType == commType)
				{
					return button;
				}
			}
			return null;
		}

		private ButtonBase GetFocusedButton()
		{
			// Returns the first focused button, or null when none has focus.
			foreach (ButtonBase button in toolGrid.Children)
			{
				if (button.IsFocused)
					return button;
			}
			return null;
		}

		/// <summary>
		/// Margins are included, so a list 200 wide with 5 on each side counts as 210.
		/// </summary>
		private void UpdateToolListsMaxSizes(ToolListUniformGrid toolList)
		{
			m_maxToolListHeight = Math.Max(toolList.Height + toolList.Margin.Top + toolList.Margin.Bottom, m_maxToolListHeight);
			m_maxToolListWidth = Math.Max(toolList.Width + toolList.Margin.Left + toolList.Margin.Right, m_maxToolListWidth);
		}

		private void ToolPaletteForm_CheckedChanged(object sender, EventArgs e)
		{
			UpdateCheckStateOfButtonForCommand((AbstractGuiCheckableCommand)sender);
		}

		/// <summary>
		/// Null-safe for non-checkable commands cast with as. Only TPButtonWithToolList children
		/// are checked, and the loop stops at the first match.
		/// </summary>
		private void UpdateCheckStateOfButtonForCommand(AbstractGuiCheckableCommand command)
		{
			if (command == null)
			{
				return;
			}
			for (var i = 0; i < toolGrid.Children.Count; i++)
			{
				var tpButton = toolGrid.Children[i] as TPButtonWithToolList;
				if (tpButton != null && tpButton.Tag != null && tpButton.Tag is GuiCommandType && (GuiCommandType)tpButton.Tag == command.Type)
				{
					tpButton.IsChecked = command.Checked;
					return;
				}
			}
		}

		private void UpdateShapeRecognCheckState()
		{
			// The direct cast throws if the SearchObject command is not a
			// ShapeRecognitionGuiCommand.
			var cmd = (ShapeRecognitionGuiCommand)m_person.GuiCommandManager.GetCommand(GuiCommandType.SearchObject);
			cmd.UpdateState();
		}

		private void ToolButton_Click(object sender, RoutedEventArgs e)
		{
			// Ignores senders that are not buttons tagged with a command type.
			if (sender is ButtonBase)
			{
				var tpButton = (ButtonBase)sender;
				if (tpButton.Tag != null && tpButton.Tag is GuiCommandType)
				{
					ButtonClick(tpButton);
				}
			}
		}

		//virtual click for button  GuiCommand
	    public void VirtualClick(GuiCommandType type)
	    {
	        // A toggle button is checked first, so its state matches before the same click path
	        // runs without a real Click event.
	        ButtonBase button = GetButtonByCommand(type);
	        // A button left out for want of its command is not clicked.
	        if (button == null) { return; }
            if (button is ToggleButton)
                (button as ToggleButton).IsChecked = true;
	        ButtonClick(button);
	    }
		/// <summary>
		/// A command whose rule hides on click hides the palette before it runs and marks the main
		/// layered form for focus afterwards. The rule record is then updated by ref, so
		/// UpdateHideInfo may change the stored list.
		/// </summary>
		private void ButtonClick(ButtonBase tpButton)
		{
			IGuiCommand cmd = m_person.GuiCommandManager.GetCommand((GuiCommandType)tpButton.Tag);

			PaletteHideInfo hideInfo = GetPaletteHideInfoForCommand((GuiCommandType)tpButton.Tag);
			bool needActivateMain = false;

			if (hideInfo.IsDefined && hideInfo.IsHideOnBttnClick)
			{
				Visibility = Visibility.Hidden;
				needActivateMain = true;
			}

			PaletteHideInfo.UpdateHideInfo(hideInfo, ref m_hidePaletteRulesList);

			// special case for MakePanoramaCommand, because two commands must be executed
			if (cmd.Type == GuiCommandType.MakePanoramaComplex)
			{
				// The selected tool is read before the pointer command changes it, so it can be
				// restored after the panorama command runs.
				var toolType = m_person.Profile.SelectedTool.ToolType;
				var beforePanoramaCmd1 = m_person.GuiCommandManager.GetCommand(GuiCommandType.WBPointer);
				beforePanoramaCmd1.Execute();

				cmd.Execute();

				var beforePanoramaCmd2 = m_person.GuiCommandManager.GetCommand(toolType);
				beforePanoramaCmd2.Execute();
			}
			else
			{
				cmd.Execute();
			}

			// For variant buttons, check states are refreshed. Clicking the button whose list is
			// open closes it; any other variant button opens its own list.
			if (tpButton is TPButtonWithToolList)
			{
				UpdateShapeRecognCheckState();
				UpdateCheckStateOfButtonForCommand(cmd as AbstractGuiCheckableCommand);

				var tpButtonTool = (TPButtonWithToolList)tpButton;
				if (m_openedToolList != null && m_openedToolList == tpButtonTool.ToolVariantsList)
				{
					HideOpenedToolList();
				}
				else
				{
					RefreshToolVariantList(tpButton as TPButtonWithToolList);
				}
			}

			if (needActivateMain)
			{
				// Gives keyboard focus back to the main layered form after the palette hid itself.
				Win32Interop.User32.SetFocus(EldeVel.Configuration.GlobalSettings.LayeredFormHandle);
			}
		}

		/// <summary>
		/// Opening a new list refreshes its images from its profile, closes the old one, records
		/// the new one, links it to this palette, positions it and opens it. Clicking the owner of
		/// the open list closes it, and a button without a list closes whatever list is open.
		/// </summary>
		private void RefreshToolVariantList(TPButtonWithToolList pButton)
		{
            if (pButton.ToolVariantsList != null)
			{
                if (m_openedToolList != pButton.ToolVariantsList)
                {
                    pButton.UpdateToolVariantImages(pButton.ToolVariantsList.ToolProfile);
                    HideOpenedToolList();
    				m_openedToolList = pButton.ToolVariantsList;
    				m_openedToolList.Palette = this;
    				SetToolListPosition(pButton);
    				m_openedToolList.Open();
    			}
    			else
    			{
    				HideOpenedToolList();
    			}
            }
			if (pButton.ToolVariantsList == null && m_openedToolList != null)
			{
				HideOpenedToolList();
			}
		}

		public void SetToolListPosition(ButtonBase pButton)
		{
			if (m_openedToolList == null || pButton == null)
			{
				return;
			}
			// Spanning all nine cells from the top left lets the margin work as an absolute offset
			// inside mainGrid, and ZIndex 5 draws the list above the buttons.
			m_openedToolList.SetValue(Grid.ColumnSpanProperty, 3);
			m_openedToolList.SetValue(Grid.RowSpanProperty, 3);
			m_openedToolList.SetValue(Grid.RowProperty, 0);
			m_openedToolList.SetValue(Grid.ColumnProperty, 0);
			m_openedToolList.SetValue(VerticalAlignmentProperty, VerticalAlignment.Top);
			m_openedToolList.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
			m_openedToolList.SetValue(Panel.ZIndexProperty, 5);

			Thickness margin = CalcToolListMargin(pButton);

			m_openedToolList.SetValue(MarginProperty, margin);
			m_openedToolList.Focus();
		}

		private Thickness CalcToolListMargin(ButtonBase pButton)
		{
			// Horizontal placement is 5 units left or right of the button: with rc.Left 200 and a
			// list 150 wide, the left placement gives Left 45. Vertical placement clamps the
			// button's top between a lower bound and maxTop.
			Rect rc = GetClientRect(mainGrid, pButton);
			var m = new Thickness(0, 0, 0, 0);
			// try to dispose on the left or right side
			bool bIsLeft = IsToolListLeftSide(5, pButton);
			if (bIsLeft)
			{
				m.Left = rc.Left - m_openedToolList.Width - 5;
			}
			else
			{
				m.Left = rc.Right + 5;
			}

			// veritical calculation
			Window mainWindow = SingletonRepository.ServiceManager.GetToolPalettesForm().Window;
			Rect rcClientScreen = GetClientRect(mainWindow, mainGrid); // main gird inside LayeredForm

			// If mainGrid starts above the window (Top -30), lists may not start above 30; any
			// part of mainGrid below the window's bottom edge reduces maxTop.
			double top = (rcClientScreen.Top <= 0) ? (rcClientScreen.Top * (-1)) : 0;
			double bottom = Math.Max(rcClientScreen.Bottom - mainWindow.ActualHeight, 0);

			double maxTop = mainGrid.ActualHeight - bottom - m_openedToolList.Height;

			double towTop = rc.Top;

			// For pen users with the list on the right, the list first tries to go below the Help
			// button. If it would not fit, it moves right of Help and keeps the top limit
			// unchanged.
			if (m_person.IsPenPerson && !bIsLeft)
			{
				ButtonBase buttonHelp = GetButtonByCommand(GuiCommandType.Help);
				Rect helpRect = GetClientRect(mainGrid, buttonHelp);
				double newTop = helpRect.Bottom + 5;
				if (newTop > maxTop)
				{
					m.Left = helpRect.Right + 5;
				}
				else
				{
					top = newTop;
				}
			}

			// maxTop is applied first, so when the two limits conflict the lower bound wins.
			if (towTop > maxTop)
				towTop = maxTop;
			if (towTop < top)
				towTop = top;

			m.Top = towTop;
			return m;
		}

		/// <summary>
		/// Returns true for left. Too little room on the left (rc.Left - 5 &lt; list width) forces
		/// right; too little room on the right forces left. When both sides fit, column 2 goes
		/// right and every other column goes left. With no window, only the column test applies.
		/// </summary>
		private bool IsToolListLeftSide(double distance, FrameworkElement pButton)
		{
			Window mainWindow = SingletonRepository.ServiceManager.GetToolPalettesForm().Window;
			double width = m_openedToolList.Width;
			if (mainWindow != null)
			{
				Rect rcClient = GetClientRect(mainWindow, pButton);
				if (rcClient.Left - distance < width)
				{
					return false;
				}

				var clientWidth = mainWindow.ActualWidth;
				if (clientWidth - rcClient.Right - distance < width)
				{
					return true;
				}
			}
			// drop ToolList in right side for the second row and highter
			var colNumber = (int)pButton.GetValue(Grid.ColumnProperty);
			if (colNumber == 2)
			{
				return false;
			}
			// by default, put toolList into right side
			return true;
		}

		/// <summary>
		/// Returns an empty rect for a null owner. The screen pixel offset is divided by the
		/// DpiHelper ratios, so the position shares units with ActualWidth and ActualHeight.
		/// </summary>
		protected static Rect GetClientRect(FrameworkElement owner, FrameworkElement element)
		{
			if (owner == null)
			{
				return new Rect();
			}
			Point elementPoint = element.PointToScreen(new Point(0, 0));
			Point ownerPoint = owner.PointToScreen(new Point(0, 0));
			var rcRelToScrn = new Rect();
			rcRelToScrn.Location = new Point((elementPoint.X - ownerPoint.X) / DpiHelper.DpiXRatio, (elementPoint.Y - ownerPoint.Y) / DpiHelper.DpiYRatio);
			rcRelToScrn.Height = element.ActualHeight;
			rcRelToScrn.Width = element.ActualWidth;
			return rcRelToScrn;
		}

		/// <summary>
		/// Does nothing when no list is open. Resetting the margin stops a stale offset carrying
		/// over when the list is positioned again.
		/// </summary>
		protected void HideOpenedToolList()
		{
			if (m_openedToolList != null)
			{
				m_openedToolList.Visibility = Visibility.Hidden;
				m_openedToolList.Margin = new Thickness(0);
				m_openedToolList = null;
			}
		}

		// Handler responding to disappearing of Tool Palette
		private void CloseToolPaletteAnimationCompleted(object sender, EventArgs e)
		{
			// Runs when the closing opacity fade ends, so the control stays visible until it has
			// faded.
			Visibility = Visibility.Hidden;
		}

		// Handler responding to occuring of Tool Palette
		private void OpenningAnimationWidthCompleted(object sender, EventArgs e)
		{
            IsAnimationOpening = false;
		}

		// Get rect by for button by GuiCommandType.
		public WinFormsRectangle GetButtonRect(GuiCommandType pCommandType)
		{
			// Falls back to the WB tool palette when this palette has no such button, and returns
			// a zero rectangle when neither has one.
			var button = (FrameworkElement)GetButtonByCommand(pCommandType);
			if (button == null && SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette() != null)
			{
				return ((BaseAdditionalToolPalette)SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette()).GetButtonRect(pCommandType);
			}
			return (GetElementRect(button));
		}

		public WinFormsRectangle GetActiveButtonRect()
		{
			var button = (FrameworkElement)GetFocusedButton();
			if (button == null && SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette() != null)
			{
				return ((BaseAdditionalToolPalette)SingletonRepository.ServiceManager.GetToolPalettesForm().GetWBToolPalette()).GetActiveButtonRect();
			}
			return (GetElementRect(button));
		}

		/// <summary>
		/// Unlike GetClientRect, this keeps raw screen pixels, truncated to int, with no DPI
		/// division.
		/// </summary>
		private static WinFormsRectangle GetElementRect(FrameworkElement element)
		{
			var rc = new WinFormsRectangle();
			if (element != null)
			{
				Point buttonPoint = element.PointToScreen(new Point(0, 0));
				rc.X = (int)buttonPoint.X;
				rc.Y = (int)buttonPoint.Y;
				rc.Width = (int)element.ActualWidth;
				rc.Height = (int)element.ActualHeight;
			}
			return rc;
		}

		//This function will launch animation for the ToolPalette
		public void ShowPalette()
		{
			// Visibility is set first so the animation is seen; the border starts from the opening
			// animations' 55 percent values.
			Visibility = Visibility.Visible;
            BeginAnimation();
        }

        public void BeginAnimation()
        {
            backgroundBorder.BeginAnimation(OpacityProperty, m_openningAnimationOpacity);
            backgroundBorder.BeginAnimation(WidthProperty, m_openningAnimationWidth);
            backgroundBorder.BeginAnimation(HeightProperty, m_openningAnimationHeight);
        }

        /// <summary>
        /// Passing null to BeginAnimation removes each animation, so the border returns to its
        /// local Width, Height and Opacity.
        /// </summary>
        public void EndAnimation()
        {
            backgroundBorder.BeginAnimation(OpacityProperty, null);
            backgroundBorder.BeginAnimation(WidthProperty, null);
            backgroundBorder.BeginAnimation(HeightProperty, null);
        }
        
		/// <summary>
		/// Closes the open list first, so a list is never left open while the palette is hidden.
		/// </summary>
		public void HidePalette()
		{
			HideOpenedToolList();
		// Instead of animation visibility property is set to the Hidden state
			Visibility = Visibility.Hidden;
		}
		// Update ToolVarian images for button with ToolList
		public void UpdateToolVariantImages(AbstractProfiler profile, GuiCommandType guiCommandType)
		{
			// Does nothing when no variant button has that command.
			TPButtonWithToolList button = FindButtonByCommandType(guiCommandType);
			if (button != null)
			{
				button.UpdateToolVariantImages(profile);
			}
		}

		/// <summary>
		/// Padding changes first, because CorrectToolGridSizes adds padding to the cell sizes.
		/// </summary>
		public void UpdateToolPaletteIcons()
		{
			UpdateBackground();
			RefreshButtonImages();
            UpdatePaletteSizes();
		}

		// Find button with ToolList by GuiCommandType.
		private TPButtonWithToolList FindButtonByCommandType(GuiCommandType pGuiCommandType)
		{
			// Only variant buttons are searched; a plain button with the same Tag is skipped.
			foreach (UIElement elem in toolGrid.Children)
			{
				if (elem is TPButtonWithToolList)
				{
					var button = elem as TPButtonWithToolList;
					var commandType = (GuiCommandType)button.Tag;
					if (commandType == pGuiCommandType)
					{
						return button;
					}
				}
			}
			return null;
		}

		public void SetDependencyPropertyValue(DependencyProperty dp, object value)
		{
			SetValue(dp, value);
		}

		/// <summary>
		/// Redraws every button from its current command and skips command types the manager does
		/// not return.
		/// </summary>
		public void RefreshButtonImages()
		{
			foreach (ButtonBase button in toolGrid.Children)
			{
				var commandType = (GuiCommandType)button.Tag;
				IGuiCommand cmd = m_person.GuiCommandManager.GetCommand(commandType);
				if (cmd != null)
				{
					UpdateButton(button, cmd);
				}
			}
		}

		// Update background image for the palette:shadow and rounded rect with opacity
		protected virtual void UpdateBackground()
		{
			// Small menus get 4 units of padding and others 8; this feeds the border size in the
			// sizing methods.
			bool isSmall = m_person.Profile.SettingsOfMenuProfile.IsSmall;
			backgroundBorder.Padding = isSmall ? new Thickness(4) : new Thickness(8);
		}
		// Update image for button
		protected void UpdateButtonImage(ButtonBase button, IGuiCommand cmd)
		{
			// One of four icons is chosen by size and by general or kid layout, and greyed when
			// the command is disabled. Stretch None shows it at its own pixel size, centred in the
			// cell.
			bool isSmall = m_person.Profile.SettingsOfMenuProfile.IsSmall;
			bool isGeneral = m_person.Profile.SettingsOfMenuProfile.IsGeneral;

			System.Drawing.Image image;
			if (isSmall)
			{
				image = isGeneral ? cmd.IconSmall : cmd.IconKidSmall;
			}
			else
			{
				image = isGeneral ? cmd.IconBig : cmd.IconKidBig;
			}
			if (!cmd.Enabled)
			{
				image = ImagesHelper.MakeDisabledImage(image);
			}
			var imgContent = new Image {
				Source = ImagesHelper.ConvertImageToWPF(image),
				Stretch = Stretch.None,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			button.Content = imgContent;
			InitButtonStyle(button);
		}

		/// <summary>
		/// Style keys come from general or kid layout, small or large size, and toggle or plain
		/// button. ShowOnDisabled keeps tooltips on disabled buttons.
		/// </summary>
		private void InitButtonStyle(ButtonBase button)
		{
			bool isSmall = m_person.Profile.SettingsOfMenuProfile.IsSmall;
			bool isGeneral = m_person.Profile.SettingsOfMenuProfile.IsGeneral;
			// Init style for Button with ToolList: updates border rectangle and mark image
			if (button is TPButtonWithToolList)
			{
				var tpButton = (TPButtonWithToolList)button;
				tpButton.UpdateToolVariantStyle(isGeneral);
			}

			// set button style
			if (isGeneral)
			{
				if (button is ToggleButton)
				{
					button.Style = isSmall ?
								   Resources["GeneralToggleButtonSmall"] as Style :
								   Resources["GeneralToggleButton"] as Style;
				}
				else
				{
					button.Style = isSmall ?
								   Resources["GeneralButtonSmall"] as Style :
								   Resources["GeneralButton"] as Style;
				}
			}
			else
			{
				if (button is ToggleButton)
				{
					button.Style = isSmall ?
								   Resources["KidToggleButtonSmall"] as Style :
								   Resources["KidToggleButton"] as Style;
		}
		else
		{
					button.Style = isSmall ?
								   Resources["KidButtonSmall"] as Style :
								   Resources["KidButton"] as Style;
				}
			}
			ToolTipService.SetShowOnDisabled(button, true);
		}
		// Fire a button click event manually.
		public void PerformToolButtonClick(ButtonBase clickedButton)
		{
			// Calls the handler directly instead of raising the routed event, so no other Click
			// handlers run, and it works even where touch wiring left Click unhooked.
			var e = new RoutedEventArgs(ButtonBase.ClickEvent, clickedButton);
			e.Source = clickedButton;
			ToolButton_Click(clickedButton, e);
		}

		/// <summary>
		/// Runs on Checked in touch-changed wiring: resyncs shape recognition and this button's
		/// check state from its command.
		/// </summary>
		void delaycheck(object sender, RoutedEventArgs e)
		{
			IGuiCommand cmd = m_person.GuiCommandManager.GetCommand((GuiCommandType)((sender as TPButtonWithToolList)).Tag);
			UpdateShapeRecognCheckState();
			UpdateCheckStateOfButtonForCommand(cmd as AbstractGuiCheckableCommand);
		}
		/// <summary>
		/// Same resync as delaycheck, run when the button is unchecked.
		/// </summary>
		void delayuncheck(object sender, RoutedEventArgs e)
		{
			IGuiCommand cmd = m_person.GuiCommandManager.GetCommand((GuiCommandType)((sender as TPButtonWithToolList)).Tag);
			UpdateShapeRecognCheckState();
			UpdateCheckStateOfButtonForCommand(cmd as AbstractGuiCheckableCommand);
		}
	}
	
}
