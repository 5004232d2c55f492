using System.IO;
using System.Windows.Forms;
using EldeVel.Utility.interfaces;

namespace EldeVel.Utility.Logger
{
    /// <summary>
    /// Holds the logger that every part writes through; each program's Main sets and initializes it.
    /// Until then an uninitialized file logger passes messages to Trace only.
    /// </summary>
    public static class EldeVelLogManager
    {
        private static IEldeVelLogger m_Logger = new EldeVelFileLogger();

        public static IEldeVelLogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }

        /// <summary>
        /// Logs are wanted when enable_log.txt stands in the startup directory, the same switch
        /// that turns on the touch data logs of MessagesProcessor.
        /// </summary>
        public static bool NeedLogs
        {
            get { return File.Exists(Path.Combine(Application.StartupPath, "enable_log.txt")); }
        }
    }
}
