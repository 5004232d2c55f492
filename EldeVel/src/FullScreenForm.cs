/*
 * Runs the borderless, maximized full-screen window and the four owned toolbar windows that float
 * over it. On Load it builds the page, file, tools and view toolbars, places them from a saved XML
 * layout or a default arrangement, and creates the processor that receives tablet messages.
 * SaveLayout writes the same XML back. Keyboard shortcuts and the public Process methods run
 * commands from the mouse person's command manager. WndProc joins the clipboard viewer chain to
 * paste images the application has marked, handles session end through the FileExit command, and
 * passes registered tablet and touch messages on. The constructor registers the message ids, Load
 * builds the toolbars and processor, OnActivated rejoins the clipboard chain, and Dispose leaves
 * it and stops the driver process.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Configuration;
using EldeVel.Controller.Multitouch;
using EldeVel.GuiCommands;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Commands;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.View;
using EldeVel.DocumentLoadSave;
using Win32Interop;
using SingletonRepository = EldeVel.Model.SingletonRepository;
namespace EldeVel
{
	public sealed class FullScreenForm : System.Windows.Forms.Form, IDragDropListener
	{
		/// <summary>
		/// Null until the Load handler runs InitToolbars. Its Clicker is the one stored in Tag, and
		/// the file and tools toolbars copy it from here.
		/// </summary>
		public FullScreenPageForm PageForm;

        /// <summary>
        /// All three are created in InitToolbars, so SaveLayout, LoadLayout and ShowToolbars
        /// dereference them and may only run after Load.
        /// </summary>
        public FullscreenToolbar ToolsForm;
        public FullscreenToolbar ViewForm;
        public FullscreenToolbar FileForm;

		//register WM_TOUCHEVENT messages
        private uint WM_TOUCHEVENT;
        //register WM_UNBUSYEVENT messages		
        private uint WM_UNBUSY;
        //Register WM_REGISTERED messages
        private uint WM_REGISTERED;
        //Register WM_QUERYREGISTER messages
        private uint WM_QUERYREREGISTER;
        //Register WM_CAPTURESCREEN  messages
        private uint WM_CAPTURESCREEN;


        /// <summary>
        /// Interface to process Tablet messages
        /// </summary>
		private EBMessagesProcessor m_EBMessagesProcessor=null;

        /// <summary>
        /// Created in the constructor and stopped in Dispose. WndProc starts it again when a
        /// session-end request is turned down.
        /// </summary>
        private readonly DriverProcess m_driverProcess;

		/// <summary>
		/// Lets the constructor pick the touch handler once, by OS version, instead of testing the
		/// version on every message.
		/// </summary>
		private delegate void TouchEventDelegate(ref Message message);


		private TouchEventDelegate m_TouchEventProcess;

        /// <summary>
        /// Running coordinates used while placing toolbars. LoadLayout's default branch sets them.
        /// In the saved-layout branch m_PrevX keeps whatever value it held, which is 0 unless the
        /// default branch wrote it first.
        /// </summary>
        private int m_PrevX;
        private int m_PrevY;


		/// <summary>
		/// Until the Load handler creates m_EBMessagesProcessor, tablet messages routed here are
		/// dropped.
		/// </summary>
		private void TouchEventProcess(ref Message message)
		{
			//process tablet messages
			if (m_EBMessagesProcessor != null)
				m_EBMessagesProcessor.HandleMessage(message);
		}

		/// <summary>
		/// Used on Windows 8 and later. The active view is looked up again for each message, so the
		/// routing follows view switches. SendMessage hands the message to the view's window
		/// synchronously and ignores its result.
		/// </summary>
		private void TouchEventProcessNew(ref Message message)
		{
            //process drawing tools inside PNS only 
            //third party software will get WM_TOUCHEVENT messages directly
            Control ctrl = EldeVel.Model.SingletonRepository.ServiceManager.GetController().ActiveView.GetControl();
            //if pns is active view redirect message
            if (ctrl is GraphicsView)
            {
                User32.SendMessage(ctrl.Handle, message.Msg, message.WParam, message.LParam);
            }
            else
            {
                //process tablet messages
                TouchEventProcess(ref message);
            }
        }

        /// <summary>
        /// The same instance is placed in Tag and handed to the toolbars. ClickerCall and the
        /// parent-notify case cast Tag back to Clicker, so Tag must keep holding it.
        /// </summary>
        private readonly Clicker m_Clicker = new Clicker();
        /// <summary>
        /// Next window in the clipboard viewer chain. Zero means there is none; it is also used
        /// instead of this form's own handle, so notices are never sent back to this form.
        /// </summary>
        private System.IntPtr m_NextClipboardViewer = System.IntPtr.Zero;

#region Constructor, destructor
		/// <summary>
		/// Tag is set before InitializeComponent. The touch handler is chosen and the message ids
		/// registered before any window message that needs them can arrive.
		/// </summary>
		public FullScreenForm()
		{
            Tag = m_Clicker;
			//This call is required by the Windows Form Designer.
			InitializeComponent();


            //Add any initialization after the InitializeComponent() call
            SetLocalization();
			// Windows 8 or later takes the routing that can send touch messages straight to a
			// drawing view. Older systems always use the tablet processor.
			if (OSVersion.IsWin8OSorLater)
			{
		        m_TouchEventProcess = TouchEventProcessNew;
		    } 
            else
            {	
		        m_TouchEventProcess = TouchEventProcess;
		    }
   
            // Only constructed here. In the shown code, Start is called only after a turned-down
            // session end.
            m_driverProcess = new DriverProcess();
            //init unique messages we need
            this.WM_TOUCHEVENT = User32.RegisterWindowMessage("WM_TOUCHEVENT");
            // RegisterWindowMessage returns the same id to every process that registers the same
            // string. That shared id is how WndProc recognises these messages from other programs.
            this.WM_UNBUSY = User32.RegisterWindowMessage("WM_UNBUSY");
            this.WM_REGISTERED = User32.RegisterWindowMessage("WM_REGISTERED");
            this.WM_QUERYREREGISTER = User32.RegisterWindowMessage("WM_QUERYREREGISTER");
            this.WM_CAPTURESCREEN = User32.RegisterWindowMessage("WM_CAPTURESCREEN");
        }

        /// <summary>
        /// Order matters here. PageForm is created first because its Clicker is copied to the file
        /// and tools toolbars. All four forms must exist and be owned before LoadLayout reads their
        /// sizes and sets their positions. Owned forms stay in front of this form and are minimized
        /// and closed with it.
        /// </summary>
        private void InitToolbars()
        {
            PageForm = new FullScreenPageForm();
            // Tag holds m_Clicker from the constructor, so this cast cannot fail unless Tag has
            // been replaced.
            PageForm.m_Clicker = (Clicker)Tag;
            PageForm.Name = "FullScreenMenu";
            ToolBarManager.Instance.ToolBarsResizeFullscreen();

            ToolsForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.ToolToolbar));
            // These sizes feed LoadLayout's default arrangement, which spaces the toolbars by
            // their Width and Height.
            ToolsForm.Size = new Size(498, 33);
            ToolsForm.Toolbar = ToolBarManager.FullscreenToolToolbar;
            ToolsForm.ControlBox = true;
            ToolsForm.Name = "FullScreenMenuTools";
            // Links the toolbar to the command whose checked state LoadLayout sets from the saved
            // visibility and ShowToolbars reads back.
            ToolsForm.GuiCommand = GuiCommandType.ViewFullscreenText;
            ToolsForm.m_Clicker = PageForm.m_Clicker;
            
            FileForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.FileEditToolbar));
            FileForm.m_Clicker = PageForm.m_Clicker;
            FileForm.Size = new Size(302, 33);
            FileForm.Toolbar = ToolBarManager.FullscreenFileToolbar;
            FileForm.ControlBox = true;
            FileForm.Name = "FullScreenMenueFile";
            FileForm.GuiCommand = GuiCommandType.FullScreenFileToolbar;

            ViewForm = new FullscreenToolbar(Locale.RemoveAmps(Locale.ViewToolbar));
            ViewForm.Size = new Size(104, 33);
            ViewForm.Toolbar = ToolBarManager.FullscreenViewToolbar;
            ViewForm.ControlBox = true;
            ViewForm.Name = "FullScreenMenueView";
            ViewForm.GuiCommand = GuiCommandType.ViewToolBarjButton;

            PageForm.Owner = this;
            AddOwnedForm(PageForm);
            AddOwnedForm(ViewForm);
            AddOwnedForm(FileForm);
            AddOwnedForm(ToolsForm);
            
            // The same path SaveLayout writes, so a layout saved on exit is applied the next time
            // the form loads.
            string filename = GlobalSettings.GetEldevelConfigDirectory() + "\\ToolBarManagerFullScreen.xml";
            LoadLayout(filename);
            // Runs after LoadLayout, so it sees the visibility the layout restored.
            ToolBarManager.Instance.UpdateDisabledImages();
		}
        
        
        /// <summary>
        /// Cleanup steps run in order: stop the driver, unregister the tablet listener, leave the
        /// clipboard chain, dispose the icon, then call base.
        /// </summary>
        protected override void Dispose(bool pDisposing)
		{
            // m_driverProcess is readonly and set in the constructor, so it is never null here.
            m_driverProcess.Stop();

            //no tablets 
			if (m_EBMessagesProcessor != null) 
			{
				// The finally is empty and there is no catch, so an exception from
				// UnregisterListener still propagates and skips the cleanup steps below it.
				try 
				{
					//unregister our listener                     
					m_EBMessagesProcessor.UnregisterListener();				
				}
				finally
				{
					//continue destruction					
				}
			}

            //leave the clipboard viewer chain
            if (IsHandleCreated)
                User32.ChangeClipboardChain(this.Handle, m_NextClipboardViewer);

            //dispose icon resource
			if (Icon != null)
				Icon.Dispose();

            //call base dispose
            base.Dispose(pDisposing);
		}
#endregion

#region Designer generated code
		
		/// <summary>
		/// Sets a borderless form that starts maximized at a manual position. It wires Deactivate,
		/// Load and Closing to this class's handlers.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FullScreenForm));
            this.SuspendLayout();
            AutoScaleBaseSize = new Size(5, 13);
            BackColor = SystemColors.Control;
            ClientSize = new Size(912, 749);
            FormBorderStyle = FormBorderStyle.None;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "FullScreenForm";
            StartPosition = FormStartPosition.Manual;
            Text = "FullScreenForm";
            WindowState = FormWindowState.Maximized;

            this.Deactivate += new System.EventHandler(this.FullScreenForm_Deactivate);
            this.Load += new System.EventHandler(this.OnFullScreenFormLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FullScreenForm_Closing);            
            ResumeLayout(false);
		}
#endregion

		/// <summary>
		/// Called after InitializeComponent, so the localized title replaces the designer's Text.
		/// </summary>
		private void SetLocalization()
		{
            Text = Locale.Tfsname;

		}

        #region " IDragDrop Implementation... "

        /// <summary>
        /// All four drag-and-drop listener members are empty, so this form ignores every drag
        /// notification it receives.
        /// </summary>
        public void DragEnter_list(IView view, object sender, DragEventArgs e)
        {
            
        }

        public void DragOver_list(IView view,object sender, DragEventArgs e)
        {
               
        }

        public void DragDrop_list(IView view,object sender, DragEventArgs e)
        {
                        
        }

        public void DragLeave_list(IView view,object sender, System.EventArgs e)
        {
            
        }
        #endregion " IdragDrop implementation "
#region Events

        /// <summary>
        /// Toolbars are built here rather than in the constructor because LoadLayout needs the
        /// form's final location and screen. The tablet processor is created last, with the window
        /// handle, so touch messages that arrive earlier are dropped.
        /// </summary>
        private void OnFullScreenFormLoad(System.Object pSender, System.EventArgs pEventArgs)
        {

            InitToolbars();

            RTLUtility.SetRightToLeft(this);

            //create EBMessagesProcessor object to process tablet messages			
            m_EBMessagesProcessor = new EBMessagesProcessor(this.Handle); 
		}
#endregion
		/// <summary>
		/// Saves toolbar Layout 
		/// </summary>
		public void SaveLayout()
		{
			// Writes one ToolBar element for each form, in the order file, tools, page, view. Each
			// element holds the form's Name, its visibility, and X/Y offsets from this form's
			// location, so the layout still fits if the form later opens elsewhere. For example, a
			// toolbar at (1931, 1) over a form at (1920, 0) is saved as X=11, Y=1. Any failure is
			// reported to ExceptionService; the file is left unchanged if the failure happens
			// before Save.
			try
			{
				string TName = GlobalSettings.GetEldevelConfigDirectory() + "\\ToolBarManagerFullScreen.xml";
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
				// Builds a fresh document instead of editing the old file, so the saved layout
				// holds only these four entries.
				xd.LoadXml("<ToolBarManager/>");
				System.Xml.XmlNode xn = xd.CreateNode(System.Xml.XmlNodeType.Element, "ToolBar", "");
				System.Xml.XmlAttribute xa = xd.CreateAttribute("Text");
				xa.Value = FileForm.Name;
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Show");
				// bool.ToString gives "True" or "False", which bool.Parse reads back in
				// LoadLayout.
				xa.Value = FileForm.Visible.ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("X");
				xa.Value = (FileForm.Location.X - this.Location.X).ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Y");
				xa.Value = (FileForm.Location.Y - this.Location.Y).ToString();
				xn.Attributes.Append(xa);
				xd.DocumentElement.AppendChild(xn);

				xn = xd.CreateNode(System.Xml.XmlNodeType.Element, "ToolBar", "");
				xa = xd.CreateAttribute("Text");
				xa.Value = ToolsForm.Name;
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Show");
				xa.Value = ToolsForm.Visible.ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("X");
				xa.Value = (ToolsForm.Location.X - this.Location.X).ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Y");
				xa.Value = (ToolsForm.Location.Y - this.Location.Y).ToString();
				xn.Attributes.Append(xa);
				xd.DocumentElement.AppendChild(xn);

                xn = xd.CreateNode(System.Xml.XmlNodeType.Element, "ToolBar", "");
                xa = xd.CreateAttribute("Text");
                xa.Value = PageForm.Name;
                xn.Attributes.Append(xa);
                xa = xd.CreateAttribute("Show");
                // The page form is always saved as shown, so LoadLayout always makes it visible
                // again.
                xa.Value = true.ToString();
                xn.Attributes.Append(xa);
                xa = xd.CreateAttribute("X");
                xa.Value = (PageForm.Location.X - Location.X).ToString();
                xn.Attributes.Append(xa);
                xa = xd.CreateAttribute("Y");
                xa.Value = (PageForm.Location.Y - Location.Y).ToString();
                xn.Attributes.Append(xa);
                xd.DocumentElement.AppendChild(xn);

				xn = xd.CreateNode(System.Xml.XmlNodeType.Element, "ToolBar", "");
				xa = xd.CreateAttribute("Text");
				xa.Value = ViewForm.Name;
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Show");
				xa.Value = ViewForm.Visible.ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("X");
				xa.Value = (ViewForm.Location.X - this.Location.X).ToString();
				xn.Attributes.Append(xa);
				xa = xd.CreateAttribute("Y");
				xa.Value = (ViewForm.Location.Y - this.Location.Y).ToString();
				xn.Attributes.Append(xa);
				xd.DocumentElement.AppendChild(xn);

				// Save replaces any existing file at this path.
				xd.Save(TName);
			}
			catch (Exception exc)
			{
				ExceptionService.Instance.HandleException("TODO: change message here", exc);
			}
		}
		/// <summary>
		/// Loads toolbar Layout 
		/// </summary>
		private void LoadLayout(string pFilename)
		{
			// Without a saved file, the toolbars get a default arrangement from the screen width,
			// the caption setting and the reading direction. With a file, each entry restores one
			// form's visibility and position.
			System.IO.FileInfo Fi = new System.IO.FileInfo(pFilename);
			if (!Fi.Exists)
			{
				// A single row is used only when toolbar text is hidden and the working area is
				// wider than 1270 px. Every other case stacks the toolbars in a column.
				if (!ToolBarManager.Instance.IsTextVisible)
				{
                    // GetWorkingArea takes the screen that holds this form, while the
                    // right-to-left positions below use the primary screen's width.
                    Rectangle wr = System.Windows.Forms.Screen.GetWorkingArea(this);
					if (wr.Width > 1270)
					{
						if (Locale.IsRightToLeft)
						{
							// This keeps the page toolbar's right edge one pixel inside the
							// primary screen, shifted by the form's X. For example, a width of
							// 1920, a form X of 0 and a toolbar 200 wide give x = 1920 - 0 - 201 =
							// 1719, so the toolbar ends at 1919.
							PageForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (PageForm.Width + 1), 1 + Location.Y);

							// The right-to-left row grows leftwards. Each toolbar's x is the
							// previous x minus its own width plus a 10 px gap.
							m_PrevX = PageForm.Left - (FileForm.Width + 10);
							FileForm.Location = new Point(m_PrevX, PageForm.Location.Y);

							m_PrevX -= ToolsForm.Width + 10;
							ToolsForm.Location = new Point(m_PrevX, PageForm.Location.Y);

							m_PrevX -= ViewForm.Width + 10;
							ViewForm.Location = new Point(m_PrevX, PageForm.Location.Y);
						}
						else
						{
							PageForm.Location = new Point(1 + Location.X, 1 + Location.Y);

							// The left-to-right row grows rightwards. If PageForm.Right is 200 and
							// the widths are still those from InitToolbars, file goes to 210,
							// tools to 210+302+10=522, and view to 522+498+10=1030.
							m_PrevX = PageForm.Right + 10;
							FileForm.Location = new Point(m_PrevX, PageForm.Location.Y);

							m_PrevX += FileForm.Width + 10;
							ToolsForm.Location = new Point(m_PrevX, PageForm.Location.Y);

							m_PrevX += ToolsForm.Width + 10;
							ViewForm.Location = new Point(m_PrevX, PageForm.Location.Y);
						}
					}
					else
					{
						if (Locale.IsRightToLeft)
						{
							PageForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (PageForm.Width + 1), 1 + Location.Y);

							// In the right-to-left column each toolbar starts 10 px below the
							// previous one, and each is right-aligned on the primary screen by its
							// own width.
							m_PrevY = PageForm.Bottom + 10;
                            FileForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (FileForm.Width + 1), m_PrevY);

							m_PrevY += FileForm.Height + 10;
                            ToolsForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (ToolsForm.Width + 1), m_PrevY);

							m_PrevY += ToolsForm.Height + 10;
                            ViewForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (ViewForm.Width + 1), m_PrevY);
						}
						else
						{
							PageForm.Location = new Point(1 + Location.X, 1 + Location.Y);

							// In the left-to-right column, each toolbar sits 10 px below the one
							// above, at the page toolbar's left edge.
							m_PrevY = PageForm.Bottom + 10;
							FileForm.Location = new Point(PageForm.Location.X, m_PrevY);

							m_PrevY += FileForm.Height + 10;
							ToolsForm.Location = new Point(FileForm.Location.X, m_PrevY);

							m_PrevY += ToolsForm.Height + 10;
							ViewForm.Location = new Point(ToolsForm.Location.X, m_PrevY);
						}
					}
				}
				else
				{
					// With toolbar text shown, the column layout is always used, whatever the
					// screen width.
					if (Locale.IsRightToLeft)
					{
						PageForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (PageForm.Width + 1), 1 + Location.Y);

						m_PrevY = PageForm.Bottom + 10;

                        FileForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (FileForm.Width + 1), m_PrevY);

						m_PrevY += FileForm.Height + 10;
                        ToolsForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (ToolsForm.Width + 1), m_PrevY);

						m_PrevY += ToolsForm.Height + 10;
                        ViewForm.Location = new Point(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Location.X - (ViewForm.Width + 1), m_PrevY);
					}
					else
					{
						PageForm.Location = new Point(1 + Location.X, 1 + Location.Y);

						m_PrevY = PageForm.Bottom + 10;
						FileForm.Location = new Point(PageForm.Location.X, m_PrevY);

						m_PrevY += FileForm.Height + 10;
						ToolsForm.Location = new Point(FileForm.Location.X, m_PrevY);

						m_PrevY += ToolsForm.Height + 10;
						ViewForm.Location = new Point(ToolsForm.Location.X, m_PrevY);
					}
				}
			}
			else
			{
                System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
				try
				{
					// If the file cannot be read or parsed, the method returns without placing any
					// toolbar or changing any command check.
					xd.Load(pFilename);
				}
				catch (Exception)
				{
					return;
				}
                // Fetched once and used for all entries in the file.
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
				// Each child is matched to a form by its Text attribute; names that match no form
				// are ignored, and if a name appears twice the later entry wins. A missing
				// attribute, or a value that bool.Parse or int.Parse rejects, throws out of this
				// method, because only the file load above is guarded.
				foreach (System.Xml.XmlNode xn in xd.DocumentElement.ChildNodes)
				{
					if (ToolsForm.Name == ((string)((string)xn.Attributes["Text"].Value)))
					{
						ToolsForm.Visible = bool.Parse((string)xn.Attributes["Show"].Value);
						// Reverses SaveLayout by adding the stored offsets to this form's current
						// location. For example, X=11 with the form at (1920, 0) gives a screen x
						// of 1931.
						ToolsForm.Location = new Point(int.Parse((string)xn.Attributes["X"].Value) + Location.X, int.Parse(xn.Attributes["Y"].Value) + Location.Y);
                        // Makes the command's checked state match the restored visibility, so a
                        // later ShowToolbars(true) brings back the same toolbars.
                        GuiCommandManager.CheckCommand(GuiCommandType.ViewFullscreenText, ToolsForm.Visible);

                        // don't show toolbars if main window is not displayed on primary monitor and there is just one monitor
                        if (System.Windows.Forms.Screen.AllScreens.Length == 1
                            && !System.Windows.Forms.Screen.FromControl(this).Primary)
                        {
                            // Places the toolbar in a row along y=0, starting at this form's width
                            // and moving right by each placed width. With m_PrevX at 0 and a 912
                            // px form, tools goes to x=912, and the next toolbar placed this way
                            // goes to 912+498.
                            ToolsForm.Location = new Point(m_PrevX + this.Width, 0);
                            m_PrevX += ToolsForm.Width;
                        }

					}
					if (FileForm.Name == ((string)((string)xn.Attributes["Text"].Value)))
					{
						FileForm.Visible = bool.Parse((string)xn.Attributes["Show"].Value);
						FileForm.Location = new Point(int.Parse((string)xn.Attributes["X"].Value) + Location.X, int.Parse(xn.Attributes["Y"].Value) + Location.Y);
                        GuiCommandManager.CheckCommand(GuiCommandType.FullScreenFileToolbar, FileForm.Visible);

                        // don't show toolbars if main window is not displayed on primary monitor and there is just one monitor
                        if (System.Windows.Forms.Screen.AllScreens.Length == 1
                            && !System.Windows.Forms.Screen.FromControl(FileForm).Primary)
                        {
                            FileForm.Location = new Point(m_PrevX + this.Width, 0);
                            m_PrevX += FileForm.Width;
                        }
					}
                    if (PageForm.Name == ((string)((string)xn.Attributes["Text"].Value)))
                    {
                        // The page form has no command to sync, so only its visibility and
                        // position are restored.
                        PageForm.Visible = bool.Parse((string)xn.Attributes["Show"].Value);
                        PageForm.Location = new Point(int.Parse((string)xn.Attributes["X"].Value) + Location.X, int.Parse(xn.Attributes["Y"].Value) + Location.Y);

                        // don't show toolbars if main window is not displayed on primary monitor and there is just one monitor
                        if (System.Windows.Forms.Screen.AllScreens.Length == 1
                            && !System.Windows.Forms.Screen.FromControl(PageForm).Primary)
                        {
                            PageForm.Location = new Point(m_PrevX + this.Width, 0);
                            m_PrevX += PageForm.Width;
                        }
                    }
					if (ViewForm.Name == ((string)((string)xn.Attributes["Text"].Value)))
					{
						ViewForm.Visible = bool.Parse((string)xn.Attributes["Show"].Value);
						ViewForm.Location = new Point(int.Parse((string)xn.Attributes["X"].Value) + Location.X, int.Parse(xn.Attributes["Y"].Value) + Location.Y);
                        GuiCommandManager.CheckCommand(GuiCommandType.ViewToolBarjButton, ViewForm.Visible);

                        // don't show toolbars if main window is not displayed on primary monitor and there is just one monitor
                        if (System.Windows.Forms.Screen.AllScreens.Length == 1
                            && !System.Windows.Forms.Screen.FromControl(ViewForm).Primary)
                        {
                            ViewForm.Location = new Point(m_PrevX + this.Width, 0);
                            m_PrevX += ViewForm.Width;
                        }
					}
				}
			}
		}

        /// <summary>
        /// Looks the mouse person up again on every call, so commands always go to whichever person
        /// is the mouse person at that moment.
        /// </summary>
        private static IGuiCommandManager GetGuiCommandManager()
        {
            IPersonManager PersonManager = SingletonRepository.ServiceManager.GetPersonManager();
            IPerson mousePerson = PersonManager.GetMousePerson();
            return mousePerson.GuiCommandManager;
        }

        /// <summary>
        /// The page toolbar follows pShow directly. The other three appear only when pShow is true
        /// and their command is checked, so toolbars the user hid stay hidden.
        /// </summary>
        public void ShowToolbars(bool pShow)
        {
            PageForm.Visible = pShow;
            if (pShow)
            {
                // The page toolbar is resized and reassigned each time it is shown, so it refits
                // before use.
                ToolBarManager.ResizeToolbar(ToolBarManager.FullscreenPageToolbar);
                PageForm.Toolbar = ToolBarManager.FullscreenPageToolbar;
            }
            IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
            ToolsForm.Visible = pShow && GuiCommandManager.IsCommandChecked(GuiCommandType.ViewFullscreenText);
            ViewForm.Visible = pShow && GuiCommandManager.IsCommandChecked(GuiCommandType.ViewToolBarjButton);
            FileForm.Visible = pShow && GuiCommandManager.IsCommandChecked(GuiCommandType.FullScreenFileToolbar);
            ToolBarManager.Instance.UpdateDisabledImages();
            // With captions shown, a tools toolbar wider than its screen gets its captions
            // adjusted and is assigned again. For example, a 1400 px toolbar on a 1280 px screen
            // is refitted.
            if (pShow && ToolBarManager.Instance.IsTextVisible)
            {
                if (System.Windows.Forms.Screen.FromControl(ToolsForm).Bounds.Width < ToolsForm.Width)
                {
                    ToolBarManager.FixToolbarCaptions(ToolBarManager.FullscreenToolToolbar);
                    ToolsForm.Toolbar = ToolBarManager.FullscreenToolToolbar;
                }
            }
        }

		/// <summary>
		/// Closing runs the FileExit command first. It cancels the close when that command's
		/// Resumed flag converts to true afterwards.
		/// </summary>
		private void FullScreenForm_Closing(System.Object pSender, System.ComponentModel.CancelEventArgs pEventArgs)
		{
            IGuiCommandManager GuiCommandManager =  GetGuiCommandManager();
			GuiCommandManager.GetCommand(GuiCommandType.FileExit).Execute();
			pEventArgs.Cancel = Convert.ToBoolean((GuiCommandManager.GetCommand(GuiCommandType.FileExit) as FileExitGuiCommand).Resumed);
		}

		/// <summary>
		/// Alt+Enter, Alt+F4 and Escape run the FullScreen command, and ProcessCmdKey returns that
		/// command's success. Any other key returns false without calling base, so the key is not
		/// handled here.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message pMessage, Keys pKeyData)
		{
			// Masks out the modifier bits, so KeyCode holds only the key itself.
			Keys KeyCode = Keys.KeyCode & pKeyData;

			// && binds tighter than ||, so Escape matches with or without modifiers, while Return
			// and F4 match only with Alt held. For example, Shift+Escape also runs the FullScreen
			// command.
			if ( ((pKeyData & Keys.Alt) != 0) && ((KeyCode == Keys.Return) || (KeyCode == Keys.F4)) || (KeyCode == Keys.Escape))
			{
				return ProcessAltEnterKeys();
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true however the command ends. An exception from Save As is not caught here.
		/// </summary>
		public bool ProcessF12()
		{
            IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
			GuiCommandManager.GetCommand(GuiCommandType.FileSaveAs).Execute();
			return true;
		}

		/// <summary>
		/// ProcessNew, Open, Save, Undo, Redo, PagePrevious and PageNext always return true and
		/// catch nothing, so an exception from their command goes to the caller.
		/// </summary>
		public bool ProcessNew()
		{
			OnMenuNew();
			return true;
		}

		public bool ProcessOpen()
		{
			OnMenuOpen();
			return true;
		}
		public bool ProcessSave()
		{
			OnMenuSave();
			return true;
		}

		public bool ProcessUndo()
		{
			OnMenuUndo();
			return true;
		}

		public bool ProcessRedo()
		{
			OnMenuRedo();
			return true;
		}

        public bool ProcessPagePrevious()
        {
            OnMenuPageBack();
            return true;
        }

        public bool ProcessPageNext()
        {
            OnMenuPageNext();
            return true;
        }
        
        /// <summary>
        /// Delete, Cut, Copy, Paste and the Ctrl-key handlers report a failure to ExceptionService
        /// and return false, and return true otherwise.
        /// </summary>
        public bool ProcessDelete()
        {
            try
            {
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
                GuiCommandManager.GetCommand(GuiCommandType.Delete).Execute();
                return true;
            
            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
                return false;
            }
        }

		public bool ProcessCut()
		{
			try 
			{
				OnMenuCut();
			}
			catch (Exception exc) 
			{
				ExceptionService.Instance.HandleException("TODO: change message here", exc);
				return false;
			}
			return true;
		}

		public bool ProcessCopy()
		{
			try 
			{				
				OnMenuCopy();
				return true;
			}
			catch (Exception exc) 
			{
				ExceptionService.Instance.HandleException("TODO: change message here", exc);
				return false;
			}
		}

		public bool ProcessPaste()
		{
			try 
			{                                
				OnMenuPaste();
				return true;
			}
			catch (Exception exc) 
			{
				ExceptionService.Instance.HandleException("TODO: change message here", exc);
				return false;
			}        
		}

        public bool ProcessCtrlAKeys()
        {
            try
            {
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
                GuiCommandManager.GetCommand(GuiCommandType.SelectAll).Execute();
                return true;

            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
                return false;
            }
        }

        /// <summary>
        /// Called by ProcessCmdKey for Alt+Enter, Alt+F4 and Escape. A failed command makes the
        /// shortcut report as not handled.
        /// </summary>
        public bool ProcessAltEnterKeys()
        {
            try
            {
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
                GuiCommandManager.GetCommand(GuiCommandType.FullScreen).Execute();
            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
                return false;
            }
            return true;
        }

        public bool ProcessCtrlUKeys()
        {
            try
            {
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
                GuiCommandManager.GetCommand(GuiCommandType.Ungroup).Execute();
                return true;

            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
                return false;
            }
        }

        public bool ProcessCtrlGKeys()
        {
            try
            {
                IGuiCommandManager GuiCommandManager = GetGuiCommandManager();
                GuiCommandManager.GetCommand(GuiCommandType.Ungroup).Execute();

            }
            catch (Exception exc)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", exc);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The Clicker runs only when the active view has an RTF control. It receives this form and
        /// the given point.
        /// </summary>
        public void ClickerCall(Point p)
        {
            if (EldeVel.Model.SingletonRepository.ServiceManager.GetController().ActiveView.HasRTFControl())
            {
                ((Clicker)Tag).Do(this, p);

            }
        }

        /// <summary>
        /// Searches only this form's direct children and returns the first MainControl found. It
        /// returns null if there is none.
        /// </summary>
        public MainControl GetMainControl()
        {
            foreach (Control ctrl in Controls)
            {
                if (ctrl is MainControl)
                {
                    return (MainControl)ctrl;
                }
            }
            return null;
        }

		/// <summary>
		/// Each OnMenu helper fetches the current command manager and runs one command. Exception
		/// handling is left to the caller.
		/// </summary>
		private static void OnMenuPageNext()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.GoToNextPage).Execute();
		}

		private static void OnMenuPageBack()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.GoToPreviousPage).Execute();
		}

		private static void OnMenuUndo()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.TP_Undo).Execute();
		}

		private static void OnMenuRedo()
		{			
			GetGuiCommandManager().GetCommand(GuiCommandType.TP_Redo).Execute();
		}

		private static void OnMenuCopy()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.Copy).Execute();
		}

		private static void OnMenuPaste()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.Paste).Execute();
		}

		private static void OnMenuCut()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.Cut).Execute();
		}

		private static void OnMenuNew()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.FileNew).Execute();
		}

		private static void OnMenuOpen()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.FileOpen).Execute();
		}

		private static void OnMenuSave()
		{
			GetGuiCommandManager().GetCommand(GuiCommandType.FileSave).Execute();
		}
		
		//Override the atl winmain function message.
		protected override void WndProc(ref Message message)
		{
            // These locals are reset for every message and used only by the clipboard case.
            System.Drawing.Bitmap bitmap = null;
            bool isClipboardActual = false;
            bool isNeedNewPage = false;

            // The toggle message minimizes the form only while it is visible, and returns at once.
            // Neither base processing nor the touch routing below runs for it.
            if (message.Msg == EldeVel.Configuration.GlobalSettings.WMToggleEldeVelDisplay && Visible)
            {
                this.WindowState = FormWindowState.Minimized;
                return;
            }
            else if (message.Msg == BaseConfigManager.WM_UPDATESETTINGS)
            {
                // A settings update refreshes the document camera button and then returns,
                // skipping base processing.
                ToolBarManager.Instance.UpdateDocCameraButton();
                return;
            }
            else
            {
            switch (message.Msg)
            {
                    
                // Clipboard-change notification from the viewer chain this form joins in
                // OnActivated. It reacts only when another part of the application marked the
                // clipboard with "PNSClipboardIsActual" set to true; any other clipboard content
                // is ignored. The message is always passed on.
                case 776: //0x308

                    // The whole clipboard handling is guarded, so a failure is reported and the
                    // notice is still passed on afterwards.
                    try
                    {
                        IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
                        if (iData.GetDataPresent("PNSClipboardIsActual"))
                        {
                            isClipboardActual = (bool)iData.GetData("PNSClipboardIsActual");
                        }
                        if (isClipboardActual)
                        {
                            //retreive image from clipboard                            
                            if (iData.GetDataPresent("PNSClipboardImage"))
                            {
                                bitmap = (System.Drawing.Bitmap)iData.GetData("PNSClipboardImage");
                                // DoEvents processes pending messages, so WndProc can be
                                // re-entered before this case finishes.
                                System.Windows.Forms.Application.DoEvents();

                            }
                            if (iData.GetDataPresent("PNSClipboardNewPage"))
                            {
                                isNeedNewPage = (bool)iData.GetData("PNSClipboardNewPage");
                                System.Windows.Forms.Application.DoEvents();
                            }
                            // With no image the insertion is skipped, but the marker below is
                            // still reset.
                            if (bitmap != null)
                            {
                                try
                                {
                                    IController controller = SingletonRepository.ServiceManager.GetController();
                                    // The page is read before PageAdding runs, so the scaling
                                    // below uses the frame of the page that was current when the
                                    // message arrived.
                                    Page page = controller.GetCurrentPage();

                                    if (isNeedNewPage)
                                    {
                                        try
                                        {
                                            PageAdding(controller);
                                        }
                                        catch (Exception exception_2)
                                        {
                                            ExceptionService.Instance.HandleException("Message", exception_2);
                                        }
                                    }

                                    ImageBlobSource imgSource = BLOBSourceManager.GetBlobSource(bitmap);

                                    // If the blob source yields no image, nothing is created on
                                    // the page.
                                    if (imgSource.Image != null)
                                    {
                                        BitmapImageCreationFactory factory = new BitmapImageCreationFactory(imgSource);

                                        int iWidth = imgSource.Image.Width;
                                        int iHeight = imgSource.Image.Height;

                                        // The image is only scaled down, never up: the smaller of
                                        // the width and height ratios wins. For example, 2000x1000
                                        // on a 1600x1200 frame gives 0.8, so 1600x800. For
                                        // 800x1500, the height ratio 0.8 gives 640x1200.
                                        float fScale = 1.0f;

                                        if (page.Frame.Point2.X < iWidth)
                                            fScale = (float)page.Frame.Point2.X / (float)iWidth;

                                        if (page.Frame.Point2.Y < iHeight)
                                        {
                                            float fScale2 = (float)page.Frame.Point2.Y / (float)iHeight;
                                            if (fScale2 < fScale) fScale = fScale2;
                                        }

                                        iWidth = (int)((float)iWidth * fScale);
                                        iHeight = (int)((float)iHeight * fScale);

                                        // Centres the scaled image on the factory's location,
                                        // truncating to int. For example, a location of (800, 600)
                                        // with a 1600x800 image gives corners (0, 200) and (1600,
                                        // 1000).
                                        int x1 = (int)(factory.ObjectLocation.X - ((float)iWidth) / 2);
                                        int x2 = (int)(factory.ObjectLocation.X + ((float)iWidth) / 2);
                                        int y1 = (int)(factory.ObjectLocation.Y - ((float)iHeight) / 2);
                                        int y2 = (int)(factory.ObjectLocation.Y + ((float)iHeight) / 2);

                                        CommandManager.Instance.CreateImmediately(new PointF(x1, y1), new PointF(x2, y2), factory, controller);
                                    }

                                }
                                catch (Exception exception_2)
                                {
                                    ExceptionService.Instance.HandleException("Message", exception_2);
                                }
                            }

                            // Replaces the whole clipboard content with a false marker, so the
                            // same content is not pasted twice. This change raises another
                            // clipboard notice, which now finds the marker false.
                            DataObject data = new DataObject();
                            data.SetData("PNSClipboardIsActual", false);
                            System.Windows.Forms.Clipboard.SetDataObject(data);
                        }
                    }
                    catch (Exception exception_1)
                    {
                        ExceptionService.Instance.HandleException("Message", exception_1);
                    }

                    // Passes the notification on to the next window in the clipboard
                    // viewer chain.
                    User32.SendMessage(m_NextClipboardViewer, message.Msg, message.WParam, message.LParam);

                    break;

                // This case handles a notice that a window is leaving the chain. If the leaving
                // window is our next viewer, its successor in LParam takes its place, or Zero if
                // that successor is this form. Otherwise the notice is passed along.
                case 781: //0x030D

                    if (message.WParam == m_NextClipboardViewer)
                    {
                        m_NextClipboardViewer = message.LParam;

                        if (m_NextClipboardViewer == this.Handle)
                        {
                            m_NextClipboardViewer = System.IntPtr.Zero;
                        }
                    }
                    else
                    {
                        // sendmessage
                        User32.SendMessage(m_NextClipboardViewer, message.Msg, message.WParam, message.LParam);
                    }
                    break;

                // A left or right button press in a child window runs the Clicker at the current
                // cursor position. Like the two clipboard cases, this case does not call
                // base.WndProc.
                case 528: // WM_PARENTNOTIFY

                    if (((int)message.WParam == (int)WindowMessages.WM_LBUTTONDOWN)
                            || ((int)message.WParam == (int)WindowMessages.WM_RBUTTONDOWN))
                    {
                        ((Clicker)Tag).Do(this, Cursor.Position);
                    }
                    break;


                case (int)Win32Constants.Messages.WM_QUERYENDSESSION: //In case of Windows Exit

                    // bResumed is read straight after Execute returns, so only a result the
                    // command reports before returning counts.
                    bool bResumed = false;
                    Action<bool> onCancelResult = (result) =>
                    {
                        bResumed = result;
                    };
                    GetGuiCommandManager().GetCommand(GuiCommandType.FileExit)
                        .Execute(onCancelResult);
                    if (bResumed)
                    {
                        // Returning zero to this message refuses the session end; the driver
                        // process is started again.
                        message.Result = System.IntPtr.Zero;
                        m_driverProcess.Start();
                    }
                    else
                    {
                        // The settings are saved, and a non-zero result lets Windows end the
                        // session.
                        var configManager = (PensConfigManager)(EBConfigManager.Instance());
                        configManager.SaveConfig();
                        message.Result = (System.IntPtr)1;
                    }

                    break;

                case (int)Win32Constants.Messages.WM_ENDSESSION:
                    // Answered with zero here; base processing does not run for it.
                    message.Result = System.IntPtr.Zero;
                    break;


                    
                // Registered ids and WM_TOUCH match no case, so they go through base.WndProc here
                // before the checks below.
                default:
                    
                    //process unique message
                    base.WndProc(ref message);
                    break;
                }
            }
            
            // The handler chosen in the constructor gets the touch, unbusy and registered
            // messages.
            if (WM_TOUCHEVENT == (uint)(message.Msg) ||
                WM_UNBUSY == (uint)(message.Msg) ||
                WM_REGISTERED == (uint)(message.Msg))
            {
                m_TouchEventProcess(ref message);
            }
            //handle messages from CommandsDispatcher
            if (WM_QUERYREREGISTER == (uint)(message.Msg))
            {
                //only stylus
                if (m_EBMessagesProcessor != null &&
                    ((int)(message.WParam) == 4 || ((int)(message.WParam) == 0)))   // 4 = TABLET_STYLUS
                {
                    // Only WParam 4 or 0 is forwarded. Any other value of this message is dropped.
                    m_EBMessagesProcessor.HandleMessage(message);
                    
                }
            }
            //handle touch messages
            else if (576 == message.Msg) //= WM_TOUCH
            {                          
                // Touch messages go only to the tablet processor, and are dropped until it exists.
                if (m_EBMessagesProcessor != null)
                {                    
                    m_EBMessagesProcessor.HandleMessage(message);
                }
            }

            if (WM_CAPTURESCREEN == (uint)(message.Msg))
            {
                if (m_EBMessagesProcessor != null)
                {                    
                    // The capture message is forwarded the same way and dropped while there is no
                    // processor.
                    m_EBMessagesProcessor.HandleMessage(message);
                }
            }
        }

		/// <summary>
		/// Builds a page with a white fill and an empty caption, clones it, attaches the clone to
		/// the controller's document, and appends the clone. The new last page is then made
		/// current. For example, with 3 pages the clone goes in at index 3 and page 3 becomes
		/// current.
		/// </summary>
		private void PageAdding(IController pPresenter)
		{
            var propertySet = new AbstractPropertySet();
            propertySet.Add(PropertyTypes.eFillColor, new ColorPropertyValue(System.Drawing.Color.FromArgb(255, 255, 255)));
            Page newPage = new Page(propertySet);
			newPage.Caption = string.Empty;
            Page clonePage = newPage.Clone();
            clonePage.Document = pPresenter.GetDocument();
			pPresenter.AddPage(clonePage, pPresenter.GetPagesCount());
			pPresenter.SetCurrentPage(pPresenter.GetPagesCount() - 1);
		}		
        
        /// <summary>The main form hands its clipboard-change message (0x308) here, where a capture is placed. The main
        /// form passes it on itself: were this form to pass it on as well, it would go back to the main form when this
        /// form has joined the chain before it.</summary>
        internal void ClipboardChanged(ref Message message)
        {
            // The handle is restored after the call. Whatever message is passed in goes through
            // the full WndProc, not only the clipboard case.
            System.IntPtr next = m_NextClipboardViewer;
            m_NextClipboardViewer = System.IntPtr.Zero;
            WndProc(ref message);
            m_NextClipboardViewer = next;
        }

        /// <summary>
        /// Each activation leaves and rejoins the clipboard chain, so this form is again the first
        /// viewer to get clipboard notices. It then notifies the person manager and the drawing
        /// tool window, and sends a message to a second window found by class name.
        /// </summary>
        protected override void OnActivated(System.EventArgs pEventArgs)
        {
            IPersonManager PersonManager = SingletonRepository.ServiceManager.GetPersonManager();
           
            if (PersonManager != null)
            {
                PersonManager.SendToEPBMsg();
            }
            //change the clipboard chain again
            User32.ChangeClipboardChain(this.Handle, m_NextClipboardViewer);

            // SetClipboardViewer returns the previous first viewer, which becomes our next viewer.
            // It is set to Zero if that is this form, so notices are not forwarded to itself.
            m_NextClipboardViewer = (System.IntPtr)User32.SetClipboardViewer((int)this.Handle);
            if (m_NextClipboardViewer == this.Handle) m_NextClipboardViewer = System.IntPtr.Zero;

            //toggling drawing tool
            System.IntPtr hWnd = User32.FindWindow((string)null, Locale.RemoveAmps(Locale.DrawingTool));
            if (!hWnd.Equals(System.IntPtr.Zero))
            {
                // PostMessage queues the toggle without waiting. Nothing is sent if no window has
                // the localized drawing tool title.
                User32.PostMessage(hWnd, EldeVel.Configuration.GlobalSettings.WMToggleDrawingToolDisplay, 0, 1);
            }

            //stop MRCTest if running
            System.IntPtr testHandle = User32.FindWindow("313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA", (string)null);
            if (testHandle != System.IntPtr.Zero)
            {
                // The same id is returned on every activation, since registration is keyed by the
                // string.
                System.UInt32 WM_DISABLEMRC = User32.RegisterWindowMessage("WM_DTMODE");
                User32.PostMessage((int)(testHandle), WM_DISABLEMRC, System.IntPtr.Zero, 0);
            }
            
        }

        /// <summary>
        /// Mirrors OnActivated for the person manager. Nothing else here happens when the form
        /// loses focus.
        /// </summary>
        private void FullScreenForm_Deactivate(object sender, EventArgs e)
        {
            IPersonManager PersonManager = SingletonRepository.ServiceManager.GetPersonManager();

            if (PersonManager != null)
            {
                PersonManager.SendToEPBMultiModelMsg();
            }
            
        }
    }
    // End of FullScreenForm
}
