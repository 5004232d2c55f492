/*
 * Error for a refused document save; every message gets the prefix "Unable to save document: ",
 * and the one-argument constructor sets no inner exception.
 */
using System;

namespace EldeVel.DocumentLoadSave.Exceptions
{
    public class WriteAccessDeniedException : ApplicationException
    {
        public WriteAccessDeniedException(String message)
        : this(message, null){
        }

        public WriteAccessDeniedException(String message, Exception innerException)
            : base(String.Format("Unable to save document: {0}", message), innerException)
        {
        }

    }
}
