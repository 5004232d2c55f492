using System;
using System.Linq;
using EldeVel.Utility.interfaces;

namespace EldeVel.Utility.Logger
{
    /// <summary>
    /// Abstract Logger class which implements IEldeVelLogger.
    /// You should override Log(string pMessage) message in inherited class.
    /// You can override Initialize(string pName), Unitialize() and CurLogLevel in inherited class.
    /// Logger must be initialized to work properly.
    /// </summary>
    public abstract class BaseEldeVelLogger : IEldeVelLogger, IDisposable
    {
        #region member Variables

        /// <summary>
        /// m_IsInitialized flag shows whether the logger is initialized or not
        /// </summary>
        private bool m_IsInitialized;

        /// <summary>
        /// member variable for CurLogLevel property
        /// </summary>
        private uint m_CurLogLevel;

        #endregion member Variables


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseEldeVelLogger()
        {
            m_IsInitialized = false;
            // Starts at 4, the highest allowed level, so every message kind (error 1, warning 2,
            // info 3, debug 4) passes until a lower level is set.
            CurLogLevel = 4;
        }
        #endregion //Constructor



        #region properties

        /// <summary>
        /// Returns whether the Logging applition has been successfully initialized
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return m_IsInitialized;
            }
        }

        /// <summary>
        /// Defines to which level of debugging to log
        /// </summary>
        public uint CurLogLevel
        {
            get { return m_CurLogLevel; }
            set 
            {
                // Levels run 0 to 4; setting 0 suppresses everything because the lowest message
                // level used is 1.
                if (value > 4)
                {
                    throw new ArgumentOutOfRangeException("value", "value is too big");
                }
                m_CurLogLevel = value;
            }
        }

        #endregion // properties

        #region public methods

        /// <summary>
        /// Initializes the IEldeVelLogger. Must be called first !!!
        /// </summary>
        public void Initialize()
        {
            Initialize("EldeVelLog");
        }

        /// <summary>
        /// Intializes the IEldeVelLogger using a Listener with a file name as specified in pName.
        /// </summary>
        /// <param name="pName">The name of the file we want to use for the Trace</param>
        public virtual void Initialize(string pName)
        {
            // A second Initialize without Uninitialize throws, so derived loggers never add a
            // second listener for the same instance.
            if (m_IsInitialized)
            {
                throw new InvalidOperationException("This instance is already initialized.");
            }
            // Set only after the check passes; derived overrides call this first, so a failed
            // check stops them before they touch shared state.
            m_IsInitialized = true;
        }

        /// <summary>
        /// Cleanes up the IEldeVelLogger. Should be called, before the Application is closing.
        /// </summary>
        public virtual void Uninitialize()
        {
            // Derived overrides release their own resources first and call this last.
            m_IsInitialized = false;
        }

        /// <summary>
        /// Logs a Message if the current log level is more or equal to specified level.
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="pMessage">message to log</param>
        private void Log(uint level, string pMessage)
        {
            // Lower numbers are more severe: a message is written when its level is at or below
            // the current level, e.g. warning (2) is written at level 3 but not at level 1.
            if (level <= m_CurLogLevel)
            {
                Log(pMessage);
            }
        }
        /// <summary>
        /// Receives the already prefixed and formatted text; filtering by level has happened before
        /// this is called.
        /// </summary>
        public abstract void Log(string pMessage);

        /// <summary>
        /// Logs a info Message
        /// </summary>
        /// <param name="pMessage">message to log</param>
        public void LogInfo(string pMessage)
        {
            Log(3, "(INFO) " + pMessage);
        }

        /// <summary>
        /// Logs a debug info Message
        /// </summary>
        /// <param name="pMessage">message to log</param>
        public void LogDebug(string pMessage)
        {
            Log(4, "(DEBUG) " + pMessage);
        }

        /// <summary>
        /// Logs a warning info Message
        /// </summary>
        /// <param name="pMessage">message to log</param>
        public void LogWarning(string pMessage)
        {
            Log(2, "(WARNING) " + pMessage);
        }

        /// <summary>
        /// Logs an error info Message
        /// </summary>
        /// <param name="pMessage">message to log</param>
        public void LogError(string pMessage)
        {
            LogError(pMessage, null);
        }

        /// <summary>
        /// Logs an error info Message with exception information
        /// </summary>
        /// <param name="pEx">exception to log</param>
        public void LogError(string pMessage, Exception pEx)
        {
            // The message is always followed by a newline, so with no exception the text ends in a
            // line break that FormatString turns into a trailing tab.
            string logText = @"(ERROR) {0}{1}";
            logText = string.Format(logText, pMessage, Environment.NewLine);
            if (pEx != null)
            {
                logText += string.Format(@"{0}{1}{2}", pEx.Message, Environment.NewLine, pEx.StackTrace);
            }
            // Errors use level 1, so they are dropped only when the level is 0.
            Log(1, FormatString(logText));
        }

        /// <summary>
        /// Adds tabulate for strings.
        /// </summary>
        /// <param name="pString"></param>
        /// <returns></returns>
        private static string FormatString(string pString)
        {
            // Every line after the first gets a leading tab, e.g. "a\r\nb" becomes "a\r\n\tb", so
            // stack trace lines stay visually grouped under their error.
            string[] result = pString.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            return string.Join(Environment.NewLine + "\t", result);
        }

        #endregion //methods

        #region IDisposable Members

        /// <summary>
        /// Dispose only uninitializes; calling it on an uninitialized logger is harmless because
        /// Uninitialize just clears the flag.
        /// </summary>
        public void Dispose()
        {
            Uninitialize();
        }

        #endregion
    }
}
