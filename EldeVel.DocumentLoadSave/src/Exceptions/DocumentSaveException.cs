using System;

namespace EldeVel.DocumentLoadSave.Exceptions
{
	public class DocumentSaveException : ApplicationException
	{
		public DocumentSaveException(string message) : base(string.Format("Unable to save document: {0}", message)) { }
		public DocumentSaveException(string message, Exception innerException) : base(string.Format("Unable to save document: {0}", message), innerException) { }
	}
}
