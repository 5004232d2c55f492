/*
 * Load failure exception whose message always starts with "Unable to load document: "; the second
 * constructor also keeps the inner exception.
 */
using System;
namespace EldeVel.DocumentLoadSave.Exceptions
{
	public class DocumentLoadException : ApplicationException
	{
		#region Constructor
		public DocumentLoadException(string message) : base(string.Format("Unable to load document: {0}", message)) { }
		public DocumentLoadException(string message, Exception innerException) : base(string.Format("Unable to load document: {0}", message), innerException) { }
		#endregion

	}
}
