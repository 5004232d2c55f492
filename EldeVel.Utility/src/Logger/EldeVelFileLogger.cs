using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace EldeVel.Utility.Logger
{
    /// <summary>
    /// Class for logging application messages.
	/// Log output goes to Trace.
    /// </summary>
    public sealed class EldeVelFileLogger : BaseEldeVelLogger
    {
        #region constants

        /// <summary>
        /// Name of Trace listener which is used for logging
        /// </summary>
        private const string m_TraceListenerName = @"EldevelTraceListener";

        #endregion //constants

        /// <summary>
        /// Intializes the EldeVelLogger
        /// </summary>
        /// <param name="pName">The name of the file we want to use for the Trace</param>
        public override void Initialize(string pName)
        {
            // Runs first so a second initialization throws before another listener is created.
            base.Initialize(pName);

            // creating and initalize Trace Listerner which writes to the log file
            string logFile = string.Format(@"{0}\{1}-{2}.txt", Application.StartupPath, pName, DateTime.Now.ToString("yyyy.MM.dd HH-mm-ss"));
            EldevelTraceListener listener = new EldevelTraceListener(logFile);
            // The fixed name lets Uninitialize find and remove this listener later.
            listener.Name = m_TraceListenerName;

            Trace.Listeners.Add(listener);
        }

        /// <summary>
        /// Cleanes up the EldeVelLogger. Should be called, before the Application is closing.
        /// </summary>
        public override void Uninitialize()
        {
            // Looked up by name; null when Initialize was never called, in which case only the
            // base flag is cleared.
            TraceListener listener = Trace.Listeners[m_TraceListenerName];
            if (listener != null)
            {
                // Flush before removing so buffered text reaches the file before the listener is
                // disposed.
                Trace.Flush();
                Trace.Listeners.Remove(listener);
                listener.Dispose();
            }
            
            base.Uninitialize();
        }

        /// <summary>
        /// Logs a Message
        /// </summary>
        /// <param name="pMessage">message to log</param>
        public override void Log(string pMessage)
        {
            // Writes go to every registered Trace listener, not only the one this logger added.
            Trace.WriteLine(pMessage);
        }

    }
}
