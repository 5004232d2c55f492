/*
 * Starts the drawing tool as a single tracked process and lets other code find that process's
 * window. The process sits in a static field shared by all instances, so Execute does nothing
 * while an earlier launch is still running, and the field is cleared when starting fails.
 * GetMainWindow enumerates the windows of each of the process's threads and returns the handle the
 * callback stored last.
 */
using System;
using System.Diagnostics;

using CommonGuiCommands.@base;
using Win32Interop;
using EldeVel.Localization;
using EldeVel.Utility;

namespace CommonGuiCommands.commands.RunToolsCommands
{
    public class DrawingToolGuiCommand : AbstractGuiCommand
    {
        private static Process m_drawingToolProcess;
        public static Process DrawingToolProcess
        {
            get { return m_drawingToolProcess; }
        }
	
        public DrawingToolGuiCommand() : base(GuiCommandManager.CommandNames.DrawingTool, Locale.DrawingTool)
        {

        }
	
        public override void Execute()
        {
            if (m_drawingToolProcess != null && !m_drawingToolProcess.HasExited)
            {
                return;
            }
			
            m_drawingToolProcess = new Process();
            m_drawingToolProcess.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory+"PBToolDraw.dll";
            m_drawingToolProcess.StartInfo.Arguments = "EB_FROM_INTATV";
            // Started directly, not through the shell, with the same argument the recorder and
            // magnifier get.
            m_drawingToolProcess.StartInfo.UseShellExecute = false;
			
            try
            {
                m_drawingToolProcess.Start();
            }
            catch (Exception exc) 
            {
                // Bad starting process!
                m_drawingToolProcess = null;
                ExceptionHandler.Instance.HandleException("Unable to start DrawingTool.", exc);
                MessageBox.ShowOKError(Locale.Cserror);
            }
        }

        #region Process window section
		
        private static nint bestHandle = IntPtr.Zero;

        static bool IsMainWindow(nint handle)
        {
            return User32.GetWindow(handle, 4u) == IntPtr.Zero && User32.IsWindowVisible(handle);
        }
        /// <summary>
        /// Returning false stops enumerating the current thread at the first window IsMainWindow
        /// accepts.
        /// </summary>
        private static bool EnumThreadWndProc(IntPtr handle, IntPtr extraParameter)
        {
            if (IsMainWindow(handle))
            {
                bestHandle = handle;
                return false; // stop enumerating
            }
            return true;	// continue enumerating
        }

        public static nint GetMainWindow()
        {
            bestHandle = IntPtr.Zero;
            if (m_drawingToolProcess != null && !m_drawingToolProcess.HasExited)
            {
                // Each thread is enumerated, so a match in a later thread overwrites one from an
                // earlier thread.
                for (int j = 0; j < m_drawingToolProcess.Threads.Count; j++)
                {
                    User32.EnumThreadWindows(m_drawingToolProcess.Threads[j].Id, EnumThreadWndProc, new IntPtr(0));
                }
            }
			
            return bestHandle;
        }
		
        #endregion
    }
}
