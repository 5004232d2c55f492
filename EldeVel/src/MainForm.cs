/*
 * The main window of EldeVel.exe. It sets the current culture's texts, builds the page editor
 * (MainControl), the navigation pane with its page, gallery and attachment views and the full
 * screen form, and starts the services (controller, persons and their commands) around them. The
 * menu and the toolbars are built from the mouse person's commands. A new book is created at start; the book named
 * on the command line is then opened through the open command. Full screen mode moves MainControl
 * between this form and the full screen form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.SingletonRepository;
using EldeVel.Utility;

namespace EldeVel
{
    public class MainForm : Form
    {
        private readonly Clicker m_Clicker = new Clicker();
        private readonly FullScreenForm m_FullScreenForm;
        private MainControl m_MainControl;
        private readonly string m_FileName;

        /// <summary>Set while the exit command runs; the save paths clear it when the exit is cancelled.</summary>
        public bool Exiting;

        /// <summary>Next window of the clipboard viewer chain; the exit command leaves the chain with it.</summary>
        public IntPtr NextClipboardViewer = IntPtr.Zero;

        public NavigationPane Navigator { get; private set; }

        public MainFormMenu MainFormMenu { get; private set; }

        /// <param name="fileName">Book to open after start, or empty for a new book only.</param>
        /// <param name="flag">True when the second argument is "true"; nothing in the program reads it.</param>
        /// <param name="cursorPosition">The window opens on the screen that holds this point.</param>
        public MainForm(string fileName, bool flag, Point cursorPosition)
        {
            Locale.GetInstance().SetLocalization(CultureInfo.CurrentCulture);
            Initializer.Init();

            m_FileName = fileName;
            Text = Locale.Ntitleerror;
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.FromPoint(cursorPosition).WorkingArea;

            m_FullScreenForm = new FullScreenForm();
            TopMostFormManager.Instance.MainForm = this;
            TopMostFormManager.Instance.FullScreanForm = m_FullScreenForm;
            m_MainControl = new MainControl();
            m_MainControl.Dock = DockStyle.Fill;
            Navigator = new NavigationPane();
            Navigator.Dock = DockStyle.Left;

            ServiceManager.Initialize(new ServicesFactory(Navigator, m_MainControl.ViewLeft, m_MainControl.ViewRight,
                new EldeVelGuiCommands.EldeVelGuiCommands(this, m_FullScreenForm)));
            IController controller = ServiceManager.GetController();
            RecoveryTimer.SetController(controller);
            RecoveryTimer.SetTimerInterval(CommonConfiguration.EBConfigManager.Instance().GetProperties().SaveTimer * 60000);
            FileOperation.m_pForm = this;
            components.GalleryPane.m_pForm = this;

            // Layout waits for the show: the navigation pane's size handler needs the panes its Load makes.
            SuspendLayout();
            Controls.Add(m_MainControl);
            Controls.Add(Navigator);
            // The toolbars stand above the panes, the file toolbar first; each shows while its View menu command is checked.
            Controls.AddRange(new Control[] { ToolBarManager.MainFormZoomToolbar, ToolBarManager.MainFormToolToolbar,
                ToolBarManager.MainFormPageToolbar, ToolBarManager.FileToolbar });
            ToolBarManager.Instance.ShowToolbars(true, false);
            ResumeLayout(false);
            FileOperation.CreateNewDocument(controller);
            m_MainControl.Initialize(Navigator);

            MainFormMenu = new MainFormMenu(this);
            Menu = MainFormMenu;
            Tag = m_Clicker;
            Load += MainForm_Load;
            Closing += MainForm_Closing;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The navigation pane makes its gallery and attachment panes in its own Load, which
            // has run once it was shown with this form.
            NavigationPane.attachPane.m_pForm = this;
            Navigator.SetPresenter(ServiceManager.GetController());
            // The page list's menu reads the presenter; the new book's pages get their thumbnails.
            Navigator.InitPageListMenu();
            Navigator.FullUpdateNavigator(true);
            RTLUtility.SetRightToLeft(this);
            // The open book's file mapping holds this handle, by which a second start finds it.
            EldeVel.Configuration.GlobalSettings.MainFormHandle = Handle;
            // The capture toolbar's images reach the page through the clipboard viewer chain.
            NextClipboardViewer = (IntPtr)Win32Interop.User32.SetClipboardViewer((int)Handle);

            if (!string.IsNullOrEmpty(m_FileName))
                GetGuiManager().GetCommand(GuiCommandType.FileOpen).Execute(m_FileName);
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing from the exit command itself is let through.
            if (Exiting)
                return;
            IGuiCommand exit = GetGuiManager().GetCommand(GuiCommandType.FileExit);
            exit.Execute();
            e.Cancel = ((GuiCommands.FileExitGuiCommand)exit).Resumed;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x308) // WM_DRAWCLIPBOARD: the full screen form places a capture
            {
                m_FullScreenForm.ClipboardChanged(ref m);
                Win32Interop.User32.SendMessage(NextClipboardViewer, m.Msg, m.WParam, m.LParam);
            }
            else if (m.Msg == 0x30D) // WM_CHANGECBCHAIN
            {
                if (m.WParam == NextClipboardViewer)
                    NextClipboardViewer = m.LParam;
                else
                    Win32Interop.User32.SendMessage(NextClipboardViewer, m.Msg, m.WParam, m.LParam);
            }
            else if (m.Msg == 528) // WM_PARENTNOTIFY: a button press in a child runs the Clicker, as in the full screen form
            {
                if (((int)m.WParam == (int)Win32Interop.WindowMessages.WM_LBUTTONDOWN) || ((int)m.WParam == (int)Win32Interop.WindowMessages.WM_RBUTTONDOWN))
                    m_Clicker.Do(this, Cursor.Position);
                base.WndProc(ref m);
            }
            else
                base.WndProc(ref m);
        }

        private static IGuiCommandManager GetGuiManager()
        {
            return ServiceManager.GetPersonManager().GetMousePerson().GuiCommandManager;
        }

        public MainControl GetMainControl()
        {
            return m_MainControl;
        }

        public void AddMainControl(MainControl pControl)
        {
            m_MainControl = pControl;
            Controls.Add(pControl);
            pControl.BringToFront();
            ActiveControl = pControl;
        }

        public void RemoveMainControl()
        {
            Controls.Remove(m_MainControl);
        }

        /// <summary>Ends text editing by a click at the point, as the full screen form does.</summary>
        public void ClickerCall(Point p)
        {
            if (ServiceManager.GetController().ActiveView.HasRTFControl())
            {
                m_Clicker.Do(this, p);
            }
        }

        public void StopAudio()
        {
            ServiceManager.GetController().GetDocument().StopAudio();
        }

        public void StopCurPageMedia()
        {
            m_MainControl.StopCurPageMedia();
        }

        public void ResumeCurPageMedia()
        {
            m_MainControl.ResumeCurPageMedia();
        }

        /// <summary>Inserts a picture, media or other file into the current page.</summary>
        public void LoadObject(string pFileName, bool bSaveFolder, int nX, int nY, int i, Attachment atSource)
        {
            m_MainControl.LoadObject(pFileName, bSaveFolder, nX, nY, i, atSource);
        }

        /// <summary>Click of a recent-file menu item: its Tag holds the file path.</summary>
        public void OnFilePress(object sender, EventArgs e)
        {
            GetGuiManager().GetCommand(GuiCommandType.FileOpen).Execute(((MenuItem)sender).Tag);
        }

        /// <summary>Places the tool palettes over whichever of the two forms is shown.</summary>
        public void UpdateToolPalettesFormPosition()
        {
            // The palettes' stand-in (no WPF under Mono) has no window to place.
            System.Windows.Window palettes = ServiceManager.GetToolPalettesForm().Window;
            if (palettes != null)
                PlaceToolPalettes(palettes, Visible ? this : (Form)m_FullScreenForm);
        }

        private static void PlaceToolPalettes(System.Windows.Window palettes, Form form)
        {
            palettes.Left = form.Left;
            palettes.Top = form.Top;
            palettes.Width = form.Width;
            palettes.Height = form.Height;
        }
    }
}
