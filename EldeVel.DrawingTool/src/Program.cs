/*
 * Entry point of the drawing tool process. Main continues only when the first argument is the
 * expected launch token. It then sets up file logging and exception logging and takes a named
 * mutex so that one instance runs. A second launch instead restores and focuses the existing
 * window and exits. With the mutex held, Main sets the application type and runs the context built
 * by DrawingToolManager until the message loop ends.
 */
using System.Threading;
using System.Windows.Forms;
using System;

using EldeVel.Utility.Logger;
using EldeVel.Utility;

namespace EldeVel.DrawingTool
{
    static class Program
    {
        /// <summary>
        /// A static field keeps the mutex referenced, and owned, for the life of the process.
        /// </summary>
        private static Mutex m_appMutex = null;

        public static void ShowToFront(string windowName)
        {
            // The window is found by exact title only, with no class name. SW_SHOWNORMAL restores
            // it if minimized before it is brought to the foreground.
            IntPtr hWnd = Win32Interop.User32.FindWindow(null, windowName);
            Win32Interop.User32.ShowWindow(hWnd, Win32Interop.Win32Constants.ShowWindow.SW_SHOWNORMAL);
            Win32Interop.User32.SetForegroundWindow(hWnd);
        }
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A launch with no arguments or a different first argument exits before anything is
            // set up, including logging.
            if (args.GetLength(0) < 1)
                return;
            if (args.GetLength(0) >= 1 && args[0] != "EB_FROM_INTATV")
                return;

            EldeVelLogManager.Logger = new EldeVelFileLogger();
            EldeVelLogManager.Logger.Initialize("DrawingToolLog");
            EldeVelLogManager.Logger.CurLogLevel = EldeVelLogManager.NeedLogs ? 4u : 0u;

            EldeVelLogManager.Logger.LogInfo("Logging system was initialized.");

            // The handlers are attached only after the logger exists, since each of them writes to
            // it.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Domain_ThreadException);
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

            bool hasHandle;
            m_appMutex = new System.Threading.Mutex(true, "PBDrawingToolMutex", out hasHandle);
            if (!hasHandle)
            {
                ShowToFront("Drawing Tool");
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The shared parts (the tool palette among them) take the drawing tool's branches.
            EldeVel.Configuration.GlobalSettings.AppType = EldeVel.Configuration.GlobalSettings.ApplicationType.DrawingTool;
            DrawingToolManager pendingManager = new DrawingToolManager();
            Application.Run(pendingManager.CreateApplicationContext());
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            EldeVelLogManager.Logger.LogInfo("Logging system is about to be uninitialized.");
            EldeVelLogManager.Logger.Uninitialize();
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            EldeVelLogManager.Logger.LogError("Thread exception occured.", e.Exception);
        }

        static void Domain_ThreadException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                EldeVelLogManager.Logger.LogError("Domain exception occured.", ex);
                return;
            }
            // ExceptionObject need not be an Exception, so anything else is logged through its
            // string form.
            EldeVelLogManager.Logger.LogError("Domain exception occured: " + e.ExceptionObject);
        }
    }
}
