using System;

namespace EldeVel.DocumentLoadSave.Exceptions
{
	public class NoFreeSpaceException : ApplicationException
	{
		public NoFreeSpaceException(string message) : base(message) { }
		public NoFreeSpaceException(string message, Exception innerException) : base(message, innerException) { }
	}
}
