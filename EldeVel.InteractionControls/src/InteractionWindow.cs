/*
 * A WPF window that announces itself to a separate messages-manager window, can hide its system
 * menu, and can position itself once its size is known. After the Win32 handle exists, a
 * background worker posts it together with the main form handle. SetLocation stores target
 * rectangles that the next SizeChanged uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using EldeVel.Configuration;
using EldeVel.Utility;
using Win32Interop;
using Point = System.Drawing.Point;

namespace EldeVel.InteractionControls
{
  public class InteractionWindow : Window
  {
    private const uint WS_SYSMENU = 0x00080000;

    private Rectangle m_locationRectangle;
    private Rectangle m_availableArea;
    /// <summary>
    /// Set by SetLocation and cleared by the first SizeChanged after it, so positioning happens
    /// once per call.
    /// </summary>
    private bool m_needToSetLocation;

    private bool m_hideClose;
    public bool HideClose
    {
      get { return m_hideClose; }
      set { m_hideClose = value; }
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);

      InteractionWindowRegistration();
    }

    protected override void OnClosed(EventArgs e)
    {
      if (m_InteractionWindowRegistrator != null)
        m_InteractionWindowRegistrator.CancelAsync();
      base.OnClosed(e);
    }

    // message sent to MessagesManager to window registration
    private const string InteractionMessage = @"WM_REGTOOLFORM";
    // MM window class
    private const string InteractionWindowClassName = @"313DF2A5-4439-4bd9-A9CF-4EAF8FA45EAA";
    private BackgroundWorker m_InteractionWindowRegistrator;

    /// <summary>
    /// Main form window handle
    /// </summary>
    private IntPtr m_mainForm = IntPtr.Zero;
    /// <summary>
    /// InteractionWindow window handle
    /// </summary>
    private IntPtr m_Handle = IntPtr.Zero;

    /// <summary>
    /// Does nothing when no main form handle is known; the handles are captured here on the UI
    /// thread for the worker to use.
    /// </summary>
    private void InteractionWindowRegistration()
    {
      if (GlobalSettings.MainFormHandle != IntPtr.Zero)
      {
        m_mainForm = GlobalSettings.MainFormHandle;
        WindowInteropHelper helper = new WindowInteropHelper(this);
        m_Handle = helper.Handle;
        
        m_InteractionWindowRegistrator = new BackgroundWorker();
        m_InteractionWindowRegistrator.WorkerSupportsCancellation = true;
        m_InteractionWindowRegistrator.DoWork += RegisterInMessagesManager;
        m_InteractionWindowRegistrator.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Polls once per second until the window class is found or the window closes, then posts msgId with
    /// the main form handle as wParam and this window's handle as lParam.
    /// </summary>
    private void RegisterInMessagesManager(object sender, DoWorkEventArgs e)
    {
      int msgId = (int)User32.RegisterWindowMessage(InteractionMessage);

      // Wait while we find MM window
      IntPtr messagesManager = IntPtr.Zero;
      while (messagesManager == IntPtr.Zero)
      {
        System.Threading.Thread.Sleep(1000);
        if (((BackgroundWorker)sender).CancellationPending)
        {
          e.Cancel = true;
          return;
        }
        messagesManager = User32.FindWindow(InteractionWindowClassName, null);
      }

      // send mahinForm and InteractionWindow Handle
      User32.PostMessage(messagesManager, msgId, m_mainForm, m_Handle);
    }

    public InteractionWindow()
    {
      SizeChanged += OurWindow_SizeChanged;
      Loaded += InteractionWindow_Loaded;

      // Lets keyboard input reach this WPF window when it is shown modeless from a Windows Forms
      // message loop.
      ElementHost.EnableModelessKeyboardInterop(this);
    }

    private void InteractionWindow_Loaded(object sender, RoutedEventArgs e)
    {
      // Clearing WS_SYSMENU from the style removes the system menu and its caption buttons; this
      // needs the window handle, so it waits for Loaded.
      if(m_hideClose)
      {
        WindowInteropHelper helper = new WindowInteropHelper(this);
        IntPtr hWnd = helper.Handle;

        uint cs = User32.GetWindowLong(hWnd, (int)Win32Constants.WindowLong.GWL_STYLE);
        cs &= ~WS_SYSMENU;

        User32.SetWindowLong(hWnd, (int)Win32Constants.WindowLong.GWL_STYLE, cs);
      }
    }

    private void OurWindow_SizeChanged(object sender, EventArgs e)
    {
      if (!m_needToSetLocation)
        return;
      m_needToSetLocation = false;

      // The position is computed in device pixels and divided by the DPI ratio to get WPF units;
      // for example, X 300 at a ratio of 1.5 gives Left 200.
      Point location = CommonDialogRelocator.GetNewPosition(
        (int)ActualWidth, (int)ActualHeight, m_locationRectangle, m_availableArea);
      WindowStartupLocation = WindowStartupLocation.Manual;
      Left = location.X / DpiHelper.DpiXRatio;
      Top = location.Y / DpiHelper.DpiYRatio;
    }

    public void SetLocation(Rectangle locationRectangle, Rectangle availableArea)
    {
      m_needToSetLocation = true;
      m_locationRectangle = locationRectangle;
      m_availableArea = availableArea;
    }
  }
}
