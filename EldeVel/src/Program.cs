/*
 * Starts the application only when the first command-line argument is the token EB_FROM_INTATV. It
 * then sets up file logging and crash handlers and creates a named global event and semaphore.
 * When a document path is given as the third argument, it takes a named mutex and quits if that
 * document is already loaded. Main then runs MainForm, and every exit path closes the semaphore,
 * releases any held mutex and uninitializes the logger. Only the path through Application.Run also
 * disposes BLOBs and deletes the temporary directory.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Configuration;
using EldeVel.Model;
using EldeVel.Utility;
using EldeVel.Utility.Logger;
using Win32Interop;

namespace EldeVel
{
    internal static class Program
    {
        /// <summary>
        /// Set once in Main just before Application.Run and exposed read-only through MainForm; it
        /// stays null if start-up returned early or MainForm construction threw.
        /// </summary>
        private static Form m_MainForm;

        public static Form MainForm
        {
            get { return m_MainForm; }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            // With no arguments, or when the first argument is not the expected token, the process
            // exits before any logger, mutex or window exists, so nothing is recorded.
            if (args.GetLength(0) < 1)
                return;

            if (args.GetLength(0) >= 1 && args[0] != "EB_FROM_INTATV")
                return;

            // Captured before logging is set up and handed unchanged to the MainForm constructor.
            Point pCursorPosition = Cursor.Position;

            EldeVelLogManager.Logger = new EldeVelFileLogger();
            EldeVelLogManager.Logger.Initialize("EldeVelLog");
            EldeVelLogManager.Logger.CurLogLevel = EldeVelLoggerTools.GetDefaultLogLevel();
            EldeVelLogManager.Logger.LogInfo("Logging system was initialized.");

            // The per-run exception log is named from the start time; dots replace colons because
            // Windows file names cannot contain colons.
            EldevelLog.m_logName = string.Format("{0}.txt", DateTime.Now.ToString("yyyy.MM.dd HH.mm.ss"));

            // Hooked before the form is built, so exceptions on the UI thread and on other threads
            // are logged and passed to HandleFatalException.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += Domain_ThreadException;

            IntPtr pSemaphore = IntPtr.Zero;
            GlobalEvent pGlobalEvent = null;
            bool bCreatedNew;

            // A failure to create the named event or the semaphore is only reported, and start-up
            // continues with a null event or a zero handle.
            try
            {
                pGlobalEvent = new GlobalEvent(false, false, "ELITE PANABOARD BOOK GLOBAL EVENT", out bCreatedNew);
            }
            catch (Exception pEx)
            {
                ExceptionService.Instance.HandleException("Message", pEx);
            }

            try
            {
                pSemaphore = Kernel32.CreateSemaphore(IntPtr.Zero, 0, 100000, "elite Veltetor book 2007");
            }
            catch (Exception pEx)
            {
                ExceptionService.Instance.HandleException("Message", pEx);
            }

            // The third argument is the document to open; with fewer than three arguments the name
            // is empty, which skips the mutex and the already-loaded check.
            string pFileName = args.GetLength(0) < 3 ? "" : args[2];
            Mutex pMutex = null;
            bool bFlag;

            try
            {
                // Names ending in .pe~ also bypass the mutex and the check.
                if (pFileName != "" && Path.GetExtension(pFileName) != ".pe~")
                {
                    // Relative names are made absolute by plain concatenation with the
                    // executable's base directory.
                    if (!Path.IsPathRooted(pFileName))
                        pFileName = AppDomain.CurrentDomain.BaseDirectory + pFileName;

                    // The named mutex makes command-line launches wait for each other, so two
                    // processes cannot run the already-loaded check for the same file at the same
                    // time; it remains held through Application.Run.
                    pMutex = new Mutex(false, "Elite Panaboard Book Command Line");
                    pMutex.WaitOne();

                    // When the check reports the document as already loaded, this instance closes
                    // its handles, releases the mutex and exits without showing a window.
                    if (DocumentLoadSave.Utility.CheckIfAlreadyLoaded(pFileName, true))
                    {
                        Kernel32.CloseHandle(pSemaphore);
                        pMutex.ReleaseMutex();
                        GlobalSettings.ApplicationMutex = null;
                        EldeVelLogManager.Logger.LogInfo("Logging system is about to be uninitialized.");
                        EldeVelLogManager.Logger.Uninitialize();
                        return;
                    }

                    GlobalSettings.ApplicationMutex = pMutex;
                }

                // The flag passed to MainForm is set only when the second argument is exactly the
                // string true.
                bFlag = false;
                if (args.GetLength(0) >= 2 && args[1] == "true")
                    bFlag = true;

                m_MainForm = new MainForm(pFileName, bFlag, pCursorPosition);
                m_MainForm.AccessibleRole = AccessibleRole.Application;
            }
            catch (Exception pEx)
            {
                // A start-up failure undoes what was acquired so far and releases the mutex only
                // if this launch took it.
                ExceptionService.Instance.HandleException("Unable to prepare application to startup.", pEx);
                if (pMutex != null)
                    pMutex.ReleaseMutex();
                GlobalSettings.ApplicationMutex = null;
                Kernel32.CloseHandle(pSemaphore);
                EldeVelLogManager.Logger.LogInfo("Logging system is about to be uninitialized.");
                EldeVelLogManager.Logger.Uninitialize();
                return;
            }

            try
            {
                Application.Run(m_MainForm);
            }
            catch (Exception pEx)
            {
                ExceptionService.Instance.HandleException("Message", pEx);
            }

            // Read back from GlobalSettings rather than the local variable, so only a mutex still
            // recorded there is released, and the slot is then cleared.
            pMutex = GlobalSettings.ApplicationMutex;
            if (pMutex != null)
            {
                pMutex.ReleaseMutex();
                GlobalSettings.ApplicationMutex = null;
            }

            Kernel32.CloseHandle(pSemaphore);

            if (pGlobalEvent != null)
                pGlobalEvent.Close();

            // A failure while removing temporary data is only reported, and the logger is still
            // uninitialized afterwards.
            try
            {
                BLOBSourceManager.DisposeAllBLOBs();
                FileUtilities.DeleteDirectory(new DirectoryInfo(CommonConfiguration.EBConfigManager.Instance().GetProperties().TempDirectory));
            }
            catch (Exception pEx)
            {
                ExceptionService.Instance.HandleException("Could not delete temporary application directory.", pEx);
            }

            EldeVelLogManager.Logger.LogInfo("Logging system is about to be uninitialized.");
            EldeVelLogManager.Logger.Uninitialize();
        }

        /// <summary>
        /// Writes UI-thread exceptions to both the main logger and the per-run exception log, then
        /// passes them to HandleFatalException.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            EldeVelLogManager.Logger.LogError("Thread exception occured.", e.Exception);
            EldevelLog.WriteException(e.Exception.ToString(), "Application_ThreadException");
            ExceptionService.Instance.HandleFatalException(e.Exception);
        }

        private static void Domain_ThreadException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; in that case it is logged as text, and
            // HandleFatalException receives null.
            Exception pEx = e.ExceptionObject as Exception;
            if (pEx != null)
                EldeVelLogManager.Logger.LogError("Domain exception occured.", pEx);
            else
                EldeVelLogManager.Logger.LogError("Domain exception occured: " + e.ExceptionObject);

            EldevelLog.WriteException(e.ExceptionObject.ToString(), "Domain_ThreadException");
            ExceptionService.Instance.HandleFatalException(e.ExceptionObject as Exception);
        }
    }
}
