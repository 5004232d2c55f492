/*
 * Error for a lack of memory; both constructors pass the message through unchanged, optionally
 * with an inner exception.
 */
using System;

namespace EldeVel.DocumentLoadSave.Exceptions
{
    public class NotEnoughMemoryException : ApplicationException
    {
        public NotEnoughMemoryException(String message)
            : base(message)
        {

        }

        public NotEnoughMemoryException(String message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
