/*
 * Holds one person's drawing-tool settings and turns a tool choice into the person's working
 * state: presenter mode, creation cursor, object factory and auto-grouping. LoadProfiles builds
 * every profile with default values, and the constructor then subscribes handlers to their
 * CurrentIndexChanged events and picks a starting tool. The SelectedTool setter dispatches to one
 * Select* helper per tool type, posts a touch-mode message to the "EPBCONCT" window and raises
 * SelectedToolChanged. When the active tool's variant index changes, the matching handler
 * reapplies that tool and, for pen persons, saves and reloads the profile through the
 * configuration managers. Auto-grouping is cached when text recognition is entered and restored
 * when it is left, which depends on m_SelectedTool still holding the old tool while a helper runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Win32Interop;
using EldeVel.Model;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Property;
using EldeVel.Model.Recognition;
using EldeVel.Model.SingletonRepository;
using CommonConfiguration;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands;

namespace EldeVel.Controller
{
	/// <summary>
	///   Represents the profile of a specific person: Remark, Hilighter, Pen, etc.
	/// </summary>
	/// 
	internal sealed class PersonProfile : IPersonProfile
	{
		#region Constructors
		/// <summary>
		/// The person whose Mode, Factory and PersonID every selection reads or writes; it is set
		/// only when the constructor receives a non-null person.
		/// </summary>
		private readonly IPerson m_Person;
		private IntPtr HEpbConctWnd = IntPtr.Zero;
		/// <summary>
		/// Window message id registered in the constructor and used as the message number for every
		/// post or send to the companion window.
		/// </summary>
		private uint M_EPBSetInfoMsg;
		/// <summary>
		/// This is combined with PB_DIGI_DATA_TOUCH_MODE by bitwise OR to form the wParam. The two
		/// PB_LPARAM values choose between operation and draw touch behaviour.
		/// </summary>
		int PB_DIGITIZER_DATA;
		int PB_DIGI_DATA_TOUCH_MODE = 4111;
		int PB_LPARAM_TOUCH_OPERATION = 1;
		int PB_LPARAM_TOUCH_DRAW = 2;
		public PersonProfile(IPerson pPerson)
		{
			// With a null person, construction stops here, so no profiles are loaded, no handlers
			// are attached and m_SelectedTool and m_ToolPolicy stay null.
			if (pPerson == null)
			{
				return;
			}
			m_Person = pPerson;
			// Profiles must exist before the subscriptions below, because every profile property
			// is null until LoadProfiles assigns it.
			LoadProfiles();

			// The four coloured pens share one handler, which recovers the profile from the
			// sender. Each other tool has its own handler, because each reapplies a different
			// Select* helper.
			BlackPenProfile.CurrentIndexChanged += OnPenProfileCurrentIndexChanged;
			BluePenProfile.CurrentIndexChanged += OnPenProfileCurrentIndexChanged;
			EraserProfile.CurrentIndexChanged += OnEraserProfileCurrentIndexChanged;
			GreenPenProfile.CurrentIndexChanged += OnPenProfileCurrentIndexChanged;
			LineProfile.CurrentIndexChanged += OnLineProfileCurrentIndexChanged;
			HighlighterProfile.CurrentIndexChanged += OnHighlighterProfileCurrentIndexChanged;
			YellowHighlighterProfile.CurrentIndexChanged += OnYellowHighlighterProfileCurrentIndexChanged;
			GreenHighlighterProfile.CurrentIndexChanged += OnGreenHighlighterProfileCurrentIndexChanged;
			PinkHighlighterProfile.CurrentIndexChanged += OnPinkHighlighterProfileCurrentIndexChanged;
			RedPenProfile.CurrentIndexChanged += OnPenProfileCurrentIndexChanged;
			ShapeProfile.CurrentIndexChanged += OnShapeProfileCurrentIndexChanged;
			TextProfile.CurrentIndexChanged += OnTextProfileCurrentIndexChanged;
			FancyPenProfile.CurrentIndexChanged += OnFancyPenProfileCurrentIndexChanged;

			// Pen persons start on the black pen because the setter forbids ToolSelect for them.
			// Other persons start in select mode.
			if (m_Person.IsPenPerson)
			{
				m_SelectedTool = new Tool(GuiCommandType.BlackPen, BlackPenProfile);
			}
			else
			{
				m_SelectedTool = new Tool(GuiCommandType.ToolSelect);
			}

			// The policy receives this profile and the pen-person flag, and later handles
			// tool-used, previous-tool and rotary-switch requests on its behalf.
			m_ToolPolicy = new ToolPolicy(this, m_Person.IsPenPerson);
			// RegisterWindowMessage returns the same id to every process that registers the same
			// string, so this program and the companion window agree on the message number.
			M_EPBSetInfoMsg = User32.RegisterWindowMessage("PBIntAtv");
			
		}
		#endregion
		#region ITools connected Implementation
		/// <summary>
		///   Gets the eraser profile associated with the person.
		/// </summary>
		public EraserProfile EraserProfile { get; private set; }

		/// <summary>
		///   Gets the green pen profile associated with the person.
		/// </summary>
		public GreenPenProfile GreenPenProfile { get; private set; }

		/// <summary>
		///   Gets the black pen profile associated with the person.
		/// </summary>
		public BlackPenProfile BlackPenProfile { get; private set; }

		/// <summary>
		///   Gets the blue pen profile associated with the person.
		/// </summary>
		public BluePenProfile BluePenProfile { get; private set; }

		/// <summary>
		///   Gets the fancy pen profile associated with the person.
		/// </summary>
		public FancyPenProfile FancyPenProfile { get; private set; }

		/// <summary>
		///   Gets the highlighter profile associated with the person.
		/// </summary>
		public HighlighterProfile HighlighterProfile { get; private set; }

		/// <summary>
		///   Gets the yellow highlighter profile associated with the person.
		/// </summary>
		public HighlighterProfile YellowHighlighterProfile { get; private set; }

		/// <summary>
		///   Gets the green highlighter profile associated with the person.
		/// </summary>
		public HighlighterProfile GreenHighlighterProfile { get; private set; }

		/// <summary>
		///   Gets the pink highlighter profile associated with the person.
		/// </summary>
		public HighlighterProfile PinkHighlighterProfile { get; private set; }

		/// <summary>
		///   Gets the red pen profile associated with the person.
		/// </summary>
		public RedPenProfile RedPenProfile { get; private set; }

		/// <summary>
		///   Gets the shape profile associated with the person.
		/// </summary>
		public ShapeProfile ShapeProfile { get; private set; }

		/// <summary>
		///   Gets the text profile associated with the person.
		/// </summary>
		public TextProfile TextProfile { get; private set; }
		
		/// <summary>
		///   Gets the line profile associated with the person.
		/// </summary>
		public LineProfile LineProfile { get; private set; }
		
		/// <summary>
		///   Gets the text recognition profile associated with the person.
		/// </summary>
		public TextRecognitionProfile TextRecognitionProfile { get; private set; }

		public ApplicationLauncherProfile ApplicationLauncherProfile { get; private set; }
		public SettingsOfMenuProfile SettingsOfMenuProfile { get; private set; }

		/// <summary>
		///   Gets or sets the tool currently selected by the person.
		/// </summary>
		public ITool SelectedTool
		{
			// Returns the stored tool. Its state is applied only through the setter, the Select*
			// helpers or RefreshSelectedTool.
			get { return m_SelectedTool; }
			set
			{
				// Enforces the rule that a pen person always holds a drawing tool. The exception
				// is thrown before any state changes.
				if (m_Person.IsPenPerson && value.ToolType == GuiCommandType.ToolSelect)
				{
					throw new InvalidOperationException("Pen person can not be in select mode.");
				}
				// Reselecting an equal tool does nothing, unless the current tool was set by
				// default. In that case it falls through so its mode, cursor and factory are
				// applied for real.
				if (m_SelectedTool.Equals(value) && !m_SelectedTool.IsToolSetByDefault)
				{
					return;
				}
				// The per-type helper runs only on a type change or when replacing a default tool.
				// A same-type selection skips it but still updates the draw flag, the companion
				// window, the stored tool and the event.
				if (m_SelectedTool.ToolType != value.ToolType || m_SelectedTool.IsToolSetByDefault)
				{
					switch (value.ToolType)
					{
						case GuiCommandType.TextRecognize:
							SelectToTextRegonizeTool();
							break;
						// Pointer, ToolSelect and Lasso all set PresenterMode.TextRecognition
						// without touching the factory or cursor. The text-recognition tool itself
						// is handled separately above, because it also caches auto-grouping.
						case GuiCommandType.Pointer:
							SimpleToolSelect(PresenterMode.TextRecognition);
							break;
						case GuiCommandType.FancyPen:
							SelectFancyPenTool(FancyPenProfile);
							break;
						case GuiCommandType.Pan:
							SimpleToolSelect(PresenterMode.Pan);
							break;
						case GuiCommandType.Eraser:
							SelectEraserTool();
							break;
						case GuiCommandType.Highlighter:
							SelectHighlighterTool();
							break;
						case GuiCommandType.YellowHighliter:
							SelectYellowHighlighterTool();
							break;
						case GuiCommandType.GreenHighliter:
							SelectGreenHighlighterTool();
							break;
						case GuiCommandType.PinkHighliter:
							SelectPinkHighlighterTool();
							break;
						case GuiCommandType.Line:
							SelectLineTool();
							break;
						case GuiCommandType.RedPen:
							SelectPenTool(RedPenProfile);
							break;
						case GuiCommandType.BluePen:
							SelectPenTool(BluePenProfile);
							break;
						case GuiCommandType.BlackPen:
							SelectPenTool(BlackPenProfile);
							break;
						case GuiCommandType.GreenPen:
							SelectPenTool(GreenPenProfile);
							break;
						case GuiCommandType.ToolSelect:
							SimpleToolSelect(PresenterMode.TextRecognition);
							break;
						case GuiCommandType.Shape:
							SelectShapeTool();
							break;
						case GuiCommandType.Text:
							SelectTextTool();
							break;
						// RunTools and ClearAll (a palette tool command that clears the page) apply
						// no mode or factory, yet the tool is still stored and SelectedToolChanged is
						// still raised below.
						case GuiCommandType.RunTools:
						case GuiCommandType.ClearAll:
							break;
						case GuiCommandType.Lasso:
							SimpleToolSelect(PresenterMode.TextRecognition);
							break;
						case GuiCommandType.PointerH:
							SimpleToolSelect(PresenterMode.PointerH);
							break;
						case GuiCommandType.PointerV:
							SimpleToolSelect(PresenterMode.PointerV);
							break;
						case GuiCommandType.ZoomIn:
							SimpleToolSelect(PresenterMode.ZoomIn);
							break;
						case GuiCommandType.ZoomOut:
							SimpleToolSelect(PresenterMode.ZoomOut);
							break;
						case GuiCommandType.Cloner:
							SimpleToolSelect(PresenterMode.Cloning);
							break;
						// An unknown type throws before m_SelectedTool is replaced, so the
						// previous tool stays selected.
						default:
							throw new ArgumentOutOfRangeException("value", value, "Unhandeled GuiCommandName value.");
					}
				}

				// Drawing tools set the flag so the companion window gets the draw lParam. Text,
				// text recognition, pan and pointer tools clear it and send the operation lParam
				// instead.
				GuiCommandType toolType = value.ToolType;
				if (toolType == GuiCommandType.BlackPen || toolType == GuiCommandType.BluePen
				    || toolType == GuiCommandType.GreenPen || toolType == GuiCommandType.RedPen
				    || toolType == GuiCommandType.Shape || toolType == GuiCommandType.Line
				    || toolType == GuiCommandType.Eraser || toolType == GuiCommandType.Highlighter
				    || toolType == GuiCommandType.YellowHighliter || toolType == GuiCommandType.GreenHighliter
				    || toolType == GuiCommandType.PinkHighliter || toolType == GuiCommandType.FancyPen)
				{
					m_SendToEpbDrawFlag = true;
				}
				else
				{
					m_SendToEpbDrawFlag = false;
				}
				// The message depends only on the flag just computed, so it goes out before the
				// new tool is stored.
				SendToEPBMsg();

				// Assigning the tool only after the helper ran keeps m_SelectedTool as the
				// previous tool inside SetAutoGroupMode and SelectPenTool. Clearing
				// IsToolSetByDefault makes later equal selections return early.
				m_SelectedTool = value;
				m_SelectedTool.IsToolSetByDefault = false;
				// Listeners see the new tool already stored when the event fires.
				InvokeSelectedToolChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Applies the auto-group setting for the new tool. When leaving text recognition, it first
		/// restores the value cached on entry and then overrides it with enableAutoGroup.
		/// </summary>
		private void SetAutoGroupMode(bool enableAutoGroup)
		{
			// m_SelectedTool is still the outgoing tool here, because the setter and the event
			// handlers call this before any reassignment.
			if (m_SelectedTool.ToolType == GuiCommandType.TextRecognize)
			{
				ServiceManager.GetController().RestoreAutoGroup(m_Person.PersonID);
			}

			ServiceManager.GetController().SetAutoGroup(m_Person.PersonID, enableAutoGroup);
		}
		
		public event EventHandler SelectedToolChanged;

		/// <summary>
		/// Tells the companion touch window whether touches should draw or operate, based on
		/// m_SendToEpbDrawFlag. Nothing is sent for pen persons or when no window with that title
		/// exists.
		/// </summary>
		public void SendToEPBMsg()
		{
			// The window is looked up by title on every call, so a companion started or restarted
			// later is still found.
			IntPtr hwnd = User32.FindWindow(null, "EPBCONCT");
			if (hwnd != IntPtr.Zero && !m_Person.IsPenPerson)
			{
				if (m_SendToEpbDrawFlag)
				{

					// PostMessage queues the message and returns at once, so tool selection does
					// not wait for the companion window.
					User32.PostMessage((int)hwnd, M_EPBSetInfoMsg, (IntPtr)(PB_DIGITIZER_DATA | PB_DIGI_DATA_TOUCH_MODE), PB_LPARAM_TOUCH_DRAW);
				}
				else
				{
					User32.PostMessage((int)hwnd, M_EPBSetInfoMsg, (IntPtr)(PB_DIGITIZER_DATA | PB_DIGI_DATA_TOUCH_MODE), PB_LPARAM_TOUCH_OPERATION);
				}
			}
		}

		/// <summary>
		/// Always requests the operation touch mode, whatever tool is selected, under the same
		/// window and pen-person conditions as SendToEPBMsg.
		/// </summary>
		public void SendToEPBMultiModelMsg()
		{
			IntPtr hwnd = User32.FindWindow(null, "EPBCONCT");
			if (hwnd != IntPtr.Zero && !m_Person.IsPenPerson)
			{
				// Unlike SendToEPBMsg, this uses SendMessage, so the call blocks until the
				// companion window has processed the message.
				User32.SendMessage(hwnd, (int)M_EPBSetInfoMsg, (IntPtr)(PB_DIGITIZER_DATA | PB_DIGI_DATA_TOUCH_MODE), (IntPtr)PB_LPARAM_TOUCH_OPERATION);
			}
		}

		/// <summary>
		/// Tool-use handling belongs entirely to the ToolPolicy built in the constructor.
		/// </summary>
		public void HandleToolWasUsed()
		{
			m_ToolPolicy.HandleToolWasUsed();
		}
		
		/// <summary>
		/// Choosing the previous tool is decided by the ToolPolicy rather than by this class.
		/// </summary>
		public void SetPreviousTool()
		{
			m_ToolPolicy.SetPreviousTool();
		}

		/// <summary>
		/// Maps the eraser variant index to one of six cursors. For example, CurrentIndex 2 gives
		/// EraserCursor3, and any index outside 0 to 5 throws.
		/// </summary>
		private MouseCursor GetEraserMouseCursor()
		{
			MouseCursor cursor;
			switch (EraserProfile.CurrentIndex)
			{
				case 0:
					cursor = MouseCursor.EraserCursor1;
					break;
				case 1:
					cursor = MouseCursor.EraserCursor2;
					break;
				case 2:
					cursor = MouseCursor.EraserCursor3;
					break;
				case 3:
					cursor = MouseCursor.EraserCursor4;
					break;
				case 4:
					cursor = MouseCursor.EraserCursor5;
					break;
				case 5:
					cursor = MouseCursor.EraserCursor6;
					break;
				default:
					throw new InvalidOperationException(string.Format("Unhadeled current index value of EraserProfile: {0}", EraserProfile.CurrentIndex));
			}
			return cursor;
		}
		
		/// <summary>
		/// The shape variant index serves both as the ShapeType value that picks the shape class
		/// and as the index into ShapeProfile. For example, an index equal to (int)ShapeType.Star
		/// yields a Star factory built from the set at that index.
		/// </summary>
		private CreationFactory GetShapeFactory(int pSelectedIndex)
		{
			// The property set is read before the switch, so the indexer sees the index before the
			// range check in the default case.
			AbstractPropertySet selectedProfileSet = ShapeProfile[pSelectedIndex];
			CreationFactory factory;
			switch (pSelectedIndex)
			{
				case (int)ShapeType.Braces:
					factory = new SimpleObjectCreationFactory<Braces>(null, selectedProfileSet);
					break;
				case (int)ShapeType.BracketsWithRoundedCorners:
					factory = new SimpleObjectCreationFactory<BracketsWithRoundedCorners>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Circle:
					factory = new SimpleObjectCreationFactory<Circle>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Cube:
					factory = new SimpleObjectCreationFactory<Cube>(null, selectedProfileSet);
					break;
				case (int)ShapeType.CuttedSquare:
					factory = new SimpleObjectCreationFactory<CuttedSquare>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Cylinder:
					factory = new SimpleObjectCreationFactory<Cylinder>(null, selectedProfileSet);
					break;
				case (int)ShapeType.DoubleArrow:
					factory = new SimpleObjectCreationFactory<DoubleArrow>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Hexagon:
					factory = new SimpleObjectCreationFactory<Hexagon>(null, selectedProfileSet);
					break;
				case (int)ShapeType.IsoscelesTriangle:
					factory = new SimpleObjectCreationFactory<IsoscelesTriangle>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Parallelogram:
					factory = new SimpleObjectCreationFactory<Parallelogram>(null, selectedProfileSet);
					break;
				case (int)ShapeType.RectNote:
					factory = new SimpleObjectCreationFactory<RectNote>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Rhomb:
					factory = new SimpleObjectCreationFactory<Rhomb>(null, selectedProfileSet);
					break;
				case (int)ShapeType.RightTriangle:
					factory = new SimpleObjectCreationFactory<RightTriangle>(null, selectedProfileSet);
					break;
				case (int)ShapeType.RoundBrackets:
					factory = new SimpleObjectCreationFactory<RoundBrackets>(null, selectedProfileSet);
					break;
				case (int)ShapeType.RoundedSquare:
					factory = new SimpleObjectCreationFactory<RoundedSquare>(null, selectedProfileSet);
					break;
				case (int)ShapeType.RoundNote:
					factory = new SimpleObjectCreationFactory<RoundNote>(null, selectedProfileSet);
					break;
				case (int)ShapeType.SingleArrow:
					factory = new SimpleObjectCreationFactory<SingleArrow>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Square:
					factory = new SimpleObjectCreationFactory<Square>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Star:
					factory = new SimpleObjectCreationFactory<Star>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Sun:
					factory = new SimpleObjectCreationFactory<Sun>(null, selectedProfileSet);
					break;
				case (int)ShapeType.Trapezium:
					factory = new SimpleObjectCreationFactory<Trapezium>(null, selectedProfileSet);
					break;
				default:
					throw new ArgumentOutOfRangeException("pSelectedIndex", pSelectedIndex, "pSelectedIndex is out of range.");
			}
			return factory;
		}
		
		/// <summary>
		/// Raises SelectedToolChanged with this profile as sender.
		/// </summary>
		private void InvokeSelectedToolChanged(EventArgs pEventArgs)
		{
			// Copying the delegate to a local keeps the null check and the invoke on the same
			// handler list, even if a subscriber detaches in between.
			EventHandler handler = SelectedToolChanged;
			if (handler != null)
			{
				handler.Invoke(this, pEventArgs);
			}
		}

		/// <summary>
		///   Loads the default profiles of the person.
		/// </summary>
		private void LoadProfiles()
		{
			// The eraser is told whether the person is not a pen person. Each profile then
			// receives its own default value sets.
			EraserProfile=new EraserProfile(!m_Person.IsPenPerson);
			EraserProfile.SetProfiles(EraserProfile.GetDefaultValues());
			
			GreenPenProfile=new GreenPenProfile();
			GreenPenProfile.SetProfiles(GreenPenProfile.GetDefaultValues());
			
			BlackPenProfile = new BlackPenProfile();
			BlackPenProfile.SetProfiles(BlackPenProfile.GetDefaultValues());
			
			BluePenProfile=new BluePenProfile();
			BluePenProfile.SetProfiles(BluePenProfile.GetDefaultValues());
			
			FancyPenProfile=new FancyPenProfile();
			FancyPenProfile.SetProfiles(FancyPenProfile.GetDefaultValues());
			
			// The generic highlighter gets no fixed colour, while the yellow, green and pink
			// variants are fixed to their RGB colours.
			HighlighterProfile=new HighlighterProfile(Color.Empty);
			HighlighterProfile.SetProfiles(HighlighterProfile.GetDefaultValues());
			
			YellowHighlighterProfile=new HighlighterProfile(Color.FromArgb(255, 255, 0));
			YellowHighlighterProfile.SetProfiles(YellowHighlighterProfile.GetDefaultValues());
			
			GreenHighlighterProfile=new HighlighterProfile(Color.FromArgb(0, 255, 0));
			GreenHighlighterProfile.SetProfiles(GreenHighlighterProfile.GetDefaultValues());
			
			PinkHighlighterProfile=new HighlighterProfile(Color.FromArgb(255, 0, 255));
			PinkHighlighterProfile.SetProfiles(PinkHighlighterProfile.GetDefaultValues());
			
			RedPenProfile=new RedPenProfile();
			RedPenProfile.SetProfiles(RedPenProfile.GetDefaultValues());
			
			ShapeProfile=new ShapeProfile();
			LineProfile = new LineProfile();

			// For pen persons, shapes and lines take the black pen profile, assigned before their
			// defaults are applied. UpdateMarkerInfo replaces this pen profile later when the
			// rotary switch changes.
			if (m_Person.IsPenPerson)
			{
				ShapeProfile.PenProfile = BlackPenProfile;
				LineProfile.PenProfile = BlackPenProfile;
			}
			ShapeProfile.SetProfiles(ShapeProfile.GetDefaultValues());
			LineProfile.SetProfiles(LineProfile.GetDefaultValues());

			TextProfile=new TextProfile();
			TextProfile.SetProfiles(TextProfile.GetDefaultValues());

			TextRecognitionProfile = new TextRecognitionProfile();
			TextRecognitionProfile.SetProfiles(TextRecognitionProfile.GetDefaultValues());

			// The menu profile's general and small palette flags come from the shared default
			// configuration before its defaults are set.
			ApplicationLauncherProfile = new ApplicationLauncherProfile();
			var properties = CommonConfiguration.DefaultConfigManager.Instance().GetProperties();
			SettingsOfMenuProfile = new SettingsOfMenuProfile {
				IsDefaultGeneral = properties.ToolPaletteGeneral,
				IsDefaultSmall = properties.ToolPaletteSmall
			};
			
			SettingsOfMenuProfile.SetProfiles(SettingsOfMenuProfile.GetDefaultValues());
			// Any failure in the recognizer check is only logged, so the profiles created above
			// remain usable and construction continues.
			try
			{
			    bool containTextRecLanguageId = false;
			    LateBindInkRecognizer recognizer = new LateBindInkRecognizer();
			    // When recognition is enabled, the stored language id is kept only if an installed
			    // recognition culture has that LCID.
			    if (recognizer.Enabled)
			    {
			        foreach (RecognitionCulture recognitionCulture in recognizer.RecognitionCultures)
			        {
			            if (TextRecognitionProfile.LanguageId == recognitionCulture.LCID)
			            {
			                containTextRecLanguageId = true;
			                break;
			            }
			        }

			        // Falls back to the first installed culture. For example, with a stored id not
			        // installed and cultures [A, B], LanguageId becomes A's LCID. With no
			        // cultures, the stored id is left unchanged.
			        if (!containTextRecLanguageId && recognizer.RecognitionCultures.Count > 0)
			        {
			            RecognitionCulture firstRecCult = (RecognitionCulture) recognizer.RecognitionCultures[0];
			            TextRecognitionProfile.LanguageId = firstRecCult.LCID;
			            EldeVelLogManager.Logger.LogDebug(
			                string.Format("{0}.LoadProfiles(): Change TextRecognitionProfile.LanguageId => {1}",
			                              GetType().Name,
			                              TextRecognitionProfile.LanguageId));
			        }
			    }
			}
			catch (Exception e)
			{
                // Exceptions are swallowed at debug level, so a missing or broken recognizer
                // leaves TextRecognitionProfile with its defaults.
                EldeVelLogManager.Logger.LogDebug(e.ToString());
			}
		}
		#endregion
		#region Utilities
		
		/// <summary>
		///   Applies the selected profile to the selected tool (according to it's type).
		/// </summary>
		public void RefreshSelectedTool(AbstractProfiler pProfiler)
		{
			// Rebuilds only the cursor and factory of the currently selected tool from the given
			// profiler's current set. Mode and auto-grouping stay as they are, and shape, line and
			// text tools are not touched. A null profiler does nothing.
			if (pProfiler == null)
				return;
			
			// The caller must pass the profiler that belongs to the selected tool, because the set
			// is read from pProfiler whatever tool is selected.
			AbstractPropertySet selectedProfileSet=pProfiler[pProfiler.CurrentIndex];

			// Eraser, fancy pen, highlighters and pens each get their own factory type, with the
			// same cursor choice as in their Select* helpers.
			if(SelectedTool.ToolType==GuiCommandType.Eraser)
			{
				SetCreationMouseCorsor(GetEraserMouseCursor());
				m_Person.Factory =new SimpleObjectCreationFactory<Eraser>(null, selectedProfileSet);
			}
			else if (SelectedTool.ToolType == GuiCommandType.FancyPen)
			{
				SetCreationMouseCorsor(MouseCursor.CreationCursor);
				m_Person.Factory=new SimpleObjectCreationFactory<FancyPen>(null, selectedProfileSet);
			}
			else if ( SelectedTool.ToolType == GuiCommandType.Highlighter
			         || SelectedTool.ToolType == GuiCommandType.YellowHighliter
			         || SelectedTool.ToolType == GuiCommandType.GreenHighliter 
			         || SelectedTool.ToolType == GuiCommandType.PinkHighliter)
			{
				SetCreationMouseCorsor(MouseCursor.HighlighterCursor);
				m_Person.Factory=new SimpleObjectCreationFactory<Highliter>(null, selectedProfileSet);
			}
			else if (SelectedTool.ToolType == GuiCommandType.BlackPen
			         || SelectedTool.ToolType == GuiCommandType.BluePen
			         || SelectedTool.ToolType == GuiCommandType.GreenPen
			         || SelectedTool.ToolType == GuiCommandType.RedPen)
			{
				SetCreationMouseCorsor(MouseCursor.CreationCursor);
				// The fader-pen flag decides between a FaderPen and a plain Pen factory. A set
				// without that key always produces a plain Pen.
				AbstractPropertyValue faderValue = selectedProfileSet[PropertyTypes.FaderPenSettingsKey];
				if (faderValue != null && ((IsFaderPenPropertyValue) faderValue).IsFaderPen)
				{
					m_Person.Factory = new SimpleObjectCreationFactory<FaderPen>(null, selectedProfileSet);
				}
				else
				{
					m_Person.Factory = new SimpleObjectCreationFactory<EldeVel.Model.Drawn.Pen>(null, selectedProfileSet);
				}
			}
		}
		
		/// <summary>
		/// Selects a new tool as the eraser tool.
		/// </summary>
		private void SelectEraserTool()
		{
			// Every eraser variant draws in Draw mode with auto-grouping off, and its cursor
			// follows the variant index.
			SetCreationMouseCorsor(GetEraserMouseCursor());
			AbstractPropertySet selectedProfileSet=EraserProfile[EraserProfile.CurrentIndex];
			m_Person.Factory=new SimpleObjectCreationFactory<Eraser>(null, selectedProfileSet);

			m_Person.Mode=PresenterMode.Draw;

			SetAutoGroupMode(false);
		}
		/// <summary>
		/// Selects a new tool as the hilighter tool.
		/// </summary>
		private void SelectHighlighterTool()
		{
			// All four highlighter helpers differ only in which profile supplies the set. Each
			// uses the highlighter cursor, Draw mode and auto-grouping on.
			SetCreationMouseCorsor(MouseCursor.HighlighterCursor);
			AbstractPropertySet selectedProfileSet=HighlighterProfile[HighlighterProfile.CurrentIndex];
			m_Person.Factory=new SimpleObjectCreationFactory<Highliter>(null,selectedProfileSet);

			m_Person.Mode=PresenterMode.Draw;

			SetAutoGroupMode(true);
		}
		
		/// <summary>
		/// Selects a new tool as the hilighter tool.
		/// </summary>
		private void SelectGreenHighlighterTool()
		{
			SetCreationMouseCorsor(MouseCursor.HighlighterCursor);
			AbstractPropertySet selectedProfileSet = GreenHighlighterProfile[GreenHighlighterProfile.CurrentIndex];
			m_Person.Factory = new SimpleObjectCreationFactory<Highliter>(null, selectedProfileSet);

			m_Person.Mode = PresenterMode.Draw;

			SetAutoGroupMode(true);
		}
		
		/// <summary>
		/// Selects a new tool as the hilighter tool.
		/// </summary>
		private void SelectYellowHighlighterTool()
		{
			SetCreationMouseCorsor(MouseCursor.HighlighterCursor);
			AbstractPropertySet selectedProfileSet = YellowHighlighterProfile[YellowHighlighterProfile.CurrentIndex];
			m_Person.Factory = new SimpleObjectCreationFactory<Highliter>(null, selectedProfileSet);

			m_Person.Mode = PresenterMode.Draw;

			SetAutoGroupMode(true);
		}

		/// <summary>
		/// Selects a new tool as the hilighter tool.
		/// </summary>
		private void SelectPinkHighlighterTool()
		{
			SetCreationMouseCorsor(MouseCursor.HighlighterCursor);
			AbstractPropertySet selectedProfileSet = PinkHighlighterProfile[PinkHighlighterProfile.CurrentIndex];
			m_Person.Factory = new SimpleObjectCreationFactory<Highliter>(null, selectedProfileSet);

			m_Person.Mode = PresenterMode.Draw;

			SetAutoGroupMode(true);
		}
		
		/// <summary>
		/// Selects a new tool as the line tool.
		/// </summary>
		private void SelectLineTool()
		{
			// Lines use the line creation cursor and turn auto-grouping off, so each line stays a
			// separate object.
			SetCreationMouseCorsor(MouseCursor.LineCreationCursor);
			AbstractPropertySet selectedProfileSet=LineProfile[LineProfile.CurrentIndex];
			m_Person.Factory=new SimpleObjectCreationFactory<EldeVel.Model.Drawn.Line>(null, selectedProfileSet);
			
			m_Person.Mode=PresenterMode.Draw;

			SetAutoGroupMode(false);
		}
		
		/// <summary>
		/// Selects a new tool as pen tool according to the pen profile pro.
		/// </summary>
		/// <param name="pProfiler">The pen profile used by the pen tool. (could be any kind of pen profile)</param>
		private void SelectPenTool(AbstractProfiler pProfiler)
		{
			// Shared by all four pen colours: the profiler passed in picks the colour and its
			// current index picks the variant set.
			SetCreationMouseCorsor(MouseCursor.CreationCursor);
			AbstractPropertySet selectedProfileSet = pProfiler[pProfiler.CurrentIndex];
			// A set flagged as fader pen creates FaderPen objects. Otherwise, or when the key is
			// absent, plain Pen objects are created.
			AbstractPropertyValue propertyValue = selectedProfileSet[PropertyTypes.FaderPenSettingsKey];
			if (propertyValue != null && ((IsFaderPenPropertyValue) propertyValue).IsFaderPen)
			{
				m_Person.Factory = new SimpleObjectCreationFactory<FaderPen>(null, selectedProfileSet);
			}
			else
			{
				m_Person.Factory = new SimpleObjectCreationFactory<EldeVel.Model.Drawn.Pen>(null, selectedProfileSet);
			}

			m_Person.Mode = PresenterMode.Draw;

			// Returning from text recognition to the same pen set enables auto-grouping and then
			// restores the value cached on entry, so the cached value wins. Any other case goes
			// through SetAutoGroupMode, where true wins.
			if ((m_SelectedTool.ToolType == GuiCommandType.TextRecognize) && (m_LastPenPropertySet == selectedProfileSet))
			{
				ServiceManager.GetController().SetAutoGroup(m_Person.PersonID, true);
				ServiceManager.GetController().RestoreAutoGroup(m_Person.PersonID);
			}
			else
			{
				SetAutoGroupMode(true);
				// Remembers the set so that a later return from text recognition can be recognised
				// as the same pen.
				m_LastPenPropertySet = selectedProfileSet;
			}
		}

		/// <summary>
		/// Selects a new tool as fancy pen tool according to the profile.
		/// </summary>
		/// <param name="pProfiler">The pen profile used by the fancy  pen tool.</param>
		private void SelectFancyPenTool(AbstractProfiler pProfiler)
		{
			// Only the six listed line styles install a FancyPen factory. Any other style leaves
			// the person's previous factory in place, while mode and auto-grouping are still set.
			SetCreationMouseCorsor(MouseCursor.CreationCursor);
			AbstractPropertySet selectedProfileSet = pProfiler[pProfiler.CurrentIndex];
			// The line-style value is cast straight from the set's LineStyle entry, where the fancy
			// pen profile keeps its six styles.
			switch ((LineStylePropertyValues) selectedProfileSet[PropertyTypes.LineStyle].Value)
			{
				case LineStylePropertyValues.StyleH:
				case LineStylePropertyValues.Italic:
				case LineStylePropertyValues.StyleVdot:
				case LineStylePropertyValues.StyleU:
				case LineStylePropertyValues.StyleD:
				case LineStylePropertyValues.StyleUposD:
					m_Person.Factory = new SimpleObjectCreationFactory<FancyPen>(null, selectedProfileSet);
					break;
			}
			m_Person.Mode = PresenterMode.Draw;
			SetAutoGroupMode(true);
		}

		/// <summary>
		/// Selects a new tool as the shape tool.
		/// </summary>
		private void SelectShapeTool()
		{
			// The factory class depends on the shape variant index, through GetShapeFactory.
			SetCreationMouseCorsor(MouseCursor.LineCreationCursor);
			m_Person.Factory=GetShapeFactory(ShapeProfile.CurrentIndex);

			m_Person.Mode=PresenterMode.Draw;

			SetAutoGroupMode(false);
		}

		/// <summary>
		/// Switches the person to recognition with no factory and no cursor change, so strokes are
		/// not created as drawn objects by this profile.
		/// </summary>
		private void SelectToTextRegonizeTool()
		{
			m_Person.Mode=PresenterMode.TextRecognition;
			m_Person.Factory = null;

			// The current auto-group setting is cached before being turned off. SetAutoGroupMode
			// or SelectPenTool restores it when a later tool replaces text recognition.
			ServiceManager.GetController().CacheAutoGroup(m_Person.PersonID);
			ServiceManager.GetController().SetAutoGroup(m_Person.PersonID, false);
		}

		/// <summary>
		/// Selects a new tool as the text tool.
		/// </summary>
		private void SelectTextTool()
		{
			// Text uses the handwriting cursor and PresenterMode.Text rather than Draw.
			SetCreationMouseCorsor(MouseCursor.HandwritingCreationCursor);
			AbstractPropertySet selectedProfileSet=TextProfile[TextProfile.CurrentIndex];
			m_Person.Factory=new SimpleObjectCreationFactory<Text>(null, selectedProfileSet);
			
			m_Person.Mode=PresenterMode.Text;

			SetAutoGroupMode(false);
		}

		/// <summary>
		/// Only the mode and auto-grouping change. Cursor and factory keep whatever the previous
		/// tool set.
		/// </summary>
		private void SimpleToolSelect(PresenterMode pMode)
		{
			m_Person.Mode = pMode;

			SetAutoGroupMode(false);
		}

		/// <summary>
		/// Makes lines and shapes use the pen colour chosen on the rotary switch and refreshes
		/// their palette images.
		/// </summary>
		private void UpdateMarkerInfo(PenType penType)
		{
			AbstractPenProfiler profiler;
			switch (penType)
			{
				case PenType.Black:
					profiler = BlackPenProfile;
					break;
				case PenType.Blue:
					profiler = BluePenProfile;
					break;
				case PenType.Red:
					profiler = RedPenProfile;
					break;
				case PenType.Green:
					profiler = GreenPenProfile;
					break;
				// Pen types other than the four colours leave the line and shape profiles
				// unchanged.
				default:
				{
					return;
				}
			}
			if (profiler != null)
			{
				// Both profiles must take the pen before the palette form redraws their variant
				// images, so the images show the new pen.
				LineProfile.PenProfile = profiler;
				ShapeProfile.PenProfile = profiler;

				ServiceManager.GetToolPalettesForm().UpdateToolVariantImages(m_Person, LineProfile,
																			 GuiCommandType.Line);
				ServiceManager.GetToolPalettesForm().UpdateToolVariantImages(m_Person, ShapeProfile,
																			 GuiCommandType.Shape);
			}
		}

		/// <summary>
		/// Line and shape profiles and palette images are updated before the ToolPolicy handles the
		/// switch.
		/// </summary>
		public void HandleRotarySW(PenType penType)
		{
			UpdateMarkerInfo(penType);
			m_ToolPolicy.HandleRotarySW(penType);
		}

		/// <summary>
		/// Only non-pen persons set the controller's creation cursor. Calls for pen persons, or
		/// without a person, return without effect.
		/// </summary>
		private void SetCreationMouseCorsor(MouseCursor cursor)
		{
			// A null person is checked here as well, because helpers may run on a profile built
			// without a person.
			if (m_Person == null || m_Person.IsPenPerson)
			{
				return;
			}
			ServiceManager.GetController().CreationMouseCursor = cursor;
		}

		/// <summary>
		/// each time thickness changed, current visual profile should be changed according to this thickness. 
		/// then this profile should be broadcast to other pens
		/// </summary>
		private void BroadcastIndexChanging()
		{
			// Index changes are persisted only for pen persons. Other persons keep the change in
			// memory only.
			if (!m_Person.IsPenPerson)
			{
				return;
			}

			// The person's profile is written into the configuration, saved, and then reloaded by
			// person id, in that order.
			DTConfigManager.Instance().SetPersonProfileNew(m_Person);
			DTConfigManager.Instance().SaveConfig();
			BaseConfigManager.ReloadPersonProfile(m_Person.PersonID);
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Each handler ignores index changes from a profile that is not the selected tool's
		/// profile, so editing an inactive tool's variant never switches tools.
		/// </summary>
		private void OnTextProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectTextTool();
			BroadcastIndexChanging();
		}
		
		private void OnShapeProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if(pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectShapeTool();
			BroadcastIndexChanging();
		}

		/// <summary>
		/// A matching sender is the active pen profiler, passed straight to SelectPenTool. The
		/// setter is bypassed, so no SelectedToolChanged event or companion-window message follows.
		/// </summary>
		private void OnPenProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if(pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectPenTool((AbstractProfiler) pSender);
			BroadcastIndexChanging();
		}

		private void OnFancyPenProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectFancyPenTool((AbstractProfiler) pSender);
			BroadcastIndexChanging();
		}
		
		private void OnLineProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if(pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectLineTool();
			BroadcastIndexChanging();
		}

		private void OnPinkHighlighterProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectPinkHighlighterTool();
			BroadcastIndexChanging();
		}
		
		private void OnYellowHighlighterProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;	
			}
			SelectYellowHighlighterTool();
			BroadcastIndexChanging();
		}

		private void OnGreenHighlighterProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectGreenHighlighterTool();
			BroadcastIndexChanging();
		}
		
		private void OnHighlighterProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if (pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;
			}
			SelectHighlighterTool();
			BroadcastIndexChanging();
		}
		
		/// <summary>
		/// Reapplying the eraser picks up the cursor and property set for the new index before the
		/// change is persisted.
		/// </summary>
		private void OnEraserProfileCurrentIndexChanged(object pSender, EventArgs pArgs)
		{
			if(pSender == null || (!pSender.Equals(SelectedTool.Profile)))
			{
				return;	
			}
			SelectEraserTool();
			BroadcastIndexChanging();
		}
		#endregion

		#region Data

		/// <summary>
		///   The selected tool .
		/// </summary>
		private ITool m_SelectedTool;
		
		/// <summary>
		/// The set used by the last non-restoring SelectPenTool call, compared when leaving text
		/// recognition.
		/// </summary>
		private AbstractPropertySet m_LastPenPropertySet;
		/// <summary>
		/// Receives the tool-used, previous-tool and rotary-switch requests this profile does not
		/// handle itself.
		/// </summary>
		private readonly ToolPolicy m_ToolPolicy;
		/// <summary>
		/// Set by the SelectedTool setter for drawing tools and read by SendToEPBMsg to choose the
		/// draw or operation lParam.
		/// </summary>
		private bool m_SendToEpbDrawFlag = false;
		#endregion
	}
}
