/*
 * Runs a small always-on-top toolbar that copies the whole desktop, one monitor, the window under
 * the pointer or a dragged rectangle to the clipboard. Window and region modes hide the toolbar,
 * disable the cursor through a native library and start a global hook whose mouse and key events
 * drive MouseActivity and MouseUpEvent. While these modes run, a FormFrame outline is drawn around
 * the current target; EndHighlighting undoes all of this. The mode, the pointed-at window and the
 * drag points are fields shared by these handlers, and a drag point of -1 means no drag has
 * started. Starting and stopping are broadcast to other applications, and a timer closes the
 * toolbar when another program's named semaphore disappears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using Win32Interop;
using static Win32Interop.Win32Types;
using static Win32Interop.Win32Constants;
using CaptureRecord;
using EldeVel.Localization;
using EldeVel.Utility;


using System.Reflection;
using System.IO;



namespace Capture
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Values stored in nCaptureMode; the numbers 1 and 2 also serve as the wParam of the start
		/// and end broadcasts.
		/// </summary>
		private const int WINDOW_MODE = 1;
		private const int REGION_MODE = 2;

		public const String SHOW_SEMAPHORE_NAME = "PNSCShowSemaphoreName";

		public const uint BSF_IGNORECURRENTTASK = 0x00000002;
		public const uint BSF_FORCEIFHUNG = 0x00000020;
		public const uint BSF_POSTMESSAGE = 0x00000010;

		public const uint BSM_APPLICATIONS = 0x00000008;

		private System.Windows.Forms.Button btnCaptureScreen;
		private System.Windows.Forms.Button btnCaptureWindow;
		private System.Windows.Forms.CheckBox cbxNewPage;
		private System.Windows.Forms.Button btnCaptureRegion;

		/// <summary>
		/// Decides which branch MouseActivity and MouseUpEvent take; a button click sets it before
		/// StartHighlighting runs.
		/// </summary>
		private int nCaptureMode;

		/// <summary>
		/// Drag anchor and current end point, both in screen coordinates; an anchor of (-1,-1)
		/// means no drag is in progress.
		/// </summary>
		private System.Drawing.Point pointSelection;
		private System.Drawing.Point pointSelectionEnd;

		[DllImport("MouseHooker.dll")]
		public static extern void DisableCursor();

		[DllImport("MouseHooker.dll")]
		public static extern Boolean EnableCursor();

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private UserActivityHook actHook;
		/// <summary>
		/// A registered message id is the same in every process that registers the same string.
		/// Other applications receive the broadcasts and can query the toolbar with wParam 3 (see
		/// WndProc).
		/// </summary>
		private UInt32 WM_CAPTURESCREEN;
		private static readonly System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Exists only while highlighting is active. pCurWindow is the window currently outlined;
		/// setting it to zero forces the next MouseActivity to rebuild the frame.
		/// </summary>
		private FormFrame curWindowFrame = null;
		private IntPtr pCurWindow = IntPtr.Zero;

		[DllImport("User32.dll")]
		public static extern bool BroadcastSystemMessage(UInt32 flags, UInt32 lpInfo, UInt32 msg, Int32 wParam, IntPtr lParam);

		public MainForm()
		{
			WM_CAPTURESCREEN = User32.RegisterWindowMessage("WM_CAPTURESCREEN");

			InitializeComponent();
			// Places the toolbar 100 px inside the working area of the monitor under the pointer.
			Screen sc = Screen.FromPoint(Cursor.Position);
			this.Location = new Point(sc.WorkingArea.Left + 100, sc.WorkingArea.Top + 100);
			Locale.GetInstance().SetLocalization(System.Globalization.CultureInfo.CurrentCulture);
			SetLocalization();
			
			EldeVel.Utility.MessageBox.DefaultTitle = Locale.Cserror;

			Assembly asm = Assembly.GetExecutingAssembly();
			Stream stream = asm.GetManifestResourceStream("CaptureScreen.screen.ico");
			btnCaptureScreen.Image = Image.FromStream(stream);
			stream = asm.GetManifestResourceStream("CaptureScreen.window.ico");
			btnCaptureWindow.Image = Image.FromStream(stream);
			stream = asm.GetManifestResourceStream("CaptureScreen.region.ico");
			btnCaptureRegion.Image = Image.FromStream(stream);

			// Every 100 ms, TimerEventProcessor checks whether the host program is still running.
			myTimer.Tick += new EventHandler(TimerEventProcessor);
			myTimer.Interval = 100;
			myTimer.Start();
			// Starts with no drag anchor.
			pointSelection.X = -1;
			pointSelection.Y = -1;
		}

		protected override void OnHandleCreated(EventArgs e) 
		{
			base.OnHandleCreated(e);
			// The handle exists only from this point, so utility dialogs become owned by the form
			// here.
			EldeVel.Utility.MessageBox.Owner = this.Handle;
		}

		private void DisposeRedFrame()
		{
			// Closes, disposes and nulls the frame, so any later null check treats highlighting as
			// finished.
			if (curWindowFrame != null)
			{
				curWindowFrame.Close();
				curWindowFrame.Dispose();
				curWindowFrame = null;
			}			
		}

		public void StartHighlighting()
		{
			// Hides the toolbar so it neither appears in captures nor gets picked as a target.
			this.Hide();
			try
			{
				DisableCursor();
			}
			catch (Exception exc)
			{
				ExceptionService.Instance.HandleException("Failed to disable cursor", exc);
			}

			// Event handlers are attached only when the hook is first created. Later sessions
			// reuse the hook and restart it, since EndHighlighting stops it.
			if (actHook == null)
			{
				actHook = new UserActivityHook();
				actHook.OnMouseActivity += new CaptureRecord.GlobalMouseEventHandler(MouseActivity);
				actHook.OnMouseButtonUp += new CaptureRecord.GlobalMouseEventHandler(MouseUpEvent);
				actHook.KeyDown += new KeyEventHandler(MyKeyDown);
				actHook.KeyUp += new KeyEventHandler(MyKeyUp);
			}
			else
			{
				actHook.Start();
			}

			// A new frame is needed each session, because DisposeRedFrame destroys the previous
			// one.
			curWindowFrame = new FormFrame();
			curWindowFrame.Show();
			// A synthetic zero-click event at the pointer positions the frame at once, without
			// waiting for the mouse to move.
			GlobalHookMouseEventArgs e = new GlobalHookMouseEventArgs(false, MouseButtons.None, 0, Cursor.Position.X, Cursor.Position.Y, 0);
			MouseActivity(null, e);

			// Posts to other applications but not this process, so a hung receiver cannot block
			// the toolbar; lParam carries this form's handle.
			MainForm.BroadcastSystemMessage(BSF_IGNORECURRENTTASK | BSF_FORCEIFHUNG | BSF_POSTMESSAGE, 0, WM_CAPTURESCREEN, WINDOW_MODE, this.Handle);
		}

		public void EndHighlighting()
		{
			try
			{
				EnableCursor();
			}
			catch (Exception exc)
			{
				ExceptionService.Instance.HandleException("Failed to enable cursor", exc);
			}

			// Resets the drag and the target so the next session starts clean. actHook.Stop relies
			// on StartHighlighting having created the hook.
			pointSelection.X = -1;
			pointSelection.Y = -1;
			pCurWindow = IntPtr.Zero;
			DisposeRedFrame();
			actHook.Stop();
			base.Show();

			MainForm.BroadcastSystemMessage(BSF_IGNORECURRENTTASK | BSF_FORCEIFHUNG | BSF_POSTMESSAGE, 0, WM_CAPTURESCREEN, 2, this.Handle);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// The frame is disposed whether or not disposing is true.
			if (curWindowFrame != null)
			{
				curWindowFrame.Dispose();
			}


			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.btnCaptureScreen = new System.Windows.Forms.Button();
			this.btnCaptureWindow = new System.Windows.Forms.Button();
			this.cbxNewPage = new System.Windows.Forms.CheckBox();
			this.btnCaptureRegion = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnCaptureScreen
			// 
			this.btnCaptureScreen.Location = new System.Drawing.Point(8, 8);
			this.btnCaptureScreen.Name = "btnCaptureScreen";
			this.btnCaptureScreen.Size = new System.Drawing.Size(45, 40);
			this.btnCaptureScreen.TabIndex = 0;
			this.btnCaptureScreen.Click += new System.EventHandler(this.btnCaptureScreen_Click);
			// 
			// btnCaptureWindow
			// 
			this.btnCaptureWindow.Location = new System.Drawing.Point(60, 8);
			this.btnCaptureWindow.Name = "btnCaptureWindow";
			this.btnCaptureWindow.Size = new System.Drawing.Size(45, 40);
			this.btnCaptureWindow.TabIndex = 1;
			this.btnCaptureWindow.Click += new System.EventHandler(this.btnCaptureWindow_Click);
			// 
			// cbxNewPage
			// 
			this.cbxNewPage.Location = new System.Drawing.Point(8, 56);
			this.cbxNewPage.Name = "cbxNewPage";
			this.cbxNewPage.Size = new System.Drawing.Size(160, 32);
			this.cbxNewPage.TabIndex = 3;
			this.cbxNewPage.Text = "Insert in new page of document";
			// 
			// btnCaptureRegion
			// 
			this.btnCaptureRegion.Location = new System.Drawing.Point(112, 8);
			this.btnCaptureRegion.Name = "btnCaptureRegion";
			this.btnCaptureRegion.Size = new System.Drawing.Size(45, 40);
			this.btnCaptureRegion.TabIndex = 2;
			this.btnCaptureRegion.Click += new System.EventHandler(this.btnCaptureRegion_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(166, 92);
			this.Controls.Add(this.btnCaptureRegion);
			this.Controls.Add(this.cbxNewPage);
			this.Controls.Add(this.btnCaptureWindow);
			this.Controls.Add(this.btnCaptureScreen);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Capture Screen Toolbar";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);

		}

		[STAThread]
		static void Main(String[] args) 
		{
			try
			{
				bool isStarted = false;
				// The named semaphore acts as a running-instance marker: if it can be opened,
				// another toolbar already holds it.
				System.IntPtr found = Kernel32.OpenSemaphore(Win32Constants.SYNCHRONIZE | Win32Constants.SEMAPHORE_ALL_ACCESS, false, "elite Veltetor book Capture Screen Toolbar 2007");
				if (!found.Equals(System.IntPtr.Zero))
				{
					Kernel32.CloseHandle(found);
					isStarted = true;
				}
				// Starts only when the single argument is this exact token and no instance is
				// running; otherwise it exits silently.
				if (args.GetLength(0) == 1 && args[0] == "EB_FROM_INTATV" && isStarted == false)
				{
					// The handle is held for the whole message loop so other launches see the
					// marker, and it is closed after Run returns.
					System.IntPtr handle = Kernel32.CreateSemaphore(System.IntPtr.Zero, 0, 100000, "elite Veltetor book Capture Screen Toolbar 2007");
					
					MainForm form = new MainForm();
					Application.Run(form);
					Kernel32.CloseHandle(handle);
				}
			}
			catch (Exception exc)
			{
				ExceptionService.Instance.HandleException("Failed to run application", exc);
				EldeVel.Utility.MessageBox.ShowOKWarning(Locale.Cserror, "Error");
			}
		}

		private void btnCaptureScreen_Click(object sender, System.EventArgs e)
		{
			// Created even with one monitor, in which case it is never shown and its
			// m_nMonitorIndex decides the branch below unchanged.
			FormMultiScreen form = new FormMultiScreen();

			int nMonitorCount = Screen.AllScreens.GetLength(0);
			if(nMonitorCount > 1)
			{

				// Centres the dialog over the toolbar: toolbar location, plus half the toolbar
				// size, minus half the dialog size.
				Point loc = this.Location;
				loc.Offset(Size.Width/2, Size.Height/2);
				loc.Offset(-(form.Size.Width/2), -(form.Size.Height/2));
				form.Location = loc;

				this.Hide();
				DialogResult result = form.ShowDialog();
				this.Show();

				if (result == DialogResult.Cancel)
				{
					form.Dispose();
					return;
				}

				// On major version 6 and above, waits so the dismissed dialog has left the screen
				// before pixels are read.
				OperatingSystem os = Environment.OSVersion;
				if(os.Version.Major >= 6)
				{
					Thread.Sleep(200);
				}
			}

			int nScreenTop = 0;
			int nScreenBottom = 0;
			int nScreenRight = 0;
			int nScreenLeft = 0;

			// The bounds start at 0, so the union always contains the origin. Example: monitors
			// (-1280,0,1280,1024) and (0,0,1920,1080) give left -1280, top 0, right 1920, bottom
			// 1080, which is a 3200x1080 capture.
			if(form.m_nMonitorIndex == -1 )//Capture Whole Monitors
			{
				nMonitorCount = Screen.AllScreens.GetLength(0);

				for (int i = 0; i < nMonitorCount; i++, nMonitorCount = Screen.AllScreens.GetLength(0))
				{		
					Rectangle rectScreen = Screen.AllScreens[i].Bounds;

					nScreenTop = Math.Min(rectScreen.Top, nScreenTop);
					nScreenLeft = Math.Min(rectScreen.Left, nScreenLeft);

					nScreenRight = Math.Max(rectScreen.Right, nScreenRight);
					nScreenBottom = Math.Max(rectScreen.Bottom, nScreenBottom);
				}		
			}
			else//Capture spec monitors
			{
				nMonitorCount = Screen.AllScreens.GetLength(0);
				// An index at or past the current monitor count leaves all four bounds at 0, so
				// width and height 0 are passed on.
				if(form.m_nMonitorIndex <nMonitorCount)
				{
					Rectangle rectScreen = Screen.AllScreens[form.m_nMonitorIndex].Bounds;
					nScreenTop = rectScreen.Top;
					nScreenLeft = rectScreen.Left;
					nScreenRight = rectScreen.Right;
					nScreenBottom = rectScreen.Bottom;

				}


			}

			ScreenCapture sc = new ScreenCapture();
			this.Hide();
			// Hides the toolbar and pauses so its image is gone from the screen before the
			// capture.
			Thread.Sleep(300);

			sc.CaptureScreenPartToClipboard(cbxNewPage.Checked, nScreenLeft, nScreenTop, nScreenRight - nScreenLeft, nScreenBottom - nScreenTop);

			this.Show();
			form.Dispose();
		}
		private void btnCaptureWindow_Click(object sender, System.EventArgs e)
		{
			nCaptureMode = WINDOW_MODE;
			StartHighlighting();
		}
		private void btnCaptureRegion_Click(object sender, System.EventArgs e)
		{
			nCaptureMode = REGION_MODE;
			StartHighlighting();
		}

		public void MyKeyDown(Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Escape ends the session without capturing.
			if (e.KeyCode.Equals(Keys.Escape))
			{
				EndHighlighting();
			}
		}

		public void MyKeyUp(Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// After any key release, hit-testing reruns at the pointer with pCurWindow cleared, so
			// the frame is rebuilt even over the same window.
			GlobalHookMouseEventArgs me = new GlobalHookMouseEventArgs(false, MouseButtons.None, 0, Cursor.Position.X, Cursor.Position.Y, 0);
			pCurWindow = IntPtr.Zero;
			MouseActivity(null, me);
		}

		public void MouseActivity(Object sender, GlobalHookMouseEventArgs e)
		{
			if (nCaptureMode == WINDOW_MODE)
			{
				POINT pos;
				pos.x = e.X;
				pos.y = e.Y;
				IntPtr found = User32.WindowFromPoint(pos);
				// The four edge windows of the outline are excluded so the frame never picks
				// itself. ScreenToClient turns pos into client coordinates of found for the child
				// lookup.
				if (found != IntPtr.Zero
					&& found != curWindowFrame.topframe.Handle
					&& found != curWindowFrame.bottomframe.Handle
					&& found != curWindowFrame.leftframe.Handle
					&& found != curWindowFrame.rightframe.Handle
					&& User32.ScreenToClient(found, ref pos) == true)
				{
					// Descends to the deepest visible child under the point, converting pos from
					// parent client to child client coordinates at each step. The loop stops on no
					// child, an invisible child, or a child that returns itself.
					IntPtr foundChild = User32.RealChildWindowFromPoint(found, pos);

					bool childFound = (foundChild != IntPtr.Zero);
					while (childFound)
					{
						RECT rFound = new RECT();
						RECT rChild = new RECT();

						User32.GetWindowRect(found, ref rFound);
						User32.GetWindowRect(foundChild, ref rChild);

						if (foundChild != IntPtr.Zero
							&& User32.IsWindowVisible(foundChild) == true)
						{
							User32.ClientToScreen(found, ref pos);
							User32.ScreenToClient(foundChild, ref pos);
							found = foundChild;
							foundChild = User32.RealChildWindowFromPoint(found, pos);
							childFound = (foundChild != IntPtr.Zero) && (foundChild != found);
						}
						else
						{
							childFound = false;
						}
					}

					// The frame is recomputed only when the target changes.
					if (pCurWindow != found)
					{
						IntPtr pTemp;
						WINDOWINFO wi = new WINDOWINFO();
						User32.GetWindowInfo(found, ref wi);
						IntPtr pChildParent = IntPtr.Zero;
						IntPtr pWorkingBackWindow = IntPtr.Zero;

						// SetWindowPos later inserts the frame just below pTemp, the window
						// directly above the anchor in z-order. The frame therefore sits right
						// above the anchor, and windows covering the target still cover the
						// outline.
						if ((wi.dwStyle & 0x80000000) == 0x80000000)
						{
							pTemp = User32.GetWindow(found, (uint)Win32Constants.GetWindow_Cmd.GW_HWNDPREV);
						}
						else
						{
							// Without the high style bit, the code climbs parents until one has it
							// or none is left. pWorkingBackWindow keeps the last ancestor climbed
							// past, which becomes the z-order anchor when the climb runs out.
							pChildParent = User32.GetParent(found);
							pWorkingBackWindow = IntPtr.Zero;
							User32.GetWindowInfo(pChildParent, ref wi);

							while (pChildParent != IntPtr.Zero
								&& ((wi.dwStyle & 0x80000000) == 0))
							{
								pWorkingBackWindow = pChildParent;
								pChildParent = User32.GetParent(pChildParent);
								User32.GetWindowInfo(pChildParent, ref wi);
							}

							if (pChildParent == IntPtr.Zero)
							{
								if (pWorkingBackWindow != IntPtr.Zero)
								{
									pTemp = User32.GetWindow(pWorkingBackWindow, (uint)Win32Constants.GetWindow_Cmd.GW_HWNDPREV);
								}
								else
								{
									pTemp = User32.GetWindow(found, (uint)Win32Constants.GetWindow_Cmd.GW_HWNDPREV);
								}
							}
							else
							{
								pTemp = User32.GetWindow(pChildParent, (uint)Win32Constants.GetWindow_Cmd.GW_HWNDPREV);
							}
						}

						if (!curWindowFrame.IsDisposed)
						{
							User32.SetWindowPos(curWindowFrame.Handle, pTemp, 0, 0, 0, 0, Win32Constants.SetWindowPos.SWP_SHOWWINDOW | Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_NOSIZE);
						}

						RECT rWindow = new RECT();
						User32.GetWindowRect(found, ref rWindow);
						System.Drawing.Rectangle rScreen = new System.Drawing.Rectangle(rWindow.Left, rWindow.Top, rWindow.Width, rWindow.Height);
						// When the climb ran out of parents, the outline is clipped to that
						// outermost ancestor's client area in screen coordinates.
						if ((wi.dwStyle & 0x80000000) == 0 && pChildParent == IntPtr.Zero && pWorkingBackWindow != IntPtr.Zero)
						{
							RECT clientRect = new RECT();
							User32.GetClientRect(pWorkingBackWindow, ref clientRect);
							POINT ptOrg = new POINT(0, 0);
							User32.ClientToScreen(pWorkingBackWindow, ref ptOrg);
							System.Drawing.Rectangle rClient = new System.Drawing.Rectangle(clientRect.Left + ptOrg.x, clientRect.Top + ptOrg.y, clientRect.Width, clientRect.Height);

							rScreen.Intersect(rClient);
						}
						curWindowFrame.SetFrame(rScreen.Left, rScreen.Top, rScreen.Width, rScreen.Height);

						pCurWindow = found;
					}
				}
			}
			else
			{
				// During a drag (zero clicks, anchor set), the rectangle covers both points
				// inclusively. Example: anchor (10,20) and pointer (4,30) give left 4, top 20,
				// width 7, height 11.
				if (e.Clicks == 0 && pointSelection.X != -1 && pointSelection.Y != -1)
				{

					Point point = new Point(e.X, e.Y);
					pointSelectionEnd.X = point.X;
					pointSelectionEnd.Y = point.Y;


					int nTop = Math.Min(pointSelection.Y, pointSelectionEnd.Y);
					int height = Math.Abs(pointSelection.Y - pointSelectionEnd.Y) + 1;
					int nLeft = Math.Min(pointSelection.X, pointSelectionEnd.X);
					int width = Math.Abs(pointSelection.X - pointSelectionEnd.X) + 1;
					curWindowFrame.SetFrameWide(nLeft, nTop, width, height);
				}
				if (!curWindowFrame.IsDisposed)
				{

					// In region mode the frame is forced topmost so it stays visible over every
					// window.
					User32.SetWindowPos(curWindowFrame.Handle, Win32Constants.HWND_TOPMOST, 0, 0, 0, 0, Win32Constants.SetWindowPos.SWP_SHOWWINDOW | Win32Constants.SetWindowPos.SWP_NOMOVE | Win32Constants.SetWindowPos.SWP_NOSIZE);
				}
			}


			// Any click is marked handled. A left press in region mode sets the anchor, and any
			// other button ends the session.
			if (e.Clicks > 0)
			{
				e.bHandled = true;
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (nCaptureMode == REGION_MODE)
					{
						pointSelection = new Point(e.X, e.Y);
						pointSelectionEnd = new Point(e.X, e.Y);
					}
				}
				else
				{
					pointSelection.X = -1;
					pointSelection.Y = -1;
					EndHighlighting();
				}
			}
		}

		public void MouseUpEvent(Object sender, GlobalHookMouseEventArgs e)
		{
			// A release always ends the session. In window mode a capture happens only after a
			// left release with a target.
			e.bHandled = true;
			if (nCaptureMode == WINDOW_MODE)
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left && pCurWindow != IntPtr.Zero)
				{

					ScreenCapture sc = new ScreenCapture();

					Rectangle rFrame = new Rectangle(0, 0, 0, 0);
					curWindowFrame.GetFrame(ref rFrame);

					// The outline is hidden before capturing so it is not in the image.
					curWindowFrame.Hide();
					sc.CaptureWindowToClipboard(pCurWindow, cbxNewPage.Checked, rFrame);
					DisposeRedFrame();
				}
			}
			else //REGION_MODE
			{
				// Requires both an anchor and an end point, so a release without a prior left
				// press captures nothing.
				if(pointSelection.X != -1 && pointSelection.Y != -1 && pointSelectionEnd.X != -1 && pointSelectionEnd.Y != -1)
				{
					int nTop = Math.Min(pointSelection.Y, pointSelectionEnd.Y);
					int height = Math.Abs(pointSelection.Y- pointSelectionEnd.Y) + 1;
					int nLeft = Math.Min(pointSelection.X, pointSelectionEnd.X);
					int width = Math.Abs(pointSelection.X- pointSelectionEnd.X) + 1;
					curWindowFrame.Close();

					// A region under 8 px in either dimension is rejected. The warning is posted
					// as WM_USER with wParam 1 so it shows from WndProc after this handler
					// returns, and the early return avoids a second EndHighlighting.
					if(width < 8 || height < 8)
					{
						pointSelection.X = -1;
						pointSelection.Y = -1;
						EndHighlighting();
						User32.PostMessage(this.Handle, Win32Constants.WM_USER, 1, 0);
						return;
					}
					ScreenCapture sc = new ScreenCapture();
					sc.CaptureScreenPartToClipboard(cbxNewPage.Checked, nLeft, nTop, width, height);
				}
			}

			EndHighlighting();
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				// WM_USER is handled here and not passed to the base procedure.
				case (int)Win32Constants.WM_USER:
					int nMessage = (int)m.WParam;
					switch(nMessage)
					{
						case 1:
							String strMessage = Locale.VideoSizeErr;
							if (Locale.IsRightToLeft)
							{
								strMessage = RTLUtility.StringReplaceLRM(Locale.VideoSizeErr);
							}
							
							EldeVel.Utility.MessageBox.ShowOKWarning(strMessage, Locale.RemoveAmps(Locale.CaptureScreenToolbar));
						break;
					}
					break;
				default:
					base.WndProc(ref m);
					break;
			}
			// Answers a query from other processes. wParam 3 gets this form's handle while the
			// outline is visible and zero otherwise; any exception from reading the frame's handle
			// leaves the zero result.
			if (WM_CAPTURESCREEN == m.Msg && 3 == (int)m.WParam)
			{
				m.Result = IntPtr.Zero;
				if (curWindowFrame != null)
				{
					try
					{
						if (User32.IsWindowVisible(curWindowFrame.Handle))
						{
							m.Result = this.Handle;
						}
					}
					catch (Exception)
					{

					}

				}
			}
		}

		private void SetLocalization()
		{
			this.Text = Locale.RemoveAmps(Locale.CaptureScreenToolbar);
			this.cbxNewPage.Text = Locale.Csnewpage;
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Tooltips use localized strings, and right-to-left layout is applied once the form
			// has loaded.
			ToolTip toolTip1 = new ToolTip();
			toolTip1.AutoPopDelay = 5000;
			toolTip1.InitialDelay = 1000;
			toolTip1.ReshowDelay = 500;
			toolTip1.ShowAlways = true;
			toolTip1.SetToolTip(btnCaptureWindow, Locale.Cswindow);
			toolTip1.SetToolTip(btnCaptureScreen, Locale.Csall);
			toolTip1.SetToolTip(btnCaptureRegion, Locale.Csrect);

			RTLUtility.SetRightToLeft(this);
		}

		private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
		{
			try
			{
				// Checks a semaphore with a different name from the one in Main. The handle is
				// closed at once, so only its existence matters, and the toolbar closes when the
				// semaphore cannot be opened.
				System.IntPtr found = Kernel32.OpenSemaphore(Win32Constants.SYNCHRONIZE | Win32Constants.SEMAPHORE_ALL_ACCESS, false, "elite Veltetor book 2007");
				if (found.Equals(System.IntPtr.Zero))
				{
					Close();
				}
				else
				{
					Kernel32.CloseHandle(found);
				}
			}
			catch (Exception exc)
			{
				ExceptionService.Instance.HandleException("Failed to check for eldevel started", exc);
			}
		}
	}
}
