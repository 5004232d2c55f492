/*
 * An exception whose message is localized text for either a failure to open or a lack of free
 * space, chosen by the flag given to the constructor.
 */
using System;
using EldeVel.Localization;

namespace EldeVel.Model.Exceptions
{
    /// <summary>
    /// Throws Exception if Access to file is down
    /// </summary>
    public class FileAccessException : Exception
    {
        private bool bMemoryOut = true;
        public FileAccessException(bool memoryOut)
        {
            bMemoryOut = memoryOut;
        }
        public override string Message
        {
            // false gives the open-failure text and true gives the free-space text.
            get { if (!bMemoryOut)
                    return Locale.Ffailopen;
                  return Locale.ErrorFreeSpace; }
        }
    }
}
