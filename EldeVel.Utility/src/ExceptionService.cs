using System;
using EldeVel.Utility.ExceptionHandling;
using EldeVel.Utility.Logger;

namespace EldeVel.Utility
{
    /// <summary>
    /// One place for caught exceptions: ordinary ones are logged and the caller goes on; fatal
    /// ones are handed to a terminating handler, which logs them and ends the process.
    /// </summary>
    public class ExceptionService
    {
        private static readonly ExceptionService m_Instance = new ExceptionService();

        public static ExceptionService Instance
        {
            get { return m_Instance; }
        }

        public void HandleException(string pMessage, Exception pEx)
        {
            EldeVelLogManager.Logger.LogError(pMessage, pEx);
        }

        public void HandleFatalException(Exception pEx)
        {
            IFatalExceptionHandler handler = pEx is OutOfMemoryException
                ? new OutOfMemoryFatalExceptionHandler()
                : new TerminateFatalExceptionHandler();
            handler.HandleException(pEx);
        }
    }

    /// <summary>
    /// The same service under the name that part of the callers use.
    /// </summary>
    public static class ExceptionHandler
    {
        public static ExceptionService Instance
        {
            get { return ExceptionService.Instance; }
        }
    }
}
