/*
 * Runs a transparent full-screen canvas window that holds two side tabs and, per person, one tool
 * palette, and routes pointer input to whichever registered control is under the point. Input
 * comes in through HandleInputEvent, which uses the per-person controller lists built by
 * AddPersonController and remembers the last controller per person so it can send leave events.
 * Palettes are created lazily once per person, placed by MovePalette inside an available area, and
 * moved again when the work area or display settings change. Tab positions and the finger palette
 * size are written back to the configuration managers when they change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using EldeVel.InteractionControls;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Configuration;
using EldeVel.Localization;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using CommonConfiguration;
using Win32Interop;
using EldeVel.Controller.ToolPalette.GuiCommands;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.Controller.ToolPalette
{
	/// <summary>
	/// Interaction logic for ToolPalettesForm.xaml
	/// </summary>
	public sealed partial class ToolPalettesForm : InteractionWindow, IToolPalettesForm
	{
		public PowerPointToolPalette PPTToolPalette { get; private set; }
		public WhiteBoardToolPalette WBToolPalette { get; private set; }
		public IntPtr Win32Handle { get; set; }
		public Window Window { get { return this; } }
		public bool FrameworkElementIsInitialized { get { return IsInitialized; } }

		/// <summary>
		/// Last work area applied to the window; UpdateToolPalettesFormFrame compares against it so
		/// repeated calls with an unchanged area do nothing.
		/// </summary>
		Rectangle m_oldWorkingArea;
		/// <summary>
		/// One palette per person ID; CreateToolPalette returns the existing entry rather than
		/// adding a duplicate key.
		/// </summary>
		readonly Dictionary<uint, IToolPalette> m_toolPalettes;
		/// <summary>
		/// Every interactive control registered for a person, in registration order; GetController
		/// walks this list and later hits can replace earlier ones.
		/// </summary>
		readonly Dictionary<uint, List<InteractionController>> m_controllers;
		/// <summary>
		/// Controller that handled the person's previous event, used to send a leave event when
		/// input moves to another control.
		/// </summary>
		readonly Dictionary<uint, InteractionController> m_prevControllers;
		/// <summary>
		/// Screen point of the latest Down or Up; Move events are reported at this point once it
		/// has a value.
		/// </summary>
		Point? m_upPoint;
		/// <summary>
		/// Grows by one each time a palette is shown so the newest palette gets the highest Canvas
		/// ZIndex.
		/// </summary>
		int m_maxZIndex;
		private DisableWindowActivationHack m_DisableWindowActivationHack;
		private IntPtr m_hOwner;
		/// <summary>
		/// Cursor screen position captured on left button down in WndProcTab and paired with the
		/// button up position to detect clicks.
		/// </summary>
		Point m_mouseScreenPoint;
		/// <summary>
		/// Re-entrancy guard for the button up handling in WndProcTab.
		/// </summary>
		private bool m_InWndProcTab = false;

		public Window GetPPTToolPalette()
		{
			return PPTToolPalette;
		}

		public Window GetWBToolPalette()
		{
			return WBToolPalette;
		}

		/// <summary>
		/// Cleared when WndProcTab performs a palette button click and set again just before it
		/// raises a tab event; FingerToolPaletteTab_Click returns early while it is false.
		/// </summary>
		private bool m_EnableToolPaletteShowFlg = true;

		#region constructors
		/// <summary>
		/// The dictionaries must exist before InitializeToolPalettesForm, since that call registers
		/// the tabs as controllers and may create palettes. On Windows 8 the window is sized to the
		/// primary work area by hand and that area is stored as the baseline; on other systems
		/// AdjustLocationAndSize maximizes it later instead.
		/// </summary>
		public ToolPalettesForm()
		{
			InitializeComponent();
			m_hOwner = IntPtr.Zero;
			m_toolPalettes = new Dictionary<uint, IToolPalette>();
			m_controllers = new Dictionary<uint, List<InteractionController>>();
			m_prevControllers = new Dictionary<uint, InteractionController>();

			InitializeToolPalettesForm();
			if (GlobalSettings.AppType == GlobalSettings.ApplicationType.Flipchart)
			{
				// In Flipchart mode every layout pass and every display settings change re-checks
				// the maximized state.
				mainCanvas.LayoutUpdated += MainCanvas_LayoutUpdated;
				SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
			}

			if (OSVersion.IsWin8OS)
			{
				WindowState = WindowState.Normal;

				Width = Screen.PrimaryScreen.WorkingArea.Width;
				Height = Screen.PrimaryScreen.WorkingArea.Height;
				Left = Screen.PrimaryScreen.WorkingArea.Left;
				Top = Screen.PrimaryScreen.WorkingArea.Top;

				m_oldWorkingArea = Screen.PrimaryScreen.WorkingArea;
			}

			m_mouseScreenPoint = new Point();
		}
		#endregion /constructors

		#region public methods
		/// <summary>
		/// Reads the current work area through SystemParametersInfo and, only when it differs from
		/// the stored one, resizes the window to it, reopens a visible palette for person 0 and
		/// keeps the drawing tool windows inside the area before storing the new area.
		/// </summary>
		public void UpdateToolPalettesFormFrame()
		{
			Win32Types.RECT workArea = new Win32Types.RECT();
			User32.SystemParametersInfo((uint)Win32Types.SPIActions.SPI_GETWORKAREA, 0, ref workArea, 3);

			// Example: a taskbar docked on the right shrinks the area from 1920 to 1860 wide, so
			// this branch runs once and the window becomes 1860 wide.
			if (m_oldWorkingArea != (Rectangle)(workArea))
			{
				// Work area changed
				Width = workArea.Width;
				Height = workArea.Height;
				Left = workArea.Left;
				Top = workArea.Top;

				IToolPalette toolPalette = GetPersonToolPalette(0);

				if (toolPalette != null && toolPalette.UIElementVisibility == Visibility.Visible)
				{
					// Reopen person tool palette for update all widgets after layout updated
					TabDockStyle dockStyle = (TabDockStyle)GetValue(FingerToolPaletteTab.DockStyleProperty);
					// BasePoint is the corrected point stored by ShowToolPalette, so the palette
					// reopens at the tab it was opened from.
					System.Drawing.Point pLocation = ((ToolPaletteBase)toolPalette).BasePoint;

					// Modify location for right tab
					if (dockStyle != TabDockStyle.Bottom && pLocation.X > m_oldWorkingArea.Width / 2)
					{
						pLocation.X = workArea.Right;
					}

					ShowToolPalette(SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(0), pLocation, (Rectangle)workArea);
				}

				if (WBToolPalette != null)
				{
					// Only runs when the work area is narrower than the screen, i.e. part of the
					// width is taken by a side taskbar.
					if (workArea.Width < Screen.PrimaryScreen.Bounds.Width)
					{
						// Reposition viewer if taskbar is visible
						if (workArea.Left > WBToolPalette.Left)
						{
							// The window's left edge lies under a left-side taskbar, so it is
							// pushed to the work area's left edge.
							WBToolPalette.Left = workArea.Left;
						}
						else
						{
							System.Drawing.Rectangle rPrimaryScreenBounds = Screen.PrimaryScreen.Bounds;

							// Compares the width taken on the right with the free space right of
							// the window; with a 1920 screen, area right 1860, Left 1800 and width
							// 100, 60 > 20 so Left becomes 1760.
							if (rPrimaryScreenBounds.Right - workArea.Right > Screen.PrimaryScreen.Bounds.Width - WBToolPalette.Left - WBToolPalette.ActualWidth)
							{
								WBToolPalette.Left = workArea.Right - WBToolPalette.ActualWidth;
							}
						}
					}
				}

				if (PPTToolPalette != null)
				{
					if (workArea.Width < Screen.PrimaryScreen.Bounds.Width)
					{
						// Reposition viewer if taskbar is visible
						if (workArea.Left > PPTToolPalette.Left)
						{
							// Same rule as for WBToolPalette above, applied to the PowerPoint
							// palette window.
							PPTToolPalette.Left = workArea.Left;
						}
						else
						{
							System.Drawing.Rectangle rPrimaryScreenBounds = Screen.PrimaryScreen.Bounds;

							if (rPrimaryScreenBounds.Right - workArea.Right > Screen.PrimaryScreen.Bounds.Width - PPTToolPalette.Left - PPTToolPalette.ActualWidth)
							{
								PPTToolPalette.Left = workArea.Right - PPTToolPalette.ActualWidth;
							}
						}
					}
				}

				m_oldWorkingArea = (Rectangle)workArea;
			}
		}

		/// <summary>
		/// Attached to the preview mouse down, move and up events. When the event source is a
		/// palette with an open popup window controller, the event is marked handled so the palette
		/// underneath gets nothing, and the popup is activated instead. WndProcTab also calls this
		/// directly with a synthesized event and reads Handled.
		/// </summary>
		private void ToolPalettesForm_BlockMouse(object sender, System.Windows.Input.MouseEventArgs e)
		{
			IToolPalette palette = e.Source as ToolPaletteBase;
			if (palette != null)
			{
				if (palette.PopupWindowController != null)
				{
					e.Handled = true;
					Window popup = palette.PopupWindowController.Control as Window;
					if (popup != null)
						popup.Activate();
				}
			}
		}
		#endregion /public methods

		/// <summary>
		/// The HWND exists only from this point on, so the style change and the hook installation
		/// cannot be done earlier.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			IntPtr handle = new WindowInteropHelper(this).Handle;

			// Change the extended window style to not show a window in the Task Bar.
			uint windowStyleEx = User32.GetWindowLong(handle, User32.GWL_EXSTYLE);
			// Both flags are cleared on the extended style read from the handle before it is
			// written back.
			windowStyleEx &= ~User32.WS_EX_APPWINDOW;
			windowStyleEx &= ~User32.WS_EX_TOOLWINDOW;
			User32.SetWindowLong(handle, User32.GWL_EXSTYLE, windowStyleEx);

			if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() && GlobalSettings.AppType == GlobalSettings.ApplicationType.Flipchart)
			{
				// m_LeftTab lives in this window's canvas, so its presentation source is this
				// window's HwndSource and the hook sees all of the window's messages.
				HwndSource source = PresentationSource.FromVisual(m_LeftTab) as HwndSource;
				if (source != null)
				{
					source.AddHook(new HwndSourceHook(WndProcTab));
				}
			}
		}

		#region private methods

		/// <summary>
		/// Registers both tabs as controllers of person 0, attaches the tab position, mouse
		/// blocking, load and config reload handlers, and applies the configured tab sides. Calling
		/// it again would register the tabs a second time and AddPersonController would throw.
		/// </summary>
		public void InitializeToolPalettesForm()
		{
			if (GlobalSettings.AppType == GlobalSettings.ApplicationType.DrawingTool)
			{
				// Only in DrawingTool mode is the activation hack object created and kept in a
				// field.
				m_DisableWindowActivationHack = new DisableWindowActivationHack(this, true);
			}

			PPTToolPalette = null;
			WBToolPalette = null;
			AddPersonController(0, m_LeftTab, false);
			AddPersonController(0, m_RightTab, false);
			m_LeftTab.OnSetTabPosition += LeftTab_SetPosition;
			m_RightTab.OnSetTabPosition += RightTab_SetPosition;
			this.PreviewMouseDown += ToolPalettesForm_BlockMouse;
			this.PreviewMouseMove += ToolPalettesForm_BlockMouse;
			this.PreviewMouseUp += ToolPalettesForm_BlockMouse;

			UpdateTabSides();

			this.Loaded += ToolPalettesForm_Loaded;

			TTConfigManager.Instance().OnReload += OnReloadConfig;

			if ( GlobalSettings.AppType == GlobalSettings.ApplicationType.Flipchart )
			{
				// The first call creates and stores person 0's palette; the second finds it in
				// m_toolPalettes and returns it unchanged.
				CreateToolPalette( 0 );
				CreateToolPalette( 0 );
			}
		}

		public void AddInitializedHandler(EventHandler Handler)
		{
			Initialized += Handler;
		}

		public void AddSourceInitializedHandler(EventHandler Handler)
		{
			SourceInitialized += Handler;
		}

		public object FindElementByName(string name)
		{
			return FindName(name);
		}

		/// <summary>
		/// Picks the controller under the point for the person, sends a leave event to the previous
		/// controller when it differs, then forwards the event. Returns false when no controller
		/// takes the event, and hides the person's palette when a Down lands outside every control
		/// or the controller rejects the event.
		/// </summary>
		public bool HandleInputEvent(IPerson person, InteractionEventType eventType, Point point)
		{
			if (eventType == InteractionEventType.Down || eventType == InteractionEventType.Up)
				m_upPoint = point;
			// Moves are rewritten to the last Down or Up point, so a controller never receives a
			// move position that differs from that point.
			if (eventType == InteractionEventType.Move && m_upPoint.HasValue)
				point = m_upPoint.Value;
			EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HandleInputEvent (personId = {0}, eventType = {1}, point = {2})", person.PersonID, eventType, point));

			InteractionController controller = GetController(person, point);

			if (controller != null)
				EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HandleInputEvent (controller.Control.Name = '{0}')", controller.Control.Name));
			else
				EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HandleInputEvent (controller is null)"));

			InteractionController prevController;
			if (m_prevControllers.TryGetValue(person.PersonID, out prevController))
			{
				if (prevController != controller)
				{
					EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HandleInputEvent HandleLeaveEvent (prevController.Control.Name = '{0}')", prevController.Control.Name));
					prevController.HandleLeaveEvent();
				}
			}

			if (controller == null)
			{
				// prevController is null when TryGetValue failed, so the entry is removed only if
				// one existed.
				if (prevController != null)
					m_prevControllers.Remove(person.PersonID);

				if (eventType == InteractionEventType.Down)
					HideToolPalette(person);

				return false;
			}

			// Stored before HandleEvent so the next event can send a leave event even if this one
			// fails.
			m_prevControllers[person.PersonID] = controller;

			bool result = controller.HandleEvent(eventType, point);
			if (result == false)
				HideToolPalette(person);

			EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HandleInputEvent (result = {0})", result));
			
			return result;
		}

		/// <summary>
		/// Returns the controller that should receive input at a screen point, or null. A modal
		/// control returns at once, a control with an open popup wins over controls found only by
		/// hit testing, and otherwise the last control in list order whose bounds contain the point
		/// wins. Example: the tab and a palette both containing the point give the palette, because
		/// it was registered later.
		/// </summary>
		private InteractionController GetController(IPerson person, Point point)
		{
			InteractionController controller = null;
			List<InteractionController> controllers;
			if (m_controllers.TryGetValue(person.PersonID, out controllers))
			{
				foreach (InteractionController newController in controllers)
				{
					// Don't get controller if controller control is not visible and popup is not visible too
					if (!newController.Control.IsVisible)
					{
						// An invisible control is skipped unless its popup is visible, so an open
						// popup keeps its owner reachable.
						bool bFlg = true;
						if (newController.ControlInteraction != null)
						{
							UIElement popup = newController.ControlInteraction.GetPopup();
							if( popup != null && popup.Visibility == Visibility.Visible )
								bFlg = false;
						}

						if (bFlg)
							continue;
					}

					// If one of the controls is modal use it as the one used to handle press.
					if (newController.IsModal)
						return newController;
					// A non-modal controller with an open popup is chosen even if the point is
					// outside its control.
					if (newController.ControlInteraction != null && newController.ControlInteraction.IsPopupOpen())
						controller = newController;

					// Once a modal or popup-open controller is held, later controllers are not hit
					// tested.
					if ( controller == null || ( !controller.IsModal &&
						( controller.ControlInteraction == null || !controller.ControlInteraction.IsPopupOpen() ) ) )
					{
						// Check for which element received down event. Control.pointfromScreen does not work if control has parent in different thread (e.g. palettecontroller)
						Point screenPoint = newController.Control.PointFromScreen(point);
						Size controlSize = new Size(newController.Control.ActualWidth, newController.Control.ActualHeight);
						if (screenPoint.X >= 0 && screenPoint.X < controlSize.Width && screenPoint.Y >= 0 && screenPoint.Y < controlSize.Height)
							controller = newController;
					}
				}

			}
			return controller;
		}
		#endregion /private methods

		#region IToolPalettesForm members

		/// <summary>
		/// Entering drawing tool mode creates the two palette windows hidden, at most once each,
		/// then shows tabs and the palette matching the current commands; leaving hides all of
		/// them.
		/// </summary>
		public void SetIsDrawingToolMode(bool pIsDrawingToolMode)
		{
			if (pIsDrawingToolMode)
			{
				if (PPTToolPalette == null)
				{
					PPTToolPalette = new PowerPointToolPalette
						{
							Name = "pptToolPalette",
							Visibility = Visibility.Hidden,
							Background = System.Windows.Media.Brushes.AliceBlue
						};
				}

				if (WBToolPalette == null)
				{
					WBToolPalette = new WhiteBoardToolPalette
						{
							Name = "wbToolPalette",
							Visibility = Visibility.Hidden,
							Background = System.Windows.Media.Brushes.AliceBlue
						};
				}

				ShowDrawingToolWidgets();
				UpdateTabSides();
			}
			else
			{
				HideDrawingToolWidgets();
			}
		}

		private void HideDrawingToolWidgets()
		{
			m_LeftTab.Visibility = (Visibility)System.Windows.Visibility.Hidden;
			m_RightTab.Visibility = (Visibility)System.Windows.Visibility.Hidden;

			if (PPTToolPalette != null)
				PPTToolPalette.Visibility = Visibility.Hidden;
			if (WBToolPalette != null)
				WBToolPalette.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// At most one palette window is visible: the board command shows the whiteboard palette,
		/// and the PowerPoint palette needs the write command with the board command off.
		/// </summary>
		private void ShowDrawingToolWidgets()
		{
			m_LeftTab.Visibility = (Visibility)System.Windows.Visibility.Visible;
			m_RightTab.Visibility = (Visibility)System.Windows.Visibility.Visible;

			IPerson person = SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson();
			IGuiCommandManager guiCommandMng = person.GuiCommandManager;
			bool isBoardMode = guiCommandMng.IsCommandChecked(Utility.GuiCommandType.ToolPalette_Board);
			bool isDrawMode = guiCommandMng.IsCommandChecked(Utility.GuiCommandType.ToolPalette_Write);

			if (PPTToolPalette != null)
                PPTToolPalette.Visibility = isDrawMode && !isBoardMode ? Visibility.Visible : Visibility.Hidden;
			if (WBToolPalette != null)
                WBToolPalette.Visibility = isBoardMode ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// Gets or creates the person's palette, hides it, stores the base point clamped into the
		/// area, moves it near the point in window coordinates and raises it above all other
		/// palettes. It is shown again only if it was hidden after the hide call, and a finger
		/// palette still running its opening animation is left alone.
		/// </summary>
		public void ShowToolPalette(IPerson person, System.Drawing.Point pLocation, System.Drawing.Rectangle rAvailableArea)
		{
			EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.ShowToolPalette (personId = {0})", person.PersonID));

			IToolPalette toolPalette = GetPersonToolPalette(person.PersonID);
			if (toolPalette == null)
				toolPalette = CreateToolPalette(person.PersonID);

			// If animation is running, cancel show palette
			if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() && toolPalette is FingerToolPalette && ((FingerToolPalette)toolPalette).IsAnimationOpening)
			{
				return;
			}

			toolPalette.HidePalette();

			bool islUIElementVSibilityHidden = toolPalette.UIElementVisibility == Visibility.Hidden;

			// 6/25 if inputpos is over rect, correct input pos
			Rect rAvWRect = ToolPaletteHelper.ConvertDrawingRectangleToWPFRect(rAvailableArea);

			if (toolPalette is ToolPaletteBase)
			{
				// 6/25, if inputpos is over rect, correct
				System.Drawing.Point org = new System.Drawing.Point();
				// Points on or beyond the right or bottom edge are pulled one pixel inside; with
				// Right = 1920, X = 1920 becomes 1919.
				org.X = pLocation.X < rAvailableArea.Right ? pLocation.X : rAvailableArea.Right - 1;
				org.Y = pLocation.Y < rAvailableArea.Bottom ? pLocation.Y : rAvailableArea.Bottom - 1;
				((ToolPaletteBase)toolPalette).BasePoint = org;
			}

			// MovePalette works in canvas coordinates, so the point and the area origin are
			// converted from screen coordinates first while the area size is kept.
			Point p = PointFromScreen(new Point(pLocation.X, pLocation.Y));
			// 6/25, Pass Corrected position
			rAvWRect.Location = PointFromScreen(rAvWRect.Location);
			MovePalette(toolPalette, p, rAvWRect);

			// Pre-increment keeps each shown palette strictly above all earlier ones.
			toolPalette.Control.SetValue(System.Windows.Controls.Panel.ZIndexProperty, ++m_maxZIndex);

			if (islUIElementVSibilityHidden)
			{
				toolPalette.ShowPalette();
				if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() && toolPalette is FingerToolPalette)
				{
					((FingerToolPalette)toolPalette).IsAnimationOpening = true;
				}
			}
		}

		/// <summary>
		/// Builds a pen palette for pen persons and a finger palette otherwise, applies the saved
		/// full-size setting to finger palettes, then adds the palette hidden to the canvas and
		/// registers it as a controller. A second call for the same ID returns the stored palette.
		/// </summary>
		private IToolPalette CreateToolPalette(uint personId)
		{
			if (m_toolPalettes.ContainsKey(personId))
				return m_toolPalettes[personId];

			IPerson person = SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(personId);
			IToolPalette toolPalette;

			if (person.IsPenPerson)
			{
				toolPalette = new PenToolPalette(person);
			}
			else
			{
				toolPalette = new FingerToolPalette(person);
				// Ties tab dragging to this palette's visibility through
				// FingerToolPalette_IsVisibleChanged.
				toolPalette.UIElement.IsVisibleChanged += FingerToolPalette_IsVisibleChanged;

				ChangeSizeToolPaletteGuiCommand command = person.GuiCommandManager.GetCommand(GuiCommandType.System_ChangeSizeToolPalette) as ChangeSizeToolPaletteGuiCommand;
				if (command != null)
				{
					// apply setting
					DTProperties DTProp = DTConfigManager.Instance().GetProperties();

					// The command state and the palette size both come from the same saved flag so
					// the size button shows the matching image.
					command.IsBigState = DTProp.FingerToolPaletteFullSize;
					((FingerToolPalette)toolPalette).IsFullSize = DTProp.FingerToolPaletteFullSize;
					((FingerToolPalette)toolPalette).SetChangeSizeButtonImage();
				}
			}

			toolPalette.UpdateToolPaletteIcons();
			toolPalette.UIElementVisibility = Visibility.Hidden;
			m_toolPalettes.Add(person.PersonID, toolPalette);

			mainCanvas.Children.Add(toolPalette.UIElement);
			AddPersonController(person.PersonID, toolPalette.Control, false);

			return toolPalette;
		}

		/// <summary>
		/// The tabs can be dragged only while the finger palette is not visible.
		/// </summary>
		private void FingerToolPalette_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			bool visibleVal = !(bool)(e.NewValue);
			m_LeftTab.AllowDrag = visibleVal;
			m_RightTab.AllowDrag = visibleVal;
		}

		/// <summary>
		/// Adds a controller for the control to the person's list, creating the list on first use.
		/// Registering the same control twice for one person throws, while the same control under
		/// another person is accepted. The second constructor argument is true only for person 0.
		/// </summary>
		public void AddPersonController(uint personId, System.Windows.Controls.Control control, bool IsModal)
		{
			List<InteractionController> personControllers;
			if (!m_controllers.TryGetValue(personId, out personControllers))
			{
				personControllers = new List<InteractionController>();
				m_controllers.Add(personId, personControllers);
			}

			foreach (InteractionController controller in personControllers)
			{
				if (controller.Control == control)
					throw new Exception("Interraction controller for specified control already exists");
			}

			InteractionController newController = new InteractionController(control, (personId == 0), IsModal);

			// Forwarded mouse events from any controller are always fed back into HandleInputEvent
			// as the default person.
			newController.ForwardedMouseEvent += newController_ForwardedMouseEvent;

			personControllers.Add(newController);
		}

		private void newController_ForwardedMouseEvent(object sender, InteractionController.ForwardedMouseEventArgs e)
		{
			HandleInputEvent(Person.DefaultPerson, e.EventType, e.ScreenPoint);
		}

		/// <summary>
		/// Removes the first controller found for the control across all persons and throws if none
		/// exists.
		/// </summary>
		public void RemovePersonController(System.Windows.Controls.Control control)
		{
			bool isControlFound = false;

			foreach (KeyValuePair<uint, List<InteractionController>> pair in m_controllers)
			{
				var list = pair.Value;
				foreach (InteractionController controller in list)
				{
					if (controller.Control == control)
					{
						list.Remove(controller);
						isControlFound = true;
						// Leaving the inner loop right after Remove is required, since continuing
						// a foreach over a modified List throws.
						break;
					}
				}

				if (isControlFound)
					break;
			}

			if (!isControlFound)
				throw new Exception("Can't find InteractionController for specific person id to remove");
		}

		public void HideToolPalette(IPerson person)
		{
			EldeVelLogManager.Logger.LogDebug(String.Format("ToolPalettesForm.HideToolPalette (personId = {0})", person.PersonID));

			IToolPalette toolPalette = GetPersonToolPalette(person.PersonID);
			if (toolPalette != null)
				toolPalette.HidePalette();
		}

		public void HideAllToolPalettes()
		{
			foreach (IToolPalette toolPalette in m_toolPalettes.Values)
				toolPalette.HidePalette();
		}

		public void SendToFront()
		{
			Activate();
		}

		/// <summary>
		/// Does nothing unless the person has a finger palette. It hides the palette, changes its
		/// size, reshows it at its stored base point and then saves the new size so new finger
		/// palettes start with it.
		/// </summary>
		public void ChangeFingerToolPaletteSize(IPerson person, bool toSmallPalette)
		{
			if (m_toolPalettes.ContainsKey(person.PersonID))
			{
				FingerToolPalette toolPalette = m_toolPalettes[person.PersonID] as FingerToolPalette;

				if (toolPalette != null)
				{
					// apply setting
					DTProperties DTProp = DTConfigManager.Instance().GetProperties();

					person.HidePalette();

					toolPalette.IsFullSize = !toSmallPalette;
					person.ShowPalette(toolPalette.BasePoint);

					DTProp.FingerToolPaletteFullSize = toolPalette.IsFullSize;
					DTConfigManager.Instance().SetProperties(DTProp);
					((PensConfigManager)DTConfigManager.Instance()).SaveConfig();
				}
			}
		}

		/// <summary>
		/// Non-pen persons also switch both tabs between general and other icons from the profile.
		/// The palette is hidden while its icons are rebuilt and reshown at its base point only if
		/// it was visible before.
		/// </summary>
		public void UpdateToolPaletteIcons(IPerson person)
		{
			if (!person.IsPenPerson)
			{
				// update tabs icons
				SettingsOfMenuProfile profile = person.Profile.SettingsOfMenuProfile;
				UpdateTabsImages(profile.IsGeneral);
			}

			if (m_toolPalettes.ContainsKey(person.PersonID) && m_toolPalettes[person.PersonID] is ToolPaletteBase)
			{
				ToolPaletteBase palette = (ToolPaletteBase)m_toolPalettes[person.PersonID];
				bool IsLastVisibility = palette.IsVisible;
				person.HidePalette();
				palette.UpdateToolPaletteIcons();
				if (IsLastVisibility)
				{
					person.ShowPalette(palette.BasePoint);
				}
			}
		}

		private void UpdateTabsImages(bool pIsGeneral)
		{
			m_LeftTab.IsGeneralIcons = pIsGeneral;
			m_RightTab.IsGeneralIcons = pIsGeneral;
		}

		public void UpdateToolVariantImages(IPerson person, AbstractProfiler profile, Utility.GuiCommandType guiCommandType)
		{
			IToolPalette toolPalette = GetPersonToolPalette(person.PersonID);
			if (toolPalette != null)
				toolPalette.UpdateToolVariantImages(profile, guiCommandType);
		}

		public IToolPalette GetPersonToolPalette(uint personId)
		{
			return GetPersonToolPalette(personId, false);
		}

		/// <summary>
		/// Returns null when the person has no palette unless needCreate is true, in which case the
		/// palette is built and stored.
		/// </summary>
		public IToolPalette GetPersonToolPalette(uint personId, bool needCreate)
		{
			IToolPalette toolPalette;
			m_toolPalettes.TryGetValue(personId, out toolPalette);

			if (needCreate && toolPalette == null)
			{
				toolPalette = CreateToolPalette(personId);
			}

			return toolPalette;
		}

		/// <summary>
		/// Places the palette so its tool grid is centred on the point, then shifts it back inside
		/// the area when a half grid would overhang an edge. Example: area X 0, width 1920, point X
		/// 1920, grid width 200 gives left 1920 and right 0, so realLeft moves 100 to the left. The
		/// palette is hidden during the move and made visible afterwards.
		/// </summary>
		private static void MovePalette(IToolPalette toolPalette, Point pLocation, Rect rAvailableArea)
		{
			toolPalette.UIElementVisibility = Visibility.Hidden;
			double halfWidth = toolPalette.ToolGridWidth / 2;
			double halfHeight = toolPalette.ToolGridHeight / 2;

			double top = pLocation.Y - rAvailableArea.Y;
			double left = pLocation.X - rAvailableArea.X;
			double bottom = rAvailableArea.Height - top;
			double right = rAvailableArea.Width - left;

			// Subtracting the main grid's first column and row offsets aligns the tool grid's
			// centre, not the palette's, with the point.
			double realLeft = pLocation.X - toolPalette.MainGridFirstColWidth - halfWidth;
			double realTop = pLocation.Y - toolPalette.MainGridFirstRowHeight - halfHeight;

			// horizontal balancing
			if (halfWidth > left)
				realLeft += halfWidth - left;
			else if (halfWidth > right)
				realLeft -= halfWidth - right;

			// vertical balancing
			if (halfHeight > top)
				realTop += halfHeight - top;
			else if (halfHeight > bottom)
				realTop -= halfHeight - bottom;


			// Canvas.Left and Canvas.Top work here because every palette is a child of mainCanvas.
			toolPalette.SetDependencyPropertyValue(Canvas.LeftProperty, realLeft);
			toolPalette.SetDependencyPropertyValue(Canvas.TopProperty, realTop);

			toolPalette.AvailableArea = rAvailableArea;

			toolPalette.UIElementVisibility = Visibility.Visible;
		}

		/// <summary>
		/// Outside Windows 8 the window is kept maximized; on Windows 8 its size is managed from
		/// the work area instead.
		/// </summary>
		private void AdjustLocationAndSize()
		{
			if (!OSVersion.IsWin8OS && WindowState != WindowState.Maximized)
			{
				WindowState = WindowState.Maximized;
			}
		}

		/// <summary>
		/// Hooked only when the button touch type changed in Flipchart mode. It turns raw left
		/// button down and up messages into clicks, in this order: popup blocking, buttons of the
		/// open tool list, palette buttons, then the two tabs. A click needs both the down and the
		/// up position inside the same button. handled is never set, so WPF still processes the
		/// message normally.
		/// </summary>
		private IntPtr WndProcTab(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == (int)Win32MouseMessages.WM_LBUTTONDOWN)
			{
				Win32Types.CURSORINFO cursor = new Win32Types.CURSORINFO();
				cursor.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(cursor);
				User32.GetCursorInfo(ref cursor);
				m_mouseScreenPoint.X = cursor.ptScreenPos.x;
				m_mouseScreenPoint.Y = cursor.ptScreenPos.y;
			}
			else if (msg == (int)Win32MouseMessages.WM_LBUTTONUP)
			{
				bool bBtnFlg = false;
				bool bHandled = false;

				Win32Types.CURSORINFO cursor = new Win32Types.CURSORINFO();
				cursor.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(cursor);
				User32.GetCursorInfo(ref cursor);
				Point upPoint = new Point();
				upPoint.X = cursor.ptScreenPos.x;
				upPoint.Y = cursor.ptScreenPos.y;
				if (m_InWndProcTab == true)
					return IntPtr.Zero;
				m_InWndProcTab = true;
				try
				{
					// The cast throws if person 0's palette is not a ToolPaletteBase, and the
					// catch below then ends handling.
					ToolPaletteBase palette = (ToolPaletteBase)GetPersonToolPalette(0);

					// BlockMouse
					System.Windows.Input.MouseButtonEventArgs e = new System.Windows.Input.MouseButtonEventArgs(
						System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
					// The synthesized preview up event lets ToolPalettesForm_BlockMouse decide
					// whether an open popup owns the input.
					e.RoutedEvent = UIElement.PreviewMouseUpEvent;
					e.Source = palette;
					ToolPalettesForm_BlockMouse(palette, e);

					bHandled = e.Handled;

					// Performs tool palette up button clicking
					if (!bBtnFlg && !bHandled && palette != null && palette.OpenedToolList != null && palette.OpenedToolList.Visibility == Visibility.Visible)
					{
						// Down or up inside the open tool list counts as handled even if no button
						// was hit, which keeps the tabs from reacting.
						Rect rect = new Rect(new Point(0, 0), palette.OpenedToolList.RenderSize);
						Point pt = palette.OpenedToolList.PointFromScreen(m_mouseScreenPoint);
						Point upPt = palette.OpenedToolList.PointFromScreen(upPoint);

						if (rect.Contains(pt) || rect.Contains(upPt))
						{
							bBtnFlg = true;
						}

						// Performs once button down and button up is found in the button area from point.
						foreach (UIElement item in palette.OpenedToolList.Children)
						{
							// Every child is cast to ButtonBase; a child of another type throws
							// and ends handling through the catch.
							ButtonBase btn = (ButtonBase)item;
							Rect rect2 = new Rect(new Point(0, 0), btn.RenderSize);
							pt = btn.PointFromScreen(m_mouseScreenPoint);
							upPt = btn.PointFromScreen(upPoint);

							if (rect2.Contains(pt) && rect2.Contains(upPt))
							{
								if (btn.IsEnabled)
								{
									palette.OpenedToolList.PerformToolListButtonClick(btn);
								}
							}
						}
					}

					// Performs tool palette button clicking
					if (!bBtnFlg && !bHandled && palette != null && palette.Visibility == Visibility.Visible)
					{
						// Same pattern for the palette itself: a press anywhere on it stops tab
						// handling, and a button is clicked only if enabled.
						Rect rect = new Rect(new Point(0, 0), palette.RenderSize);
						Point pt = palette.PointFromScreen(m_mouseScreenPoint);
						Point upPt = palette.PointFromScreen(upPoint);

						if (rect.Contains(pt) || rect.Contains(upPt))
						{
							bBtnFlg = true;
						}

						// Performs once button down and button up is found in the button area from point.
						foreach (UIElement item in palette.toolGrid.Children)
						{
							ButtonBase btn = (ButtonBase)item;
							Rect rect2 = new Rect(new Point(0, 0), btn.RenderSize);
							pt = btn.PointFromScreen(m_mouseScreenPoint);
							upPt = btn.PointFromScreen(upPoint);

							if (rect2.Contains(pt) && rect2.Contains(upPt))
							{
								if (btn.IsEnabled)
								{
									// Performs Command
									m_EnableToolPaletteShowFlg = false;
									// The flag is cleared before the click so a tab click raised
									// by this command is ignored in FingerToolPaletteTab_Click.
									palette.PerformToolButtonClick(btn);
								}
								bBtnFlg = true;
							}
						}
					}

					// Performs tab clicking
					if (!bBtnFlg)
					{
						// The left tab is tested first, so it wins if both tab areas contain the
						// down and up points.
						FingerToolPaletteTab source = null;
						Rect rect = new Rect(new Point(0, 0), m_LeftTab.RenderSize);
						Rect rect2 = new Rect(new Point(0, 0), m_RightTab.RenderSize);
						Point pt = m_LeftTab.PointFromScreen(m_mouseScreenPoint);
						Point pt2 = m_RightTab.PointFromScreen(m_mouseScreenPoint);
						Point upPt = m_LeftTab.PointFromScreen(upPoint);
						Point upPt2 = m_RightTab.PointFromScreen(upPoint);

						if (rect.Contains(pt) && rect.Contains(upPt))
							source = m_LeftTab;
						else if (rect2.Contains(pt2) && rect2.Contains(upPt2))
							source = m_RightTab;

						if (source != null)
						{
							System.Windows.Input.MouseButtonEventArgs upArgs = new System.Windows.Input.MouseButtonEventArgs(
								System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
							upArgs.RoutedEvent = UIElement.PreviewMouseUpEvent;
							// The flag is set before raising the event so the tab click it causes
							// is not suppressed.
							m_EnableToolPaletteShowFlg = true;
							source.RaiseEvent(upArgs);
							bBtnFlg = true;
						}
					}
				}
				catch (Exception)
				{
				}

				finally
				{
					// Clearing the guard in finally keeps later button up messages working even
					// after an exception.
					m_InWndProcTab = false;
				}

				return IntPtr.Zero;
			}
			return IntPtr.Zero;
		}
		#endregion /IToolPalettesForm members

		/* Event Handlers */
		private void FingerToolPaletteTab_Click(object sender, RoutedEventArgs e)
		{
			// If tab click is perform after mouse button down event, don't execute tab click.
			if (SingletonRepository.ServiceManager.IsButtonTouchTypeChanged() &&
				!m_EnableToolPaletteShowFlg)
			{
				return;
			}

			// Opens person 0's palette beside the clicked tab. Vertical tabs use X = 0, or the
			// screen width for a right dock, and Y = tab top + 5, so a left tab at top 300 gives
			// (0, 305). Horizontal tabs use the screen height as Y and tab left + 5 as X. Windows
			// 8 uses the work area as the available area, other systems the full screen bounds.
			AdjustLocationAndSize();

			if (sender is FingerToolPaletteTab)
			{
				FingerToolPaletteTab tab = sender as FingerToolPaletteTab;
				Point pt = new Point();

				if (!tab.IsHorizontalDockStyle())
				{
					pt.Y = Convert.ToDouble(tab.GetValue(Canvas.TopProperty)) + 5;
					pt.X = 0;

					if (tab.DockStyle == TabDockStyle.Right)
					{
						Rectangle primaryScreen = Screen.PrimaryScreen.Bounds;
						pt.X = primaryScreen.Width;
					}
				}
				else
				{
					pt.Y = Screen.PrimaryScreen.Bounds.Height;
					pt.X = Convert.ToDouble(tab.GetValue(Canvas.LeftProperty)) + 5;
				}

				System.Drawing.Point startLocation = ToolPaletteHelper.ConvertWPFPointToDrawingPoint(pt);

				if (OSVersion.IsWin8OS)
				{
					ShowToolPalette(SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(0), startLocation, Screen.PrimaryScreen.WorkingArea);
				}
				else
				{
					ShowToolPalette(SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(0), startLocation, Screen.PrimaryScreen.Bounds);
				}
			}
		}

		/// <summary>
		/// Alt+F4 closes the open Windows Forms form named "HiddenApplicationWindow" and cancels
		/// the closing of this window. Any other close detaches the config reload handler and the
		/// tab MouseUp handlers.
		/// </summary>
		private void ToolPalettesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Alt && Keyboard.IsKeyDown(Key.F4))
			{
				System.Windows.Forms.FormCollection formcollection = System.Windows.Forms.Application.OpenForms;
				System.Windows.Forms.Form formtmp = null;
				foreach (System.Windows.Forms.Form Item in formcollection)
				{
					if (Item.Name == "HiddenApplicationWindow")
					{
						formtmp = Item;
						break;
					}
				}
				if (formtmp != null)
				{
					formtmp.Close();
				}
				e.Cancel = true;
			}
			else
			{
				TTConfigManager.Instance().OnReload -= OnReloadConfig;
				m_LeftTab.MouseUp -= LeftTab_SetPosition;
				m_RightTab.MouseUp -= RightTab_SetPosition;
			}
		}

		/// <summary>
		/// Owners are assigned only when the palette windows already exist, and tab positions are
		/// applied here because UpdateTabPositions needs ActualHeight from layout.
		/// </summary>
		private void ToolPalettesForm_Loaded(object sender, RoutedEventArgs e)
		{
			if (PPTToolPalette != null)
				PPTToolPalette.Owner = this;

			if (WBToolPalette != null)
				WBToolPalette.Owner = this;

			// Rearrange tabs position
			UpdateTabPositions();

			// load tooltab icons at startup
			IPerson person = SingletonRepository.ServiceManager.GetPersonManager().GetPersonByID(0);
			
			// update tabs icons
			SettingsOfMenuProfile profile = person.Profile.SettingsOfMenuProfile;
			UpdateTabsImages(profile.IsGeneral);
		}

		private void RightTab_SetPosition(Object sender, EventArgs e)
		{
			// Set tab position
			TTProperties TTProp = TTConfigManager.Instance().GetProperties();
			// Only non-negative tops are saved. Saving reloads the tab config and all configs,
			// which raises OnReload and, in Flipchart mode, reapplies the tab sides.
			double TabPos = (double)m_RightTab.GetValue(Canvas.TopProperty);
			if (TabPos >= 0)
			{
				TTProp.RightTabPosition = TabPos;

				TTConfigManager.Instance().SetProperties(TTProp);
				TTConfigManager.Instance().SaveConfig();
				TTConfigManager.Instance().Reload();

				BaseConfigManager.ReloadAllConfigs();
			}

		}

		private void LeftTab_SetPosition(Object sender, EventArgs e)
		{
			// Set tab position
			TTProperties TTProp = TTConfigManager.Instance().GetProperties();
			// Same saving sequence as RightTab_SetPosition, for the left tab's stored position.
			double TabPos = (double)m_LeftTab.GetValue(Canvas.TopProperty);
			if (TabPos >= 0)
			{
				TTProp.LeftTabPosition = TabPos;

				TTConfigManager.Instance().SetProperties(TTProp);
				TTConfigManager.Instance().SaveConfig();
				TTConfigManager.Instance().Reload();

				BaseConfigManager.ReloadAllConfigs();
			}
		}



		/// <summary>
		/// Runs after every tab config reload; outside Flipchart mode the tab sides stay as they
		/// are.
		/// </summary>
		private void OnReloadConfig(Object sender, EventArgs e)
		{
			if ( GlobalSettings.AppType == GlobalSettings.ApplicationType.Flipchart )
 			{
				UpdateTabSides(); 
 			}
		}

		/// <summary>
		/// Maps the configured tab position value to the visibility of the two tabs; a value not
		/// listed in the switch leaves both unchanged.
		/// </summary>
		private void UpdateTabSides()
		{

			TTProperties.PaletteTabPositions pos = TTConfigManager.Instance().GetProperties().PaletteTabPosition;
			switch (pos)
			{
				case TTProperties.PaletteTabPositions.BothSides:
					m_LeftTab.Visibility = Visibility.Visible;
					m_RightTab.Visibility = Visibility.Visible;
					break;
				case TTProperties.PaletteTabPositions.LeftSide:
					m_LeftTab.Visibility = Visibility.Visible;
					m_RightTab.Visibility = Visibility.Hidden;
					break;
				case TTProperties.PaletteTabPositions.RightSide:
					m_LeftTab.Visibility = Visibility.Hidden;
					m_RightTab.Visibility = Visibility.Visible;
					break;
			}
		}

		/// <summary>
		/// A stored top is used only if the whole tab fits vertically; with ActualHeight 1080 and a
		/// tab height of 120, values from 0 to 960 are kept and 1000 centres the tab instead.
		/// </summary>
		private void UpdateTabPositions()
		{
			// Left
			double LeftTabPos = TTConfigManager.Instance().GetProperties().LeftTabPosition;
			if (LeftTabPos >= 0 && LeftTabPos <= (ActualHeight - m_LeftTab.Height))
			{
				m_LeftTab.SetTabPos(LeftTabPos);
			}
			else
			{
				m_LeftTab.CenterTopPosition();
			}

			// Right
			double RightTabPos = TTConfigManager.Instance().GetProperties().RightTabPosition;
			if (RightTabPos >= 0 && RightTabPos <= (ActualHeight - m_RightTab.Height))
			{
				m_RightTab.SetTabPos(RightTabPos);
			}
			else
			{
				m_RightTab.CenterTopPosition();
			}
		}

		/// <summary>
		/// Runs on every layout pass in Flipchart mode; AdjustLocationAndSize only changes the
		/// state when the window is not maximized.
		/// </summary>
		private void MainCanvas_LayoutUpdated(object sender, EventArgs e)
		{
			AdjustLocationAndSize();
		}

		/// <summary>
		/// Re-maximizes the window and moves every visible palette back inside the primary screen
		/// bounds around its current centre.
		/// </summary>
		private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
		{
			AdjustLocationAndSize();

			// If display rect is changed, Relocate tool palette
			Rect screenRect = ToolPaletteHelper.ConvertDrawingRectangleToWPFRect(Screen.PrimaryScreen.Bounds);
			foreach (var Item in m_toolPalettes)
			{
				IToolPalette toolPalette = Item.Value;
				if (toolPalette.UIElementVisibility == Visibility.Visible)
				{
					System.Drawing.Point centerLocation = toolPalette.CenterPoint;

					if (Item.Key == 0)
					{
						// Person 0's palette snaps to the side its centre was on; with Right =
						// 1920 a centre X of 700 becomes 0 and 1300 becomes 1920, while Y keeps
						// its value.
						centerLocation.X = (centerLocation.X < Screen.PrimaryScreen.Bounds.Right / 2) ? 0 : Screen.PrimaryScreen.Bounds.Right;
					}
					Point pWPoint = PointFromScreen(new Point(centerLocation.X, centerLocation.Y));

					MovePalette(toolPalette, pWPoint, screenRect);
				}
			}
		}
	}
}
