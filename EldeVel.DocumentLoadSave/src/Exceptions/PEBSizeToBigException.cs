/*
 * Exception carrying only a message, derived from ApplicationException.
 */
using System;

namespace EldeVel.DocumentLoadSave.Exceptions
{
    public class PEBSizeToBigException : ApplicationException
    {
        public PEBSizeToBigException(string message)
            : base(message)
        {
        }
    }
}
