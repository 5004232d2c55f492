/*
 * Hosts a borderless, top-most, maximized layered window that anchors the drawing tool's process
 * without being used for drawing. It registers itself with WindowsRegister as the Hidden layout
 * window when its handle is created, starts a driver process on load and stops it once a close is
 * confirmed. Its WndProc is the hub for inter-process messages: ToolbarFormHelper may consume
 * multitouch messages first, registered ink-aware messages drive slide-show state and report
 * whether ink was edited, and system-command, session-end and display messages are forwarded or
 * acted on. Minimizing or restoring this window toggles drawing mode for the tool palettes and
 * notifies other windows. Every close, whether from the user or from WM_QUERYENDSESSION, goes
 * through PrepareToClose, which can cancel it when the whiteboard or layer still holds content.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Controller.Multitouch;
using EldeVel.DrawingTool.GuiCommands;
using EldeVel.DrawingTool.PowerPoint;
using EldeVel.DrawingTool.Properties;
using EldeVel.Model;
using EldeVel.Utility;
using EldeVel.Utility.LayoutManager;
using EldeVel.Utility.Logger;
using Win32Interop;
using InkNote.Utility;
using EldeVel.Controller.ToolPalette;
using SingletonRepository = EldeVel.Model.SingletonRepository;

namespace EldeVel.DrawingTool
{
    /// <summary>
    /// Represents the hidden application window
    /// </summary>
    internal sealed class HiddenApplicationWindow : Form
    {
        #region Win32Const
        /// <summary>
        /// Flag values passed to EnableMenuItem by ResetAllMenuItems and TuneSystemMenu: 0 enables
        /// a system-menu item and 1 grays it.
        /// </summary>
        private const uint ENABLED = 0u;
        private const uint GRAYED = 1u;
        /// <summary>
        /// Extended styles OR-ed into CreateParams. WS_EX_APPWINDOW gives the window a taskbar
        /// button, WS_EX_LAYERED makes it a layered window, and WS_EX_TRANSPARENT, combined with
        /// layering, lets mouse hits pass through to the windows beneath.
        /// </summary>
        private const Win32Interop.Win32Constants.WindowStyles HIDDEN_APP_EX_STYLE = Win32Interop.Win32Constants.WindowStyles.WS_EX_APPWINDOW
            | Win32Interop.Win32Constants.WindowStyles.WS_EX_TRANSPARENT
            | Win32Interop.Win32Constants.WindowStyles.WS_EX_LAYERED;

        #endregion Win32Const
        /// <summary>
        /// Native export that receives this window's handle from OnLoad, after the handle has been
        /// forced into existence.
        /// </summary>
        [DllImport("CommonLocalization.dll")]
        private static extern void UpdateDrawingToolProcessInfo(IntPtr handle);

        #region Dispose

        /// <summary>
        /// Saves both configuration managers on every dispose, whether disposing is true or false
        /// and whether or not PrepareToClose has already saved them. Designer components are
        /// released only on the disposing path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Save Configurations
            CommonConfiguration.TTConfigManager.Instance().SaveConfig();
            CommonConfiguration.DTConfigManager.Instance().SaveConfig();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // HiddenApplicationWindow
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "HiddenApplicationWindow";
            this.Text = "HiddenApplicationWindow";
            this.Deactivate += new System.EventHandler(this.HiddenApplicationWindow_Deactivate);
            this.Resize += new System.EventHandler(this.HiddenApplicationWindow_Resize);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public HiddenApplicationWindow()
        {
            // Starts false so that a normal close runs the user prompts in PrepareToClose; it
            // becomes true only once a session end has been accepted.
            m_isQueryEndSession = false;

            // Created here but not started until OnLoad. PrepareToClose stops it only when the
            // close is not cancelled.
            m_driverProcess = CreateDriverProcess();

            m_PbWakeUpMsg = User32.RegisterWindowMessage("PBWAKEUP");

            InitializeComponent();
            // Assigned after InitializeComponent. WndProc and the Resize handler both test it for
            // null before using it.
            m_Helper = new ToolbarFormHelper(this);
            this.Text = EldeVel.Localization.Locale.DrawingTool;
            this.Icon = new Icon(EldeVel.DrawingTool.Properties.Resources.AppIco, 16, 16);

            // Maximized, top-most and sized to the primary screen at origin (0,0), so the window
            // covers the whole primary display. TuneSystemMenu accepts only the Maximized and
            // Minimized states.
            WindowState = FormWindowState.Maximized;
            TopMost = true;
            Location = System.Drawing.Point.Empty;
            Size = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;

            // Passed by ref to both DrawToolInkAwareProc calls in WndProc, so any state it holds
            // carries over from one ink-aware message to the next.
            m_Info = new INKAWAREINFO();
            // WndProc compares incoming message ids against this value to route ink-aware
            // requests.
            iRegisterInkAwareMsgID = InkAwareInterop.RegisterInkAwareMessage();
            InkAwareInterop.ResetOfficeAppLoadOption();

            // When another window sends this registered message, WndProc switches the mouse person
            // back to the Mouse command.
            iRegisterPenMouseSelect = User32.RegisterWindowMessage("WM_PENMOUSESELECT");
        }

        #endregion Constructor

        #region Overrides

        protected override CreateParams CreateParams
        {
            get
            {
                // Adds the layered, transparent and app-window extended styles. It also adds
                // WS_SYSMENU, so the window has a system menu that TuneSystemMenu can gray and
                // enable even though the border style is None.
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= (int)HIDDEN_APP_EX_STYLE;
                createParams.Style |= (int)Win32Interop.Win32Constants.WindowStyles.WS_SYSMENU;
                return createParams;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The non-short-circuit OR makes PrepareToClose run even when another handler has
            // already set Cancel. A cancel from either source is kept.
            e.Cancel = (e.Cancel | PrepareToClose());
            if (!e.Cancel)
            {
                // The quit message is posted only after the close is certain.
                MediaLoad.Instance.PostDocCamQuitMessage();
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Returns true when the close must be cancelled. While a session end is in progress the
        /// user checks are skipped. Otherwise the checks run in this order: an active presentation
        /// that fails to close cancels; failing that, unsaved whiteboard pages open the whiteboard
        /// exit dialog; failing that, the layer prompt decides. Configuration is saved on both
        /// outcomes. The driver process is stopped and the message listener removed only when the
        /// close goes ahead.
        /// </summary>
        private bool PrepareToClose()
        {
            bool needCancel = false;

            if (!m_isQueryEndSession)
            {
                //close Presentaion file
                EldeVel.Model.Interface.IGuiCommandManager manager =
                    EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
                // Switches the mouse person back to the Mouse tool before any close, dialog or
                // save runs.
                manager.GetCommand(EldeVel.Utility.GuiCommandType.Mouse).Execute();

                if (PowerPointInterop.Instance.PresentationStarted
                    && !PowerPointInterop.Instance.ClosePresentation(true))
                {
                    needCancel = true;
                }
                else if (this.IsWhiteBoardHasDataToSave())  // white board has object
                {
                    // The lambda writes the captured local needCancel, and a false opresult
                    // cancels the close. needCancel is read after Execute returns, so the callback
                    // affects the result only if it has run by then.
                    Action<bool> closeCallback = (opresult) =>
                        {
                            needCancel = !opresult;
                        };
                    manager.GetCommand(GuiCommandType.WBExitConfirmationDialogCommand).Execute(closeCallback);
                }
                else
                {
                    // ShowExitConfirmation returns true to allow the close, so its result is
                    // negated here.
                    needCancel = !this.ShowExitConfirmation();// Transparent Layer has content
                }
            }

            if (!needCancel)
            {
                this.SaveSettings();
            }

            // Runs on both outcomes, so a cancelled close still persists the configuration.
            CommonConfiguration.DTConfigManager.Instance().SaveConfig();
            CommonConfiguration.TTConfigManager.Instance().SaveConfig();

            if (!needCancel)
            {
                // Reached only when the close is not cancelled.
                m_driverProcess.Stop();

                m_Helper.m_DTMessagesProcessor.UnregisterListener();
            }

            return needCancel;
        }

        /// <summary>
        /// Scans pages 0 through 9 and treats a page as holding data if its background is not
        /// white, it has a background image, or it holds any object. Example: if every page is
        /// white and empty except page 3, which holds one stroke, the scan stops at page 3 with
        /// true. The WhiteBoardGuiCommand.IsWBSaved flag overrides the scan and makes the result
        /// false.
        /// </summary>
        private bool IsWhiteBoardHasDataToSave()
        {
            EldeVel.Model.Interface.IController ctrl = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            EldeVel.Model.Document pDoc = ctrl.GetDocument();

            // check background color
            bool hasDataToSave = false;
            
            for (int i = 0; i <= 9; ++i)
            {
                System.Drawing.Color bgColor = pDoc.Pages[i].BackgroundColor;
                // The colours are compared by ARGB value, so a named White and
                // FromArgb(255,255,255,255) count as equal, whereas Color equality would treat
                // them as different.
                if (bgColor.ToArgb() != System.Drawing.Color.White.ToArgb()
                    || pDoc.Pages[i].BackgroundImageSource != null
                    || pDoc.Pages[i].Count > 0)
                {
                    hasDataToSave = true;
                    break;
                }
            }

            if (EldeVel.DrawingTool.GuiCommands.WhiteBoardGuiCommand.IsWBSaved)
            {
                return false;
            }

            return hasDataToSave;
        }

        private void SaveSettings()
        {
        }

        /// <summary>
        /// Returns true when the close may continue. If a prompt is already open, that prompt is
        /// focused and false is returned, so a second close request is cancelled rather than
        /// opening a second box. When the layer has no data, it returns true without asking.
        /// Otherwise it shows a top-most modeless box and waits for it to hide, then returns true
        /// only when the result is OK.
        /// </summary>
        private bool ShowExitConfirmation()
        {
            if (m_CustomMessageBox != null)
            {
                m_CustomMessageBox.Focus();
                return false;
            }

            if (IsTransparentLayerHasDataToSave())
            {
                m_CustomMessageBox = new CustomMessageBox(
                    EldeVel.Localization.Locale.EliteVeltetorSoftware,
                    EldeVel.Localization.Locale.AllStrokesErasedMsg,
                    EldeVel.Localization.Locale.Ok,
                    EldeVel.Localization.Locale.Cancel,
                    System.Drawing.SystemIcons.Warning.ToBitmap());
                m_CustomMessageBox.TopMost = true;
                m_CustomMessageBox.Show(this);
                do
                {
                    // Sleeping 100 ms between DoEvents calls keeps this window pumping messages
                    // while it waits. A repeated close request is handled during that pumping and
                    // hits the early branch above.
                    Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                } while (m_CustomMessageBox.Visible);

                DialogResult dialogResult = m_CustomMessageBox.DialogResult;
                // Cleared so that the next close request shows a fresh box.
                m_CustomMessageBox = null;
                return DialogResult.OK == dialogResult;
            }

            return true;
        }

        /// <summary>
        /// Registers the window under LayoutWindowType.Hidden each time a handle is created.
        /// RegisterWindow replaces any earlier entry, so a recreated handle overwrites the old one.
        /// </summary>
        protected override void CreateHandle()
        {
            base.CreateHandle();

            WindowsRegister.Instance.RegisterWindow(
                    LayoutWindowType.Hidden,
                    new HandleRef(this, this.Handle));
        }

        /// <summary>
        /// Reasserts the Maximized state and makes sure a handle exists before passing it to the
        /// native export and to TuneSystemMenu, both of which need a live handle. The driver
        /// process is started last.
        /// </summary>
        protected override void OnLoad(EventArgs pEventArgs)
        {
            base.OnLoad(pEventArgs);

            WindowState = FormWindowState.Maximized;
            IntPtr handle = Handle; // make sure we have a handle before something weird happens
            UpdateDrawingToolProcessInfo(Handle);
            TuneSystemMenu();
            m_driverProcess.Start(false);
        }

        /// <summary>
        /// Showing this window activates it, which restores the layout (OnActivated); where
        /// nothing activates a window that is shown (X with no window manager), the layout is
        /// restored here, so the layered view is not left under this window.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (ActiveForm != this)
            {
                OnActivated(e);
            }
        }

        /// <summary>
        /// Restores the layered view's window layout on every activation unless this window is
        /// minimized. GetLayeredForm returns null when no Main window is registered, which is what
        /// the null check covers.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (WindowState != FormWindowState.Minimized)
            {
                LayeredForm layer = WindowsRegister.Instance.GetLayeredForm();
                if (layer != null)
                {
                    layer.RestoreWindowsLayout();
                }
            }
        }

        /// <summary>
        /// Order of handling: ToolbarFormHelper may consume a message outright. The pen-mouse
        /// message switches the tool and then falls through to the remaining checks. Ink-aware
        /// messages are fully handled here and never reach base.WndProc. The final switch deals
        /// with system, session and broadcast messages and passes most of them on to the base.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            // filter multitouch messages
            if (m_Helper != null && m_Helper.HandleMessage(ref message))
            {
                return;
            }

            if (message.Msg == iRegisterPenMouseSelect)
            {
                EldeVel.Model.Interface.IGuiCommandManager manager =
                        SingletonRepository.ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
                manager.GetCommand(EldeVel.Utility.GuiCommandType.Mouse).Execute();
            }

            #region ManageInkAwareMsgHandler
            if (message.Msg == iRegisterInkAwareMsgID)
            {
                // WParam selects the ink-aware request, and message.Result carries a numeric
                // status back to the sender. Each case declares its status codes as local
                // constants, such as PP_LOAD_SUCCESS, PP_NOT_MODIFIED and PP_MODIFIED.
                switch ((InkAwareInfoType)(int)message.WParam)
                {
                    case InkAwareInfoType.PPT_IsWhiteBoardEdited:
                        {
                            String pptFile = "";
                            const int PP_NOT_MODIFIED = 103;
                            const int PP_MODIFIED = 104;
                            InkAwareInterop.ReceiveTextData(ref pptFile);
                            bool isEdited = false;
                            PowerPointDoc ppDocCheck = PowerPointInterop.Instance.GetDocument();
                            // The file names are compared case-insensitively.
                            if (ppDocCheck != null && String.Compare(ppDocCheck.PresentationFileName, pptFile, true) == 0)
                            {
                                PowerPointDoc ppDocWhiteBoard = ppDocCheck;
                                if (ppDocWhiteBoard != null)
                                {
                                    Document editingDoc = ppDocWhiteBoard.Document;
                                    if (editingDoc != null)
                                    {
                                        foreach (Page page in editingDoc.Pages)
                                        {
                                            if (page.Count > 0)
                                            {
                                                isEdited = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Looks for .pes and .ips files beside the presentation and under the
                            // configured default folder. Finding any one of the four makes the
                            // reply PP_MODIFIED. Example: for x\deck.pptx it checks x\deck.pes,
                            // x\deck.ips, folder\deck.pes and folder\deck.ips.
                            bool inkFileExists = false;
                            if (!isEdited)
                            {
                                string convertedPesInkFileName = System.IO.Path.ChangeExtension(pptFile, ".pes");
                                string convertedIpsInkFileName = System.IO.Path.ChangeExtension(pptFile, ".ips");
                                string strTempPesInkFileName = String.Format("{0}\\{1}",
                                    CommonConfiguration.TTConfigManager.Instance().GetProperties().PowerPointDefaultFolder, System.IO.Path.GetFileName(convertedPesInkFileName));
                                string strTempIpsInkFileName = String.Format("{0}\\{1}",
                                    CommonConfiguration.TTConfigManager.Instance().GetProperties().PowerPointDefaultFolder, System.IO.Path.GetFileName(convertedIpsInkFileName));

                                if (System.IO.File.Exists(convertedPesInkFileName)
                                    || System.IO.File.Exists(convertedIpsInkFileName)
                                    || System.IO.File.Exists(strTempPesInkFileName)
                                    || System.IO.File.Exists(strTempIpsInkFileName))
                                {
                                    inkFileExists = true;
                                }
                            }

                            if (inkFileExists)
                            {
                                message.Result = (IntPtr)PP_MODIFIED;
                            }
                            else
                            {
                                message.Result = (IntPtr)PP_NOT_MODIFIED;
                            }
                        }
                        break;
                    // LParam carries the slide index. A value above 1<<28 (268435456) also flags a
                    // slide-show state change and has that amount subtracted. Example: 268435461
                    // gives slide 5 with the flag set, while exactly 268435456 is left unchanged
                    // with no flag.
                    case InkAwareInfoType.PPT_START_PRESENTATION:
                        {
                            string strFileName = "";
                            InkAwareInterop.ReceiveTextData(ref strFileName);
                            int iSlide = (int)message.LParam;
                            const int PP_UPDATE_SUCCESS = 106;
                            const int PP_SLIDE_SHOW_STATE_CHANGED = (1 << 28);
                            bool slideShowStateChanged = false;
                            if (iSlide > PP_SLIDE_SHOW_STATE_CHANGED)
                            {
                                iSlide -= PP_SLIDE_SHOW_STATE_CHANGED;
                                slideShowStateChanged = true;
                            }

                            message.Result = (IntPtr)PowerPointInterop.Instance.SlideShowBegin(strFileName, iSlide, slideShowStateChanged);
                            // On a successful update, the document's previous file name is written
                            // back into the shared text data so the sender can read it.
                            if (message.Result == (IntPtr)PP_UPDATE_SUCCESS)
                            {
                                strFileName = PowerPointInterop.Instance.GetDocument().OldFileName;
                                InkAwareInterop.ReplaceTextData(ref strFileName);
                            }

                            // Activating this window also restores the layered layout, through
                            // OnActivated.
                            this.Activate();
                        }
                        break;
                    case InkAwareInfoType.PPT_SLIDE_SHOW_BEGIN:
                        {
                            // LParam is the slide index whose page becomes active. Success is
                            // reported whatever the result.
                            PowerPointInterop.Instance.SetActivePageBySlideIndex((int)message.LParam);
                            const int PP_LOAD_SUCCESS = 101;
                            message.Result = (IntPtr)PP_LOAD_SUCCESS;
                        }
                        break;
                    case InkAwareInfoType.PPT_SLIDE_SHOW_END:
                        {
                            PowerPointInterop.Instance.SlideShowEnd();
                            const int PP_LOAD_SUCCESS = 101;
                            message.Result = (IntPtr)PP_LOAD_SUCCESS;
                        }
                        break;
                    // Only pages at index 10 and above are scanned. The reply is modified only
                    // when one of them holds objects and the system is not shutting down. If no
                    // presentation document is open, only the second branch sets the result.
                    case InkAwareInfoType.PPT_BEGIN_CHECKONLY:
                        {
                            bool isEdited = false;
                            PowerPointDoc ppDocWhiteBoard = PowerPointInterop.Instance.GetDocument();
                            if (ppDocWhiteBoard != null)
                            {
                                const int PP_NOT_MODIFIED = 103;
                                message.Result = (IntPtr)PP_NOT_MODIFIED;
                                Document editingDoc = ppDocWhiteBoard.Document;
                                if (editingDoc != null)
                                {
                                    for (int i = 10; i < editingDoc.Pages.Count; i++)
                                    {
                                        if (editingDoc.Pages[i].Count > 0)
                                        {
                                            isEdited = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!OSVersion.IsShuttingDown && isEdited != false)
                            {
                                const int PP_MODIFIED = 104;
                                // must set mouse command ahead of save.
                                EldeVel.Model.Interface.IPersonManager personManager =
                                    EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager();
                                EldeVel.Model.Interface.IPersonProfile personProfile =
                                    personManager.GetMousePerson().Profile;
                                personProfile.SelectedTool = new EldeVel.Controller.Tool(
                                    GuiCommandType.Mouse);
                                message.Result = (IntPtr)PP_MODIFIED;
                            }
                            else
                            {
                                const int PP_NOT_MODIFIED = 103;
                                message.Result = (IntPtr)PP_NOT_MODIFIED;
                            }
                        }
                        break;
                    case InkAwareInfoType.PPT_CLEAR_PPT_ASSOCIATION:
                        {
                            PowerPointInterop.Instance.ClearDocument();
                            const int PP_LOAD_SUCCESS = 101;
                            message.Result = (IntPtr)PP_LOAD_SUCCESS;
                        }
                        break;
                    // Runs the same page scan as PPT_BEGIN_CHECKONLY. When ink is present, the
                    // request goes to DrawToolInkAwareProc with the presentation's document;
                    // otherwise the reply is not modified. With no open presentation document, the
                    // reply is PP_EDIT_MODE_SAVE_FAIL.
                    case InkAwareInfoType.PPT_SAVE:
                        {
                            PowerPointDoc ppDocCheck = PowerPointInterop.Instance.GetDocument();
                            if (ppDocCheck != null)
                            {
                                bool isEdited = false;
                                const int PP_NOT_MODIFIED = 103;
                                message.Result = (IntPtr)PP_NOT_MODIFIED;
                                Document editingDoc = ppDocCheck.Document;
                                if (editingDoc != null)
                                {
                                    for (int i = 10; i < editingDoc.Pages.Count; i++)
                                    {
                                        if (editingDoc.Pages[i].Count > 0)
                                        {
                                            isEdited = true;
                                            break;
                                        }
                                    }
                                }

                                if (!OSVersion.IsShuttingDown && isEdited != false)
                                {
                                    InkAwareInterop.DrawToolInkAwareProc(ref message, editingDoc, ref m_Info);
                                }
                                else
                                {
                                    message.Result = (IntPtr)PP_NOT_MODIFIED;
                                }
                            }
                            else
                            {
                                const int PP_EDIT_MODE_SAVE_FAIL = 102;
                                message.Result = (IntPtr)PP_EDIT_MODE_SAVE_FAIL;
                            }
                        }
                        break;
                    // Any other request type is handed to DrawToolInkAwareProc together with the
                    // controller's current document.
                    default:
                        InkAwareInterop.DrawToolInkAwareProc(ref message,
                            SingletonRepository.ServiceManager.GetController().GetDocument(), ref m_Info);
                        break;
                }
                // When the request type's numeric value is 1, the active view is refreshed after
                // the case has run.
                if ((int)message.WParam == 1)
                {
                    SingletonRepository.ServiceManager.GetController().ActiveView.UpdateView();
                }

                // Returns without calling base.WndProc for every ink-aware message.
                return;
            }
            #endregion

            switch (message.Msg)
            {
                case (int)Win32Interop.Win32Constants.Messages.WM_SYSCOMMAND:
                    // SC_MINIMIZE and SC_RESTORE are first sent synchronously to the Main layout
                    // window, then handled by this window through the base.
                    IntPtr result = message.WParam;
                    int intResult = result.ToInt32();
                    if (intResult == (int)Win32Constants.SystemCommands.SC_MINIMIZE || intResult == (int)Win32Constants.SystemCommands.SC_RESTORE)
                    {
                        SendMessageToParent(message);
                    }

                    base.WndProc(ref message);
                    break;

                // Re-applies the grayed and enabled items for the current window state each time
                // the menu is initialized. Base processing is skipped for this message.
                case (int)Win32Interop.Win32Constants.Messages.WM_INITMENU:
                    TuneSystemMenu();
                    break;
                // If PrepareToClose cancels, a zero result refuses the session end and the driver
                // process is started. Otherwise the flag is set, the palettes window is closed,
                // and Close runs PrepareToClose a second time without prompts. A result of 1 then
                // agrees to end the session.
                case (int)Win32Interop.Win32Constants.Messages.WM_QUERYENDSESSION:
                    bool needCancel = this.PrepareToClose();
                    if (needCancel)
                    {
                        message.Result = IntPtr.Zero;
                        m_driverProcess.Start();
                    }
                    else
                    {
                        m_isQueryEndSession = true;
                        Utility.CloseWindow(EldeVel.Model.SingletonRepository.ServiceManager.GetToolPalettesForm().Window);
                        this.Close();
                        message.Result = new IntPtr(1);
                    }
                    break;

                // A non-zero WParam means the session really ends, and the application exits
                // without calling base.WndProc.
                case (int)Win32Interop.Win32Constants.Messages.WM_ENDSESSION:
                    message.Result = IntPtr.Zero;
                    IntPtr endSession = message.WParam;
                    if (endSession.ToInt32() != 0)
                    {
                        m_isQueryEndSession = true;
                        Application.Exit();
                        return;
                    }
                    break;

                // MediaLoad handles the copied data first, and only data it declines is passed to
                // the base.
                case (int)Win32Interop.Win32Constants.Messages.WM_COPYDATA:
                    if (!MediaLoad.Instance.HandleCopyDataMessage(ref message))
                    {
                        base.WndProc(ref message);
                        return;
                    }
                    break;
                case (int)Win32Interop.Win32Constants.Messages.WM_SETTINGCHANGE:
                case (int)Win32Interop.Win32Constants.Messages.WM_DISPLAYCHANGE:
                    // SPI_SETWORKAREA arrives as the WParam of WM_SETTINGCHANGE when the work area
                    // changes. On Windows 8, that change or any display change rebuilds the
                    // palettes frame; base handling runs in every case.
                    const int SPI_SETWORKAREA = 0x2F;
                    if (OSVersion.IsWin8OS
                        && (((int)Win32Constants.Messages.WM_DISPLAYCHANGE == message.Msg)
                        || (SPI_SETWORKAREA == (int)message.WParam)))
                    {
                        UpdateToolPalettesFormFrame();
                    }
                    base.WndProc(ref message);
                    break;

                default:
                    // The toggle message's LParam is inverted: 0 shows the window (restore) and
                    // any non-zero value hides it (minimize). The message is ignored while
                    // printing or while the screen is being captured.
                    int WMToggleDrawingToolDisplay = (int)EldeVel.Configuration.GlobalSettings.WMToggleDrawingToolDisplay;
                    if (message.Msg == WMToggleDrawingToolDisplay
                        && !PrintGuiCommand.IsPrinting
                        && !CaptureScreenDTGuiCommand.IsCapturing)
                    {
                        this.ShowOrHide(!((int)message.LParam != 0));
                    }
                    else if (message.Msg == MediaLoad.Instance.m_WM_PbInsMediaMsg)
                    {
                        MediaLoad.Instance.HandleInsertMediaMessage(ref message);
                    }
                    else if (message.Msg == (int)User32.RegisterWindowMessage("WM_CTL3DCOLORPICKER_READY"))
                    {
                        // Color Picker form (editor library) sent ("WM_CTL3DCOLORPICKER_READY") this msg is to us, it's ready to do anything.
                        // This application recieves this msg after launch, we want to transfer this msg to "Rotator".
                        User32.PostMessage(
                            EldeVel.Utility.OSVersion.FindWindow(EldeVel.Utility.Const.PBRotatorProcessName, null),
                            (uint)message.Msg,
                            (uint)message.HWnd.ToInt32(),
                            0u);
                        base.WndProc(ref message);
                    }
                    else
                    {
                        base.WndProc(ref message);
                    }
                    break;
            }
        }

        #endregion Overrides

        /// <summary>
        /// Builds a DriverProcess with a single supported entry for trayapp.dll in the
        /// application's base directory, keyed by that file name, with the string and flag passed
        /// as given. The process is not started here.
        /// </summary>
        private EldeVel.Utility.DriverProcess CreateDriverProcess()
        {
            string trayApp = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "trayapp.dll");

            EldeVel.Utility.DriverProcess process = new EldeVel.Utility.DriverProcess();

            process.AddSupportedProcess(
                System.IO.Path.GetFileName(trayApp),
                trayApp,
                "EB_FROM_INTATV",
                false);

            return process;
        }

        /// <summary>
        /// Reports data when page 10's undo stack has something to undo. A page that was never
        /// changed reports nothing to save.
        /// </summary>
        private bool IsTransparentLayerHasDataToSave()
        {
            EldeVel.Model.Interface.IController ctrl = EldeVel.Model.SingletonRepository.ServiceManager.GetController();
            EldeVel.Model.Document pDoc = ctrl.GetDocument();

            return pDoc.Pages[10].UndoRedoStack.CanUndo();
        }

        /// <summary>
        /// Grays maximize, size, move, minimize and restore and enables close. This gives
        /// TuneSystemMenu a known base before it enables the one item that depends on the window
        /// state.
        /// </summary>
        private void ResetAllMenuItems(System.IntPtr pSystemMenu)
        {
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_MAXIMIZE, GRAYED);
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_SIZE, GRAYED);
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_MOVE, GRAYED);
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_MINIMIZE, GRAYED);
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_RESTORE, GRAYED);
            User32.EnableMenuItem(pSystemMenu, Win32Interop.Win32Constants.SystemCommands.SC_CLOSE, ENABLED);
        }

        /// <summary>
        /// Sends synchronously to the window registered as Main. If none is registered, the default
        /// HandleRef's handle is IntPtr.Zero.
        /// </summary>
        private void SendMessageToParent(System.Windows.Forms.Message pMessage)
        {
            var window = WindowsRegister.Instance.GetWindow(LayoutWindowType.Main);

            IntPtr hWnd = window.Handle;

            User32.SendMessage(hWnd, pMessage.Msg, pMessage.WParam, pMessage.LParam);
        }

        /// <summary>
        /// Sends WM_SYSCOMMAND to this window's own handle, so WndProc forwards it to the Main
        /// window just as it would a user's minimize or restore.
        /// </summary>
        private void ShowOrHide(bool pShow)
        {
            Win32Constants.SystemCommands systemCommand =
                pShow ? Win32Constants.SystemCommands.SC_RESTORE : Win32Constants.SystemCommands.SC_MINIMIZE;

            User32.SendMessage(this.Handle, Win32Constants.Messages.WM_SYSCOMMAND, (int)systemCommand, IntPtr.Zero);
        }

        /// <summary>
        /// When maximized, only minimize and close are left enabled; when minimized, only restore
        /// and close. Any other window state throws.
        /// </summary>
        private void TuneSystemMenu()
        {
            IntPtr pSystemMenu = User32.GetSystemMenu(Handle, false);

            ResetAllMenuItems(pSystemMenu);

            switch (this.WindowState)
            {
                case System.Windows.Forms.FormWindowState.Maximized:
                    User32.EnableMenuItem(
                       pSystemMenu,
                       Win32Constants.SystemCommands.SC_MINIMIZE,
                       ENABLED);
                    break;

                case System.Windows.Forms.FormWindowState.Minimized:
                    User32.EnableMenuItem(
                        pSystemMenu,
                        Win32Constants.SystemCommands.SC_RESTORE,
                        ENABLED);
                    break;

                default:
                    throw new System.InvalidOperationException("Must be maximized or minimized.");
            }
        }

        /// <summary>
        /// On every resize, minimizing ends drawing mode and any other state starts it. The
        /// palettes' mode and visibility follow, WM_DTMODE is posted, and the multitouch processor
        /// is told. The person manager then calls SendToEPBMsg when the window is shown and
        /// SendToEPBMultiModelMsg when it is minimized.
        /// </summary>
        private void HiddenApplicationWindow_Resize(object sender, EventArgs e)
        {
            bool isWindowMinimized = FormWindowState.Minimized == this.WindowState;
            Model.Interface.IToolPalettesForm toolpalettesForm = Model.SingletonRepository.ServiceManager.GetToolPalettesForm();
            toolpalettesForm.SetIsDrawingToolMode(!isWindowMinimized);
            // The WPF palettes window is shown only while the tool is not minimized; the stand-in
            // that Mono gets (it has no WPF) has no window.
            if (toolpalettesForm.Window != null)
            {
                Utility.SetWindowVisible(toolpalettesForm.Window, !isWindowMinimized);
            }

            NotifyMessageManagerOnDtMode(!isWindowMinimized);
            if (m_Helper != null)
            {
                m_Helper.m_DTMessagesProcessor.IsDTMinimized = isWindowMinimized;
            }

            EldeVel.Model.Interface.IPersonManager pPersonManager =
                EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager();
            if (pPersonManager != null)
            {
                if (!isWindowMinimized)
                {
                    pPersonManager.SendToEPBMsg();
                }
                else
                {
                    pPersonManager.SendToEPBMultiModelMsg();
                }
            }
        }

        /// <summary>
        /// Rebuilds the WPF palettes' frame; in its own method so that Mono, which cannot load the
        /// WPF palettes' type, can still compile WndProc.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UpdateToolPalettesFormFrame()
        {
            Model.Interface.IToolPalettesForm form = Model.SingletonRepository.ServiceManager.GetToolPalettesForm();
            // Other IToolPalettesForm implementations are left unchanged.
            if (form is ToolPalettesForm)
            {
                (form as ToolPalettesForm).UpdateToolPalettesFormFrame();
            }
        }

        /// <summary>
        /// Looks up a top-level window whose class name is the given string. If one exists, it
        /// posts the registered WM_DTMODE message with LParam 1 for active or 0 for inactive,
        /// without waiting for a reply.
        /// </summary>
        private static void NotifyMessageManagerOnDtMode(bool isActive)
        {
            const string strMessageManagerId = "313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA";
            IntPtr mmHwnd = User32.FindWindow(strMessageManagerId, null);
            if (mmHwnd != IntPtr.Zero)
            {
                uint activeMsg = User32.RegisterWindowMessage("WM_DTMODE");
                User32.PostMessage(mmHwnd, activeMsg, 0, (uint)(isActive ? 1 : 0));
            }
        }

        /// <summary>
        /// Losing activation makes the same person-manager call as minimizing, but it changes
        /// neither the palettes nor drawing mode.
        /// </summary>
        private void HiddenApplicationWindow_Deactivate(object sender, EventArgs e)
        {
            EldeVel.Model.Interface.IPersonManager pPersonManager =
                EldeVel.Model.SingletonRepository.ServiceManager.GetPersonManager();
            if (pPersonManager != null)
            {
                pPersonManager.SendToEPBMultiModelMsg();
            }
        }

        /// <summary>
        /// RegisterWindowMessage returns the same id for the same name in every process, which is
        /// how senders and this window agree on these values.
        /// </summary>
        private uint iRegisterInkAwareMsgID;
        private uint iRegisterPenMouseSelect;
        private readonly DriverProcess m_driverProcess;
        /// <summary>
        /// Set once a session end is accepted. From then on PrepareToClose skips every prompt.
        /// </summary>
        private bool m_isQueryEndSession;
        private uint m_PbWakeUpMsg;
        private readonly ToolbarFormHelper m_Helper;
        private INKAWAREINFO m_Info;
        /// <summary>
        /// Non-null only while the exit prompt is open. ShowExitConfirmation uses it to refuse a
        /// second prompt.
        /// </summary>
        private CustomMessageBox m_CustomMessageBox;

    }
}
