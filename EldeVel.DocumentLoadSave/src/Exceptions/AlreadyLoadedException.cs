/*
 * Exception type that carries only a message, derived from ApplicationException.
 */
using System;
namespace EldeVel.DocumentLoadSave.Exceptions
{
    public class AlreadyLoadedException : ApplicationException
	{
		#region Constructor
        public AlreadyLoadedException(string message) : base(message) { }
		#endregion

	}
}
